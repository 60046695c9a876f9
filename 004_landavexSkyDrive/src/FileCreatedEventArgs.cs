/*
 * Event data that carries one created file's identifier, which is set only by the constructor.
 */
using System;

namespace landavex.SkyDrive
{
    public class FileCreatedEventArgs : EventArgs
    {
        public FileCreatedEventArgs(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }
    }
}
