/*
 * A WrapPanel with an added ItemsSource dependency property of type object and default null; the
 * class itself never reads it, and its metadata sets no layout flags.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lordevan.Wpf.Controls
{
    public class ItemsSourceWrapPanel : WrapPanel
    {
        public static DependencyProperty ItemsSourceProperty;

        static ItemsSourceWrapPanel()
        {
            ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
                typeof(object), typeof(ItemsSourceWrapPanel),
                new FrameworkPropertyMetadata(null));

        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }
}
