using System;

namespace landavex.CookDiary.Models
{
    /// <summary>
    /// Event data holding the item the event is about.
    /// </summary>
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(Item item)
        {
            Item = item;
        }

        public Item Item { get; private set; }
    }
}
