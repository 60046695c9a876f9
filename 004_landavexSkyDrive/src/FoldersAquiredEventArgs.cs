using System;
using System.Collections.Generic;

namespace landavex.SkyDrive
{
    /// <summary>
    /// Contains information for when a Skydrive Folders are aquired.
    /// </summary>
    public class FoldersAquiredEventArgs : EventArgs
    {
        private List<JSONFolder> m_folders;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="folders">The aquired folders.</param>
        public FoldersAquiredEventArgs( List<JSONFolder> folders )
        {
            // The list reference is stored directly rather than copied, so every listener sees the
            // same list, and edits made through Folders affect all of them.
            Folders = folders;
        }

        /// <summary>
        /// The aquired folders Object.
        /// </summary>
        public List<JSONFolder> Folders
        {
            get { return m_folders; }
            private set { m_folders = value; }
        }
    }
}
