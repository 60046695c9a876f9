//................................................................................................^
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    //................................................................................................^
    /// <summary>
    /// Interaction logic for CookingView.xaml
    /// </summary>
    public partial class CookingView : UserControl
    {
        //................................................................................................^
        #region private delegates

        private delegate void VoidDelegate();

        #endregion

        //................................................................................................^
        #region Constructor

        public CookingView()
        {
            // Whenever a close-choose-recipe message arrives, the view switches back to the state
            // that shows the choose-recipe button.
            InitializeComponent();

            // register messenger
            Messenger.Default.Register<CloseChooseRecipeMessage>(this, (msg)
                => CloseChooseRecipe(msg));
        }

        #endregion

        //................................................................................................^
        #region private methods

        private void CloseChooseRecipe(CloseChooseRecipeMessage msg)
        {
            // Passing true lets any transitions defined for the state animate the change.
            VisualStateManager.GoToState(this, "ShowChooseRecipeButton", true);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is requested only when the control turns visible, not when it is hidden.
            if (this.Visibility == Visibility.Visible)
            {
                // Focus is posted at Input priority instead of being set at once. Input ranks
                // below Render and Loaded, so it runs after that pending work for the newly shown
                // control.
                this.Dispatcher.BeginInvoke(new VoidDelegate(setFocus), DispatcherPriority.Input);
            }
        }

        private void setFocus()
        {
            // Sets logical focus within this control's focus scope and then keyboard focus, so
            // arrow keys reach the PreviewKeyDown handler of the instructions control.
            FocusManager.SetFocusedElement(this, this.InstructionsItemsControl);
            Keyboard.Focus(InstructionsItemsControl);
        }

        /// <summary>
        /// Left steps the selected recipe back one instruction and Right steps it forward. With no
        /// selected recipe, or any other key, nothing happens.
        /// </summary>
        private void SelectInstruction(CookingViewModel cookingVM, Key key)
        {
            RecipeViewModel vm = cookingVM.SelectedRecipeVM;
            if (vm != null)
            {
                switch (key)
                {
                    case Key.Left:
                        vm.SelectPreviousInstruction.Execute(null);
                        break;
                    case Key.Right:
                        vm.SelectNextInstruction.Execute(null);
                        break;
                }

            }
        }

        #endregion

        //................................................................................................^
        #region event handlers

        private void InstructionsItemsControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move between recipes, and Left and Right move between instructions.
            // These four keys are marked handled even when no recipe is selected, so the items
            // control does not act on them too. Other keys pass through, and nothing is handled
            // when the DataContext is not a CookingViewModel.
            CookingViewModel cookingVM = this.DataContext as CookingViewModel;
            if (cookingVM != null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        cookingVM.SelectPrevious.Execute(null);
                        e.Handled = true;
                        break;
                    case Key.Down:
                        cookingVM.SelectNext.Execute(null);
                        e.Handled = true;
                        break;
                    case Key.Left:
                    case Key.Right:
                        SelectInstruction(cookingVM, e.Key);
                        e.Handled = true;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }
    //................................................................................................v
}
