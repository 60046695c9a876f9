/*
 * Rename dialog for either an item or a category. The constructor that is used decides which of
 * ItemVM and CategoryVM is set, and Input starts as the current name. Confirming is allowed only
 * while Input is non-empty.
 */
using System;
using System.Linq;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class RenameItemViewModel : InputViewModel
    {
        public RenameItemViewModel(ItemViewModel itemVM)
        {
            if (itemVM == null) throw new ArgumentNullException("itemVM");
            ItemVM = itemVM;
            Input = ItemVM.Item.Name;
        }

        public RenameItemViewModel(CategoryViewModel categoryVM)
        {
            if (categoryVM == null) throw new ArgumentNullException("categoryVM");
            CategoryVM = categoryVM;
            Input = categoryVM.Category.Name;
        }

        public ItemViewModel ItemVM { get; private set; }
        public CategoryViewModel CategoryVM { get; private set; }

        protected override bool canYesExecute()
        {
            return !string.IsNullOrEmpty(Input);
        }

        protected override void yesExecute()
        {
            // An item rename only sets the model's name.
            if (ItemVM != null)
            {
                ItemVM.Item.Name = Input;
            }
            
            if (CategoryVM != null)
            {
                string oldName = CategoryVM.Category.Name;
                string newName = Input;

                // Each recipe in the flat recipe tree loses the first category whose name exactly
                // equals the old name and gains a new Category with the new name at the end of its
                // list. As a result, that category's position in the recipe changes.
                foreach (RecipeViewModel recipeVM in VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.RecipeRootVM.AllFlat.OfType<RecipeViewModel>())
                {
                    int index = recipeVM.Recipe.Categories.FindIndex(x => x.Name == oldName);
                    if (index != -1)
                    {
                        recipeVM.Recipe.Categories.RemoveAt(index);
                        recipeVM.Recipe.Categories.Add(new Category(newName));
                        recipeVM.UpdateCategories();
                    }
                }
                CategoryVM.Category.Name = newName;
                // The recipes' updates rebuilt the list before this rename; rebuilt again, it
                // lists the new name once.
                VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.UpdateCustomCategories();
            }
            base.yesExecute();
        }
    }
}
