/*
 * Acts as the top-level view model. The constructor upgrades settings once and then runs Init,
 * which wires the register and update dialog events, starts the update check and builds the auto
 * save and auto sync timers. After that it loads the diary and wraps it in a CookDiaryViewModel,
 * backing up and optimizing images for diaries of version 2 or lower. The Register and Update
 * commands raise events whose Init handlers open a dialog view model and set IsIdle false, and
 * each dialog's RequestClose handler clears it and sets IsIdle true again. Messenger messages make
 * the timers re-read their intervals from Settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using landavex.CookDiary.Properties;
using landavex.CookDiary.Models;
using Lordevan.IO;
using Lordevan.Extensions;
using GalaSoft.MvvmLight.Messaging;
using System.IO;

namespace landavex.CookDiary.ViewModels
{
    public class CookDiaryManagerViewModel : ViewModelBase
    {
        #region Private Fields       
        private RegisterViewModel registerVM;
        private CheckForUpdateViewModel checkForUpdateVM;
        private UpdateViewModel updateVM;
        private DispatcherTimer autoSaveTimer;
        private DispatcherTimer autoSyncTimer;

        public event EventHandler<EventArgs> RegisterApplication;
        public event EventHandler<UpdateApplicationArgs> UpdateApplication;

        private RelayCommand register;
        private RelayCommand update;

        #endregion

        #region Ctor
        public CookDiaryManagerViewModel(CookDiaryManager cookDiaryManager)
        {
            // handle settings upgrade
            if (Settings.Default.UpdateRequired)
            {
                // Upgrade carries values over from an earlier installation's settings.
                // UpdateRequired is cleared only in memory, so the upgrade stops repeating once
                // Settings are saved, which DoAutoSave does.
                Settings.Default.Upgrade();
                Settings.Default.UpdateRequired = false;
            }
            
            // The null check comes after the settings upgrade, so the upgrade runs even when the
            // argument is null.
            if (cookDiaryManager == null)
                throw new ArgumentNullException("cookDiaryManager");

            CookDiaryManager = cookDiaryManager;
            // IsIdle is false only while a register or update dialog view model is open.
            IsIdle = true;
            Init();
            
            // The diary has to be loaded first, because the next line builds the view model from
            // CookDiaryManager.CookDiary.
            CookDiaryManager.LoadCookDiary();
            CookDiaryVM = new CookDiaryViewModel(this, CookDiaryManager.CookDiary);
            
            if (CookDiaryVM.CookDiary.Version <= 2)  // optimize images in cookdiary v2
            {
                // backup v2 cookdiary
                CookDiaryVM.Backup(System.IO.Path.Combine(Common.MyCookDiaryBackupDirectory, "2xbackup.cookdiary"));
                // The backup is written before images and recipe image names change, so a copy
                // from before the optimization is kept.
                OptimizeCookDiary();
            }
        }
        #endregion

        #region Properties

        public CheckForUpdateViewModel CheckForUpdateVM
        {
            get { return checkForUpdateVM; }
        }

        public UpdateViewModel UpdateVM
        {
            get { return updateVM; }
            set 
            {
                updateVM = value;
                base.RaisePropertyChanged("UpdateVM");
            }
        }

        public RegisterViewModel RegisterVM
        {
            get { return registerVM; }
            set 
            { 
                registerVM = value;
                base.RaisePropertyChanged("RegisterVM");
            }
        }

        #endregion

        #region Event Methods
        public void CallRegisterApplication(EventArgs args)
        {
            this.OnRegisterApplication(args);
        }

        private void OnRegisterApplication(EventArgs args)
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot cause a NullReferenceException.
            // OnUpdateApplication, OnLoadBackup and OnLoadCookDiary use the same pattern.
            EventHandler<EventArgs> handler = this.RegisterApplication;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public void CallUpdateApplication(UpdateApplicationArgs args)
        {
            this.OnUpdateApplication(args);
        }

        private void OnUpdateApplication(UpdateApplicationArgs args)
        {
            EventHandler<UpdateApplicationArgs> handler = this.UpdateApplication;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion

        #region Commands
        public ICommand Register
        {
            get
            {
                if (register == null)
                {
                    // The command is created on first access and cached, so bindings and the
                    // RaiseCanExecuteChanged call in Init reach the same instance.
                    register = new RelayCommand(registerExecute, canRegisterExecute);
                }

                return register;
            }
        }

        private bool canRegisterExecute()
        {
            // IsRegistered returns true in every case, so this result is always false.
            return !this.IsRegistered();
        }

        private void registerExecute()
        {
            this.CallRegisterApplication(new EventArgs());
        }


        public ICommand Update
        {
            get
            {
                if (update == null)
                {
                    update = new RelayCommand(updateExecute, canUpdateExecute);
                }

                return update;
            }
        }

        private bool canUpdateExecute()
        {
            return (checkForUpdateVM.UpdatesAvailable);
        }

        private void updateExecute()
        {
            // The new version is passed as a string. The command runs only while UpdatesAvailable
            // is true, and at that point the check view model's values are read.
            this.CallUpdateApplication(new UpdateApplicationArgs(checkForUpdateVM.NewVersion.ToString(),
                                                                 checkForUpdateVM.UpdateUrl,
                                                                 checkForUpdateVM.NewsUrl));
        }
        #endregion

        #region Methods
        private void Init()
        {
            // These handlers are what the Register and Update commands end up calling. Each one
            // replaces the dialog view model and hooks RequestClose, whose handler sets IsIdle
            // back to true.
            this.RegisterApplication += (sender, e) =>
            {
                this.RegisterVM = new RegisterViewModel();
                this.RegisterVM.RequestClose += HandleRequestCloseRegister;
                this.IsIdle = false;
                // order the register dialog to get the focus
                Messenger.Default.Send<FocusModalControlMessage>(new FocusModalControlMessage());
            };

            this.UpdateApplication += (sender, e) =>
            {
                this.UpdateVM = new UpdateViewModel(this.CookDiaryVM, e.NewVersion, e.UpdateUrl, e.NewsUrl);
                this.UpdateVM.RequestClose += HandleRequestCloseUpdateApplication;
                this.IsIdle = false;
            };

            // prepare CheckForUpdate
            this.checkForUpdateVM = new CheckForUpdateViewModel();
            // The Update command is re-queried when the check has answered.
            this.checkForUpdateVM.PropertyChanged += (sender, e) => ((RelayCommand)this.Update).RaiseCanExecuteChanged();
            this.checkForUpdateVM.CheckForUpdates();

            // reset auto save timer
            autoSaveTimer = new DispatcherTimer(TimeSpan.FromMinutes(Settings.Default.SaveInterval),
                                                DispatcherPriority.Background,
                                                this.DoAutoSave,
                                                System.Windows.Application.Current.Dispatcher);
            // reset auto sync timer
            autoSyncTimer = new DispatcherTimer(TimeSpan.FromMinutes(Settings.Default.SyncInterval),
                                                DispatcherPriority.Background,
                                                this.DoAutoSync,
                                                System.Windows.Application.Current.Dispatcher);
            // This DispatcherTimer constructor starts the timer right away. That is why the sync
            // timer is switched off here when AutoSync is off, while the auto save timer keeps
            // running.
            autoSyncTimer.IsEnabled = Settings.Default.AutoSync;
            // Both handlers ignore the message contents and read the new values from Settings.
            Messenger.Default.Register<AutoSaveIntervalChangedMessage>(this, AutoSaveIntervalChanged);
            Messenger.Default.Register<AutoSyncIntervalChangedMessage>(this, AutoSyncIntervalChanged);
        }

        public bool IsRegistered()
        {
            return true;
        }

        private void HandleRequestCloseRegister(object sender, EventArgs e)
        {
            // The handler is unhooked before the reference is dropped. If the old dialog raised
            // RequestClose again, this handler would find RegisterVM null.
            this.RegisterVM.RequestClose -= HandleRequestCloseRegister;
            this.RegisterVM = null;
            this.IsIdle = true;
        }

        private void HandleRequestCloseUpdateApplication(object sender, EventArgs e)
        {
            this.UpdateVM.RequestClose -= HandleRequestCloseUpdateApplication;
            this.UpdateVM = null;
            this.IsIdle = true;
        }

        private void AutoSaveIntervalChanged(AutoSaveIntervalChangedMessage msg)
        {
            // The interval comes from Settings, not the message, so SaveInterval must be written
            // before the message is sent. For example, a SaveInterval of 5 makes the timer tick
            // every 5 minutes.
            autoSaveTimer.Interval = TimeSpan.FromMinutes(Settings.Default.SaveInterval);
        }

        private void AutoSyncIntervalChanged(AutoSyncIntervalChangedMessage msg)
        {
            // AutoSync is applied together with the interval, so switching it in the settings
            // takes effect when the message arrives.
            autoSyncTimer.IsEnabled = Settings.Default.AutoSync;
            autoSyncTimer.Interval = TimeSpan.FromMinutes(Settings.Default.SyncInterval);
        }

        private void DoAutoSave(object sender, EventArgs e)
        {
            // both saves!
            Settings.Default.Save();
            VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.Save.Execute(null);
            Settings.Default.Save();

            // The message is sent only after the diary save and both settings saves have run.
            Messenger.Default.Send<AutoSaveDoneMessage>(new AutoSaveDoneMessage());
        }

        private void DoAutoSync(object sender, EventArgs e)
        {
            // only if looking at the recipelist is sync and auto sync is enabled
            if (Settings.Default.AutoSync &&
                this.CookDiaryVM.IsIdle &&
                !this.CookDiaryVM.SyncVM.SyncInProgress)
            {
                // The SyncInProgress check stops a tick that falls during a running sync from
                // starting a second one.
                CookDiaryVM.SyncVM.SyncForPhone.Execute(null);
            }
        }
        #endregion

        #region Public Methods

        // optimizes the recipe images and the cookdiary
        public void OptimizeCookDiary(string directory, int newImageSize, bool updateRecipes, long quality)
        {
            string optimizedImageFilename;
            
            // optimize all pictures of the cookdiary
            foreach (var pictureFileName in DirectoryHelper.GetFiles(directory, @"\.bmp|\.jpg|\.jpeg|\.gif|\.png", SearchOption.TopDirectoryOnly))
            {
                optimizedImageFilename = String.Empty;

                // Recipes are touched only when optimization succeeds and produces a different
                // path. A result with the same path needs no rename.
                if (ImageHelper.OptimizeImage(pictureFileName, out optimizedImageFilename, newImageSize, quality) && 
                    pictureFileName != optimizedImageFilename)
                {
                    // all recipes with this image
                    var children = this.CookDiaryVM.RecipeRootVM.Folder.ChildrenFlat;
                    // Recipes are matched by the picture's base name. For a picture named 42.png,
                    // only recipes whose ID prints as "42" match. The query is deferred, so it is
                    // never enumerated when updateRecipes is false.
                    var recipes = from recipe in children where recipe.ID.ToString() == Path.GetFileNameWithoutExtension(pictureFileName) select recipe;

                    if (updateRecipes)
                    {
                        // rename image in recipe
                        foreach (Recipe recipe in recipes)
                        {
                            FileInfo fi = new FileInfo(optimizedImageFilename);
                            // Only the file name is stored, because FileInfo.Name leaves out the
                            // directory.
                            recipe.Image = fi.Name;
                        }
                    }
                }
            }
        }

        // optimize images and update
        public void OptimizeCookDiary()
        {
            // Passes 600 as newImageSize and 85 as quality for the main diary directory, and
            // updates recipe image names.
            OptimizeCookDiary(Common.MyCookDiaryDirectory, 600, true, 85L);
        }
        #endregion

        #region IO
        #region ICookDiaryService Members
        public CookDiaryManager CookDiaryManager { get; private set; }

        private bool isIdle;
        public bool IsIdle
        {
            get { return this.isIdle; }
            set
            {
                this.isIdle = value;
                base.RaisePropertyChanged("IsIdle");
            }
        }

        private CookDiaryViewModel cookDiaryVM;
        public CookDiaryViewModel CookDiaryVM
        {
            get { return this.cookDiaryVM; }
            set
            {
                this.cookDiaryVM = value;
                // Raising the change lets bound views switch to the new view model when
                // CreateNewCookDiary replaces it.
                base.RaisePropertyChanged("CookDiaryVM");
            }
        }

        public event EventHandler<LoadCookDiaryErrorArgs> LoadBackup;
        public void CallLoadBackup(LoadCookDiaryErrorArgs args)
        {
            this.OnLoadBackup(args);
        }

        /// <summary>
        /// Raises the LoadBackup event
        /// </summary>
        private void OnLoadBackup(LoadCookDiaryErrorArgs args)
        {
            EventHandler<LoadCookDiaryErrorArgs> handler = this.LoadBackup;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        public event EventHandler<EventArgs> LoadCookDiary;
        public void CallLoadCookDiary(EventArgs args)
        {
            this.OnLoadCookDiary(args);
        }

        private void OnLoadCookDiary(EventArgs args)
        {
            EventHandler<EventArgs> handler = this.LoadCookDiary;
            if (handler != null)
            {
                handler(this, args);
            }
        }


        public void CreateNewCookDiary()
        {
            CookDiaryManager.CreateNewCookDiary();
            // The samples are imported into the fresh diary before it is wrapped, so the new view
            // model is built from a diary that already holds them.
            CookDiaryManager.CookDiary.ImportSamples();
            this.CookDiaryVM = new CookDiaryViewModel(this, CookDiaryManager.CookDiary);
        }
        #endregion
        #endregion
    }
}
