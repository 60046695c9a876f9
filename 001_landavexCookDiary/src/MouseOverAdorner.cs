/*
 * Adorner that paints a half-transparent light gray rectangle, outlined by a one-pixel light gray
 * pen, over the element it adorns.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace landavex.CookDiary
{
    public class MouseOverAdorner : Adorner
    {
        public MouseOverAdorner(UIElement adornerElement)
          : base(adornerElement)
        {
            // Takes no hit tests, so a drag over it still reaches the adorned day.
            this.IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            SolidColorBrush brush = new SolidColorBrush(Colors.LightGray);
            brush.Opacity = 0.5;
            // The rectangle starts at the adorner's own origin and spans its DesiredSize, so it
            // covers the area measured for the adorner.
            drawingContext.DrawRectangle(
              brush,
              new Pen(Brushes.LightGray, 1.0),
              new Rect(new Point(0, 0), this.DesiredSize));

            base.OnRender(drawingContext);
        }
    }
}
