using System;
using System.Configuration;
using System.Net;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Asks a small text file whether a newer version exists. The file holds three lines: the
    /// newest version (e.g. 3.3.0.0), the address of its setup and the address of its news. No
    /// answer, or one that doesn't read like that, means no update.
    /// </summary>
    public class CheckForUpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// Where the version file is read from: the program's config (appSettings
        /// "UpdateVersionFile", on this machine the stand-in server). None means no update.
        /// </summary>
        public static string VersionFileAddress = ConfigurationManager.AppSettings["UpdateVersionFile"];

        public bool UpdatesAvailable { get; private set; }

        public Version NewVersion { get; private set; }

        public string UpdateUrl { get; private set; }

        public string NewsUrl { get; private set; }

        /// <summary>
        /// Returns at once: the file is read on a worker (a web request resolves its host before it
        /// turns asynchronous). The answer is taken on the calling thread, which then gets
        /// PropertyChanged.
        /// </summary>
        public void CheckForUpdates()
        {
            string address = VersionFileAddress;
            Task.Run(() =>
            {
                using (var webClient = new WebClient())
                {
                    return webClient.DownloadString(address);
                }
            }).ContinueWith(task =>
            {
                if (task.Exception == null)
                {
                    ReadVersionFile(task.Result);
                }

                RaisePropertyChanged("NewVersion");
                RaisePropertyChanged("UpdateUrl");
                RaisePropertyChanged("NewsUrl");
                RaisePropertyChanged("UpdatesAvailable");
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ReadVersionFile(string text)
        {
            var lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            Version version;
            // Only a version above the one running is an update.
            if (lines.Length >= 3 && Version.TryParse(lines[0].Trim(), out version)
                && version > typeof(CheckForUpdateViewModel).Assembly.GetName().Version)
            {
                NewVersion = version;
                UpdateUrl = lines[1].Trim();
                NewsUrl = lines[2].Trim();
                UpdatesAvailable = true;
            }
        }
    }
}
