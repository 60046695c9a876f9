/*
 * Holds one file's identifier, name, update time, size, type, sharing state and source, all set by
 * the constructor.
 */
using System;

namespace landavex.SkyDrive
{
    public class JSONFile
    {
        public JSONFile(string id, string name, DateTime updateTime, int size, string type, string permission, string source)
        {
            ID = id;
            Name = name;
            UpdateTime = updateTime;
            Size = size;
            Type = type;
            // A case-insensitive check: a permission of "Just Me" gives false and "Everyone" gives
            // true. A null permission throws here.
            IsShared = !(permission.ToLower() == "just me");
            Source = source;
        }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public DateTime UpdateTime { get; private set; }

        public int Size { get; private set; }

        public string Type { get; private set; }

        public bool IsShared { get; private set; }

        public string Source { get; private set; }
    }
}
