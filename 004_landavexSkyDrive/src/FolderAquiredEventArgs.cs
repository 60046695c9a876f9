using System;

namespace landavex.SkyDrive
{
    /// <summary>
    /// Contains information for when a Skydrive Folder is aquired.
    /// </summary>
    public class FolderAquiredEventArgs : EventArgs
    {
        private JSONFolder m_folder;
        private Object m_userToken;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="folder">The aquired folder.</param>
        /// <param name="userToken">An optional user token.</param>
        public FolderAquiredEventArgs( JSONFolder folder, Object userToken = null )
        {
            // Neither argument is checked; a null folder is stored as is.
            Folder = folder;
            // The token defaults to null when omitted, so listeners cannot tell an omitted token
            // from an explicit null. It is handed back unchanged for the caller to match requests.
            UserToken = userToken;
        }

        /// <summary>
        /// The aquired folder Object.
        /// </summary>
        public JSONFolder Folder
        {
            get { return m_folder; }
            private set { m_folder = value; }
        }

        /// <summary>
        /// Gets the user token provided to the constructor.
        /// </summary>
        public Object UserToken
        {
            get { return m_userToken; }
            private set { m_userToken = value; }
        }
    }
}
