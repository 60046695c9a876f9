using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Data;

using landavex.CookDiary.Models;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
	/// <summary>
	/// Root of the recipe tree. FolderViewModel creates it by name for a RecipeFolder item.
	/// </summary>
	public class RecipeFolderViewModel : FolderViewModel
	{
		#region ToolBar-related commands

		ToolbarCommand addRecipe;

		#endregion //ToolBar-related commands

		public override ItemViewModel AddNewItem(string itemTypeName)
		{
			ItemViewModel itemVM = base.AddNewItem(itemTypeName);

			// A new recipe opens in the editor, as a new menu does in MenuFolderViewModel.
			if (itemVM is RecipeViewModel)
			{
				CookDiaryVM.CurrentItemVM = itemVM;
				CookDiaryVM.ShowWindow.Execute(Resources.MsgShowEditRecipe);
			}

			return itemVM;
		}

		public RecipeFolderViewModel( CookDiaryViewModel cookDiaryVM, Folder folder, ItemViewModel parentVM )
			: base(cookDiaryVM, folder, parentVM)
		{
		}

		#region FolderViewModel Members

		public override ObservableCollection<ICommand> ToolbarCommands
		{
			get
			{
				return new ObservableCollection<ICommand>()
				{
					AddRecipe,
					AddCategory,
					SortAZ,
					SortZA,
					SortRankAscending,
					SortRankDescending
				};
			}
		}

		/// <summary>
		/// On top of the search filter, a recipe must belong to the category chosen in the
		/// category list.
		/// </summary>
		protected override void AllSorted_Filter(object sender, FilterEventArgs e)
		{
			base.AllSorted_Filter(sender, e);

			var recipeVM = e.Item as RecipeViewModel;
			if (e.Accepted && (recipeVM != null))
			{
				e.Accepted = CookDiaryVM.InSelectedCategory(recipeVM.Recipe);
			}
		}

		#endregion //FolderViewModel Members

		#region ToolBar-related commands

		public ICommand AddRecipe
		{
			get
			{
				// Created once, so the toolbar always gets the same command instance.
				if (addRecipe == null)
					addRecipe =
						new ToolbarCommand(addRecipeExecute, Resources.CommandAddRecipe, true);

				return addRecipe;
			}
		}

		private void addRecipeExecute()
		{
			// AddItem keeps the demo limit.
			AddItem("Recipe");
		}

		#endregion //ToolBar-related commands
	}
}
