/*
 * Confirmation dialog for taking an item out of a folder, which is either a menu or a meal. Text
 * builds the prompt. yesExecute removes the item from both the folder's model children and its
 * view-model list, and when the folder becomes empty it also navigates back and removes the folder
 * from its parent.
 */
using System.Windows;
using landavex.CookDiary.Models;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    public class RemoveItemVMFromFolderVM : DialogViewModel
    {
        FolderViewModel folderVM;
        CookDiaryViewModel cookDiaryVM;

        public RemoveItemVMFromFolderVM(CookDiaryViewModel cookDiaryVM, FolderViewModel folderVM, ItemViewModel itemVM)
        {
            this.folderVM = folderVM;
            ItemVM = itemVM;
            this.cookDiaryVM = cookDiaryVM;
        }

        public ItemViewModel ItemVM { get; private set; }
        /// <summary>
        /// Only recipes get a prompt: a recipe in a meal names the meal's date, and any other
        /// recipe names the folder. Other items, or a meal recipe whose folder isn't a
        /// MealViewModel, give an empty string.
        /// </summary>
        public string Text
        {
            get
            {
                if (ItemVM is RecipeViewModel)
                {
                    var recipeVM = ItemVM as RecipeViewModel;
                    if (recipeVM.InMeal)
                    {
                        var mealVM = folderVM as MealViewModel;
                        if (mealVM != null)
                        {
                            return string.Format(Resources.RemoveRecipeFromMealText, ItemVM.Item.Name, mealVM.Meal.Date);
                        }
                    }
                    else
                    {
                        return string.Format(Resources.RemoveRecipeFromMenuText, ItemVM.Item.Name, folderVM.Folder.Name);
                    }
                }
                return string.Empty;
            }
        }

        protected override void yesExecute()
        {
            if (folderVM != null)
            {
                folderVM.Folder.Children.Remove(ItemVM.Item);
                folderVM.All.Remove(ItemVM);
                // remove previous item also.
                if (folderVM.All.Count == 0)
                {
                    // Back runs before the last AppStates entry is dropped. The empty folder is
                    // then removed from both its parent's model and its parent's view model.
                    cookDiaryVM.Back.Execute(null);
                    cookDiaryVM.AppStates.RemoveAt(cookDiaryVM.AppStates.Count - 1);
                    // also need to remove folder item when there are no more items into it
                    folderVM.Folder.Parent.Folder.Children.Remove(folderVM.Folder);
                    folderVM.ParentVM.FolderVM.All.Remove(folderVM);
                }
            }
            base.yesExecute();
        }
    }
}
