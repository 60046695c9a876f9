/*
 * Presents a menu as an editable folder of courses and recipes, with toolbar commands to add
 * courses, cook, build a shopping list and print. Two parallel orders are kept in step: the
 * model's Menu.Children and the view-model list All, which MoveUp and MoveDown reorder by the same
 * indices. AllRecipeVMs flattens the menu one level deep, taking recipes placed directly in it
 * plus the recipes inside each course. That flattened list feeds the servings propagation, the
 * cook and shopping-list checks, and GetFirstRecipeVM. Printing, cooking and showing windows are
 * passed on to CookDiaryVM commands, with this menu as the parameter.
 */
using System.Collections.ObjectModel;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Localization;
using landavex.CookDiary.Models;
using landavex.CookDiary.Properties;
using Resources = landavex.CookDiary.Localization.Resources;

namespace landavex.CookDiary.ViewModels
{
    public class MenuViewModel : FolderViewModel, IPrintable
    {
        #region Fields

        ToolbarCommand showPrintPreview;

        RelayCommand<CourseViewModel> moveUp;
        RelayCommand<CourseViewModel> moveDown;
        int shoppingListServings;
        ToolbarCommand addCourse;
        ToolbarCommand showShoppingList;
        ToolbarCommand cookNow;
        #endregion

        #region IPrintable

        public string TemplateType
        {
            get
            {
                return "MenuPrintTemplate";
            }
        }

        public string TemplateName
        {
            get
            {
                return Resources.Menu;
            }
        }

        public PageOrientation PageOrientation
        {
            get
            {
                // Reading and writing go straight through to the application settings, so every
                // menu shares one print orientation.
                return Settings.Default.PrintingPageOrientationMenu;
            }
            set
            {
                Settings.Default.PrintingPageOrientationMenu = value;
            }
        }

        #endregion

        #region Command implementations

        protected override void editExecute()
        {
            // The base edit runs first, then the edit-menu window is requested through the diary
            // view model.
            base.editExecute();
            CookDiaryVM.ShowWindow.Execute(Resources.MsgShowEditMenu);
        }

        #region Print

        public ICommand ShowPrintPreview
        {
            get
            {
                return showPrintPreview ?? (showPrintPreview = new ToolbarCommand(showPrintPreviewExecute, canShowPrintPreview, Resources.CommandShowPrintPreview, true));
            }
        }

        private bool canShowPrintPreview()
        {
            // The print preview command is enabled exactly when the diary-level preview accepts
            // this menu.
            return CookDiaryVM.ShowPrintPreview.CanExecute(this);
        }

        private void showPrintPreviewExecute()
        {
            CookDiaryVM.ShowPrintPreview.Execute(this);
            ImprovementManager.Instance.TrackEvent("Menu", "ShowPrintPreview");
        }

        #endregion

        #region ShoppingList

        private void showShoppingListExecute()
        {
            // A new shopping list is built with this menu as its only folder. The new view model
            // is installed as CurrentItemVM and updated before the window message is sent, so the
            // window opens on filled data.
            ShoppingList shoppingList = new ShoppingList(CookDiaryVM.CookDiary, Item);
            shoppingList.Folders.Add(Menu);
            CookDiaryVM.CurrentItemVM = new ShoppingListViewModel(CookDiaryVM, shoppingList, this);
            (CookDiaryVM.CurrentItemVM as ShoppingListViewModel).Update();

            CookDiaryVM.ShowWindow.Execute(Resources.MsgShowShoppingList);
            ImprovementManager.Instance.TrackEvent("Menu", "ShowShoppingList");
        }

        public ICommand MoveUp
        {
            get
            {
                return moveUp ?? (moveUp = new RelayCommand<CourseViewModel>(moveUpExecute, canMoveUpExecute));
            }
        }

        private bool canMoveUpExecute(CourseViewModel courseVM)
        {
            // IndexOf returns -1 for a course that is not in All, so the "> 0" test rejects it.
            // The first entry, at index 0, cannot move up either.
            return courseVM != null && All.Count > 0 && All.IndexOf(courseVM) > 0;
        }

        private void moveUpExecute(CourseViewModel courseVM)
        {
            if (courseVM != null)
            {
                int oldIndex = All.IndexOf(courseVM);
                int newIndex = oldIndex - 1;

                if (newIndex >= 0)
                {
                    // The same index pair is applied to both collections, which relies on
                    // Menu.Children and All holding the same items in the same order. For example,
                    // a course at index 2 moves to index 1 in both.
                    Menu.Children.Move(oldIndex, newIndex);
                    All.Move(oldIndex, newIndex);
                }
            }
        }

        public ICommand MoveDown
        {
            get
            {
                return moveDown ?? (moveDown = new RelayCommand<CourseViewModel>(moveDownExecute, canMoveDownExecute));
            }
        }

        private bool canMoveDownExecute(CourseViewModel courseVM)
        {
            // For the last entry, IndexOf equals Count - 1, so the check fails. With three
            // entries, only indices 0 and 1 can move down.
            return courseVM != null && All.Count > 0 && All.IndexOf(courseVM) < All.Count - 1;
        }

        private void moveDownExecute(CourseViewModel courseVM)
        {
            if (courseVM != null)
            {
                int oldIndex = All.IndexOf(courseVM);
                int newIndex = oldIndex + 1;

                if (newIndex < All.Count)
                {
                    Menu.Children.Move(oldIndex, newIndex);
                    All.Move(oldIndex, newIndex);
                }
            }
        }

        #endregion 
        #endregion

