/*
 * Defines a Folder subclass that differs from Folder only in reporting ".menu" as
 * ChildFileExtension. The value is fixed for every instance, and the constructor passes the diary
 * and parent folder straight to Folder.
 */
namespace landavex.CookDiary.Models
{
    public class MenuFolder : Folder
    {
        //**************************************************************************************************************
        #region Constructor

        public MenuFolder(CookDiary cookDiary, Folder parent) : base(cookDiary, parent)
        {
        }

        #endregion

        //**************************************************************************************************************
        #region abstract methods

        public override string ChildFileExtension
        {
            get { return ".menu"; }
        }

        #endregion
    }
}
