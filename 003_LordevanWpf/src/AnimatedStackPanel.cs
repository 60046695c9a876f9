/*
 * A StackPanel that holds an ItemsSource value and an AnimationActive flag as dependency
 * properties, both registered with metadata that marks the panel for a new measure, arrange and
 * render whenever either changes. Layout itself is left to StackPanel, except that arrange reports
 * the whole offered size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Lordevan.Wpf
{
    public class AnimatedStackPanel : StackPanel
    {
        public static DependencyProperty ItemsSourceProperty;
        public static DependencyProperty AnimationActiveProperty;
        static AnimatedStackPanel()
        {
            ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(AnimatedStackPanel), defaultMetaData(null));
            // AnimationActive is registered with type object and a boxed true default, and the
            // bool getter below unboxes it, so any value stored must be a bool.
            AnimationActiveProperty = DependencyProperty.Register("AnimationActive", typeof(object), typeof(AnimatedStackPanel), defaultMetaData(true));
        }
        /// <summary>
        /// Builds fresh metadata on each call, so the two properties never share one metadata
        /// instance.
        /// </summary>
        private static FrameworkPropertyMetadata defaultMetaData()
        {
            return new FrameworkPropertyMetadata()
            {
                AffectsArrange = true,
                AffectsMeasure = true,
                AffectsRender = true
            };
        }
        private static FrameworkPropertyMetadata defaultMetaData(object defaultValue)
        {
            FrameworkPropertyMetadata metadata = defaultMetaData();
            metadata.DefaultValue = defaultValue;
            return metadata;
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool AnimationActive
        {
            get { return (bool)GetValue(AnimationActiveProperty); }
            set { SetValue(AnimationActiveProperty, value); }
        }


        /// <summary>
        /// StackPanel still positions every child, but its returned size is discarded and finalSize
        /// is reported instead, so the panel claims all the space it was offered.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            base.ArrangeOverride(finalSize);
            return finalSize;
        }
    }
}
