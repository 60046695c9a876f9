/*
 * Specializes the menu folder view model for meals: it shows no toolbar commands and finds or
 * creates the meal for a given date.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using GalaSoft.MvvmLight.CommandWpf;

using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
	public class MealFolderViewModel : MenuFolderViewModel
	{
		public MealFolderViewModel(CookDiaryViewModel cookDiaryVM, Folder folder, ItemViewModel parentVM)
			: base(cookDiaryVM, folder, parentVM)
		{
		}

		#region MenuFolderViewModel Members

		/// <summary>
		/// A new empty collection is returned on each read, so no add or sort buttons appear for
		/// meals.
		/// </summary>
		public override ObservableCollection<ICommand> ToolbarCommands
		{
			get
			{
				return new ObservableCollection<ICommand>();
			}
		}

		/// <summary>
		/// Matches on exact DateTime equality, so the same day with a different time of day creates
		/// a new meal.
		/// </summary>
		public MealViewModel FindMealVMByDate(DateTime dateTime )
		{
			foreach (MealViewModel mealVM in All)
			{
				if (mealVM.Meal.Date == dateTime)
					return mealVM;
			}

			// This runs the menu folder override, which skips the editor window for meals; the
			// result is null if the new item is not a MealViewModel.
			MealViewModel output = AddNewItem("Meal") as MealViewModel;

			if (output != null)
			{
				output.Meal.Date = dateTime;
				return output;
			}

			return null;
		}

		#endregion //MenuFolderViewModel Members
	}
}
