using System;
using System.Collections.Generic;

namespace landavex.SkyDrive
{
    /// <summary>
    /// Contains information for when a Skydrive Files are aquired.
    /// </summary>
    public class FilesAquiredEventArgs : EventArgs
    {
        private List<JSONFile> m_files;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="files">The aquired files.</param>
        public FilesAquiredEventArgs( List<JSONFile> files )
        {
            // The same list instance is kept, not a copy, so later changes to it by the sender or
            // any listener show through to everyone holding these args.
            Files = files;
        }

        /// <summary>
        /// The aquired Files Object.
        /// </summary>
        public List<JSONFile> Files
        {
            get { return m_files; }
            private set { m_files = value; }
        }
    }
}
