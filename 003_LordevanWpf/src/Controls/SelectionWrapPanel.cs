/*
 * Tracks a selected item by matching children's DataContext. On each arrange every child gets
 * mouse handlers; pressing a child sets SelectedItem to that child's DataContext, or null for
 * WPF's disconnected-item placeholder, then raises SelectionChanged with the old and new items and
 * marks the mouse event handled. Enter and leave handlers are empty virtual hooks for subclasses,
 * and the metadata helpers are shared with derived panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Lordevan.Wpf.Controls
{
    public class SelectionWrapPanel : ItemsSourceWrapPanel
    {
        public static DependencyProperty SelectedItemProperty;

        static SelectionWrapPanel()
        {
            // Changing SelectedItem triggers measure, arrange and render, and so another pass of
            // HookUpEvents.
            SelectedItemProperty = DependencyProperty.Register("SelectedItem",
                typeof(object), typeof(SelectionWrapPanel),
                updateAllMetaData(null));


        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        /// <summary>
        /// Public so code outside the panel can raise SelectionChanged; nothing is raised when no
        /// handler is attached.
        /// </summary>
        public void CallSelectionChanged(SelectionChangedEventArgs args)
        {
            OnSelectionChanged(args);
        }
        private void OnSelectionChanged(SelectionChangedEventArgs args)
        {
            // Copying the delegate to a local means a handler removed after the null check cannot
            // leave a null to invoke.
            EventHandler<SelectionChangedEventArgs> selectionChanged = SelectionChanged;
            if (selectionChanged != null)
            {
                selectionChanged(this, args);
            }
        }

        protected static FrameworkPropertyMetadata updateAllMetaData()
        {
            return new FrameworkPropertyMetadata
            {
                AffectsArrange = true,
                AffectsMeasure = true,
                AffectsRender = true
            };
        }
        protected static FrameworkPropertyMetadata updateAllMetaData(object defaultValue)
        {
            FrameworkPropertyMetadata metadata = updateAllMetaData();
            metadata.DefaultValue = defaultValue;
            return metadata;
        }

        /// <summary>
        /// Returns the first child whose DataContext is the same object as SelectedItem, or null
        /// when nothing is selected or no child matches. The loop casts each child to
        /// FrameworkElement.
        /// </summary>
        protected UIElement SelectedUIElement()
        {
            if (SelectedItem != null)
            {
                foreach (FrameworkElement fe in InternalChildren)
                    if (fe.DataContext == SelectedItem)
                        return fe;
            }
            return null;
        }

        /// <summary>
        /// Runs on each arrange. Each handler is removed before it is added, so a child keeps one
        /// of each however many arranges there are.
        /// </summary>
        protected void HookUpEvents()
        {
            foreach (UIElement ui in InternalChildren)
            {
                // Removing a handler that was never added does nothing, so the first arrange is
                // handled like any later one.
                ui.MouseLeave -= child_MouseLeave;
                ui.MouseEnter -= child_MouseEnter;
                ui.MouseDown -= child_MouseDown;
                ui.MouseLeave += child_MouseLeave;
                ui.MouseEnter += child_MouseEnter;
                ui.MouseDown += child_MouseDown;
            }
        }
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            HookUpEvents();
            return base.ArrangeOverride(arrangeSize);
        }

        protected virtual void child_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) { }
        protected virtual void child_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) { }
        /// <summary>
        /// Handled is set even when the selection does not change, so parent elements never see
        /// this press.
        /// </summary>
        protected virtual void child_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Captured before the assignment so the event can report what was replaced.
            object oldItem = SelectedItem;
            // WPF gives a container whose item has been removed a placeholder DataContext whose
            // text is this value; selection is cleared in that case rather than stored.
            if ((sender as FrameworkElement).DataContext.ToString() == "{DisconnectedItem}")
            {
                SelectedItem = null;
            }
            else
            {
                SelectedItem = (sender as FrameworkElement).DataContext;
            }

            // Fire the SelectionChanged event to anyone who is listening.
            CallSelectionChanged(new SelectionChangedEventArgs(oldItem, SelectedItem));


            // Prevent this event from triggering up the chain.
            e.Handled = true;
        }
    }
}
