namespace landavex.SkyDrive
{
    /// <summary>
    /// Common constant variables
    /// </summary>
    public class Common
    {
        public static string RedirectUri = "https://oauth.live.com/desktop";
        public static string RequestUrl = "https://apis.live.net/v5.0/";

        public static string MeSkyDrive = "me/skydrive";
        /// <summary>
        /// Built once from RequestUrl during type initialization, so a later change to RequestUrl
        /// or MeSkyDrive does not update it.
        /// </summary>
        public static string MeSkyDriveUrl = RequestUrl + MeSkyDrive;        
        
        /// <summary>
        /// Like MeSkyDriveUrl, these three keep the RequestUrl value they saw at type
        /// initialization.
        /// </summary>
        public static string MeContactsUrl = RequestUrl + "me/contacts";
        public static string MePictureUrl = RequestUrl + "me/picture";
        public static string MeShareUrl = RequestUrl + "me/share";
        
    }
}
