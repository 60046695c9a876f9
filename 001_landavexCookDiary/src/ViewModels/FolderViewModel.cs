/*
 * Wraps a Folder model as a WPF view model. It mirrors the folder's children as child view models
 * in All, built by reflection from each model type's name, and shows them through three
 * CollectionViewSources: AllSorted for direct children, AllSortedFlat over a snapshot of the whole
 * subtree, and AllFolders for subfolders only. Sort mode, direction and filter text are shared
 * state; SortAll turns them into sort descriptions, and AllSorted_Filter applies the filter tokens
 * per item. Commands add items and folders under a size limit, change the sort, step the
 * selection, and paste clipboard items by copying or moving model and view model together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Localization;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class FolderViewModel : ItemViewModel
    {
        #region Members

        /// <summary>
        /// Direction for the secondary sort key in AllSorted and AllSortedFlat, and for the name
        /// sort in AllFolders; the four sort commands set it together with _sortMode.
        /// </summary>
        private ListSortDirection _listSortDirection;

        /// <summary>
        /// Chooses which secondary key SortCollectionViewSource adds after Item.SortIndex; any
        /// value other than Alphabetical or Rank leaves SortIndex as the only key.
        /// </summary>
        private SortMode _sortMode;

        /// <summary>
        /// Starts empty, so AllSorted_Filter accepts every item until filter text is set.
        /// </summary>
        private string _filter = string.Empty;

        private ItemViewModel _selectedItemVM;
        /// <summary>
        /// Two independent selection flags, one for the normal tree and one for the modal tree, so
        /// marking a folder in one never clears the other.
        /// </summary>
        private bool _isSelectedFolder;
        private bool _isSelectedModalFolder;

        #endregion

        #region Construction

        /// <summary>
        /// The view sources must exist before Init, because Init builds All and at once points the
        /// sources at it and sorts them; the item filters are attached only afterwards.
        /// </summary>
        public FolderViewModel(CookDiaryViewModel cookDiaryVM, Folder folder, ItemViewModel parentVM)
            : base(cookDiaryVM, folder, parentVM)
        {
            this.AllSorted = new CollectionViewSource();
            this.AllSortedFlat = new CollectionViewSource();
            this.AllFolders = new CollectionViewSource();

            // Runs before _sortMode and _listSortDirection are assigned below, so the sort applied
            // inside Init uses the fields' default values rather than Alphabetical and Ascending.
            this.Init(folder.Children);

            this.AllSorted.Filter += AllSorted_Filter;
            this.AllSortedFlat.Filter += AllSorted_Filter;

            _sortMode = SortMode.Alphabetical;
            _listSortDirection = ListSortDirection.Ascending;

            this.All.CollectionChanged += All_CollectionChanged;
            this.FlatSelection = new ObservableCollection<ItemViewModel>();

            // A new identifier per instance, so two view models built over the same Folder get
            // different Ids.
            this.Id = Guid.NewGuid();
        }

        #endregion

        #region Properties sorted

        /// <summary>
        /// Direct child view models in model order; the setter is protected because Init replaces
        /// the whole collection.
        /// </summary>
        public ObservableCollection<ItemViewModel> All { get; protected set; }

        public CollectionViewSource AllSorted { get; protected set; }

        /// <summary>
        /// CollectionViewSource which supports recusrive AllFolders view.
        /// </summary>
        public CollectionViewSource AllSortedFlat { get; protected set; }

        /// <summary>
        /// Get's all children down the tree. Just for flat presentation (not taking into account other filters etc).
        /// </summary>
        public List<ItemViewModel> AllFlat
        {
            // Pre-order walk in which each child is followed directly by its own subtree. Example:
            // children X and folder F, with F holding Y, gives [X, F, Y]. A child whose
            // Item.IsFolder is true is cast to FolderViewModel. A new List is built on every get,
            // so AllSortedFlat, which receives this list in ReInitSort, does not see later changes
            // until ReInitSort runs again.
            get
            {
                // Create list.
                List<ItemViewModel> flatSubTree = new List<ItemViewModel>();

                // Take this folde rchildren.
                foreach (var itemVM in this.All)
                {
                    // Add each children.
                    flatSubTree.Add(itemVM);

                    // Get this children from the sub tree if it has it.
                    if (itemVM.Item.IsFolder)
                    {
                        // Get the flat view of all the children.
                        flatSubTree.AddRange((itemVM as FolderViewModel).AllFlat);
                    }
                }

                return flatSubTree;
            }
        }

        /// <summary>
        /// View over All, sorted by name alone. It only shows FolderViewModel children once SortAll
        /// has run with sortFolders true and attached AllFolders_Filter.
        /// </summary>
        public CollectionViewSource AllFolders { get; protected set; }

        /// <summary>
        /// Virtual, so derived view models can expose another view; All_CollectionChanged and
        /// ReInitSort raise notifications for it.
        /// </summary>
        public virtual ICollectionView DefaultView
        {
            get
            {
                return this.AllSorted.View;
            }
        }

        /// <summary>
        /// Empty at construction; in this class it is only read by FlatSelectionContainsItem.
        /// </summary>
        public ObservableCollection<ItemViewModel> FlatSelection { get; protected set; }

        #endregion

        #region Properties

        public Collection<ItemViewModel> AsCollection
        {
            get
            {
                // A new one-element collection on every get, so changes made to it are not kept.
                return new Collection<ItemViewModel> { this };
            }
        }

        public virtual int ItemCount
        {
            get
            {
                // Counts only direct children that are not folders. Example: two items and one
                // subfolder gives 2.
                return (from itemVM in this.All where !itemVM.IsFolderVM select itemVM).ToList().Count;
        }
        }

        public bool HasChildren
        {
            // Follows ItemCount, so a folder holding only subfolders reports false.
            get { return this.ItemCount > 0; }
        }

        public ItemViewModel SelectedItemVM
        {
            get
            {
                return _selectedItemVM;
            }

            set
            {
                _selectedItemVM = value;

                // The field is set before InvalidateSelection is called on each direct child, so a
                // child reading SelectedItemVM during that call sees the new value.
                foreach (var itemVM in this.All)
                {
                    itemVM.InvalidateSelection();
                }

                RaisePropertyChanged(() => SelectedItemVM);
            }
        }

        public bool IsSelectedFolder
        {
            get
            {
                return _isSelectedFolder;
            }

            set
            {
                _isSelectedFolder = value;
                RaisePropertyChanged(() => IsSelectedFolder);
        }
        }

        public bool IsSelectedModalFolder
            {
            get
            {
                return _isSelectedModalFolder;
            }

            set
            {
                _isSelectedModalFolder = value;
                RaisePropertyChanged(() => IsSelectedModalFolder);
            }
        }

        #endregion

        public Folder Folder
        {
            // Returns null when Item is not a Folder, because as is used instead of a cast.
            get { return this.Item as Folder; }
            set { this.Item = value; }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }

            set
            {
                // The field is set before SortAll, so the refresh that follows SortAll's
                // DeferRefresh blocks runs AllSorted_Filter with the new text. The two IsFilter
                // properties derive from Filter and are raised as well.
                _filter = value;
                this.SortAll();
                RaisePropertyChanged(() => Filter);
                RaisePropertyChanged(() => IsFilterActive);
                RaisePropertyChanged(() => IsFilterInActive);
            }
        }

        public bool IsFilterActive
        {
            get
            {
                return !string.IsNullOrEmpty(this.Filter);
            }
        }

        public bool IsFilterInActive
        {
            get
            {
                return string.IsNullOrEmpty(this.Filter);
            }
        }

        #region Toolbar command.

        public override ObservableCollection<System.Windows.Input.ICommand> ToolbarCommands
        {
            get
            {
                // A new collection on each get, holding the category command and the four sort
                // commands; AddFolder and FilterNow are not in this list.
                return new ObservableCollection<System.Windows.Input.ICommand>
                       { 
                          this.AddCategory,             // Always allow users to add a default item.
                          this.SortAZ, this.SortZA, this.SortRankAscending, this.SortRankDescending
                       };
            }
        }

        private ToolbarCommand addFolder;
        public ICommand AddFolder
        {
            get
            {
                // Created on first get and cached in the field, like every command in this class.
                return addFolder
                    ?? (addFolder = new ToolbarCommand(addFolderExecute, canAddFolderExecute, Resources.CommandAddFolder, true));
            }
        }

        protected virtual bool canAddFolderExecute()
        {
            return true;
        }

        private void addFolderExecute()
        {
            // Goes through AddItem, so the size limit also covers folders; AddNewItem then passes
            // folder creation to CookDiaryVM.
            this.AddItem("Folder");
            ImprovementManager.Instance.TrackEvent("Add", "Folder");
        }

        private ToolbarCommand addCategory;
        public ICommand AddCategory
        {
            get
            {
                return addCategory
                    ?? (addCategory = new ToolbarCommand(addCategoryExecute, Resources.CommandAddCategory, true));
            }
        }

        private void addCategoryExecute()
        {
            // No items are added or updated in this method as it's all handled in the associate view.
            CookDiaryVM.CallAddCategory(new CookDiaryViewModelArgs(this.CookDiaryVM));
            ImprovementManager.Instance.TrackEvent("Add", "Category");
        }

        private RelayCommand<string> add;
        public ICommand Add
        {
            get
            {
                return add
                    ?? (add = new RelayCommand<string>(addExecute, canAddExecute));
            }
        }

        /// <summary>
        /// Virtual; here every type name is allowed.
        /// </summary>
        protected virtual bool canAddExecute(string itemTypeName)
        {
            return true;
        }

        private void addExecute(string itemTypeName)
        {
            // itemTypeName comes from the command parameter and must follow AddNewItem's naming
            // scheme for model and view model classes.
            this.AddItem(itemTypeName);
            ImprovementManager.Instance.TrackEventValue("Add", "Item", itemTypeName);
        }

        /*
         * 
         * SORTING
         * 
         */

        private ToolbarCommand sortAZ;
        public ICommand SortAZ
        {
            get
            {
                return sortAZ
                    ?? (sortAZ = new ToolbarCommand(sortAZExecute, Resources.CommandSortAZDown, Resources.CommandSortAZDownImageSource, false));
            }
        }

        /// <summary>
        /// Passes false, so AllFolders keeps its current sort and only AllSorted and AllSortedFlat
        /// are re-sorted; the other three sort commands do the same.
        /// </summary>
        private void sortAZExecute()
        {
            _sortMode = SortMode.Alphabetical;
            _listSortDirection = ListSortDirection.Ascending;
            this.SortAll(false);
            ImprovementManager.Instance.TrackEvent("Sort", "AZ");
        }

        private ToolbarCommand sortZA;
        public ICommand SortZA
        {
            get
            {
                return sortZA
                    ?? (sortZA = new ToolbarCommand(sortZAExecute, Resources.CommandSortAZUp, Resources.CommandSortAZUpImageSource, false));
            }
        }

        private void sortZAExecute()
        {
            _sortMode = SortMode.Alphabetical;
            _listSortDirection = ListSortDirection.Descending;

            this.SortAll(false);
            ImprovementManager.Instance.TrackEvent("Sort", "ZA");
        }

        private ToolbarCommand sortRankAscending;
        public ICommand SortRankAscending
        {
            get
            {
                return sortRankAscending
                    ?? (sortRankAscending = new ToolbarCommand(sortRankAscendingExecute, Resources.CommandSortRankDown, Resources.CommandSortRankDownImageSource, false));
            }
        }

        private void sortRankAscendingExecute()
        {
            // Rank mode orders by Item.Ranking.Value as the key that follows SortIndex.
            _sortMode = SortMode.Rank;
            _listSortDirection = ListSortDirection.Ascending;

            this.SortAll(false);
            ImprovementManager.Instance.TrackEvent("Sort", "RankAscending");
    }

        private ToolbarCommand sortRankDescending;
        public ICommand SortRankDescending
    {
        get
        {
                return sortRankDescending
                    ?? (sortRankDescending = new ToolbarCommand(sortRankDescendingExecute, Resources.CommandSortRankUp, Resources.CommandSortRankUpImageSource, false));
        }
    }

        private void sortRankDescendingExecute()
        {
            _sortMode = SortMode.Rank;
            _listSortDirection = ListSortDirection.Descending;

            this.SortAll(false);
            ImprovementManager.Instance.TrackEvent("Sort", "RankDescending");
    }

        private ToolbarCommand filterNow;
        public ICommand FilterNow
        {
            get
            {
                return filterNow
                   ?? (filterNow = new ToolbarCommand(filterNowExecute));
            }
        }

        /// <summary>
        /// Re-sorts and re-filters with the current Filter text unchanged, and passes sortFolders
        /// true, so AllFolders is re-sorted too.
        /// </summary>
        private void filterNowExecute()
        {
            this.SortAll();
            ImprovementManager.Instance.TrackEventValue("Sort", "Filter", this.Filter);
        }

        #endregion

        #region Selection.

        // Used in Xaml preview by currently selected item.       
        private RelayCommand selectPrevious;
        public ICommand SelectPrevious
        {
            get
            {
                return selectPrevious
                        ?? (selectPrevious = new RelayCommand(selectPreviousExecute, canSelectPrevious));
            }
        }

        /// <summary>
        /// Positions come from All in model order, not from the sorted view, so previous means the
        /// preceding child in All; the first child cannot move back.
        /// </summary>
        private bool canSelectPrevious()
        {
            if (this.SelectedItemVM != null)
            {
                int i = this.All.IndexOf(this.SelectedItemVM);
                return (i > 0);
            }

            return false;
        }

        private void selectPreviousExecute()
        {
            if (this.SelectedItemVM != null)
            {
                int i = this.All.IndexOf(this.SelectedItemVM);

                // At index 0 the same item is reselected and the message is still sent; CanExecute
                // returns false in that case.
                if (i > 0)
                {
                    --i;
                }

                // LNF, careful about reentrancy.
                this.SelectedItemVM = this.All[i];
                // The selection is assigned before the message is sent, so receivers see the new
                // SelectedItemVM.
                Messenger.Default.Send(new ItemSelectedMessage(this.SelectedItemVM, ItemSelection.Previous));
            }
        }

        // Used in Xaml preview by currently selected item.      
        private RelayCommand selectNext;
        public ICommand SelectNext
        {
            get
            {
                return selectNext
                        ?? (selectNext = new RelayCommand(selectNextExecute, canSelectNext));
            }
        }


        private bool canSelectNext()
        {
            if (this.SelectedItemVM != null)
            {
                int i = this.All.IndexOf(this.SelectedItemVM);
                // If SelectedItemVM is not in All, IndexOf returns -1, which passes this test
                // whenever All has an item; selectNextExecute then moves to index 0.
                return (i < this.All.Count - 1);
            }

            return false;
    }

        private void selectNextExecute()
        {
            if (this.SelectedItemVM != null)
            {
                int i = this.All.IndexOf(this.SelectedItemVM);

                // Unlike selectPreviousExecute, nothing is reselected or sent when no next child
                // exists.
                if (i < this.All.Count - 1)
                {
                    ++i;
                    // LNF, careful about reentrancy.
                    this.SelectedItemVM = this.All[i];
                    Messenger.Default.Send(new ItemSelectedMessage(this.SelectedItemVM, ItemSelection.Next));
                }
            }
        }
        #endregion

        #region Copy, Cut and Paste

        /// <summary>
        /// Copies the model into this folder via CopyTo, prefixes the localized copy text and a
        /// space to its name, and wraps it in a view model of the source's runtime type. That
        /// type's constructor must accept (CookDiaryViewModel, item, parent).
        /// </summary>
        public void CopyItemVMHere(ItemViewModel itemVM)
        {
            // Copy.
            var item = itemVM.Item.CopyTo(this.Folder);
            item.Name = Resources.CopyOf + " " + item.Name;
            // The new view model is built for the copy, so its rating, country and categories are the copy's.
            this.All.Add((ItemViewModel)Activator.CreateInstance(itemVM.GetType(), new object[] { this.CookDiaryVM, item, this }));
            
            // Left column.
            this.RaisePropertyChanged(() => this.All);
            // Adding to All already runs All_CollectionChanged, which also updates the root; this
            // call repeats it after the All notification.
            this.RootVM.UpdateFlatChildren();
        }

        /// <summary>
        /// Model and view model are moved by separate calls, and both are needed to keep the model
        /// tree and the view tree in step.
        /// </summary>
        public void MoveItemVMHere(ItemViewModel itemVM)
        {
            // Move Model.
            itemVM.Item.MoveTo(this.Folder);

            // Move ViewModel.
            itemVM.MoveTo(this); 
            
            // Left column.
            this.RaisePropertyChanged(() => this.All);
            this.RootVM.UpdateFlatChildren();
        }
        #endregion

        /// <summary>
        /// Walks up ParentVM links, so any ancestor counts, not only the direct parent. Example: C
        /// in B in A: C.ChildOf(A) finds B is not A, then B.ChildOf(A) finds its parent is A and
        /// returns true. A null argument or a folder without a parent gives false, and a folder is
        /// not a child of itself.
        /// </summary>
        public bool ChildOf(FolderViewModel folderVM)
        {
            if (folderVM != null)
            {
                if (this.ParentVM != null)
                {
                    return ((this.ParentVM == folderVM) || (this.ParentVM.FolderVM.ChildOf(folderVM)));
                }
            }

            return false;
        }

        /// <summary>
        /// Builds model and view model by name. For a name N it creates landavex.CookDiary.Models.N
        /// with (CookDiary, Folder) and landavex.CookDiary.ViewModels.NViewModel with (CookDiaryVM,
        /// item, this), so N must match such a pair of classes.
        /// </summary>
        public virtual ItemViewModel AddNewItem(string itemTypeName)
        {
            // Folders are not items but are supported in this "Item" method.
            if (itemTypeName == "Folder")
            {
                // Folders are created by CookDiaryVM instead, so callers get null and no view
                // model here.
                CookDiaryVM.CallNewFolder(new ViewModelArgs(this));
                return null;
            }

            // Model
            var type = Type.GetType("landavex.CookDiary.Models." + itemTypeName);
            var item = (Item)Activator.CreateInstance(type, new object[] { CookDiaryVM.CookDiary, this.Folder });
            // The model goes into Folder.Children here and the view model into All below, keeping
            // both lists in step.
            this.Folder.Children.Add(item);
            
            // ViewModel
            var viewModelType = Type.GetType("landavex.CookDiary.ViewModels." + itemTypeName + "ViewModel");
            var itemVM = (ItemViewModel)Activator.CreateInstance(viewModelType, new object[] { CookDiaryVM, item, this });
            this.All.Add(itemVM);

            return itemVM;
        }

        /// <summary>
        /// Virtual; runs on every change to All. It refreshes count and view bindings and makes the
        /// root rebuild its flat snapshot, since AllSortedFlat holds a copied list.
        /// </summary>
        protected virtual void All_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => ItemCount);
            RaisePropertyChanged(() => DefaultView);
            this.RootVM.UpdateFlatChildren();
        }

        /// <summary>
        /// This updates all the flat children within the CollectionViewSources.
        /// Needed for rename or metadata updates like image changes.
        /// </summary>
        public void UpdateFlatChildren()
        {
            // LNF, needs better design.
            this.ReInitSort(false);
        }

        /// <summary>
        /// Reassigns all three sources, giving AllSortedFlat a fresh AllFlat snapshot, then
        /// re-sorts. With sortFolders false, AllFolders keeps its sort descriptions and filter even
        /// though its source is reset.
        /// </summary>
        public virtual void ReInitSort(bool sortFolders = true)
        {
            this.AllSorted.Source = this.All;
            this.AllSortedFlat.Source = this.AllFlat;
            this.AllFolders.Source = this.All;
            this.SortAll(sortFolders);

            RaisePropertyChanged(() => AllSorted);
            RaisePropertyChanged(() => AllSortedFlat);
            RaisePropertyChanged(() => AllFolders);
            RaisePropertyChanged(() => DefaultView);
        }

        protected void ReInit()
        {
            // ItemCount is raised here because Init replaces All without raising collection
            // events.
            RaisePropertyChanged(() => ItemCount);
            this.ReInitSort();
        }

        public virtual void Init(ObservableCollection<Item> items)
        {
            if (items != null)
            {
                // Each model item's runtime type name plus ViewModel names the view model class,
                // so a model of type N maps to ViewModels.NViewModel. All becomes a new collection
                // in model order; null items leave All unchanged.
                All = new ObservableCollection<ItemViewModel>(items.Select
                                                              (
                                                                  item => (ItemViewModel)Activator.CreateInstance(Type.GetType("landavex.CookDiary.ViewModels." + item.GetType().Name + "ViewModel"), new object[] { CookDiaryVM, item, this })
                                                              ).ToList<ItemViewModel>());

                ReInit();

                // Attached to the new collection after ReInit, so building and first sorting do
                // not run All_CollectionChanged.
                All.CollectionChanged += All_CollectionChanged;
            }
        }

        private void SortCollectionViewSource(CollectionViewSource collectionViewSource)
        {
            if (collectionViewSource != null)
            {
                // DeferRefresh batches the changes below and refreshes the view once on dispose,
                // which also re-applies the filter.
                using (collectionViewSource.DeferRefresh())
                {
                    collectionViewSource.SortDescriptions.Clear();

                    // Sort predicate for top level recipes.
                    collectionViewSource.SortDescriptions.Add(new SortDescription("Item.SortIndex", ListSortDirection.Ascending));

                    // Item.SortIndex always comes first, so mode and direction only order items
                    // with the same SortIndex. Example: under Z-A an item with SortIndex 0 still
                    // precedes one with SortIndex 1.
                    switch (_sortMode)
                    {
                        case SortMode.Alphabetical:
                        {
                            collectionViewSource.SortDescriptions.Add(new SortDescription("Item.Name", _listSortDirection));
                            break;
                        }

                        case SortMode.Rank:
                        {
                            collectionViewSource.SortDescriptions.Add(new SortDescription("Item.Ranking.Value", _listSortDirection));
                            break;
                        }

                        // Any other mode leaves SortIndex as the only key.
                        default:
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Virtual filter shared by AllSorted and AllSortedFlat. An empty filter accepts
        /// everything, as do entries that are not ItemViewModels. Otherwise every token must pass
        /// InFilter, combining tokens with AND and stopping at the first failure. Example: "a, b"
        /// splits into "a", "", "b", because the comma and the space each split, so an empty token
        /// is tested too.
        /// </summary>
        protected virtual void AllSorted_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = true;

            if ((_filter != string.Empty) && (e.Item != null))
            {
                var itemVM = e.Item as ItemViewModel;

                if (itemVM != null)
                {
                    // Split on comma, space etc.
                    string[] filters = Regex.Split(_filter, " |,");
                    foreach(var current in filters)
                    {
                        // Get rid up any.
                        var filter = current.TrimEnd(' ', ',');

                        e.Accepted = itemVM.InFilter(filter);
                        if (!e.Accepted)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-sorts both filtered views. AllFolders changes only when sortFolders is true, and then
        /// sorts by Item.Name alone in the current direction, so a rank sort still orders folders
        /// by name.
        /// </summary>
        void SortAll(bool sortFolders= true)
        {
            SortCollectionViewSource(this.AllSorted);
            SortCollectionViewSource(this.AllSortedFlat);
            
            // Bug fix, folder sort.
            if (sortFolders)
            {
                using (this.AllFolders.DeferRefresh())
                {
                    this.AllFolders.SortDescriptions.Clear();
                    this.AllFolders.SortDescriptions.Add(new SortDescription("Item.Name", _listSortDirection));
                    // Keeps only folder view models, so AllFolders lists subfolders and no other
                    // items. Removed first, so each sort leaves one handler.
                    this.AllFolders.Filter -= AllFolders_Filter;
                    this.AllFolders.Filter += AllFolders_Filter;
                }
        }
        }

        private void AllFolders_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = (e.Item is FolderViewModel);
        }

        /// <summary>
        /// A missing file and any failure while deleting are both ignored, so RemoveChild carries
        /// on either way.
        /// </summary>
        private void DeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Removes child, if last instance of the file also removes it forever. Silently swallows deletion exceptions.
        /// </summary>
        /// <param name="itemVM"></param>
        public virtual void RemoveChild(ItemViewModel itemVM, bool recursive, bool deleteFile)
        {
            // A null itemVM does nothing.
            if (itemVM != null)
            {
                if (deleteFile)
                {
                    var image = itemVM.Item as IImage;
                    if (image != null)
                    {
                        // Image files are deleted only when no other item in the diary's AllItems
                        // uses the same Image name; the item being removed is excluded from that
                        // search.
                        if (this.CookDiaryVM.CookDiary.AllItems.Where(item => (item != itemVM.Item) && (item is IImage) && ((item as IImage).Image == image.Image)).Count() == 0)
                        {
                            // The name is removed from the diary directory and the phone
                            // directory, plus its thumb_ variant in the phone directory.
                            DeleteFile(Path.Combine(Common.MyCookDiaryDirectory, image.Image));
                            DeleteFile(Path.Combine(Common.MyCookDiaryPhoneDirectory, image.Image));
                            DeleteFile(Path.Combine(Common.MyCookDiaryPhoneDirectory, "thumb_" + image.Image));
                        }
                    }
                }

                // Passes the same itemVM into every subfolder, so it is removed wherever it
                // appears below here. Each level repeats the image check; repeated DeleteFile
                // calls do no harm because DeleteFile checks existence first.
                if (recursive)
                {
                    FolderViewModel folderVM;
                    foreach (var childVM in this.All)
                    {
                        folderVM = childVM as FolderViewModel;

                        if (folderVM != null)
                        {
                            folderVM.RemoveChild(itemVM, recursive, deleteFile);
                        }
                    }
                }

                // If the item is not a direct child here, both Remove calls return false and
                // nothing changes.
                this.Folder.Children.Remove(itemVM.Item);
                this.All.Remove(itemVM);
            }
        }

        /// <summary>
        /// Clears only the flag chosen by modal on every descendant folder, depth first; this
        /// folder's own flag is left alone.
        /// </summary>
        public void DeselectAllFolders(bool modal)
        {
            foreach (var childVM in this.All)
            {
                if (childVM.IsFolderVM)
                {
                    if (modal)
                    {
                        childVM.FolderVM.IsSelectedModalFolder = false;
                    }
                    else
                    {
                        childVM.FolderVM.IsSelectedFolder = false;
                    }

                    childVM.FolderVM.DeselectAllFolders(modal);
                }
            }
        }

        public override void Update()
        {
            this.UpdateSelection(false);
        }

        /// <summary>
        /// The root clears every folder below it, then this folder sets its own flag. Without a
        /// RootVM nothing changes, not even this folder's flag.
        /// </summary>
        public void UpdateSelection(bool modal)
        {
            var rootFolderVM = this.RootVM;
            if (rootFolderVM != null)
            {
                rootFolderVM.DeselectAllFolders(modal);

                if (modal)
                {
                    this.IsSelectedModalFolder = true;
                }
                else
                {
                    this.IsSelectedFolder = true;
        }
            }
        }

        /// <summary>
        /// Linear scan of FlatSelection comparing Item with ==; a null item returns false.
        /// </summary>
        public bool FlatSelectionContainsItem(Item item)
        {
            if (item != null)
            {
                foreach (var itemVM in this.FlatSelection)
                {
                    if (itemVM.Item == item)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region Paste

        private RelayCommand paste;
        public ICommand Paste
        {
            get
            {
                return paste
                    ?? (paste = new RelayCommand(pasteExecute, canPasteExecute));
            }
        }

        private bool canPasteExecute()
        {
            // Only into the tree the item came from, so no recipe lands among the menus.
            return (this.CookDiaryVM.ClipboardItemVM != null) && (this.CookDiaryVM.ClipboardItemVM.RootVM == this.RootVM);
        }

        /// <summary>
        /// Copy leaves the clipboard filled, so each paste makes another copy; Cut moves the item
        /// and then clears the clipboard.
        /// </summary>
        private void pasteExecute()
        {
            // Create a new copied item.
            switch (this.CookDiaryVM.ClipboardMode)
            {
                case ClipboardMode.None:
                    return;

                case ClipboardMode.Copy:
                    {
                        // In this case, copy the original recipe and add the new recipe view model to the view.
                        this.CopyItemVMHere(this.CookDiaryVM.ClipboardItemVM);
                        break;
                    }

                case ClipboardMode.Cut:
                    {
                        this.MoveItemVMHere(this.CookDiaryVM.ClipboardItemVM);

                        // The item has been cut and pasted, empty the clipboard.
                        this.CookDiaryVM.SetClipboardData(null, ClipboardMode.None);
                        break;
                    }
            }

            return;
        }

        #endregion 

        /// <summary>
        /// The limit covers the whole tree, because RootVM.AllFlat counts every item and folder
        /// under the root. Example: with 10 entries the add goes ahead and makes 11; the next add
        /// sees 11 &gt; 10, shows the demo message and adds nothing. Calling AddNewItem directly
        /// skips this check.
        /// </summary>
        protected void AddItem(string itemTypeName)
        {
            if (RootVM.AllFlat.Count > 10)
            {
                CookDiaryVM.CallShowDemo(new ShowDemoArgs(Resources.CountDemoMessage));
                return;
            }

            AddNewItem(itemTypeName);
        }
    }
}
