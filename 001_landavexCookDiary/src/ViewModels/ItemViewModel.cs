/*
 * Wraps one Item for display in a folder tree and links it to the diary view model, its parent
 * view model and a per-instance Id. Commands are created on first access and cached. Most of them
 * forward to the diary view model and record a usage event, and edit, rename and remove are
 * disabled for read-only items. Moving, copying and cloning work through a parent
 * FolderViewModel's All collection. The item's NameChanged event makes the parent folder re-sort.
 */
namespace landavex.CookDiary.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using landavex.CookDiary.Localization;
    using landavex.CookDiary.Models;

    #endregion

    public class ItemViewModel : ViewModelBase
    {
        private Item item;
        private bool share;
        private RelayCommand edit;
        private RelayCommand rename;
        private RelayCommand export;
        private RelayCommand copyHere;
        private RelayCommand remove;
        private RelayCommand copy;
        private RelayCommand cut;

        public ItemViewModel(CookDiaryViewModel cookDiaryVM, Item item, ItemViewModel parentVM)
        {
            if (cookDiaryVM == null)
            { throw new ArgumentNullException("cookDiaryVM"); }
            if (item == null)
            { throw new ArgumentNullException("item"); }

            this.CookDiaryVM = cookDiaryVM;

            this.Item = item;
            // Every view model that wraps this Item, clones included, adds its own handler, so one
            // rename re-sorts each of their parent folders.
            this.Item.NameChanged += this.Item_NameChanged;

            this.ParentVM = parentVM;

            // Each instance gets a new Id, so a clone of the same Item has a different Id.
            this.Id = Guid.NewGuid();
            // Init is virtual and runs from this constructor, so a subclass override executes
            // before that subclass's own constructor body.
            this.Init();
        }

        private void Item_NameChanged(object sender, NameChangedArgs e)
        {
            if (this.ParentVM != null && this.ParentVM.IsFolderVM)
            {
                this.ParentVM.FolderVM.ReInitSort(true);
            }
        }

        public CookDiaryViewModel CookDiaryVM { get; private set; }

        public Guid Id { get; set; }

        public ShareViewModel ShareVM { get; private set; }

        public ItemViewModel ParentVM { get; private set; }

        public bool Share
        {
            get { return this.share; }
            set
            {
                this.share = value;
                base.RaisePropertyChanged("Share");
            }
        }

        public Item Item
        {
            get { return this.item; }
            set
            {
                this.item = value;
                base.RaisePropertyChanged("Item");
            }
        }

        public bool IsFolderVM { get { return this is FolderViewModel; } }

        public FolderViewModel FolderVM { get { return this as FolderViewModel; } }

        public bool IsSelected
        {
            get
            {
                // Computed on each read; InvalidateSelection raises the change notice so bindings
                // read it again after the parent's selection moves.
                FolderViewModel parentFolderVM = this.ParentVM as FolderViewModel;
                return null != parentFolderVM && parentFolderVM.SelectedItemVM == this;
            }
        }

        public FolderViewModel RootVM
        {
            get
            {
                // Climbs the ParentVM links to the top and returns that top only if it is a
                // FolderViewModel, otherwise null.
                ItemViewModel itemVM = this;
                while (itemVM != null && itemVM.ParentVM != null)
                {
                    itemVM = itemVM.ParentVM;
                }
                if (itemVM != null)
                    return itemVM.FolderVM;
                return null;
            }
        }

        public virtual string AddDefaultItemText { get { return string.Empty; } }

        public virtual ObservableCollection<ICommand> ToolbarCommands { get { return new ObservableCollection<ICommand>(); } }

        #region Commands

        public ICommand Edit
        {
            get
            {
                // Created on first access and cached, so each read returns the same command
                // instance.
                return this.edit ?? (this.edit = new RelayCommand(this.editExecute, this.canEditExecute));
            }
        }

        protected virtual bool canEditExecute()
        {
            return !this.Item.IsReadOnly;
        }

        public ICommand Rename
        {
            get
            {
                return this.rename ?? (this.rename = new RelayCommand(this.renameExecute, this.canRenameExecute));
            }
        }

        private bool canRenameExecute()
        {
            return !this.Item.IsReadOnly;
        }

        private void renameExecute()
        {
            this.CookDiaryVM.CallRenameItem(new ViewModelBaseArgs(this));
            ImprovementManager.Instance.TrackEvent("Item", "Rename");
        }

        public ICommand Export
        {
            get
            {
                return this.export ?? (this.export = new RelayCommand(this.exportExecute));
            }
        }

        private void exportExecute()
        {
        }

        public ICommand CopyHere
        {
            get
            {
                return this.copyHere ?? (this.copyHere = new RelayCommand(this.copyHereExecute));
            }
        }

        public void InvalidateCut()
        {
            this.RaisePropertyChanged("IsCut");
        }

        /// <summary>
        /// True while this item lies cut on the clipboard.
        /// </summary>
        public bool IsCut
        {
            get { return this.CookDiaryVM.ClipboardMode == ClipboardMode.Cut && this.CookDiaryVM.ClipboardItemVM == this; }
        }

        public void InvalidateSelection()
        {
            this.RaisePropertyChanged("IsSelected");
        }

        #endregion

        public virtual ItemViewModel Clone()
        {
            // Activator needs a public constructor taking (CookDiaryViewModel, Item,
            // ItemViewModel) on the runtime type, or it throws. The clone shares this Item and
            // parent.
            return (ItemViewModel)Activator.CreateInstance(this.GetType(), new object[] { this.CookDiaryVM, this.Item, this.ParentVM });
        }

        public virtual ItemViewModel Clone(ItemViewModel newParentVM)
        {
            return (ItemViewModel)Activator.CreateInstance(this.GetType(), new object[] { this.CookDiaryVM, this.Item, newParentVM });
        }
        
        public virtual void Update()
        {
        }

        public void MoveTo(FolderViewModel folderVM)
        {
            if (null != folderVM)
            {
                // Adds to the target before removing from the current parent, which must be a
                // FolderViewModel or FolderVM is null and the call throws; a null target does
                // nothing.
                folderVM.All.Add(this);
                this.ParentVM.FolderVM.All.Remove(this);

                this.ParentVM = folderVM;
            }
        }

        /// <summary>
        /// The copy points at the same Item until the caller assigns another one.
        /// </summary>
        public ItemViewModel CopyTo(FolderViewModel folderVM)
        {
            if (null != folderVM)
            {
                // Clone(folderVM) makes the target the copy's parent, and the original stays where
                // it is.
                ItemViewModel copy = this.Clone(folderVM);
                folderVM.All.Add(copy);

                return copy;
            }
            
            return null;
        }

        public virtual bool InFilter(string filter)
        {
            // Case-insensitive substring test: "Apple Pie" with filter "pie" becomes "APPLE PIE"
            // containing "PIE", so true. An empty filter matches every item, and a null filter
            // throws.
            return this.Item.Name.ToUpper().Contains(filter.ToUpper());
        }

        #region Commands

        public ICommand Remove
        {
            get
            {
                return this.remove ?? (this.remove = new RelayCommand(this.removeExecute, this.canRemoveExecute));
            }
        }

        private bool canRemoveExecute()
        {
            return !this.Item.IsReadOnly;
        }

        protected virtual void editExecute()
        {
            this.CookDiaryVM.CurrentItemVM = this;
            ImprovementManager.Instance.TrackEventValue("Item", "Edit", this.Item.InitialName);
        }

        public ICommand Copy
        {
            get
            {
                return this.copy ?? (this.copy = new RelayCommand(this.copyExecute));
            }
        }

        private void copyExecute()
        {
            this.CookDiaryVM.SetClipboardData(this, ClipboardMode.Copy);
            ImprovementManager.Instance.TrackEventValue("Item", "Copy", this.Item.InitialName);
        }

        public ICommand Cut
        {
            get
            {
                return this.cut ?? (this.cut = new RelayCommand(this.cutExecute));
            }
        }

        private void cutExecute()
        {
            this.CookDiaryVM.SetClipboardData(this, ClipboardMode.Cut);
            ImprovementManager.Instance.TrackEventValue("Item", "Cut", this.Item.InitialName);
        }

        protected virtual void removeExecute()
        {
            this.CookDiaryVM.CallRemoveItem(new ViewModelArgs(this));
            ImprovementManager.Instance.TrackEventValue("Item", "Remove", this.Item.InitialName);
        }

        private void copyHereExecute()         
        {
            // More than ten items under the root shows the demo message instead of copying, so 11
            // blocks the copy and 10 allows it. The usage event is recorded either way.
            if (this.RootVM.AllFlat.Count > 10)
            {
                this.CookDiaryVM.CallShowDemo(new ShowDemoArgs(Resources.CountDemoMessage));
            }
            else
            {
                // The parent copies it as a paste of a copy does.
                this.ParentVM.FolderVM.CopyItemVMHere(this);
            }
            ImprovementManager.Instance.TrackEventValue("Item", "CopyHere", this.Item.InitialName);
        }

        #endregion

        #region Init

        public virtual void Init()
        {
            // The share view model receives this view model and the repository's shared client.
            this.ShareVM = new ShareViewModel(this.CookDiaryVM, this, Models.DataRepository.Instance.SkyDriveClient);
        }

        #endregion
    }
}
