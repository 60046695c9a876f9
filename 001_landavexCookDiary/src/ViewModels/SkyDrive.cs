namespace landavex.CookDiary
{
    /// <summary>
    /// Maps local file names to the names of their SkyDrive copies and back. Since 3.2.2.0 a file
    /// keeps its name online (earlier versions added ".txt", which the download still strips).
    /// The phone sync relies on this: it deletes every online file that has no local file of the
    /// same name.
    /// </summary>
    public static class SkyDrive
    {
        public static string GetOnlineFileName(string offlineFileName)
        {
            return offlineFileName;
        }

        public static string GetOfflineFileName(string onlineFileName)
        {
            return onlineFileName;
        }
    }
}
