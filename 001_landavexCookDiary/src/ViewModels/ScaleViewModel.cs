/*
 * Dialog view model that rescales a recipe to a new number of servings. NewServings starts at the
 * recipe's current servings. On confirmation, the ingredients are replaced with the scaled list
 * and then the new count is stored.
 */
using System;

namespace landavex.CookDiary.ViewModels
{
	public class ScaleViewModel : DialogViewModel
	{
		#region ctor
		public ScaleViewModel(RecipeViewModel recipeVM)
		{
			if (recipeVM == null)
				throw new ArgumentNullException("recipeVM");

			RecipeVM = recipeVM;
			NewServings = RecipeVM.Recipe.Servings;
		}
		#endregion // ctor

		#region Public Properties
		public RecipeViewModel RecipeVM { get; private set; }

		private int newServings;
		public int NewServings
		{
			get
			{
				return newServings;
			}
			set
			{
				newServings = value;
				RaisePropertyChanged("NewServings");
			}
		}
		#endregion // Public Properties

		#region private methods
		protected override void cancelExecute()
		{
			base.cancelExecute();
		}
		protected override void yesExecute()
		{
			// Scale receives the old servings first, so Servings must still hold the old count
			// here; assigning newServings before this line would pass the same count twice.
			RecipeVM.Recipe.Ingredients = RecipeVM.Recipe.Scale(RecipeVM.Recipe.Servings, newServings);
			RecipeVM.Recipe.Servings = newServings;

			base.yesExecute();
		}
		#endregion // private methods
	}
}
