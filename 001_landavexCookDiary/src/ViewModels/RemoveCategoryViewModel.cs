using System;
using System.Linq;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Confirmation dialog for removing a category: Yes takes it from every recipe and from the
    /// custom categories. The recipes themselves stay.
    /// </summary>
    public class RemoveCategoryViewModel : DialogViewModel
    {
        public RemoveCategoryViewModel(CookDiaryViewModel cookDiaryVM, CategoryViewModel categoryVM)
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
            get { return string.Format(Resources.DeleteCaption, CategoryVM.Category.Name); }
        }

        public string Text
        {
            get { return string.Format(Resources.RemoveRecipeFromMenuText, CategoryVM.Category.Name, Resources.RecipeRootName); }
        }

        protected override void yesExecute()
        {
            // Recipes refer to categories by name, so every category of that name goes.
            string name = CategoryVM.Category.Name;
            foreach (RecipeViewModel recipeVM in CookDiaryVM.RecipeRootVM.AllFlat.OfType<RecipeViewModel>())
            {
                if (recipeVM.Recipe.Categories.RemoveAll(category => category.Name == name) > 0)
                {
                    recipeVM.UpdateCategories();
                }
            }
            CookDiaryVM.CookDiary.CustomCategories.RemoveAll(category => category.Name == name);
            CookDiaryVM.UpdateCustomCategories();

            base.yesExecute();
        }
    }
}
