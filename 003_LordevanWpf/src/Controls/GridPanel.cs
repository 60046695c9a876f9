/*
 * Lays out its children in equal slots along one axis: side by side when Orientation is
 * Horizontal, which is the default, and stacked when it is Vertical. Measuring first finds each
 * child's natural size and keeps the largest, then requests a share of the offered space.
 * Arranging then cuts the final size into one equal slot per child, and each slot spans the whole
 * cross axis.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Lordevan.Wpf.Controls
{
	public class GridPanel : Panel
	{
		public static DependencyProperty OrientationProperty;
		static GridPanel()
		{
			OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(GridPanel), new FrameworkPropertyMetadata(Orientation.Horizontal));
		}
		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}



		protected override Size MeasureOverride(Size availableSize)
		{			
			Size requiredSize = new Size(0, 0);
			Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
			Size largestChild = new Size(0, 0);

			foreach (UIElement child in Children)
			{
				// Each child is measured with unlimited space, so DesiredSize gives its natural
				// size rather than one clipped to a slot. Only the largest width and height are
				// kept, for the unbounded fallback below.
				child.Measure(infiniteSize);
				largestChild.Width = Math.Max(largestChild.Width, child.DesiredSize.Width);
				largestChild.Height = Math.Max(largestChild.Height, child.DesiredSize.Height);
			}

			// An empty panel asks for no space. This test comes after the loop, which does nothing
			// on an empty collection, and before any division by the count.
			if (Children.Count == 0) return requiredSize;

			switch (Orientation)
			{
				case System.Windows.Controls.Orientation.Horizontal:
					// The request is the offered length divided by the child count. For example,
					// 300 wide with 3 children asks for 100 wide and the full offered height.
					requiredSize.Width = availableSize.Width / Children.Count;
					requiredSize.Height = availableSize.Height;
					break;
				case System.Windows.Controls.Orientation.Vertical:
					requiredSize.Width = availableSize.Width;
					requiredSize.Height = availableSize.Height / Children.Count;
					break;
			}			

			// An unbounded side, as in a ScrollViewer or StackPanel, asks for equal slots as large
			// as the largest child instead of an infinite size.
			if (double.IsInfinity(requiredSize.Width))
				requiredSize.Width = largestChild.Width * (Orientation == System.Windows.Controls.Orientation.Horizontal ? Children.Count : 1);
			if (double.IsInfinity(requiredSize.Height))
				requiredSize.Height = largestChild.Height * (Orientation == System.Windows.Controls.Orientation.Vertical ? Children.Count : 1);

			return requiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			if (Children == null || Children.Count == 0) return finalSize;

			double itemWidth = 0;
			double itemHeight = 0;

			switch (Orientation)
			{
				case System.Windows.Controls.Orientation.Horizontal:
					// Slot i starts at i times the slot width. For example, 300 wide over 3
					// children gives x positions 0, 100 and 200, each slot 100 wide and as tall as
					// finalSize, whatever the child's desired size.
					itemWidth = finalSize.Width / Children.Count;
					for (int i = 0; i < Children.Count; i++)
					{
						UIElement element = Children[i];
						element.Arrange(new Rect(i * itemWidth, 0, itemWidth, finalSize.Height));
					}
					break;
				case System.Windows.Controls.Orientation.Vertical:
					itemHeight = finalSize.Height / Children.Count;
					for (int i = 0; i < Children.Count; i++)
					{
						UIElement element = Children[i];
						element.Arrange(new Rect(0, i * itemHeight, finalSize.Width, itemHeight));
					}
					break;
			}

			return finalSize;
		}
	}
}
