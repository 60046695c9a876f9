using System;
using System.Diagnostics;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Dialog offering a newer version. Yes downloads its setup, which in this edition shows the
    /// demo message, as About's DownloadSetup does.
    /// </summary>
    public class UpdateViewModel : DialogViewModel
    {
        RelayCommand openNews;

        public UpdateViewModel(CookDiaryViewModel cookDiaryVM, string newVersion, string updateUrl, string newsUrl)
        {
            CookDiaryVM = cookDiaryVM;
            NewVersion = newVersion;
            NewsUrl = newsUrl;
        }

        public CookDiaryViewModel CookDiaryVM { get; private set; }

        public string NewVersion { get; private set; }

        public string NewsUrl { get; private set; }

        public ICommand OpenNews
        {
            get { return openNews ?? (openNews = new RelayCommand(openNewsExecute)); }
        }

        private void openNewsExecute()
        {
            // The shell opens the news page in the default browser.
            Process.Start(new ProcessStartInfo(NewsUrl));
        }

        protected override void yesExecute()
        {
            CookDiaryVM.CallShowDemo(new ShowDemoArgs(Resources.DefaultDemoMessage));
            base.yesExecute();
        }
    }
}
