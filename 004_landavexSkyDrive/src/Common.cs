namespace landavex.SkyDrive
{
    /// <summary>
    /// Common constant variables
    /// </summary>
    public class Common
    {
        public static string RedirectUri = "https://oauth.live.com/desktop";
        public static string RequestUrl = "https://apis.live.net/v5.0/";

        public static string AuthorizeUrl = "https://oauth.live.com/authorize";
        public static string TokenUrl = "https://oauth.live.com/token";

        public static string MeSkyDrive = "me/skydrive";
        /// <summary>
        /// Built from RequestUrl and MeSkyDrive on every read, so a later change to them applies.
        /// </summary>
        public static string MeSkyDriveUrl { get { return RequestUrl + MeSkyDrive; } }
        
        /// <summary>
        /// Like MeSkyDriveUrl, these three follow the current RequestUrl.
        /// </summary>
        public static string MeContactsUrl { get { return RequestUrl + "me/contacts"; } }
        public static string MePictureUrl { get { return RequestUrl + "me/picture"; } }
        public static string MeShareUrl { get { return RequestUrl + "me/share"; } }
        
    }
}
