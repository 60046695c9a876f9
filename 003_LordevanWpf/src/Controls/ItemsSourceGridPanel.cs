/*
 * Adds an ItemsSource dependency property of any type, defaulting to null, to the equal-slot
 * layout inherited from GridPanel.
 */
using System.Windows;

namespace Lordevan.Wpf.Controls
{
	public class ItemsSourceGridPanel : GridPanel
	{
		public static DependencyProperty ItemsSourceProperty;

		static ItemsSourceGridPanel()
		{
			ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(ItemsSourceGridPanel), new FrameworkPropertyMetadata(null));
		}

		public object ItemsSource
		{
			get
			{
				return GetValue(ItemsSourceProperty);
			}
			set
			{
				SetValue(ItemsSourceProperty, value);
			}
		}		
	}
}
