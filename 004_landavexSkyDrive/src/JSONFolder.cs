/*
 * Holds a folder's identifier, name and last update time, all fixed by the constructor and
 * read-only outside the class.
 */
using System;

namespace landavex.SkyDrive
{
    public class JSONFolder
    {
        public JSONFolder(string id, string name, DateTime updateTime)
        {
            ID = id;
            Name = name;
            UpdateTime = updateTime;
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public DateTime UpdateTime { get; private set; }
    }
}
