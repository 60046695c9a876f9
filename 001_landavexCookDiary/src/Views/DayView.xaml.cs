/*
 * Handles dragging recipes and menus onto a day's meal areas, and starting drags from items shown
 * in the view. Dragged data always travels under the format key "ItemViewModel". The same
 * DropPossible check sets the cursor effect on DragOver and the highlight adorner on DragEnter,
 * and Drop copies or moves the recipes and then hides the adorner. A drag begins in
 * PreviewMouseMove once the pointer leaves the threshold area around the point stored by
 * PreviewMouseDown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using landavex.CookDiary.Localization;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for DayView.xaml
    /// </summary>
    public partial class DayView : UserControl
    {
        #region Instance Vars
        /// <summary>
        /// Stays null until the first drag event reads the MouseOverAdorner property, which creates
        /// it.
        /// </summary>
        private MouseOverAdorner mouseOverAdorner;
        /// <summary>
        /// Window-relative point of the last mouse press (GetPosition(null)), compared against
        /// later moves to detect a drag.
        /// </summary>
        private Point mouseStartPosition;         
        #endregion

        #region Public Methods
        public DayView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Properties
        private MouseOverAdorner MouseOverAdorner
        {
            get
            {
                if (this.mouseOverAdorner == null)
                {
                    // Built once, hidden at first, and placed on MainPanel's adorner layer; later
                    // accesses only toggle its visibility.
                    this.mouseOverAdorner = new MouseOverAdorner(this.MainPanel)
                    {
                        Visibility = Visibility.Hidden
                    };
                    AdornerLayer.GetAdornerLayer(this.MainPanel).Add(this.mouseOverAdorner);
                }

                return this.mouseOverAdorner;
            }
        }
        #endregion

        #region Helper Methods

        #region Drag and Drop
        /// <summary>
        /// Returns true and sets e.Effects only for an allowed drop. When it returns false it
        /// leaves e.Effects untouched, so DragOver must reset it to None.
        /// </summary>
        private bool DropPossible(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("ItemViewModel"))
            {
                var itemVM = e.Data.GetData("ItemViewModel") as ItemViewModel;
                if (itemVM != null)
                {
                    var recipeVM = itemVM as RecipeViewModel;
                    if (recipeVM != null)
                    {
                        var targetVM = (sender as FrameworkElement).DataContext as MealViewModel;
                        if (targetVM != null && !targetVM.ContainsRecipe(recipeVM.Recipe))
                        {
                            // A recipe dragged out of another meal is moved, because its parent is
                            // a MealViewModel; one from anywhere else, such as the recipe list, is
                            // copied.
                            e.Effects = recipeVM.ParentVM is MealViewModel ? DragDropEffects.Move : DragDropEffects.Copy;
                            return true;
                        }
                    }
                    else
                    {
                        var menuVM = itemVM as MenuViewModel;
                        if (menuVM != null)
                        {
                            var targetVM = (sender as FrameworkElement).DataContext as MealViewModel;
                            if (targetVM != null)
                            {
                                // A menu is accepted if at least one of its recipes is missing
                                // from the target. For example, a menu of three recipes where two
                                // are already in the meal is still a valid Copy target for the
                                // third.
                                foreach (var rVM in menuVM.AllRecipeVMs)
                                {
                                    if (!targetVM.ContainsRecipe(rVM.Recipe))
                                    {
                                        e.Effects = DragDropEffects.Copy;
                                        return true;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return false;
        }

        private void DayBorder_DragOver(object sender, DragEventArgs e)
        {
            if (!this.DropPossible(sender, e))
            {
                e.Effects = DragDropEffects.None;
            }

            // Marking the event handled keeps the effect chosen here from being overridden by
            // handlers further up the tree.
            e.Handled = true;
        }

        private void DayBorder_Drop(object sender, DragEventArgs e)
        {
            var source = e.Data.GetData("ItemViewModel") as ItemViewModel;
            if (source != null)
            {
                var target = (sender as FrameworkElement).DataContext as MealViewModel;
                if (target != null)
                {
                    var menuVM = source as MenuViewModel;
                    if (menuVM != null)
                    {
                        // Each recipe is checked again here, so a menu drop adds only the recipes
                        // the meal lacks and skips duplicates.
                        foreach (var recipeVM in menuVM.AllRecipeVMs)
                        {
                            if (!target.ContainsRecipe(recipeVM.Recipe))
                            {
                                AddRecipeToMeal(e, recipeVM, target);
                            }
                        }
                    }
                    else
                    {
                        var recipeVM = source as RecipeViewModel;
                        if (recipeVM != null)
                        {
                            AddRecipeToMeal(e, source, target);
                        }
                    }                    
                }
            }

            this.MouseOverAdorner.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Adds the model item to the meal's folder, then builds a matching view model for it. For
        /// example, an item of type X.Recipe becomes landavex.CookDiary.ViewModels.RecipeViewModel.
        /// That class must be in this assembly and take (CookDiaryVM, item, meal).
        /// </summary>
        private static void AddRecipeToMeal(DragEventArgs e, ItemViewModel itemVM, MealViewModel mealVM)
        {
            // The model item joins the meal's folder before its view model is built, and the view
            // model then receives that same item.
            mealVM.FolderVM.Folder.Children.Add(itemVM.Item);

            //create type name by using terminated by 'ViewModel'
            string[] splittedNames = itemVM.Item.GetType().ToString().Split('.');
            // Only the last dot-separated segment of the full type name is kept; an item of type
            // A.B.Recipe gives "Recipe".
            string className = splittedNames.Last();
            var type = Type.GetType("landavex.CookDiary.ViewModels." + className + "ViewModel");

            //create instance of viewmodel  
            var recipeVM = (ItemViewModel)System.Activator.CreateInstance(type, mealVM.CookDiaryVM, itemVM.Item, mealVM);
            mealVM.FolderVM.All.Add(recipeVM);

            // On a move the item has already been added to the new meal, so removing it from its
            // old folder completes the transfer.
            if (e.Effects == DragDropEffects.Move)
            {
                itemVM.ParentVM.FolderVM.RemoveChild(itemVM, false, false);
            }
        }

        private void DayBorder_DragEnter(object sender, DragEventArgs e)
        {
            // Re-evaluated on every entry because the dragged item and the target meal can differ
            // between areas.
            this.MouseOverAdorner.Visibility = this.DropPossible(sender, e) ? Visibility.Visible : Visibility.Hidden;
        }

        private void DayBorder_DragLeave(object sender, DragEventArgs e)
        {
            this.MouseOverAdorner.Visibility = Visibility.Hidden;
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Recorded in the preview phase, so the start point is captured even if a child
            // element handles the press.
            this.mouseStartPosition = e.GetPosition(null);
        }

        private void Border_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            // The difference is measured per axis. For example, a press at (100,100) and a move to
            // (103,100) give an X distance of 3, which starts a drag only if it passes the
            // horizontal threshold.
            Vector diff = this.mouseStartPosition - mousePos;

            // A drag starts once the horizontal or the vertical move passes its system threshold.
            if (e.LeftButton == MouseButtonState.Pressed && (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                // Get the data object of the dragged item.
                var dataObj = new DataObject("ItemViewModel", (sender as FrameworkElement).DataContext as ItemViewModel);

                // Initialize the drag operation.
                DragDrop.DoDragDrop(sender as DependencyObject, dataObj, DragDropEffects.Move);
            }
        }
        #endregion

        #endregion
    }
}
