/*
 * Extends the remove dialog for recipes. Before the base removal runs, the recipe is taken out of
 * every menu found under the menu tree and under the planner, with entries matched by item ID.
 */
using System.Collections.Generic;
using System.Linq;

namespace landavex.CookDiary.ViewModels
{
    public class RemoveRecipeViewModel : RemoveItemViewModel
    {
        //**************************************************************************************************************
        #region Constructor/Destructor

        public RemoveRecipeViewModel(CookDiaryViewModel cookDiaryVM, ItemViewModel itemVM)
            : base(cookDiaryVM, itemVM)
        {
        }

        #endregion

        //**************************************************************************************************************
        #region private methods

        private void RemoveRecipeFrom(RecipeViewModel recipeVM, MenuFolderViewModel menuFolderVM, bool removeEmptyMenus)
        {
            // Walks every item of the folder flatly and, in each menu, removes the entries whose
            // item ID equals the recipe's. When removeEmptyMenus is set, a menu left empty is
            // removed from its menu folder, and scanning that menu stops.
            if ((recipeVM != null) && (menuFolderVM != null))
            {
                foreach (ItemViewModel itemVM in menuFolderVM.AllFlat)
                {
                    MenuViewModel menuVM = itemVM as MenuViewModel;
                    if (menuVM != null)
                    {
                        // Removal goes from the last index down, so the indices still to be
                        // checked stay valid. For example, with entries [A, R, B, R] and recipe R,
                        // i=3 and then i=1 are removed, leaving [A, B].
                        for (int i = menuVM.All.Count - 1; i > -1; i--)
                        {
                            if (menuVM.All[i].Item.ID == recipeVM.Recipe.ID)
                            {
                                menuVM.All.RemoveAt(i);
                                if (removeEmptyMenus && (menuVM.All.Count == 0))
                                {
                                    MenuFolderViewModel menuFolder = menuVM.ParentVM as MenuFolderViewModel;
                                    if (menuFolder != null)
                                    {
                                        menuFolder.RemoveChild(menuVM, false, false);
                                        break;
                                    }
                                }
                            }
                        }

                        // Also drops the recipe's item from the child list of the menu's
                        // underlying folder model, whether or not that menu held the recipe.
                        menuVM.Item.Folder.Children.Remove(recipeVM.Item);
                    }
                }
            }
        }

        #endregion

        //**************************************************************************************************************
        #region override methods

        protected override void yesExecute()
        {
            RecipeViewModel recipeVM = ItemVM as RecipeViewModel;

            if (recipeVM != null)
            {
                // remove from all menus
                RemoveRecipeFrom(recipeVM, CookDiaryVM.MenuRootVM, false);
                // Both calls pass false, so menus emptied here stay in place.
                RemoveRecipeFrom(recipeVM, CookDiaryVM.PlanerVM, false);
            }

            base.yesExecute();
        }

        #endregion
    }
}
