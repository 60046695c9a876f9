using System;
using System.Linq;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Confirmation dialog for deleting every recipe of a category. Each recipe goes as a single
    /// deleted recipe does: from the recipes, the menus and the planner, with its image.
    /// </summary>
    public class DeleteRecipesFromCategoryViewModel : DialogViewModel
    {
        public DeleteRecipesFromCategoryViewModel(CookDiaryViewModel cookDiaryVM, CategoryViewModel categoryVM)
        {
            if (cookDiaryVM == null) throw new ArgumentNullException("cookDiaryVM");
            CookDiaryVM = cookDiaryVM;
            if (categoryVM == null) throw new ArgumentNullException("categoryVM");
            CategoryVM = categoryVM;
        }

        public CookDiaryViewModel CookDiaryVM { get; private set; }

        public CategoryViewModel CategoryVM { get; private set; }

        public string Caption
        {
            get { return Resources.RemoveRecipeCaption; }
        }

        public string Text
        {
            get { return string.Format(Resources.DeleteText, Resources.RecipeRootName, string.Empty, CategoryVM.Category.Name); }
        }

        protected override void yesExecute()
        {
            string name = CategoryVM.Category.Name;
            // AllFlat is a copy, so removing recipes does not disturb the loop.
            foreach (RecipeViewModel recipeVM in CookDiaryVM.RecipeRootVM.AllFlat.OfType<RecipeViewModel>()
                                                 .Where(recipeVM => recipeVM.Recipe.Categories.Any(category => category.Name == name)))
            {
                new RemoveRecipeViewModel(CookDiaryVM, recipeVM).Yes.Execute(null);
            }
            CookDiaryVM.UpdateCustomCategories();

            base.yesExecute();
        }
    }
}
