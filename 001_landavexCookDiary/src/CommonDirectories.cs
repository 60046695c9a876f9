/*
 * Resolves the application's folders and file paths: the per-user data folder and its diary, phone
 * and backup subfolders, the folders of the older diary layouts under the roaming application-data
 * folder, a Resources folder beside the executing assembly, and the log, diary, sample and picture
 * file names. Both static classes take the base data folder from AppInfo.UserAppDataPath through
 * GetAppDataDirectory. Most directory getters call Directory.CreateDirectory before returning, so
 * reading the property is enough to make the folder exist. The file-name getters create no folder
 * of their own, though MyCookDiaryFileName and Version2CookDiaryFileName go through directory
 * getters that do.
 */
using System;
using System.IO;
using System.Reflection;
using Lordevan.Common;

namespace landavex.CookDiary
{
    public static class CommonDirectories
    {
        public static string GetAppDataDirectory()
        {
            return AppInfo.UserAppDataPath();
        }

        public static DirectoryInfo GetAppDataDirectoryInfo()
        {
            // Directory.CreateDirectory also returns info for a folder that already exists, so
            // this call both makes sure the data folder exists and returns it.
            return Directory.CreateDirectory(GetAppDataDirectory());
        }

        public static DirectoryInfo GetResourcesDirectory()
        {
            // The path is joined with a Windows backslash next to the assembly file, and unlike
            // the getters below it does not create the folder.
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Resources";
            return new DirectoryInfo(path);
        }
    }

    public static class Common
    {
        /// <summary>
        /// Each call creates a new, empty folder with a random name under the user's temp folder
        /// and returns its full path; nothing in this class removes it.
        /// </summary>
        public static string GetTempDirectory()
        {
            // create temp directory
            string extractTempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(extractTempFolder);

            return extractTempFolder;
        }

        /// <summary>
        /// Every entry is lower case and carries its leading dot.
        /// </summary>
        public static string[] ImageExtensions = new string[] {
            ".bmp",
            ".jpg",
            ".jpeg",
            ".gif",
            ".png"};

        public static string RecipeOnlineAdress = "http://online.recipebook.example/recipe.html";

        public static string ImageFilter()
        {
            // Filter text for a file dialog: a display part and the matching patterns, separated
            // by '|', covering the same five extensions as ImageExtensions.
            return "Bilddateien (*.bmp;*.gif;*.jpg;*.jpeg;*.png)|*.bmp;*.gif;*.jpg;*.jpeg;*.png";
        }

        public static string ResourcesDirectory
        {
            get
            {
                return CommonDirectories.GetResourcesDirectory().FullName;
            }
        }
        
        public static string Version1UserDiariesDirectory
        {
            get
            {
                // First diary layout, kept under the roaming application-data folder rather than
                // under GetAppDataDirectory; the folder is created on every read.
                string path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\landavex\CookDiary\1x\diaries";
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string Version2UserDiariesDirectory
        {
            get
            {
                // Second diary layout, also under the roaming application-data folder and created
                // on every read.
                string path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\landavex\CookDiary\2x\diary";
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string Version3UserDiariesDirectory
        {
            get
            {
                // Current diary folder; MyCookDiaryDirectory, and through it MyCookDiaryFileName,
                // resolve to this path.
                string path = Path.Combine(CommonDirectories.GetAppDataDirectory(), @"diary");

                // check if directory exists. if not create it.
                Directory.CreateDirectory(path);

                return path;
            }
        }

        public static string MyCookDiaryDirectory
        {
            get
            {
                return Version3UserDiariesDirectory;
            }
        }

        public static string MyCookDiaryPhoneDirectory
        {
            get
            {
                string path = Path.Combine(CommonDirectories.GetAppDataDirectory(), @"phone");

                // check if directory exists. if not create it.
                Directory.CreateDirectory(path);

                return path;
            }
        }

        public static string MyCookDiaryBackupDirectory
        {
            get
            {
                string path = Path.Combine(CommonDirectories.GetAppDataDirectory(), @"backup");

                // check if directory exists. if not create it.
                Directory.CreateDirectory(path);

                return path;
            }
        }

        public static string ErrorFileName
        {
            get
            {
                // The log paths are only built, so writing to them relies on the data folder
                // already existing.
                return Path.Combine(CommonDirectories.GetAppDataDirectory(), "error.log");
            }
        }

        public static string SyncLogFileName
        {
            get
            {
                return Path.Combine(CommonDirectories.GetAppDataDirectory(), "sync.log");
            }
        }

        public static string MyCookDiaryFileName
        {
            get
            {
                // Reading this creates the diary folder through MyCookDiaryDirectory, but not the
                // file itself.
                return Path.Combine(MyCookDiaryDirectory, "cookdiary.xml");
            }
        }

        public static string Version2CookDiaryFileName
        {
            get
            {
                return Path.Combine(Version2UserDiariesDirectory, "cookdiary.xml");
            }
        }

        public static string SampleDiaryFileName
        {
            get
            {
                // German sample when the UI culture's two-letter language is "de", English for
                // every other language, so "fr" gives samples_en.cookdiary.
                string fileName = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? "samples_de.cookdiary" : "samples_en.cookdiary";
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources", fileName);
            }
        }

        /// <summary>
        /// A static field, so the path is computed once when Common is first initialized; the
        /// folder is not created here.
        /// </summary>
        public static string MyPictureFileName = Path.Combine(CommonDirectories.GetAppDataDirectory(), @"profile.jpg");
    }
}
