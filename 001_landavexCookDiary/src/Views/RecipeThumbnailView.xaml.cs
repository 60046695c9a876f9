/*
 * Shows one recipe thumbnail whose DataContext is expected to be a RecipeViewModel, configured
 * through dependency properties set by the host view. Interactive decides whether the context menu
 * appears as the pointer enters or leaves the grid. The left-button release handler either opens
 * the recipe for editing or sends a SelectItemViewModelMessage for multi-selection, depending on
 * the flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using landavex.CookDiary.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for RecipeThumbnailView.xaml
    /// </summary>
    public partial class RecipeThumbnailView : UserControl
    {

        /// <summary>
        /// All of these fields are assigned in the static constructor, before any instance exists.
        /// </summary>
        public static readonly DependencyProperty InteractiveProperty;
        public static readonly DependencyProperty AllowEditProperty;
        public static readonly DependencyProperty MenuVMProperty;
        public static readonly DependencyProperty MealVMProperty;
        public static readonly DependencyProperty MarkSelectionProperty;
        public static readonly DependencyProperty MultiSelectionSourceProperty;
        public static readonly DependencyProperty MultiSelectionDestProperty;
        public static readonly DependencyProperty SmallThumbsProperty;

        /// <summary>
        /// Registers each property on this type; the two view-model properties default to null and
        /// the six flags to false, so a thumbnail is non-interactive and cannot be edited unless
        /// the host sets them.
        /// </summary>
        static RecipeThumbnailView()
        {
            MenuVMProperty = DependencyProperty.Register(
                "MenuVM", typeof(MenuViewModel), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(null));

            MealVMProperty = DependencyProperty.Register(
                "MealVM", typeof(MealViewModel), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(null));


            InteractiveProperty = DependencyProperty.Register(
                "Interactive", typeof(bool), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(false));

            AllowEditProperty = DependencyProperty.Register(
                "AllowEdit", typeof(bool), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(false));

            MarkSelectionProperty = DependencyProperty.Register(
                "MarkSelection", typeof(bool), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(false));

            MultiSelectionSourceProperty = DependencyProperty.Register(
                "MultiSelectionSource", typeof(bool), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(false));

            MultiSelectionDestProperty = DependencyProperty.Register(
                "MultiSelectionDest", typeof(bool), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(false));

            SmallThumbsProperty = DependencyProperty.Register(
                "SmallThumbs", typeof(bool), typeof(RecipeThumbnailView),
                new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// CLR wrappers over GetValue and SetValue; bindings and styles set the values directly
        /// without calling these accessors, so logic added inside them would be skipped.
        /// </summary>
        public bool Interactive
        {
            get { return (bool)GetValue(InteractiveProperty); }
            set { SetValue(InteractiveProperty, value); }
        }

        public bool AllowEdit
        {
            get { return (bool)GetValue(AllowEditProperty); }
            set { SetValue(AllowEditProperty, value); }
        }

        public MenuViewModel MenuVM
        {
            get { return (MenuViewModel)GetValue(MenuVMProperty); }
            set { SetValue(MenuVMProperty, value); }
        }

        public MealViewModel MealVM
        {
            get { return (MealViewModel)GetValue(MealVMProperty); }
            set { SetValue(MealVMProperty, value); }
        }

        public bool MarkSelection
        {
            get { return (bool)GetValue(MarkSelectionProperty); }
            set { SetValue(MarkSelectionProperty, value); }
        }
        
        public bool MultiSelectionSource
        {
            get { return (bool)GetValue(MultiSelectionSourceProperty); }
            set { SetValue(MultiSelectionSourceProperty, value); }
        }

        public bool MultiSelectionDest
        {
            get { return (bool)GetValue(MultiSelectionDestProperty); }
            set { SetValue(MultiSelectionDestProperty, value); }
        }

        

        public bool SmallThumbs
        {
            get { return (bool)GetValue(SmallThumbsProperty); }
            set { SetValue(SmallThumbsProperty, value); }
        }

        
        public RecipeThumbnailView()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// The context menu's visibility is recomputed from Interactive each time the pointer
        /// enters or leaves the grid, so a change to Interactive shows on the next hover.
        /// </summary>
        private void UpdateStates(bool show)
		{
			MainContextMenu.Visibility = Interactive ? Visibility.Visible : Visibility.Collapsed;
		}

		private void RecipeGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			UpdateStates(true);
		}

		private void RecipeGrid_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			UpdateStates(false);
		}

        /// <summary>
        /// Acts only on a left-button release. With Interactive or AllowEdit set, the recipe's Edit
        /// command runs unless MultiSelectionSource is also set; for example, Interactive=true with
        /// MultiSelectionSource=true sends a selection message instead of editing.
        /// </summary>
        private void Grid_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (Interactive || AllowEdit)
                {
                    if (!MultiSelectionSource)
                    {
                        var recipeViewModel = this.DataContext as RecipeViewModel;
                        if (recipeViewModel != null)
                        {
                            recipeViewModel.Edit.Execute(null);
                        }
                    }
                }

                // The source and destination messages differ only in the first constructor flag;
                // if both flags are set, two messages are sent for the same recipe.
                if (MultiSelectionSource)
                    {
                    // A DataContext that is not a RecipeViewModel makes each branch do nothing.
                    var recipeViewModel = this.DataContext as RecipeViewModel;
                    if (recipeViewModel != null)
                    {
                        Messenger.Default.Send<SelectItemViewModelMessage>(new SelectItemViewModelMessage(recipeViewModel, false, true));
                    }
                }

                if (MultiSelectionDest)
                    {
                    var recipeViewModel = this.DataContext as RecipeViewModel;
                    if (recipeViewModel != null)
                    {
                        Messenger.Default.Send<SelectItemViewModelMessage>(new SelectItemViewModelMessage(recipeViewModel, true, true));
                    }
                }
            }

        }
    }
}
