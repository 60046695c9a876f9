/*
 * Folder view model for menus: its toolbar offers adding a menu and A–Z and Z–A sorting, it
 * refuses subfolders, and it opens the edit window for each newly added plain menu.
 */
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using landavex.CookDiary.Models;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
	public class MenuFolderViewModel : FolderViewModel
	{
		#region ToolBar-related commands

		ToolbarCommand addMenu;

		#endregion //ToolBar-related commands

		public override ItemViewModel AddNewItem(string itemTypeName)
		{
			ItemViewModel itemVM = base.AddNewItem(itemTypeName);

			// Meal items are excluded so meals created in code, such as by the meal folder's date
			// lookup, don't pop up the editor.
			if (itemVM is MenuViewModel && !(itemVM is MealViewModel))
			{
				// The new item becomes current before ShowWindow runs, so the edit window opens
				// with it selected.
				CookDiaryVM.CurrentItemVM = itemVM;
				CookDiaryVM.ShowWindow.Execute(Resources.MsgShowEditMenu);
			}

			return itemVM;
		}

		/// <summary>
		/// Initializes a new instance of the MenuFolderViewModel class.
		/// </summary>
		public MenuFolderViewModel( CookDiaryViewModel cookDiaryVM, Folder folder, ItemViewModel parentVM )
            : base(cookDiaryVM, folder, parentVM)
		{
		}

		#region FolderViewModel Members

		public override string AddDefaultItemText
		{
			get
			{
				return Resources.DefaultNewMenuName;
			}
		}

		public override ObservableCollection<ICommand> ToolbarCommands
		{
			get
			{
				// The collection is rebuilt on every read, while the add command itself is created
				// once and cached in addMenu.
				return new ObservableCollection<ICommand>()
				{
					AddMenu,
					SortAZ,
					SortZA
				};
			}
		}

		/// <summary>
		/// Menu folders hold only items, never subfolders.
		/// </summary>
		protected override bool canAddFolderExecute()
		{
			return false;
		}

		#endregion //FolderViewModel Members

		#region ToolBar-related commands

		public ICommand AddMenu
		{
			get
			{
				if (addMenu == null)
					addMenu =
						new ToolbarCommand(addMenuExecute, canAddMenuExecute,
							Resources.CommandAddMenu, true);

				return addMenu;
			}
		}

		/// <summary>
		/// Always enabled here, but virtual so subclasses can turn adding off.
		/// </summary>
		protected virtual bool canAddMenuExecute()
		{
			return true;
		}

		private void addMenuExecute()
		{
			AddItem("Menu");
		}

		#endregion //ToolBar-related commands
	}
}
