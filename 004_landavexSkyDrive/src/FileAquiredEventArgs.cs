using System;

namespace landavex.SkyDrive
{
    /// <summary>
    /// Contains information for when a Skydrive File is aquired.
    /// </summary>
    public class FileAquiredEventArgs : EventArgs
    {
        private JSONFile m_file;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="file">The aquired file.</param>
        public FileAquiredEventArgs( JSONFile file )
        {
            // The file is stored as passed, null included. The private setter means listeners can
            // read the file but never replace it.
            File = file;
        }

        /// <summary>
        /// The aquired File Object.
        /// </summary>
        public JSONFile File
        {
            get { return m_file; }
            private set { m_file = value; }
        }
    }
}
