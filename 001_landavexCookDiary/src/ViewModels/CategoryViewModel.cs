/*
 * Wraps one Category so the view can rename it, remove it, or delete the recipes in it. Each
 * command is created once, on first read, and then cached. The three commands share one check:
 * they are disabled when the category's name matches the root-name resource string or the
 * uncategorized resource string. When run, each command builds an argument object around this view
 * model and hands it to the CookDiaryViewModel reached through VMLocator.
 */
using System;
using System.Windows.Input;
using Lordevan.Common;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Localization;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// ViewModel for the Category model
    /// </summary>
    public class CategoryViewModel : ViewModelBase
    {
        #region Fields

        RelayCommand rename;
        RelayCommand remove;
        RelayCommand deleteRecipesInCategory;
        #endregion

        #region Constructor

        /// <summary>
        /// Both cookDiaryVM and category are required. Parent is stored without a null check, so a
        /// category may have no owning recipe view model.
        /// </summary>
        public CategoryViewModel(CookDiaryViewModel cookDiaryVM, RecipeViewModel parent, Category category)
        {
            if (cookDiaryVM == null)
                throw new ArgumentNullException("cookDiaryVM");
            if (category == null)
                throw new ArgumentNullException("category");

            CookDiaryVM = cookDiaryVM;
            Parent = parent;
            Category = category;
        }

        #endregion

        #region Properties

        public CookDiaryViewModel CookDiaryVM
        {
            get;
            private set;
        }

        public Category Category
        {
            get;
            private set;
        }

        public RecipeViewModel Parent
        {
            get;
            private set;
        }

        /// <summary>
        /// A new comparer is built on every read. It treats two view models as equal when their
        /// categories' names match. The match is on names, not object identity, so two distinct
        /// Category objects with the same name count as duplicates.
        /// </summary>
        public static LambdaComparer<CategoryViewModel> CategoryVMComparer
        {
            get
            {
                return new LambdaComparer<CategoryViewModel>((x, y) => x.Category.Name == y.Category.Name);
            }
        }

        #endregion

        #region Commands

        #region Rename

        public ICommand Rename
        {
            get
            {
                return rename ?? (rename = new RelayCommand(renameExecute, canRename));
            }
        }

        private bool canRename()
        {
            // The check compares names against localized resource strings. If a category's name
            // happens to match either string, the command stays disabled even if the category is
            // not the real root or the uncategorized one.
            return ((Category.Name != Resources.RecipeRootName) && (Category.Name != Resources.Uncategorized));
        }

        #endregion

        #region Remove

        public ICommand Remove
        {
            get
            {
                return remove ?? (remove = new RelayCommand(removeExecute, canRemove));
            }
        }

        /// <summary>
        /// Method to check whether the Remove command can be executed.
        /// </summary>
        private bool canRemove()
        {
            return ((Category.Name != Resources.RecipeRootName) && (Category.Name != Resources.Uncategorized));
        }

        #endregion
        #endregion

        private void renameExecute()
        {
            // The call goes through the static VMLocator rather than the CookDiaryVM property, so
            // the handler is whatever diary view model the locator currently holds.
            VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.CallRenameItem(new ViewModelBaseArgs(this));
        }

        private void removeExecute()
        {
            VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.CallRemoveCategory(new CategoryViewModelArgs(this));
        }

        #region DeleteRecipesInCategory

        public ICommand DeleteRecipesInCategory
        {
            get
            {
                return deleteRecipesInCategory ?? (deleteRecipesInCategory = new RelayCommand(removeRecipesInCategoryExecute, canRemoveRecipesInCategory));
            }
        }

        /// <summary>
        /// Method to check whether the DeleteRecipesInCategory command can be executed.
        /// </summary>
        private bool canRemoveRecipesInCategory()
        {
            return ((Category.Name != Resources.RecipeRootName) && (Category.Name != Resources.Uncategorized));
        }

        private void removeRecipesInCategoryExecute()
        {
            // The view model itself is passed in the arguments, so the handler can tell which
            // category's recipes to delete.
            VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.CallDeleteRecipesInCategory(new CategoryViewModelArgs(this));
        }
        #endregion
    }
}
