/*
 * Shows a menu as a thumbnail and turns left-clicks into actions chosen by its bindable flags. The
 * flags are dependency properties: all default to false, and ImageHeight defaults to 100. The
 * DataContext is expected to be a MenuViewModel; other contexts cause no action. Editing opens on
 * click when the thumbnail is interactive or editable and isn't a multi-selection source. Source
 * and destination modes each send a SelectItemViewModelMessage through the MVVM Light messenger.
 * Entering or leaving the grid shows or collapses the context menu according to Interactive.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public partial class MenuThumbnailView : UserControl
    {
        public static DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(MenuThumbnailView), new PropertyMetadata(100.0));
		public static DependencyProperty InteractiveProperty = DependencyProperty.Register("Interactive", typeof(bool), typeof(MenuThumbnailView), new FrameworkPropertyMetadata(false));
        public static DependencyProperty MarkSelectionProperty = DependencyProperty.Register("MarkSelection", typeof(bool), typeof(MenuThumbnailView), new FrameworkPropertyMetadata(false));
        public static DependencyProperty MultiSelectionSourceProperty = DependencyProperty.Register("MultiSelectionSource", typeof(bool), typeof(MenuThumbnailView), new FrameworkPropertyMetadata(false));
        public static DependencyProperty MultiSelectionDestProperty = DependencyProperty.Register("MultiSelectionDest", typeof(bool), typeof(MenuThumbnailView), new FrameworkPropertyMetadata(false));
		public static DependencyProperty SmallThumbsProperty = DependencyProperty.Register("SmallThumbs", typeof(bool), typeof(MenuThumbnailView), new FrameworkPropertyMetadata(false));
        public static DependencyProperty AllowEditProperty = DependencyProperty.Register("AllowEdit", typeof(bool), typeof(MenuThumbnailView), new FrameworkPropertyMetadata(false));

        public MenuThumbnailView()
        {
            this.InitializeComponent();
        }

        public double ImageHeight
        {
            get { return (double) this.GetValue(ImageHeightProperty); }
            set { this.SetValue(ImageHeightProperty, value); }
        }

		public bool Interactive
		{
			get { return (bool)this.GetValue(InteractiveProperty); }
			set { this.SetValue(InteractiveProperty, value); }
		}

        public bool MarkSelection
        {
            get { return (bool)this.GetValue(MarkSelectionProperty); }
            set { this.SetValue(MarkSelectionProperty, value); }
        }

        public bool MultiSelectionSource
        {
            get { return (bool)this.GetValue(MultiSelectionSourceProperty); }
            set { this.SetValue(MultiSelectionSourceProperty, value); }
        }

        public bool MultiSelectionDest
        {
            get { return (bool)this.GetValue(MultiSelectionDestProperty); }
            set { this.SetValue(MultiSelectionDestProperty, value); }
        }

		public bool SmallThumbs
		{
			get { return (bool)this.GetValue(SmallThumbsProperty); }
			set { this.SetValue(SmallThumbsProperty, value); }
		}

        public bool AllowEdit
        {
            get { return (bool)this.GetValue(AllowEditProperty); }
            set { this.SetValue(AllowEditProperty, value); }
        }

		/// <summary>
		/// The context menu's visibility follows Interactive alone, whether the mouse is entering
		/// or leaving.
		/// </summary>
		private void UpdateStates(bool show)
		{
		    MainContextMenu.Visibility = Interactive ? Visibility.Visible : Visibility.Collapsed;
		}

        private void MenuGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            UpdateStates(true);
        }

        private void MenuGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateStates(false);
        }

        /// <summary>
        /// Only the left button acts. The three checks are independent, so a thumbnail that is both
        /// source and destination sends both messages.
        /// </summary>
        private void menuThumbnailView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (Interactive || AllowEdit)
                {
                    // A multi-selection source never opens the editor, even when Interactive or
                    // AllowEdit is set.
                    if (!MultiSelectionSource)
                    {
                        MenuViewModel menuVM = DataContext as MenuViewModel;
                        if (menuVM != null)
                        {
                            menuVM.Edit.Execute(null);
                        }
                    }
                }

                if (MultiSelectionSource)
                {
                    MenuViewModel menuVM = DataContext as MenuViewModel;
                    if (menuVM != null)
                    {
                        // The source and destination messages differ only in the second argument,
                        // false here and true below.
                        Messenger.Default.Send(new SelectItemViewModelMessage(menuVM, false, true));
                    }
                }

                if (MultiSelectionDest)
                {
                    MenuViewModel menuVM = DataContext as MenuViewModel;
                    if (menuVM != null)
                    {
                        Messenger.Default.Send(new SelectItemViewModelMessage(menuVM, true, true));
                    }
                }
            }
        }
    }
}
