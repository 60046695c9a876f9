/*
 * Declares the token-kind enum and seven event delegate signatures, covering token changes,
 * exceptions, single and multiple files or folders acquired, and file creation; every delegate
 * takes the sender plus its own matching event-args type.
 */
using System;

namespace landavex.SkyDrive
{
    /// <summary>
    /// With default numbering, AccessToken is 0 and RefreshToken is 1, so an unassigned TokenType
    /// field reads as AccessToken.
    /// </summary>
    public enum TokenType { AccessToken, RefreshToken }

    #region Event

    #region TokenChanged

    public delegate void TokenChangedEventHandler(object sender, TokenChangedEventArgs e);

    #endregion

    #region Exception

    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);

    #endregion

    #region FileAquired

    public delegate void FileAquiredEventHandler(object sender, FileAquiredEventArgs e);

    #endregion

    #region FilesAquired

    public delegate void FilesAquiredEventHandler(object sender, FilesAquiredEventArgs e);


    #endregion

    #region FolderAquired    

    public delegate void FolderAquiredEventHandler(object sender, FolderAquiredEventArgs e);

    #endregion

    #region FoldersAquired

    public delegate void FoldersAquiredEventHandler(object sender, FoldersAquiredEventArgs e);

    #endregion    

    #region FileCreated

    public delegate void FileCreatedEventHandler(object sender, FileCreatedEventArgs e);
    #endregion

    #endregion
}
