/*
 * A wrapping panel that places children left to right at their desired sizes and starts a new row
 * when the next child would pass the arranged width. Each row is as tall as its tallest child. On
 * every arrange each child's ScaleTransform is set to 0.9 and animated back to 1.0, over 300 ms
 * when AnimationActive is true or with zero duration otherwise. The base arrange first runs
 * SelectionWrapPanel's event hookup and WrapPanel's own layout, and the Arrange calls here then
 * replace those positions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Lordevan.Wpf.Controls
{
    public class AnimatedWrapPanel : SelectionWrapPanel
    {
        public static DependencyProperty AnimationActiveProperty;

        static AnimatedWrapPanel()
        {
            // Uses the inherited helper, so toggling AnimationActive triggers measure, arrange and
            // render, and each arrange restarts the scale animations.
            AnimationActiveProperty = DependencyProperty.Register("AnimationActive",
                typeof(object), typeof(AnimatedWrapPanel),
                updateAllMetaData(true));
        }

        public bool AnimationActive
        {
            get { return (bool)GetValue(AnimationActiveProperty); }
            set { SetValue(AnimationActiveProperty, value); }
        }


        protected override Size ArrangeOverride(Size finalSize)
        {

            // Hooks the mouse handlers on every child; the positions WrapPanel sets here are
            // overwritten below.
            base.ArrangeOverride(finalSize);

            if (Children == null || Children.Count == 0)
                return finalSize;

            ScaleTransform transform = null;
            double x = 0.0;
            double y = 0.0;
            double maxHeight = 0.0;

            foreach (UIElement element in Children)
            {
                // An existing ScaleTransform is reused; any other kind of RenderTransform on the
                // child is replaced by a new ScaleTransform.
                transform = element.RenderTransform as ScaleTransform;

                if (transform == null)
                {
                    // A centred origin makes the scale shrink and grow around the child's middle
                    // instead of its top-left corner.
                    element.RenderTransformOrigin = new Point(0.5, 0.5);

                    transform = new ScaleTransform();
                    element.RenderTransform = transform;
                }

                // Example: width 250 and children 100 wide land at x 0 and 100, then 200 + 100 >
                // 250 moves the third to x 0 on the next row. A child wider than the panel on an
                // empty row adds a height of 0 to y, so it stays on that row.
                if (x + element.DesiredSize.Width > finalSize.Width)
                {
                    y = y + maxHeight;
                    x = 0.0;
                    maxHeight = 0.0;
                }

                element.Arrange(new Rect(x, y, element.DesiredSize.Width, element.DesiredSize.Height));

                // A zero duration makes the animation reach 1.0 at once, so children appear at
                // full size with no visible effect.
                double animationMilliseconds = 0.0;

                if (AnimationActive)
                {
                    animationMilliseconds = 300; // 0.3 seconds
                }

                transform.ScaleX = 0.9;
                transform.ScaleY = 0.9;

                // The new animation replaces the previous one from its current value, so clocks do
                // not pile up over many arranges.
                transform.BeginAnimation(ScaleTransform.ScaleXProperty, new DoubleAnimation(1.0, TimeSpan.FromMilliseconds(animationMilliseconds)),
                    HandoffBehavior.SnapshotAndReplace);
                transform.BeginAnimation(ScaleTransform.ScaleYProperty, new DoubleAnimation(1.0, TimeSpan.FromMilliseconds(animationMilliseconds)),
                    HandoffBehavior.SnapshotAndReplace);

                // x advances by the desired width alone, with no spacing between children.
                x = x + element.DesiredSize.Width;

                // maxHeight tracks only the current row and is reset when a row wraps.
                if (element.DesiredSize.Height > maxHeight)
                    maxHeight = element.DesiredSize.Height;
            }
            return finalSize;
        }

    }
}