        /// <summary>
        /// The base constructor runs first. Setting servings to 1 then pushes that value to every
        /// recipe view model found in All at this point.
        /// </summary>
        public MenuViewModel(CookDiaryViewModel cookDiaryVM, Menu menu, ItemViewModel parent)
            : base(cookDiaryVM, menu, parent)
        {
            ShoppingListServings = 1;
        }

        #region Base class overrides

        public new Menu Menu
        {
            get
            {
                // This returns null if the wrapped item is not a Menu.
                return Item as Menu;
            }
        }

        public ObservableCollection<RecipeViewModel> AllRecipeVMs
        {
            get
            {
                // A new collection is built on every read. Callers such as the servings setter and
                // the can-execute checks therefore each walk the whole menu again.
                ObservableCollection<RecipeViewModel> allRecipeVMs = new ObservableCollection<RecipeViewModel>();

                foreach (ItemViewModel itemVM in All)
                {
                    RecipeViewModel recipeVM = itemVM as RecipeViewModel;
                    if (recipeVM != null)
                    {
                        allRecipeVMs.Add(recipeVM);
                    }
                    else
                    {
                        CourseViewModel courseVM = itemVM as CourseViewModel;
                        if (courseVM != null)
                        {
                            foreach (RecipeViewModel innerRecipeVM in courseVM.All)
                            {
                                allRecipeVMs.Add(innerRecipeVM);
                            }
                        }
                    }
                }

                return allRecipeVMs;
            }
        }

        public int ShoppingListServings
        {
            get
            {
                return shoppingListServings;
            }
            set
            {
                // There is no equality check, so the same value is still pushed to all recipes
                // again: those placed directly in the menu and those in its courses.
                shoppingListServings = value;
                RaisePropertyChanged("ShoppingListServings");
                foreach (RecipeViewModel recipeVM in AllRecipeVMs)
                {
                    recipeVM.ShoppingListServings = value;
                }
            }
        }

        #region Toolbar commands

        public override ObservableCollection<ICommand> ToolbarCommands
        {
            get
            {
                // A new collection is returned on each read, but the commands inside are the
                // cached instances, so bindings see the same command objects every time.
                return new ObservableCollection<ICommand>() { AddCourse, CookNow, ShowShoppingList, ShowPrintPreview };
            }
        }

        protected override bool canAddFolderExecute()
        {
            // Generic folders cannot be added to a menu. Courses are added through AddCourse
            // instead.
            return false;
        }

        protected override bool canEditExecute()
        {
            // Editing requires at least one child course or recipe in the model.
            return Menu.Children.Count > 0;
        }

        #region AddCourse

        public ICommand AddCourse
        {
            get
            {
                return addCourse ?? (addCourse = new ToolbarCommand(addCourseExecute, canAddCourseExecute, Resources.CommandAddCourse, true));
            }
        }

        protected virtual bool canAddCourseExecute()
        {
            return true;
        }

        private void addCourseExecute()
        {
            // The base helper is asked for an item by its type name.
            AddItem("Course");
            ImprovementManager.Instance.TrackEvent("Menu", "AddCourse");
        }

        #endregion

        #region ShowShoppingList

        public ICommand ShowShoppingList
        {
            get
            {
                return showShoppingList ?? (showShoppingList = new ToolbarCommand(showShoppingListExecute, canShowShoppingList, Resources.CommandCreateShoppingList, Resources.CommandCreateShoppingListImageSource, true));
            }
        }

        private bool canShowShoppingList()
        {
            // Both conditions must hold. All may be non-empty while holding only empty courses, in
            // which case no shopping list is offered.
            return (All.Count > 0 && AllRecipeVMs.Count > 0);
        }

        #endregion

        #region Cook now

        public ICommand CookNow
        {
            get
            {
                return cookNow ?? (cookNow = new ToolbarCommand(cookNowExecute, canCookNow, Resources.CommandCookNow, Resources.CommandCookNowImageSource, true));
            }
        }

        private bool canCookNow()
        {
            return AllRecipeVMs.Count > 0;
        }

        private void cookNowExecute()
        {
            // Now update instructions child
            foreach (RecipeViewModel recipeVM in AllRecipeVMs)
            {
                // Instructions are refreshed for every recipe, direct or inside a course, before
                // the cook view is opened. That way the cook view reads current steps.
                recipeVM.UpdateAllInstructions();
            }

            // The menu itself is the parameter, so the cook command works from the whole menu
            // rather than from a single recipe.
            CookDiaryVM.CookNow.Execute(this);
            ImprovementManager.Instance.TrackEvent("Menu", "CookNow");
        }

        #endregion

        #endregion 
        #endregion

        #region Overrides

        public override ItemViewModel AddNewItem(string itemTypeName)
        {
            ItemViewModel itemVM = base.AddNewItem(itemTypeName);
            if (itemVM != null)
            {
                // Focus is requested only when the base actually created an item. A null result
                // sends nothing and is returned as is.
                Messenger.Default.Send<FocusElementMessage>(new FocusElementMessage(itemVM));
            }

            return itemVM;
        }

        #endregion

        #region Misc methods

        /// <summary>
        /// The menu's first recipe, from the first course that holds one (an empty first course
        /// would leave cooking without a recipe). Returns null when the menu has no recipe.
        /// </summary>
        public RecipeViewModel GetFirstRecipeVM()
        {
            ObservableCollection<RecipeViewModel> allRecipeVMs = AllRecipeVMs;
            // The result is the first entry of the flattened list, or null when it is empty.
            return allRecipeVMs.Count > 0 ? allRecipeVMs[0] : null;
        }
        #endregion
    }
}
