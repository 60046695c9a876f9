using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Ionic.Zip;
using landavex.CookDiary.Localization;
using landavex.CookDiary.Models;
using landavex.CookDiary.Printing;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// View model of the loaded diary: the root view models, the screen shown and the way back to
    /// the earlier ones, the open dialog, the clipboard, saving and backing up.
    /// </summary>
    public class CookDiaryViewModel : ViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// One per process: each SyncViewModel subscribes to the client and logs in again.
        /// </summary>
        private static SyncViewModel syncVM;

        private Models.CookDiary cookDiary;
        private RecipeFolderViewModel recipeRootVM;
        private MenuFolderViewModel menuRootVM;
        private PlanerViewModel planerVM;
        private FolderViewModel changeMenuRootFolderVM;
        private ObservableCollection<CategoryViewModel> categoryVMs;
        private ItemViewModel currentItemVM;
        private ViewModelBase dialogVM;
        private DemoViewModel demoVM;
        private PrintPreviewViewModel printPreviewVM;
        private CookingViewModel cookingVM;
        private ItemViewModel clipboardItemVM;
        private ClipboardMode clipboardMode;
        private string windowID;

        public event EventHandler<ViewModelBaseArgs> RenameItem;
        public event EventHandler<ViewModelArgs> RemoveItem;
        public event EventHandler<RemoveRecipeFromMenuEventArgs> RemoveRecipeFromMenu;
        public event EventHandler<CookDiaryViewModelArgs> AddCategory;
        public event EventHandler<ViewModelArgs> NewFolder;
        public event EventHandler<BrowseFolderViewModelArgs> ChangeMenu;
        public event EventHandler<BrowseFolderViewModelArgs> EditCourse;
        public event EventHandler<CategoryViewModelArgs> RemoveCategory;
        public event EventHandler<CategoryViewModelArgs> DeleteRecipesInCategory;
        public event EventHandler<ShowDemoArgs> ShowDemo;

        private RelayCommand save;
        private RelayCommand<string> showWindow;
        private RelayCommand back;
        private RelayCommand<ItemViewModel> cookNow;
        private RelayCommand scale;
        private RelayCommand<IPrintable> showPrintPreview;
        private RelayCommand showSync;
        private RelayCommand showOptions;
        private RelayCommand showAbout;
        private RelayCommand showImportExport;
        private RelayCommand<FolderViewModel> openItem;
        private RelayCommand<FolderViewModel> openModalFolder;
        #endregion

        #region Ctor
        public CookDiaryViewModel(CookDiaryManagerViewModel cookDiaryManagerVM, Models.CookDiary cookDiary)
        {
            if (cookDiaryManagerVM == null)
                throw new ArgumentNullException("cookDiaryManagerVM");
            if (cookDiary == null)
                throw new ArgumentNullException("cookDiary");

            CookDiaryManagerVM = cookDiaryManagerVM;
            CookDiary = cookDiary;
            AppStates = new ObservableCollection<AppState>();

            InitViewModels();
            Init();

            if (syncVM == null)
                syncVM = new SyncViewModel(this, DataRepository.Instance.SkyDriveClient);
        }
        #endregion

        #region Properties
        public CookDiaryManagerViewModel CookDiaryManagerVM { get; private set; }

        public Models.CookDiary CookDiary
        {
            get { return this.cookDiary; }
            private set { this.cookDiary = value; base.RaisePropertyChanged("CookDiary"); }
        }

        public RecipeFolderViewModel RecipeRootVM
        {
            get { return this.recipeRootVM; }
            private set { this.recipeRootVM = value; base.RaisePropertyChanged("RecipeRootVM"); }
        }

        public MenuFolderViewModel MenuRootVM
        {
            get { return this.menuRootVM; }
            private set { this.menuRootVM = value; base.RaisePropertyChanged("MenuRootVM"); }
        }

        public PlanerViewModel PlanerVM
        {
            get { return this.planerVM; }
            private set { this.planerVM = value; base.RaisePropertyChanged("PlanerVM"); }
        }

        /// <summary>
        /// The root a meal's recipes and menus are chosen from: it holds the recipe and the menu
        /// root view models as its two folders.
        /// </summary>
        public FolderViewModel ChangeMenuRootFolderVM
        {
            get { return this.changeMenuRootFolderVM; }
            private set { this.changeMenuRootFolderVM = value; base.RaisePropertyChanged("ChangeMenuRootFolderVM"); }
        }

        /// <summary>
        /// "All recipes" and "Uncategorized" first, then the custom categories and those of the
        /// recipes, one per name, by name.
        /// </summary>
        public ObservableCollection<CategoryViewModel> CategoryVMs
        {
            get { return this.categoryVMs; }
            private set { this.categoryVMs = value; base.RaisePropertyChanged("CategoryVMs"); }
        }

        /// <summary>
        /// The entry of the category list whose recipes the recipe list shows. It is kept by name in
        /// the user settings, so it outlives the rebuilt list and the next start; null when that
        /// name is not listed.
        /// </summary>
        public CategoryViewModel SelectedCategoryVM
        {
            get
            {
                if (this.CategoryVMs == null)
                    return null;
                return this.CategoryVMs.FirstOrDefault(categoryVM => categoryVM.Category.Name == Properties.Settings.Default.LastSelectedCategory);
            }
            set
            {
                // A list whose entries were replaced hands back null; the choice stays.
                if (value == null)
                    return;
                Properties.Settings.Default.LastSelectedCategory = value.Category.Name;
                base.RaisePropertyChanged("SelectedCategoryVM");
                this.RecipeRootVM.UpdateFlatChildren();
            }
        }

        public SyncViewModel SyncVM
        {
            get { return syncVM; }
        }

        public ItemViewModel CurrentItemVM
        {
            get { return this.currentItemVM; }
            set { this.currentItemVM = value; base.RaisePropertyChanged("CurrentItemVM"); }
        }

        /// <summary>
        /// The screens shown so far; the last one is the screen on display, the one before it is
        /// where Back goes.
        /// </summary>
        public ObservableCollection<AppState> AppStates { get; private set; }

        /// <summary>
        /// The modal dialog open, null when none.
        /// </summary>
        public ViewModelBase DialogVM
        {
            get { return this.dialogVM; }
            private set { this.dialogVM = value; base.RaisePropertyChanged("DialogVM"); base.RaisePropertyChanged("IsIdle"); }
        }

        /// <summary>
        /// The demo message; it can open above a dialog.
        /// </summary>
        public DemoViewModel DemoVM
        {
            get { return this.demoVM; }
            private set { this.demoVM = value; base.RaisePropertyChanged("DemoVM"); base.RaisePropertyChanged("IsIdle"); }
        }

        public PrintPreviewViewModel PrintPreviewVM
        {
            get { return this.printPreviewVM; }
            private set { this.printPreviewVM = value; base.RaisePropertyChanged("PrintPreviewVM"); }
        }

        public CookingViewModel CookingVM
        {
            get { return this.cookingVM; }
            private set { this.cookingVM = value; base.RaisePropertyChanged("CookingVM"); }
        }

        public ItemViewModel ClipboardItemVM
        {
            get { return this.clipboardItemVM; }
            private set { this.clipboardItemVM = value; base.RaisePropertyChanged("ClipboardItemVM"); }
        }

        public ClipboardMode ClipboardMode
        {
            get { return this.clipboardMode; }
            private set { this.clipboardMode = value; base.RaisePropertyChanged("ClipboardMode"); }
        }

        public ItemViewModel DraggedItemVM { get; set; }

        /// <summary>
        /// True while the recipe list is shown and no dialog is open, the manager's register and
        /// update dialogs included; auto sync runs only then.
        /// </summary>
        public bool IsIdle
        {
            get { return this.windowID == Resources.MsgShowRecipes && this.DialogVM == null && this.DemoVM == null && this.CookDiaryManagerVM.IsIdle; }
        }
        #endregion

        #region Event Methods
        public void CallRenameItem(ViewModelBaseArgs args)
        {
            this.Raise(this.RenameItem, args);
        }

        public void CallRemoveItem(ViewModelArgs args)
        {
            this.Raise(this.RemoveItem, args);
        }

        public void CallRemoveRecipeFromMenu(RemoveRecipeFromMenuEventArgs args)
        {
            this.Raise(this.RemoveRecipeFromMenu, args);
        }

        public void CallAddCategory(CookDiaryViewModelArgs args)
        {
            this.Raise(this.AddCategory, args);
        }

        public void CallNewFolder(ViewModelArgs args)
        {
            this.Raise(this.NewFolder, args);
        }

        public void CallChangeMenu(BrowseFolderViewModelArgs args)
        {
            this.Raise(this.ChangeMenu, args);
        }

        public void CallEditCourse(BrowseFolderViewModelArgs args)
        {
            this.Raise(this.EditCourse, args);
        }

        public void CallRemoveCategory(CategoryViewModelArgs args)
        {
            this.Raise(this.RemoveCategory, args);
        }

        public void CallDeleteRecipesInCategory(CategoryViewModelArgs args)
        {
            this.Raise(this.DeleteRecipesInCategory, args);
        }

        public void CallShowDemo(ShowDemoArgs args)
        {
            this.Raise(this.ShowDemo, args);
        }

        private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion

        #region Commands
        public ICommand Save
        {
            get { return save ?? (save = new RelayCommand(saveExecute)); }
        }

        private void saveExecute()
        {
            // Also run from worker threads (sync), so nothing here touches the UI. Each item also
            // gets its own file: sharing and the online recipe page read <id>.xml.
            this.CookDiary.Save(Common.MyCookDiaryDirectory);
            this.CookDiary.SaveToFiles(Common.MyCookDiaryDirectory);
        }

        /// <summary>
        /// Parameter: a Localization MsgShow* string, the ID MainWindow switches its views on.
        /// </summary>
        public ICommand ShowWindow
        {
            get { return showWindow ?? (showWindow = new RelayCommand<string>(showWindowExecute)); }
        }

        private void showWindowExecute(string windowID)
        {
            // The same screen for the same item is not added twice, so Back always leaves it.
            AppState lastAppState = this.AppStates.LastOrDefault();
            if (lastAppState == null || lastAppState.WindowID != windowID || lastAppState.ItemVM != this.CurrentItemVM)
            {
                this.AppStates.Add(new AppState(windowID, this.CurrentItemVM));
            }
            this.SendShowWindow(windowID);
        }

        public ICommand Back
        {
            get { return back ?? (back = new RelayCommand(backExecute)); }
        }

        private void backExecute()
        {
            // The last state is the screen shown; without one before it there is nowhere to go.
            if (this.AppStates.Count > 1)
            {
                this.AppStates.RemoveAt(this.AppStates.Count - 1);
                AppState appState = this.AppStates[this.AppStates.Count - 1];
                this.CurrentItemVM = appState.ItemVM;
                this.SendShowWindow(appState.WindowID);
            }
        }

        /// <summary>
        /// Parameter: the recipe, menu or meal view model to cook.
        /// </summary>
        public ICommand CookNow
        {
            get { return cookNow ?? (cookNow = new RelayCommand<ItemViewModel>(cookNowExecute, itemVM => itemVM != null)); }
        }

        private void cookNowExecute(ItemViewModel itemVM)
        {
            this.CookingVM = new CookingViewModel(this, new Cooking(this.CookDiary, itemVM.Item), itemVM);
            // The cooking view and the recipe's servings look for the cooking in CurrentItemVM.
            this.CurrentItemVM = this.CookingVM;
            this.ShowWindow.Execute(Resources.MsgShowCooking);
        }

        /// <summary>
        /// Scales the recipe shown in the editor.
        /// </summary>
        public ICommand Scale
        {
            get { return scale ?? (scale = new RelayCommand(scaleExecute, () => this.CurrentItemVM is RecipeViewModel)); }
        }

        private void scaleExecute()
        {
            this.OpenDialog(new ScaleViewModel(this.CurrentItemVM as RecipeViewModel));
        }

        /// <summary>
        /// Parameter: the IPrintable view model to print.
        /// </summary>
        public ICommand ShowPrintPreview
        {
            get { return showPrintPreview ?? (showPrintPreview = new RelayCommand<IPrintable>(showPrintPreviewExecute, printVM => printVM != null)); }
        }

        private void showPrintPreviewExecute(IPrintable printVM)
        {
            // A new view model each time, so the preview builds its document for the new DataContext.
            this.PrintPreviewVM = new PrintPreviewViewModel(this, printVM);
            this.ShowWindow.Execute(Resources.MsgShowPrintPreview);
        }

        public ICommand ShowSync
        {
            get { return showSync ?? (showSync = new RelayCommand(() => this.OpenDialog(new SyncDialogViewModel(this.SyncVM)))); }
        }

        public ICommand ShowOptions
        {
            get { return showOptions ?? (showOptions = new RelayCommand(() => this.OpenDialog(new OptionsViewModel()))); }
        }

        public ICommand ShowAbout
        {
            get { return showAbout ?? (showAbout = new RelayCommand(() => this.OpenDialog(new AboutViewModel(this, this.CookDiaryManagerVM.CheckForUpdateVM)))); }
        }

        public ICommand ShowImportExport
        {
            get { return showImportExport ?? (showImportExport = new RelayCommand(() => this.OpenDialog(new ImportExportViewModel(this)))); }
        }

        /// <summary>
        /// Parameter: the folder clicked; it becomes the selected folder of its tree.
        /// </summary>
        public ICommand OpenItem
        {
            get { return openItem ?? (openItem = new RelayCommand<FolderViewModel>(folderVM => folderVM.UpdateSelection(false), folderVM => folderVM != null)); }
        }

        /// <summary>
        /// Parameter: the folder clicked in a dialog; it becomes the selected modal folder and
        /// ShowModalFolderMessage tells the dialog to show it.
        /// </summary>
        public ICommand OpenModalFolder
        {
            get { return openModalFolder ?? (openModalFolder = new RelayCommand<FolderViewModel>(openModalFolderExecute, folderVM => folderVM != null)); }
        }

        private void openModalFolderExecute(FolderViewModel folderVM)
        {
            // The recipe and menu roots are roots of their own, so the flags of both are cleared here.
            this.ChangeMenuRootFolderVM.DeselectAllFolders(true);
            folderVM.UpdateSelection(true);
            Messenger.Default.Send(new ShowModalFolderMessage(folderVM));
        }
        #endregion

        #region Methods
        private void InitViewModels()
        {
            // CourseViewModel.Init reads RecipeRootVM.AllFlat, so the recipes come before the menus.
            this.RecipeRootVM = new RecipeFolderViewModel(this, this.CookDiary.RecipeRoot, null);
            this.MenuRootVM = new MenuFolderViewModel(this, this.CookDiary.MenuRoot, null);
            this.PlanerVM = new PlanerViewModel(this, this.CookDiary.MealRoot, null);

            // Holds the two roots' view models themselves, so it always offers the current items.
            var changeMenuRootFolder = new Folder(this.CookDiary, null);
            changeMenuRootFolder.IsReadOnly = true;
            this.ChangeMenuRootFolderVM = new FolderViewModel(this, changeMenuRootFolder, null);
            this.ChangeMenuRootFolderVM.All.Add(this.RecipeRootVM);
            this.ChangeMenuRootFolderVM.All.Add(this.MenuRootVM);

            this.UpdateCustomCategories();
        }

        private void Init()
        {
            this.RenameItem += (sender, e) =>
            {
                var itemVM = e.ViewModel as ItemViewModel;
                this.OpenDialog(itemVM != null ? new RenameItemViewModel(itemVM) : new RenameItemViewModel(e.ViewModel as CategoryViewModel));
            };

            this.RemoveItem += (sender, e) =>
            {
                this.OpenDialog(e.ItemVM is RecipeViewModel ? new RemoveRecipeViewModel(this, e.ItemVM) : new RemoveItemViewModel(this, e.ItemVM));
            };

            this.RemoveRecipeFromMenu += (sender, e) =>
            {
                this.OpenDialog(new RemoveItemVMFromFolderVM(this, e.MenuVM, e.RecipeVM));
            };

            this.AddCategory += (sender, e) =>
            {
                this.OpenDialog(new AddCategoryViewModel(this));
            };

            this.NewFolder += (sender, e) =>
            {
                // The folder is made with its default name, then offered for renaming.
                var parentVM = e.ItemVM.FolderVM;
                var folder = new Folder(this.CookDiary, parentVM.Folder);
                parentVM.Folder.Children.Add(folder);
                var folderVM = new FolderViewModel(this, folder, parentVM);
                parentVM.All.Add(folderVM);
                this.OpenDialog(new RenameItemViewModel(folderVM));
            };

            this.ChangeMenu += (sender, e) =>
            {
                this.OpenDialog(new ChangeMenuViewModel(this, e.RootFolderVM, e.ItemVM));
            };

            this.EditCourse += (sender, e) =>
            {
                this.OpenDialog(new AddItemsToFolderViewModel(this, e.RootFolderVM, e.ItemVM));
            };

            this.RemoveCategory += (sender, e) =>
            {
                this.OpenDialog(new RemoveCategoryViewModel(this, e.CategoryVM));
            };

            this.DeleteRecipesInCategory += (sender, e) =>
            {
                this.OpenDialog(new DeleteRecipesFromCategoryViewModel(this, e.CategoryVM));
            };

            this.ShowDemo += (sender, e) =>
            {
                this.DemoVM = new DemoViewModel(e.Message);
                this.DemoVM.RequestClose += HandleRequestCloseDemo;
            };

            // A recipe's categories changed, so the list of all categories is built again.
            Messenger.Default.Register<CategoriesChangedMessage>(this, msg => this.UpdateCustomCategories());
        }

        private void OpenDialog(DialogViewModel dialogVM)
        {
            this.DialogVM = dialogVM;
            dialogVM.RequestClose += HandleRequestCloseDialog;
        }

        private void HandleRequestCloseDialog(object sender, EventArgs e)
        {
            // Unsubscribe before dropping the reference, as CookDiaryManagerViewModel does.
            ((DialogViewModel)sender).RequestClose -= HandleRequestCloseDialog;
            this.DialogVM = null;
        }

        private void HandleRequestCloseDemo(object sender, EventArgs e)
        {
            ((DialogViewModel)sender).RequestClose -= HandleRequestCloseDemo;
            this.DemoVM = null;
        }

        private void SendShowWindow(string windowID)
        {
            this.windowID = windowID;
            Messenger.Default.Send(new ShowWindowMessage(windowID));
            base.RaisePropertyChanged("IsIdle");
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds every view model again from the diary the manager holds (after a reload). The
        /// current item, the clipboard and the screens to go back to belonged to the old ones.
        /// </summary>
        public void ReInitAllViewModels()
        {
            this.CookDiary = this.CookDiaryManagerVM.CookDiaryManager.CookDiary;
            this.CurrentItemVM = null;
            this.SetClipboardData(null, ClipboardMode.None);
            this.AppStates.Clear();
            this.InitViewModels();
        }

        /// <summary>
        /// Forgets the screens to go back to; the screen shown stays.
        /// </summary>
        public void DeleteAppStates()
        {
            while (this.AppStates.Count > 1)
            {
                this.AppStates.RemoveAt(0);
            }
        }

        public void SetClipboardData(ItemViewModel itemVM, ClipboardMode clipboardMode)
        {
            ItemViewModel oldItemVM = this.ClipboardItemVM;
            this.ClipboardItemVM = itemVM;
            this.ClipboardMode = clipboardMode;

            // Both the item leaving and the item entering the clipboard show their cut state anew.
            if (oldItemVM != null)
                oldItemVM.InvalidateCut();
            if (itemVM != null)
                itemVM.InvalidateCut();
        }

        public void UpdateCustomCategories()
        {
            var categoryVMs = new List<CategoryViewModel>
            {
                new CategoryViewModel(this, null, new Category(Resources.RecipeRootName)),
                new CategoryViewModel(this, null, new Category(Resources.Uncategorized))
            };
            // The custom categories come first, so renaming a listed one renames the custom one.
            categoryVMs.AddRange(this.CookDiary.CustomCategories.Select(category => new CategoryViewModel(this, null, category))
                                     .Concat(this.RecipeRootVM.AllFlat.OfType<RecipeViewModel>().SelectMany(recipeVM => recipeVM.CategoryVMs))
                                     .Distinct(CategoryViewModel.CategoryVMComparer)
                                     .OrderBy(categoryVM => categoryVM.Category.Name));
            this.CategoryVMs = new ObservableCollection<CategoryViewModel>(categoryVMs);
            base.RaisePropertyChanged("SelectedCategoryVM");
            this.RecipeRootVM.UpdateFlatChildren();
        }

        /// <summary>
        /// Whether the recipe belongs to the chosen category: with "all recipes" or none chosen
        /// every recipe does, with "Uncategorized" those without a category, else those holding it.
        /// </summary>
        public bool InSelectedCategory(Recipe recipe)
        {
            var categoryVM = this.SelectedCategoryVM;
            if ((categoryVM == null) || (categoryVM.Category.Name == Resources.RecipeRootName))
                return true;
            if (categoryVM.Category.Name == Resources.Uncategorized)
                return recipe.Categories.Count == 0;
            return recipe.Categories.Exists(category => category.Name == categoryVM.Category.Name);
        }

        /// <summary>
        /// Writes the diary directory (cookdiary.xml and the images) into a .cookdiary zip, the
        /// entries at the zip root as Restore and Import read them. It does not save first, and it
        /// touches no UI: sync calls it from a worker thread.
        /// </summary>
        public void Backup(string fileName)
        {
            using (ZipFile zipFile = new ZipFile())
            {
                zipFile.AddDirectory(Common.MyCookDiaryDirectory);
                zipFile.Save(fileName);
            }
        }
        #endregion
    }
}
