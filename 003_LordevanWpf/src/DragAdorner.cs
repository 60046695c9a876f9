using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Lordevan.Wpf
{
    /// <summary>
    /// A see-through copy of a dragged element, drawn over owner. LeftOffset and TopOffset place it
    /// in owner's coordinates, e.g. at the cursor. It takes no mouse input, so drag and drop
    /// events reach the elements below it.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly UIElement child;
        private double leftOffset;
        private double topOffset;

        /// <summary>
        /// With useVisualBrush the element is painted by a VisualBrush; otherwise the element
        /// itself is shown, which works only if it has no parent.
        /// </summary>
        public DragAdorner(UIElement owner, UIElement adornElement, bool useVisualBrush, double opacity)
            : base(owner)
        {
            if (useVisualBrush)
            {
                child = new Rectangle
                {
                    Width = adornElement.RenderSize.Width,
                    Height = adornElement.RenderSize.Height,
                    Fill = new VisualBrush(adornElement) { Opacity = opacity }
                };
            }
            else
            {
                adornElement.Opacity = opacity;
                child = adornElement;
            }
            IsHitTestVisible = false;
            AddVisualChild(child);
        }

        public double LeftOffset
        {
            get { return leftOffset; }
            set
            {
                leftOffset = value;
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get { return topOffset; }
            set
            {
                topOffset = value;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            AdornerLayer layer = Parent as AdornerLayer;
            if (layer != null) layer.Update(AdornedElement);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(child.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(leftOffset, topOffset));
            return result;
        }
    }
}
