/*
 * Dialog view model with a Text that raises a change notification for "Text" on every set. It also
 * has a lazily created command that passes its string parameter to Process.Start, so the parameter
 * names what is opened.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using System.Diagnostics;

namespace landavex.CookDiary.ViewModels
{
    public class DemoViewModel : DialogViewModel
    {
        private string text;
        private RelayCommand<string> openWebPage;

        public DemoViewModel(string text)
        {
            Text = text;
        }

        public string Text 
        { 
            get { return this.text; } 
            set { this.text = value; this.RaisePropertyChanged("Text"); } 
        }

        public ICommand OpenWebPage
        {
            get { return this.openWebPage ?? (this.openWebPage = new RelayCommand<string>(this.openWebPageExecute)); }
        }
        private void openWebPageExecute(string uri)
        {
            Process.Start(new ProcessStartInfo(uri));
        }
    }
}
