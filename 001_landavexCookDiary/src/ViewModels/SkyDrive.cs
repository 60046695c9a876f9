namespace landavex.CookDiary
{
    /// <summary>
    /// Maps local file names to the names of their SkyDrive copies and back. A file keeps its
    /// name online (the download still strips a ".txt" that files of old versions may carry).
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
