/*
 * Event arguments carrying one string Id, set once in the constructor and read-only afterwards.
 */
using System;

namespace landavex.CookDiary.Models
{
    public class LoadCookDiaryErrorArgs : EventArgs
    {
        public LoadCookDiaryErrorArgs(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
