using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lordevan.Wpf.Controls
{
    /// <summary>
    /// The stack counterpart of SelectionWrapPanel: clicking a child selects that child's
    /// DataContext and raises SelectionChanged with the old and new item.
    /// </summary>
    public class SelectionStackPanel : StackPanel
    {
        public static DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem",
            typeof(object), typeof(SelectionStackPanel), updateAllMetaData(null));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public void CallSelectionChanged(SelectionChangedEventArgs args)
        {
            EventHandler<SelectionChangedEventArgs> selectionChanged = SelectionChanged;
            if (selectionChanged != null)
            {
                selectionChanged(this, args);
            }
        }

        /// <summary>
        /// Changing a property with this metadata triggers a new measure, arrange and render pass.
        /// </summary>
        protected static FrameworkPropertyMetadata updateAllMetaData(object defaultValue)
        {
            return new FrameworkPropertyMetadata(defaultValue)
            {
                AffectsArrange = true,
                AffectsMeasure = true,
                AffectsRender = true
            };
        }

        /// <summary>
        /// Each child is hooked once, when it is added, and unhooked when it is removed.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            UIElement added = visualAdded as UIElement;
            UIElement removed = visualRemoved as UIElement;
            if (added != null) added.MouseDown += child_MouseDown;
            if (removed != null) removed.MouseDown -= child_MouseDown;
        }

        protected virtual void child_MouseDown(object sender, MouseButtonEventArgs e)
        {
            object oldItem = SelectedItem;
            object dataContext = ((FrameworkElement)sender).DataContext;
            // A container detached from its data reports this text; selection is cleared instead.
            SelectedItem = dataContext != null && dataContext.ToString() == "{DisconnectedItem}" ? null : dataContext;

            CallSelectionChanged(new SelectionChangedEventArgs(oldItem, SelectedItem));

            // Prevent this event from triggering up the chain.
            e.Handled = true;
        }
    }
}
