using System;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Event data carrying the item view model a dialog works on.
    /// </summary>
    public class ViewModelArgs : EventArgs
    {
        public ViewModelArgs(ItemViewModel itemVM)
        {
            ItemVM = itemVM;
        }

        public ItemViewModel ItemVM { get; private set; }
    }

    /// <summary>
    /// Event data carrying any view model, an ItemViewModel or a CategoryViewModel.
    /// </summary>
    public class ViewModelBaseArgs : EventArgs
    {
        public ViewModelBaseArgs(ViewModelBase viewModel)
        {
            ViewModel = viewModel;
        }

        public ViewModelBase ViewModel { get; private set; }
    }

    public class CookDiaryViewModelArgs : EventArgs
    {
        public CookDiaryViewModelArgs(CookDiaryViewModel cookDiaryVM)
        {
            CookDiaryVM = cookDiaryVM;
        }

        public CookDiaryViewModel CookDiaryVM { get; private set; }
    }

    public class CategoryViewModelArgs : EventArgs
    {
        public CategoryViewModelArgs(CategoryViewModel categoryVM)
        {
            CategoryVM = categoryVM;
        }

        public CategoryViewModel CategoryVM { get; private set; }
    }

    /// <summary>
    /// Event data for choosing items: ItemVM is the folder that receives them, RootFolderVM the
    /// folder they are chosen from.
    /// </summary>
    public class BrowseFolderViewModelArgs : EventArgs
    {
        public BrowseFolderViewModelArgs(ItemViewModel itemVM, FolderViewModel rootFolderVM)
        {
            ItemVM = itemVM;
            RootFolderVM = rootFolderVM;
        }

        public ItemViewModel ItemVM { get; private set; }

        public FolderViewModel RootFolderVM { get; private set; }
    }

    public class ShowDemoArgs : EventArgs
    {
        public ShowDemoArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }

    public class RemoveRecipeFromMenuEventArgs : EventArgs
    {
        public RemoveRecipeFromMenuEventArgs(MenuViewModel menuVM, RecipeViewModel recipeVM)
        {
            MenuVM = menuVM;
            RecipeVM = recipeVM;
        }

        public MenuViewModel MenuVM { get; private set; }

        public RecipeViewModel RecipeVM { get; private set; }
    }

    /// <summary>
    /// Event data for CookDiaryManagerViewModel.UpdateApplication: the new version as text and
    /// the addresses of its setup and of its news.
    /// </summary>
    public class UpdateApplicationArgs : EventArgs
    {
        public UpdateApplicationArgs(string newVersion, string updateUrl, string newsUrl)
        {
            NewVersion = newVersion;
            UpdateUrl = updateUrl;
            NewsUrl = newsUrl;
        }

        public string NewVersion { get; private set; }

        public string UpdateUrl { get; private set; }

        public string NewsUrl { get; private set; }
    }
}
