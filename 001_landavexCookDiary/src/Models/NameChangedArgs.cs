using System;

namespace landavex.CookDiary.Models
{
    /// <summary>
    /// Event data for Item.NameChanged: the name before and after the change.
    /// </summary>
    public class NameChangedArgs : EventArgs
    {
        public NameChangedArgs(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }

        public string OldName { get; private set; }

        public string NewName { get; private set; }
    }
}
