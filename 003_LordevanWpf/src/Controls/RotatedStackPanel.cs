/*
 * Stacks its children top to bottom in slots sized so that VisibleItemCount of them fill the
 * arranged height, and each child keeps its own desired width. Both properties use metadata that
 * marks measure, arrange and render as affected, so setting either one re-runs layout. Arranging
 * calls the base arrange first, then arranges every child again, so these slots are where the
 * children end up.
 */
using System.Windows;

namespace Lordevan.Wpf.Controls
{
    public class RotatedStackPanel :SelectionStackPanel
    {
        /// <summary>
        /// Each call to defaultMetaData builds new metadata, so the two properties share no
        /// instance.
        /// </summary>
        public static DependencyProperty AnimationActiveProperty = DependencyProperty.Register("AnimationActive", typeof(object), typeof(RotatedStackPanel), defaultMetaData(true));
		public static DependencyProperty VisibleItemCountProperty = DependencyProperty.Register("VisibleItemCount", typeof(object), typeof(RotatedStackPanel), defaultMetaData(3));

		static FrameworkPropertyMetadata defaultMetaData()
		{
			return new FrameworkPropertyMetadata() { AffectsArrange = true, AffectsMeasure = true, AffectsRender = true };
		}

		static FrameworkPropertyMetadata defaultMetaData(object defaultValue)
		{
			FrameworkPropertyMetadata metaData = defaultMetaData();
			metaData.DefaultValue = defaultValue;
			return metaData;
		}

		public bool AnimationActive
		{
			get { return (bool)GetValue(AnimationActiveProperty); }
			set { SetValue(AnimationActiveProperty, value); }
		}

		public int VisibleItemCount
		{
			get { return (int)GetValue(VisibleItemCountProperty); }
			set { SetValue(VisibleItemCountProperty, value); }
		}

        protected override Size ArrangeOverride(Size finalSize)
        {
        	base.ArrangeOverride(finalSize);

			if (Children == null || Children.Count == 0) return finalSize;

			// Slots are sized so VisibleItemCount items fill the height being arranged: 300 high
			// with 3 visible gives 100 each.
			double itemSize = finalSize.Height / VisibleItemCount;

			for (int i = 0; i < Children.Count; i++)
			{
				UIElement element = Children[i];
				// Children beyond VisibleItemCount fall below the arranged height. For example,
				// with 5 children and 100-high slots, the last child starts at 400.
				element.Arrange(new Rect(0, i * itemSize, element.DesiredSize.Width, itemSize));
			}

			return finalSize;
        }
    }
}
