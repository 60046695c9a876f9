/*
 * Menu button bar with a bindable IsModal flag that plays a short animation each time an auto-save
 * finishes.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Media.Animation;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public partial class MainMenuButtonsView : UserControl
    {
        public static DependencyProperty IsModalProperty = DependencyProperty.Register("IsModal", typeof(bool), typeof(MainMenuButtonsView), new FrameworkPropertyMetadata(false));

        public MainMenuButtonsView()
        {
            InitializeComponent();

            // Registering with the default Messenger makes each AutoSaveDoneMessage call
            // AutoSaveDone, which starts AutoSaveStoryboard from this control's own resources with
            // the control as its target scope.
            Messenger.Default.Register<AutoSaveDoneMessage>(this, AutoSaveDone);
        }

        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        private void AutoSaveDone(AutoSaveDoneMessage msg)
        {
            var storyboard = (Storyboard)Resources["AutoSaveStoryboard"];
            storyboard.Begin(this);
        }
    }
}
