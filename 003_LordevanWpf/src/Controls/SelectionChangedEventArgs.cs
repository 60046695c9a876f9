using System;

namespace Lordevan.Wpf.Controls
{
    /// <summary>
    /// The item selected before and after a click on a selection panel; inside this namespace it
    /// hides System.Windows.Controls.SelectionChangedEventArgs.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        public object OldItem { get; private set; }
        public object NewItem { get; private set; }

        public SelectionChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }
    }
}
