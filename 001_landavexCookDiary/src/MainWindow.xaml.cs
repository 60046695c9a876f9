/*
 * Hosts the main views and shows one at a time. showWindow is registered with the default
 * Messenger for ShowWindowMessage; it makes visible the view whose resource ID matches and
 * collapses the rest. The window's size, position and maximized state are read from the
 * application settings at construction. While the window is in its normal state, the size and
 * location handlers track them, and they are written out together with the diary's save when the
 * window closes. Loading the window runs the stored command-line switches and starts
 * ImprovementManager, which Window_Closing stops again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using landavex.CookDiary.ViewModels;
using GalaSoft.MvvmLight.Messaging;

using landavex.CookDiary.Localization;
using System.ComponentModel;

namespace landavex.CookDiary
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
    {
        /// <summary>
        /// Delegate type for the deferred scroll call; it lets BeginInvoke carry the ScrollViewer
        /// argument.
        /// </summary>
        private delegate void ScrollToHomeDelegate(ScrollViewer scrollViewer);

		public MainWindow()
		{
			this.InitializeComponent();
			this.Width = global::landavex.CookDiary.Properties.Settings.Default.MainWindowWidth;
			this.Height = global::landavex.CookDiary.Properties.Settings.Default.MainWindowHeight;
            // A stored coordinate of -1 means no position was saved; any other value is applied,
            // and Manual makes the stored Left and Top take effect.
            if( global::landavex.CookDiary.Properties.Settings.Default.MainWindowPosX != -1 )
            {
                this.Left = global::landavex.CookDiary.Properties.Settings.Default.MainWindowPosX;
                this.WindowStartupLocation = WindowStartupLocation.Manual;
            }
            if( global::landavex.CookDiary.Properties.Settings.Default.MainWindowPosY != -1 )
            {
                this.Top = global::landavex.CookDiary.Properties.Settings.Default.MainWindowPosY;
                this.WindowStartupLocation = WindowStartupLocation.Manual;
            }
            if (global::landavex.CookDiary.Properties.Settings.Default.MainWindowMaximized)
                this.WindowState = WindowState.Maximized;
            // Registration comes before the command runs, so a ShowWindowMessage sent while the
            // recipes view is requested here can already reach showWindow.
            Messenger.Default.Register<ShowWindowMessage>(this, showWindow);
            VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.ShowWindow.Execute(Localization.Resources.MsgShowRecipes);
            this.Title += " - Demo";
		}

		void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Microsoft.Windows.Controls.MessageBox.Show(e.ExceptionObject.ToString(), Localization.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
		}


		void showWindow( ShowWindowMessage showWindowMessage )
        {
            // A view is visible only when the ID equals its own resource string; an ID that
            // matches none of these seven collapses them all.
            this.RecipesThumbnailView.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowRecipes ? Visibility.Visible : Visibility.Collapsed );
            this.MenusView.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowMenus ? Visibility.Visible : Visibility.Collapsed );
            this.MenuView.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowEditMenu ? Visibility.Visible : Visibility.Collapsed );
            this.RecipeView.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowEditRecipe ? Visibility.Visible : Visibility.Collapsed );
            this.ShoppingListView.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowShoppingList ? Visibility.Visible : Visibility.Collapsed );
            this.PrintPreview.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowPrintPreview ? Visibility.Visible : Visibility.Collapsed );
            this.CookingViewContainer.Visibility = ( showWindowMessage.WindowID == Localization.Resources.MsgShowCooking ? Visibility.Visible : Visibility.Collapsed );

            // The scroll is queued at Input priority, which the dispatcher runs after its layout
            // and render work, so the newly visible container is measured before it scrolls.
            if( CookingViewContainer.Visibility == System.Windows.Visibility.Visible )
            {
                // when entering the cooking view scroll to top of preparations-list
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (ScrollToHomeDelegate)((args) =>
                {
                    ScrollToHome(args);
                }), CookingViewContainer);
            }
        }

        /// <summary>
        /// Null-safe wrapper that the queued dispatcher call invokes.
        /// </summary>
        void ScrollToHome(ScrollViewer scrollViewer)
        {
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHome();
            }
        }

        /// <summary>
        /// Order matters: the focused binding is pushed first so that the diary Save includes the
        /// last edit, and settings are saved after the size and location handlers have recorded
        /// their values.
        /// </summary>
        private void Window_Closing( object sender, CancelEventArgs e )
        {
            // The focused text box commits on LostFocus, and closing moves no focus, so it commits here.
            var textBox = Keyboard.FocusedElement as TextBox;
            if ((textBox != null) && (textBox.GetBindingExpression(TextBox.TextProperty) != null))
            {
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            // make sure we are saved at everything
            VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.Save.Execute( null );
            // save settings
            global::landavex.CookDiary.Properties.Settings.Default.Save();


            // Ends what Window_Loaded started with ImprovementManager.Instance.Start.
            ImprovementManager.Instance.Stop();

        }

        private void Window_SizeChanged( object sender, SizeChangedEventArgs e )
        {
            // Every resize resets the cooking view's scroll position to the top.
            CookingViewContainer.ScrollToHome();
            // Only the normal state's size is recorded, so a maximized size never replaces the
            // restored size.
            if( this.WindowState == WindowState.Normal )
            {
                global::landavex.CookDiary.Properties.Settings.Default.MainWindowWidth = e.NewSize.Width;
                global::landavex.CookDiary.Properties.Settings.Default.MainWindowHeight = e.NewSize.Height;
            }
            // The maximized flag is rewritten on every size change, so restoring the window clears
            // it again.
            global::landavex.CookDiary.Properties.Settings.Default.MainWindowMaximized = ( this.WindowState == WindowState.Maximized );
        }

        /// <summary>
        /// Left and Top are stored only in the normal state, so positions reported while minimized
        /// or maximized never replace the restored position that the constructor reads back.
        /// </summary>
        private void Window_LocationChanged( object sender, EventArgs e )
        {
            if( this.WindowState == WindowState.Normal )
            {
                global::landavex.CookDiary.Properties.Settings.Default.MainWindowPosX = this.Left;
                global::landavex.CookDiary.Properties.Settings.Default.MainWindowPosY = this.Top;
            }
        }

        /// <summary>
        /// While the cooking view is visible, focus moving to anything other than a TextBox or
        /// ComboBox is redirected to the instructions list, and the event is marked handled whether
        /// or not it was redirected.
        /// </summary>
        private void Window_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
        {
            if( this.CookingView.Visibility == System.Windows.Visibility.Visible )
            {
                if( e.NewFocus as TextBox == null && e.NewFocus as ComboBox == null )
                    Keyboard.Focus( CookingView.InstructionsItemsControl );
                e.Handled = true;
            }
        }

        /// <summary>
        /// Startup switches run here rather than in OnStartup so that the add commands act once the
        /// main window has loaded; if the current application is not an App, the cast yields null
        /// and the switches are skipped.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var application = System.Windows.Application.Current as App;
            if (application != null)
                application.HandleStartupEventArgs();
            ImprovementManager.Instance.Start();
        }
    }
}
