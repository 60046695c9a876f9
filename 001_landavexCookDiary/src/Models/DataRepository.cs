/*
 * Creates one process-wide holder for the localized course names, the CookDiaryManager and a
 * SkyDriveClient. The constructor fills the course list from an embedded text resource, reloads
 * the settings and then builds the manager. It applies any server override from the config to the
 * SkyDrive endpoints before the client is created, then sets the client ID and scope. Course and
 * ingredient names are read from German or English resources, chosen by the current UI culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Reflection;
using System.Configuration;

using landavex.SkyDrive;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.Models
{
    public class DataRepository
    {
        #region singleton pattern

        public static readonly DataRepository Instance = new DataRepository();
        /// <summary>
        /// Runs from the static initializer, so an exception thrown here surfaces the first time
        /// Instance is used.
        /// </summary>
        private DataRepository()
        {
            this.RegisterCourses();

            // Settings are reloaded from storage before the manager is constructed.
            Properties.Settings.Default.Reload();
            this.CookDiaryManager = new CookDiaryManager();

            // The server named in the program's config (appSettings "SkyDriveServer") takes the
            // place of the Live service: sign-in and storage are addressed there.
            string server = ConfigurationManager.AppSettings["SkyDriveServer"];
            if (!string.IsNullOrEmpty(server))
            {
                // The parts are joined by plain concatenation, so the server value needs a
                // trailing slash. For example, "S/" gives "S/v5.0/" and "S/oauth/token", while "S"
                // would give "Sv5.0/".
                landavex.SkyDrive.Common.RequestUrl = server + "v5.0/";
                landavex.SkyDrive.Common.AuthorizeUrl = server + "oauth/authorize";
                landavex.SkyDrive.Common.TokenUrl = server + "oauth/token";
                landavex.SkyDrive.Common.RedirectUri = server + "oauth/desktop";
            }

            // The client receives the two-letter UI language, for example "de".
            this.SkyDriveClient = new SkyDriveClient(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                                  
            this.SkyDriveClient.ClientID = Resources.SkyDriveClientId;
            // The two scopes are passed as one space-separated string.
            this.SkyDriveClient.Scope = "wl.offline_access wl.skydrive_update";
        }
        #endregion

        #region methods
        /// <summary>
        /// Same scheme as RegisterCourses: the German resource is Ingredients.txt, any other
        /// culture gets Ingredients_en.txt, and each non-empty CRLF-separated line becomes one
        /// entry.
        /// </summary>
        void RegisterIngredients()
        {
            this.IngredientNames = new List<string>();
            string[] sep = new string[] { "\r\n" };

            // A missing resource yields a null stream, and the StreamReader constructor then
            // throws.
            string resourceName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "landavex.CookDiary.Resources.Ingredients.txt" : "landavex.CookDiary.Resources.Ingredients_en.txt";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            StreamReader reader = new StreamReader(stream);
            if (reader != null)
            {
                var readtoend = reader.ReadToEnd();
                reader.Close();
                var titles = readtoend.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string title in titles)
                {
                    this.IngredientNames.Add(title);
                }
            }
        }
        /// <summary>
        /// Replaces CourseNames with one entry per non-empty CRLF-separated line of Courses.txt
        /// under German, or of Courses_en.txt otherwise.
        /// </summary>
        void RegisterCourses()
        {
            this.CourseNames = new List<string>();
            string[] sep = new string[] { "\r\n" };

            string resourceName = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "landavex.CookDiary.Resources.Courses.txt" : "landavex.CookDiary.Resources.Courses_en.txt";
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            // A missing resource makes this constructor throw, which aborts creation of the
            // singleton.
            StreamReader reader = new StreamReader(stream);
            if (reader != null)
            {
                var readtoend = reader.ReadToEnd();
                reader.Close();
                var titles = readtoend.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string title in titles)
                {
                    this.CourseNames.Add(title);
                }
            }
        }
        #endregion

        #region Properties
        public CookDiaryManager CookDiaryManager { get; private set; }
        public List<string> IngredientNames { get; private set; }
        public List<string> CourseNames { get; private set; }

        public SkyDriveClient SkyDriveClient { get; private set; }
        #endregion
    }
}
