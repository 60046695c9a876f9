/*
 * View model for the About dialog. It holds the main CookDiaryViewModel and the update checker,
 * both required by the constructor, and it exposes two commands that are created on first access
 * and then cached in their fields.
 */
using System;
using System.Diagnostics;
using landavex.CookDiary.Localization;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;

namespace landavex.CookDiary.ViewModels
{
    public class AboutViewModel : DialogViewModel
    {
        RelayCommand<string> openWebPage;
        RelayCommand downloadSetup;

        public AboutViewModel(CookDiaryViewModel cookDiaryVM, CheckForUpdateViewModel checkForUpdateVM)
        {
            if (cookDiaryVM == null) throw new ArgumentNullException("cookDiaryVM");
            if (checkForUpdateVM == null) throw new ArgumentNullException("checkForUpdateVM");
            CookDiaryVM = cookDiaryVM;
            CheckForUpdateVM = checkForUpdateVM;
        }

        public CheckForUpdateViewModel CheckForUpdateVM { get; private set; }
        public CookDiaryViewModel CookDiaryVM { get; private set; }

        public ICommand OpenWebPage
        {
            get
            {
                return openWebPage ?? (openWebPage = new RelayCommand<string>(openWebPageExecute));
            }
        }

        /// <summary>
        /// The URI arrives from the view as the command parameter; it is passed to Process.Start
        /// and then logged as an event value.
        /// </summary>
        private void openWebPageExecute(string uri)
        {
            Process.Start(new ProcessStartInfo(uri));
            ImprovementManager.Instance.TrackEventValue("About", "OpenWebPage", uri);
        }

        public ICommand DownloadSetup
        {
            get
            {
                return downloadSetup ?? (downloadSetup = new RelayCommand(downloadSetupExecute, canDownloadSetupExecute));
            }
        }

        /// <summary>
        /// The download command is enabled only once the update checker has a non-empty UpdateUrl;
        /// running it shows the default demo message through CookDiaryVM.
        /// </summary>
        private bool canDownloadSetupExecute()
        {
            return !string.IsNullOrEmpty(CheckForUpdateVM.UpdateUrl);
        }

        private void downloadSetupExecute()
        {
            CookDiaryVM.CallShowDemo(new ShowDemoArgs(Resources.DefaultDemoMessage));
        }
    }
}
