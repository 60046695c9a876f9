/*
 * Drives sign-in through the embedded web browser. A SignInMessage navigates it to the sync view
 * model's SignInUrl, and each finished page load passes the page's URI to ParseRedirectUri. Both
 * steps do nothing unless the DataContext is a SyncDialogViewModel.
 */
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public partial class SyncView : UserControl
    {
        public SyncView()
        {
            InitializeComponent();
            Messenger.Default.Register<SignInMessage>(this, SignIn);
        }

        private void SignIn(SignInMessage msg)
        {
            SyncDialogViewModel vm = DataContext as SyncDialogViewModel;
            if (vm != null)
            {
                SignInWebBrowser.Navigate(vm.SyncVM.SignInUrl);
            }
        }

        private void SignInWebBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            SyncDialogViewModel vm = DataContext as SyncDialogViewModel;
            if (vm != null)
            {
                vm.SyncVM.ParseRedirectUri(e.Uri);
            }
        }
    }
}
