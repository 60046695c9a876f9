/*
 * Backs the confirmation dialog for removing an item. Caption and Text choose their localized
 * wording by where the item sits: a meal itself, an item inside a meal, or any other item. On
 * confirmation, yesExecute removes the item from its parent folder. Recipes from the recipe tree
 * and menus from the menu tree are also removed from the planner, and such recipes from the menu
 * tree as well. The base dialog handling then runs.
 */
using System;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    public class RemoveItemViewModel : DialogViewModel
    {
        //**************************************************************************************************************
        #region Constructor/Destructor

        public RemoveItemViewModel(CookDiaryViewModel cookDiaryVM, ItemViewModel itemVM)
        {
            // Both view models are required, so a null fails here instead of later inside Caption,
            // Text or yesExecute.
            if (cookDiaryVM == null) throw new ArgumentNullException("cookDiaryVM");
            CookDiaryVM = cookDiaryVM;
            if (itemVM == null) throw new ArgumentNullException("itemVM");
            ItemVM = itemVM;
        }

        #endregion

        //**************************************************************************************************************
        #region public properties

        public CookDiaryViewModel CookDiaryVM { get; private set; }

        public ItemViewModel ItemVM { get; private set; }

        public string Caption
        {
            get
            {
                // An item whose parent is a meal gets the meal caption with the meal's date. Any
                // other item gets the delete caption with its RealName.
                MealViewModel mealVM = ItemVM.ParentVM as MealViewModel;
                if (mealVM != null)
                {
                    return string.Format(Resources.RemoveMealCaption, mealVM.Meal.Date);
                }
                return string.Format(Resources.DeleteCaption, ItemVM.Item.RealName);
            }
        }

        public string Text
        {
            get
            {
                // The item's own type is tested first. A meal gets the meal text, an item in a
                // meal gets the remove-from-meal text with the meal's formatted date, and anything
                // else gets the generic delete text.
                MealViewModel mealVM = ItemVM as MealViewModel;
                if (mealVM != null)
                {
                    return string.Format(Resources.RemoveMealText, mealVM.Meal.Date);
                }

                mealVM = ItemVM.ParentVM as MealViewModel;
                if (mealVM != null)
                {
                    return string.Format(Resources.RemoveRecipeFromMealText, ItemVM.Item.Name, mealVM.Meal.FormattedDate);
                }

                return string.Format(Resources.DeleteText, ItemVM.Item.Article, ItemVM.Item.RealName, ItemVM.Item.Name);
            }
        }

        #endregion

        //**************************************************************************************************************
        #region abstract methods

        protected override void yesExecute()
        {
            // Only items whose parent is a folder are removed; otherwise only the base handling
            // runs. The third argument is true only when the parent is a recipe folder.
            if (ItemVM.ParentVM.IsFolderVM)
            {
                ItemVM.ParentVM.FolderVM.RemoveChild(ItemVM, false, ItemVM.ParentVM is RecipeFolderViewModel);
                // A recipe whose root is the recipe tree is also removed from the menu tree and
                // from the planner.
                if ((ItemVM is RecipeViewModel) && (ItemVM.RootVM is RecipeFolderViewModel))
                {
                    CookDiaryVM.MenuRootVM.RemoveChild(ItemVM, true, false);
                    CookDiaryVM.PlanerVM.RemoveChild(ItemVM, true, false);
                }
                // A menu removed from the menu tree is also removed from the planner.
                if ((ItemVM is MenuViewModel) && (ItemVM.RootVM == CookDiaryVM.MenuRootVM))
                {
                    CookDiaryVM.PlanerVM.RemoveChild(ItemVM, true, false);
                }
            }

            // Runs after the removals, whichever branch was taken.
            base.yesExecute();
        }

        #endregion
    }
}
