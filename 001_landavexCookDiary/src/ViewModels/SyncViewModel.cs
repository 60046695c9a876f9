/*
 * Connects the app to SkyDrive for sign-in and for two kinds of sync, and exposes state and
 * commands to WPF bindings. SkyDriveClient events feed the sign-in flag, the stored refresh token,
 * connection state, Errors and Contacts. The Sync command runs a chain of callbacks that finds or
 * recreates the online CookDiary folder and then syncs files both ways. SyncForPhone prepares an
 * optimized local copy and mirrors it one way to CookDiary/Phone, and UploadShoppingList sends a
 * single file. Finished transfers end in CloseIfSyncIsDone, which waits for checkIfSyncIsDone and
 * an idle client, removes the temporary directory and clears SyncInProgress, whose setter records
 * the time of the last sync.
 */
using System;
using System.Net;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using landavex.SkyDrive;

using System.Windows.Media.Imaging;
using landavex.CookDiary.Properties;
using Resources = landavex.CookDiary.Localization.Resources;
using landavex.CookDiary.Localization;
using Lordevan.IO;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Controls;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
		/// ViewModel for synchronisation services.
		/// </summary>
		public class SyncViewModel : ViewModelBase
        {
            #region Private Members

            /// <summary>
            /// Set by the SignIn command while the sign-in dialog should show. It is cleared when
            /// an access token arrives, when a redirect is parsed as a token or an error, when the
            /// client starts logging in, or when the user signs out.
            /// </summary>
            bool signInInProgress;

            bool syncInProgress;
            /// <summary>
            /// Emptied at the start of each desktop file sync; no code in this class adds to it.
            /// </summary>
            List<WebClient> syncingWebClients;
            string errors;

            /// <summary>
            /// Holds the localized text of the current stage, which each step of both syncs sets
            /// before it starts its request.
            /// </summary>
            string currentSyncStep;

            ImageSource userImageSource;
            /// <summary>
            /// Percentage from 0 to 100. The phone sync updates it per finished transfer, and
            /// CloseIfSyncIsDone sets it to 100.
            /// </summary>
            int progress;

            /// <summary>
            /// ID of the CookDiary root folder, found or created by the desktop sync. SyncFiles
            /// does nothing while it is null or empty.
            /// </summary>
            string cookDiaryFolderID;
            /// <summary>
            /// Gate for CloseIfSyncIsDone. Transfer callbacks that finish before all requests are
            /// issued must not end the sync, so the scheduling code sets this only after its last
            /// request is started.
            /// </summary>
            bool checkIfSyncIsDone = false;

            /// <summary>
            /// Per-run working copy of the database made by the phone sync; CloseIfSyncIsDone
            /// deletes it.
            /// </summary>
            string temporaryDirectory;

            ObservableCollection<JSONContact> contacts;

            #endregion

            #region Readonly Properties

            RelayCommand signIn;
            RelayCommand signOut;
            RelayCommand cancelSync;
            RelayCommand sync;
            RelayCommand syncForPhone;

            #endregion


            #region Constructor

            /// <summary>
            /// Initializes a new instance of the SyncViewModel class.
            /// </summary>
            public SyncViewModel(CookDiaryViewModel cookDiaryVM, SkyDriveClient skyDriveClient)
            {
                // Both dependencies are required because every property and command below goes
                // through them.
                if (cookDiaryVM == null)
                    throw new ArgumentNullException("cookDiaryVM");
                if (skyDriveClient == null)
                    throw new ArgumentNullException("skyDriveClient");

                CookDiaryVM = cookDiaryVM;

                SkyDriveClient = skyDriveClient;
                // These handlers keep SignInInProgress, the stored refresh token, IsConnected,
                // Errors and Contacts in step with the client.
                SkyDriveClient.TokenChanged += SkyDriveClient_TokenChanged;
                SkyDriveClient.IsConnectedChanged += SkyDriveClient_IsConnectedChanged;
                SkyDriveClient.LoginInProgressChanged += SkyDriveClient_LoginInProgressChanged;
                SkyDriveClient.OnException += this.SkyDriveClient_OnException;
                SkyDriveClient.ContactsAquired += new EventHandler(SkyDriveClient_ContactsAquired);

                syncingWebClients = new List<WebClient>();

                // try automatic login to skydrive
                if (!string.IsNullOrEmpty(Settings.Default.RefreshToken) && Settings.Default.AutoLogin)
                {
                    // Automatic login needs both a stored refresh token and the AutoLogin setting.
                    // Signing out clears the token, so automatic login stays off until the next
                    // manual sign-in.
                    SkyDriveClient.RefreshAccessToken(Settings.Default.RefreshToken);
                }

                // Starts empty; the ContactsAquired handler later replaces the whole collection.
                Contacts = new ObservableCollection<JSONContact>();
            }

            #endregion
            #region Public Properties

            public CookDiaryViewModel CookDiaryVM { get; private set; }

            /// <summary>
            /// Gets our SkyDriveClient.
            /// </summary>
            public SkyDriveClient SkyDriveClient { get; private set; }

            /// <summary>
            /// Gets the value of SkyDriveClient.LoginInProgress.
            /// </summary>
            public bool LoginInProgress
            {
                get
                {
                    return SkyDriveClient.LoginInProgress;
                }
            }

            /// <summary>
            /// Gets the value of SkyDriveClient.IsConnected.
            /// </summary>
            public bool IsConnected
            {
                get
                {
                    return SkyDriveClient.IsConnected;
                }
            }

            /// <summary>
            /// Gets or sets progress status of sync.
            /// </summary>
            public int Progress
            {
                get { return progress; }
                set
                {
                    progress = value;
                    RaisePropertyChanged("Progress");
                }
            }

            /// <summary>
            /// Gets my user image from cache, if present.
            /// </summary>
            public ImageSource UserImageSource
            {
                get
                {
                    // The image is resolved once and then kept, so later reads return the cached
                    // instance.
                    if (userImageSource == null)
                    {
                        // A picture already cached on disk is used first, so no network call is
                        // needed.
                        if (File.Exists(Common.MyPictureFileName))
                        {
                            userImageSource = new BitmapImage(new Uri(Common.MyPictureFileName));
                            this.RaisePropertyChanged("UserImageSource");
                        }
                        else if (SkyDriveClient.IsConnected)
                        {
                            // download avatar from skydrive
                            SkyDriveClient.GetAvatarAsync((sender_,e_) =>
                                {
                                    // A failed download is already in Errors. The next read tries again.
                                    if (e_.Error != null)
                                        return;
                                    // save in cache
                                    StreamHelper.WriteFile(Common.MyPictureFileName, e_.Result);
                                    // The download is written to the cache file first and then
                                    // loaded from disk, so the next start finds it locally.
                                    userImageSource = new BitmapImage(new Uri(Common.MyPictureFileName));
                                    this.RaisePropertyChanged("UserImageSource");
                                });
                         }
                    }
                    // Returns null until the cache file exists or the download finishes; the
                    // PropertyChanged raised above makes bindings read the property again.
                    return userImageSource;
                }
            }

            /// <summary>
            /// Gets the value of SkyDriveClient.SignInUrl.
            /// </summary>
            public Uri SignInUrl
            {
                get
                {
                    return SkyDriveClient.SignInUrl;
                }
            }

            /// <summary>
            /// Gets or sets a value whether we are ready to login to skdrive or not.
            /// </summary>
            public bool SignInInProgress
            {
                get { return signInInProgress; }
                set
                {
                    signInInProgress = value;
                    RaisePropertyChanged("SignInInProgress");
                }
            }

            /// <summary>
            /// Replaced as a whole rather than edited in place, so the setter's notification tells
            /// bindings to rebind.
            /// </summary>
            public ObservableCollection<JSONContact> Contacts
            {
                get { return contacts; }
                set
                {
                    contacts = value;
                    this.RaisePropertyChanged("Contacts");
                }
            }

            public string CurrentSyncStep
            {
                get { return currentSyncStep; }
                set
                {
                    currentSyncStep = value;
                    RaisePropertyChanged("CurrentSyncStep");
                }
            }

            /// <summary>
            /// Gets true, if an error occured. Otherwise false.
            /// </summary>
            public bool HasErrors
            {
                get
                {
                    // Any non-empty text in Errors counts as an error; null and an empty string
                    // both mean none.
                    return !string.IsNullOrEmpty(Errors);
                }
            }

            /// <summary>
            /// Represents any error that has happened since SetItems() was last called.
            /// </summary>
            public string Errors
            {
                get
                {
                    return errors;
                }
                set
                {
                    errors = value;
                    this.RaisePropertyChanged("Errors");
                    // HasErrors is derived from Errors, so both notifications are raised together
                    // on every change.
                    this.RaisePropertyChanged("HasErrors");
                }
            }

            public bool SyncInProgress
            {
                get { return syncInProgress; }
                set
                {
                    // Only a change from true to false stamps the time, so setting false twice or
                    // setting true records nothing. A cancel passes through here as well and also
                    // updates the timestamp.
                    bool oldValue = syncInProgress;
                    syncInProgress = value;

                    // if sync is done, update last sync timestamp
                    if (oldValue && !syncInProgress)
                    {
                        Settings.Default.SynchronizationHappened = true;
                        // The setter changes these values without calling Settings.Default.Save().
                        Settings.Default.LastSynchronization = DateTime.Now;
                        RaisePropertyChanged("LastSynchronization");
                    }

                    RaisePropertyChanged("SyncInProgress");
                    // Asks WPF to re-evaluate CanExecute on bound commands now that the sync state
                    // has changed.
                    CommandManager.InvalidateRequerySuggested();
                }
            }

            public string LastSynchronization
            {
                get
                {
                    if (Settings.Default.SynchronizationHappened)
                    {
                        var lastSynchronization = Settings.Default.LastSynchronization;
                        // The result is the localized label, then ": ", then the short date and
                        // the short time in the current culture, separated by a space.
                        return Resources.LastSynchronization + ": " + lastSynchronization.ToShortDateString() + " " + lastSynchronization.ToShortTimeString();
                    }
                    else
                        return Resources.NoSynchronizationSoFar;
                }
            }

            #endregion
            #region Commands

            public ICommand SignIn
            {
                get
                {
                    // Each command is created on first read and cached, so bindings always get the
                    // same instance.
                    if (signIn == null)
                        signIn = new RelayCommand(signInExecute);
                    return signIn;
                }
            }

            /// <summary>
            /// The flag is raised before SignInMessage is sent, so listeners already see it set.
            /// </summary>
            void signInExecute()
            {
                // signin dialog will be shown
                SignInInProgress = true;

                // tell all listeners that a new login has been started
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new SignInMessage());

                // track improvement data
                ImprovementManager.Instance.TrackEvent("Sync", "SignIn");
            }

            public ICommand SignOut
            {
                get
                {
                    if (signOut == null)
                        signOut = new RelayCommand(signOutExecute);
                    return signOut;
                }
            }

            /// <summary>
            /// Clearing the stored refresh token stops the constructor's automatic login on the
            /// next start. It is cleared before the client disconnects.
            /// </summary>
            void signOutExecute()
            {
                Settings.Default.RefreshToken = string.Empty;
                SkyDriveClient.Disconnect();

                SignInInProgress = false;

                // track improvement data
                ImprovementManager.Instance.TrackEvent("Sync", "SignOut");
            }

            public ICommand CancelSync
            {
                get
                {
                    if (cancelSync == null)
                        cancelSync = new RelayCommand(cancelSyncExecute);
                    return cancelSync;
                }
            }

            /// <summary>
            /// Delegates to PerformCancelSync, which other callers can use without tracking the
            /// event.
            /// </summary>
            void cancelSyncExecute()
            {
                PerformCancelSync();

                // track improvement data
                ImprovementManager.Instance.TrackEvent("Sync", "Cancel");
            }

            public ICommand Sync
            {
                get
                {
                    if (sync == null)
                        sync = new RelayCommand(syncExecute);
                    return sync;
                }
            }

            /// <summary>
            /// Desktop sync chain: list root folders, look up the CookDiary folder, optionally
            /// delete it or create it, then run SyncFiles. Each step runs in the previous step's
            /// callback, so the steps happen in order.
            /// </summary>
            void syncExecute()
            {

                // track improvement data
                ImprovementManager.Instance.TrackEvent("Sync", "Sync");

                // herunterladen/synchronisieren
                SyncInProgress = true;
                CurrentSyncStep = Resources.SyncStepDetermineFolder;

                // get all root folders
                SkyDriveClient.AquireRootFoldersAsync((sender, e) =>
                {

                    // find CookDiary folder. if not found, folder will be created.
                    SkyDriveClient.CheckForFolderInRootFilesAsync("CookDiary", (sender_, e_) =>
                    {
                        // A missing folder is created, and CreateCookDiaryFolder goes on into
                        // SyncFiles by itself, hence the return.
                        if (e_.Folder == null)
                        {
                            CreateCookDiaryFolder();
                            return;
                        }

                        // A pending clear deletes the whole online folder and builds a new empty
                        // one, so the following sync uploads every local file.
                        if (Settings.Default.ClearOnNextSync)
                        {
                            CurrentSyncStep = Resources.SyncStepDeleteFolder;
                            SkyDriveClient.DeleteFileAsync(e_.Folder.ID, (sender_del, e_del) =>
                            {
                                // The flag is reset and saved inside the delete callback, whatever
                                // the delete returned, so a clear is done only once.
                                Settings.Default.ClearOnNextSync = false;
                                Settings.Default.Save();

                                CreateCookDiaryFolder();
                            });
                        }
                        else
                        {
                            // The found folder's ID is stored before SyncFiles runs, because
                            // SyncFiles and PerformFileSync read it from this field.
                            cookDiaryFolderID = e_.Folder.ID;
                            SyncFiles();
                        }
                    });
                });
            }

            /// <summary>
            /// Creates the root folder, stores its ID and continues into SyncFiles; a null folder
            /// ends the sync at once without CloseIfSyncIsDone.
            /// </summary>
            void CreateCookDiaryFolder()
            {
                CurrentSyncStep = Resources.SyncStepCreateFolder;
                SkyDriveClient.CreateRootFolder("CookDiary", "CookDiary-Data", (sender, e) =>
                    {
                        // A folder that could not be created ends the sync. The error is already in Errors.
                        if (e.Folder == null)
                        {
                            SyncInProgress = false;
                            return;
                        }
                        cookDiaryFolderID = e.Folder.ID;
                        SyncFiles();
                    });
            }

            public ICommand SyncForPhone
            {
                get
                {
                    if (syncForPhone == null)
                        syncForPhone = new RelayCommand(syncForPhoneExecute);
                    return syncForPhone;
                }
            }

            /// <summary>
            /// Phone sync: the local database is saved, backed up, copied to a temporary directory,
            /// optimized and given thumbnails, then copied into the phone directory, which is
            /// mirrored one way to CookDiary/Phone online. The method is async void so the command
            /// can await without blocking the window.
            /// </summary>
            async void syncForPhoneExecute()
            {
                // track improvement data
                ImprovementManager.Instance.TrackEvent("Sync", "SyncForPhone");

                // create temp directory for image optimization
                temporaryDirectory = DirectoryHelper.GetTempDirectory();
                try
                {

                    // start sync window
                    SyncInProgress = true;
                    Progress = 0;

                    // prepare database
                    CurrentSyncStep = Resources.SyncStepPreperation;

                    // If either task throws, the await rethrows the exception and the finally
                    // block still requests cleanup.
                    List<Task> tasks = new List<Task>();

                    // create tasks (to run them asynchonous)
                    Task prepareTask = Task.Factory.StartNew(() =>
                    {
                        // save current database
                        CookDiaryVM.Save.Execute(null);

                        // backup it
                        CookDiaryVM.Backup(Path.Combine(Common.MyCookDiaryBackupDirectory, "sync_" + Guid.NewGuid().ToString() + "_backup.cookdiary"));

                        // copy database to temporary directory
                        DirectoryCopy.CopyDirectory(Common.MyCookDiaryDirectory, temporaryDirectory, false);

                        // the database should be optimized for the phone to (pictures & compress)
                        CookDiaryVM.CookDiaryManagerVM.OptimizeCookDiary(
                            temporaryDirectory,
                            200, false, 90L);

                        // generate thumbnails
                        foreach (string file in DirectoryHelper.GetFiles(temporaryDirectory, @"\.bmp|\.jpg|\.jpeg|\.gif|\.png", SearchOption.TopDirectoryOnly))
                        {
                            string tempFileName = string.Empty;
                            FileInfo info = new FileInfo(file);
                            ImageHelper.OptimizeImage(file, "thumb_" + info.Name, temporaryDirectory, out tempFileName, 100, 90L);
                        }

                        // copy optimized database to cloud
                        DirectoryCopy.CopyDirectory(temporaryDirectory, Common.MyCookDiaryPhoneDirectory, false);
                    });
                    tasks.Add(prepareTask);

                    // delete the online folder, if a clear is due
                    Task clearFolderTask = Task.Factory.StartNew(() =>
                      {
                          // Mirrors the desktop sync's clear but uses the blocking client calls,
                          // since this already runs on a worker thread. The flag is reset even
                          // when no online folder is found.
                          if (Settings.Default.ClearOnNextSync)
                          {
                              CurrentSyncStep = Resources.SyncStepDeleteFolder;
                              JSONFolder skyDriveFolder = SkyDriveClient.CheckForFolderInRootFiles("CookDiary");
                              if (skyDriveFolder != null)
                              {
                                  SkyDriveClient.DeleteFile(skyDriveFolder.ID);
                              }
                              Settings.Default.ClearOnNextSync = false;
                              Settings.Default.Save();
                          }
                      });
                    tasks.Add(clearFolderTask);

                    // wait for async tasks without blocking the window, which keeps showing the
                    // progress; the rest runs on this thread again.
                    await Task.WhenAll(tasks);
                    // A sync cancelled while it waited goes no further; the finally cleans up.
                    if (!SyncInProgress)
                        return;

                    // get phone folder
                    CurrentSyncStep = Resources.SyncStepDetermineFolder;
                    // The client is asked for the CookDiary/Phone folder. When e.Folder is null,
                    // the sync goes straight to CloseIfSyncIsDone.
                    SkyDriveClient.CreateFolderTreeAsync("CookDiary/Phone",
                        global::landavex.SkyDrive.Common.MeSkyDrive,
                        (sender, e) =>
                        {
                            // get all files

                            if (e.Folder != null)
                            {
                                {
                                    CurrentSyncStep = Resources.SyncStepDetermineFiles;
                                    // The file list is fetched only once the phone folder's ID is
                                    // known, because every upload below targets that folder.
                                    SkyDriveClient.AquireFolderFilesAsync(e.Folder.ID, (sender_, e_) =>
                                    {
                                        // sync current database

                                        CurrentSyncStep = Resources.SyncStepPerformingSync;
                                        var skyDriveFiles = e_.Files;
                                        // The offline list comes from the phone directory filled
                                        // during preparation, not from the main database
                                        // directory.
                                        List<FileInfo> offlineFiles = new List<FileInfo>(from file in Directory.EnumerateFiles(Common.MyCookDiaryPhoneDirectory) select new FileInfo(file));
                                        int filesDone = 0;

                                        // Online files with no local counterpart are deleted,
                                        // except the online name of cookdiary.xml, which is kept
                                        // even when missing locally. The query is deferred, so
                                        // each Count() below evaluates it again over the same
                                        // lists.
                                        var onlineFilesToDelete = from onlineFile in skyDriveFiles
                                                                  where onlineFile.Name != SkyDrive.GetOnlineFileName("cookdiary.xml")
                                                                  && offlineFiles.Find(offlineFile => offlineFile.Name == onlineFile.Name) == null
                                                                  select onlineFile;

                                        // iterate offline files
                                        foreach (var offlineFile in offlineFiles)
                                        {
                                            // transform to online file name
                                            string targetFileName = SkyDrive.GetOnlineFileName(offlineFile.Name);

                                            // get online file
                                            var onlineFile = skyDriveFiles.Find(file => file.Name == targetFileName);

                                            // if online file is not found or offline file is newer -> upload
                                            if (onlineFile == null || onlineFile.UpdateTime < offlineFile.LastWriteTime)
                                            {
                                                // Uploads are started without waiting for each
                                                // other; each completion counts toward Progress.
                                                SkyDriveClient.UploadFileAsync(e.Folder.ID, offlineFile, targetFileName, (sender__, e__) =>
                                                {
                                                    filesDone++;
                                                    // The denominator is all offline files plus
                                                    // deletions, not just the transfers started. For
                                                    // example, with 4 local files, 2 uploads and 1
                                                    // deletion, the second upload gives 2*100/5 = 40 and
                                                    // CloseIfSyncIsDone later sets 100. Integer division
                                                    // rounds down.
                                                    Progress = (filesDone * 100) / (offlineFiles.Count + onlineFilesToDelete.Count());

                                                    CloseIfSyncIsDone();
                                                });
                                            }
                                        }

                                        // delete obsolete online files
                                        foreach (var file in onlineFilesToDelete)
                                        {
                                            // Each deletion also runs in the background and counts
                                            // toward the same progress total as the uploads.
                                            SkyDriveClient.DeleteFileAsync(file.ID, (sender__, e__) =>
                                            {
                                                filesDone++;
                                                Progress = (filesDone * 100) / (offlineFiles.Count + onlineFilesToDelete.Count());

                                                CloseIfSyncIsDone();
                                            });
                                        }

                                        // if no operation has been pending, request CloseIfSyncIsDone
                                        // so client does not stuck
                                        if (filesDone == 0)
                                            CloseIfSyncIsDone();
                                    });
                                }
                            }
                            else
                                CloseIfSyncIsDone();
                        });
                }
                finally
                {
                    // request cleanup
                    checkIfSyncIsDone = true;
                    // Cleanup is requested only after the folder request has been issued. With no
                    // client running it closes now; otherwise a later transfer callback closes it.
                    if (SkyDriveClient.RunningClients.Count == 0)
                        CloseIfSyncIsDone();
                }
            }

            /// <summary>
            /// Performs sync cancel.
            /// </summary>
            public void PerformCancelSync()
            {
                // The client's pending work is cancelled before the flag drops. The setter then
                // records the time just as it does for a finished sync.
                SkyDriveClient.Cancel();
                SyncInProgress = false;
            }

            /// <summary>
            /// Entry point of the desktop sync once the folder ID is known: it saves, backs up
            /// under a unique name, then runs the two-way file sync.
            /// </summary>
            void SyncFiles()
            {
                if (!string.IsNullOrEmpty(cookDiaryFolderID))
                {
                    // The list is reset before each run so it starts empty.
                    syncingWebClients.Clear();

                    SyncInProgress = true;

                    // save current database
                    CookDiaryVM.Save.Execute(null);

                    // backup it
                    CookDiaryVM.Backup(Path.Combine(Common.MyCookDiaryBackupDirectory, "sync_" + Guid.NewGuid().ToString() + "_backup.cookdiary"));

                    PerformFileSync();
                }
            }

            /// <summary>
            /// Sync actual cookdiary synchronization.
            /// </summary>
            private void PerformFileSync()
            {
                // get all files
                CurrentSyncStep = Resources.SyncStepDetermineFiles;

                // Two-way sync. Local files that are missing online or newer are uploaded, and
                // online files not uploaded in this pass are downloaded when they are newer,
                // missing locally or of a different size.
                SkyDriveClient.AquireFolderFilesAsync(cookDiaryFolderID, (sender, e) =>
                    {
                        // sync current database
                        CurrentSyncStep = Resources.SyncStepPerformingSync;
                        var skyDriveFiles = e.Files;
                        // Reads the main database directory, unlike the phone sync, which reads
                        // the phone directory.
                        List<FileInfo> offlineFiles = new List<FileInfo>(from file in Directory.EnumerateFiles(Common.MyCookDiaryDirectory) select new FileInfo(file));

                        List<JSONFile> updatedOnlineFiles = new List<JSONFile>();
                        // Upload offline files 
                        foreach (var offlineFile in offlineFiles)
                        {
                            //Upload files.
                            string offlineFileName = offlineFile.Name;
                            // Online and offline names differ, so every lookup converts the name
                            // first; downloads use GetOfflineFileName for the reverse.
                            string targetFileName = SkyDrive.GetOnlineFileName(offlineFileName);

                            // get online file
                            var onlineFile = skyDriveFiles.Find(file => file.Name == targetFileName);

                            // if online file is not found or offline file is newer -> upload
                            if (onlineFile == null || onlineFile.UpdateTime < offlineFile.LastWriteTime)
                            {
                                // The matched online file, or null when none exists, is recorded
                                // so the download pass below skips files that were just uploaded.
                                updatedOnlineFiles.Add(onlineFile);
                                SkyDriveClient.UploadFileAsync(cookDiaryFolderID, offlineFile, targetFileName, (sender_, e_) =>
                                    {
                                        // Each upload completion tries to finish the sync, which
                                        // only takes effect once checkIfSyncIsDone is set below
                                        // and the client is idle.
                                        CloseIfSyncIsDone();
                                    });
                            }
                        }

                        //Download new files from skydrive where the last write date is newer.
                        var onlineFilesNotUploaded = from @file in skyDriveFiles where !updatedOnlineFiles.Contains(@file) select @file;
                        foreach (var onlineFile in onlineFilesNotUploaded)
                        {
                            string onlineFileName = onlineFile.Name;
                            string offlineFileName = SkyDrive.GetOfflineFileName(onlineFileName);
                            // A size difference also triggers a download, even when the write
                            // times match.
                            var offlineFile = offlineFiles.Find(@file => @file.Name == offlineFileName);
                            // if offline file does not exist -> download
                            // if online file is newer -> download
                            if (offlineFile == null ||
                                offlineFile.LastWriteTime < onlineFile.UpdateTime ||
                                (offlineFile.Length != onlineFile.Size))
                            {
                                // A failed download skips the write but still calls
                                // CloseIfSyncIsDone, so the sync can end.
                                SkyDriveClient.DownloadFile(onlineFile.ID, (sender_, e_) =>
                                    {
                                        if (e_.Error == null)
                                        {
                                            string fileNameOnly = offlineFileName;

                                            //handle .txt ending from skydrive // wont happend since 3.2.2.0
                                            if (Path.GetExtension(fileNameOnly) == ".txt")
                                            {
                                                // Strips ".txt" from the name; for example
                                                // "cookdiary.xml.txt" becomes "cookdiary.xml".
                                                // Replace removes every occurrence, not only the
                                                // ending.
                                                fileNameOnly = fileNameOnly.Replace(".txt", "");
                                            }

                                            string completeFileName = Path.Combine(Common.MyCookDiaryDirectory, fileNameOnly);
                                            StreamHelper.WriteFile(completeFileName, e_.Result);
                                            FileInfo completeFile = new FileInfo(completeFileName);
                                            // The local write time is set to the online update
                                            // time, so the next sync sees the two as equal and
                                            // neither uploads nor downloads the file unless the
                                            // sizes differ.
                                            completeFile.LastWriteTime = onlineFile.UpdateTime;
                                        }
                                        CloseIfSyncIsDone();
                                    });
                            }
                        }

                        // clean up if done
                        checkIfSyncIsDone = true;
                        // Set only after every request has been issued, so early completions
                        // cannot end the sync before later transfers start. With nothing pending
                        // it closes at once.
                        if (SkyDriveClient.RunningClients.Count == 0)
                            CloseIfSyncIsDone();
                    });
            }

            /// <summary>
            /// Closes UI and cleans resources after sync.
            /// </summary>
            private void CloseIfSyncIsDone()
            {
                // Without the flag nothing happens. While the client is busy it returns, and each
                // later completion callback calls it again.
                if (checkIfSyncIsDone)
                {
                    if (SkyDriveClient.IsBusy)
                    {
                        return;
                    }

                    // done with sync
                    // ..reset progress bar
                    // ..clean up resources
                    if (Directory.Exists(temporaryDirectory))
                    {
                        try
                        {
                            Directory.Delete(temporaryDirectory, true);
                        }
                        catch (Exception)
                        {
                            // if there is an error just ignore, temp files will be deleted whenever PC wants.
                        }
                    }
                    // Forced to 100 because the phone sync's count can stop short of it and the
                    // desktop path does not update it.
                    Progress = 100;
                    // Dropping SyncInProgress here stamps the last synchronization time through
                    // the setter.
                    SyncInProgress = false;
                }
            }

            /// <summary>
            /// Uploads a shopping list to SkyDrive, so the smartphone can download it.
            /// </summary>
            /// <param name="fileName"></param>
            public void UploadShoppingList(string fileName)
            {
                // Reuses SyncInProgress and the same cleanup path as a full sync, so bindings show
                // the upload as a sync.
                SyncInProgress = true;

                // Make sure shopping lists folder exists
                SkyDriveClient.CreateFolderTreeAsync("CookDiary/Phone/ShoppingLists",
                    global::landavex.SkyDrive.Common.MeSkyDrive,
                    (sender, e) =>
                    {
                        if (e.Folder != null)
                        {
                            // upload shopping list
                            FileInfo fileInfo = new FileInfo(fileName);


                            // transform file name
                            string onlineFileName = SkyDrive.GetOnlineFileName(fileInfo.Name);

                            // The file is uploaded under its transformed online name into the
                            // ShoppingLists folder returned above.
                            SkyDriveClient.UploadFileAsync(e.Folder.ID, fileInfo, onlineFileName,
                                (sender_, e_) =>
                                {
                                    // Only one transfer is pending here, so cleanup is requested
                                    // directly in its completion callback.
                                    checkIfSyncIsDone = true;
                                    CloseIfSyncIsDone();

                                    // The done message is sent on both the success and the
                                    // folder-failure paths, so listeners waiting for the upload
                                    // hear back either way.
                                    Messenger.Default.Send<ShoppingListUploadDoneMessage>(new ShoppingListUploadDoneMessage());

                                });
                        }
                        else
                        {
                            SyncInProgress = false;
                            Messenger.Default.Send<ShoppingListUploadDoneMessage>(new ShoppingListUploadDoneMessage());
                        }
                    });

            }

            /// <summary>
            /// Called when the user wants to overwrite their current cookdiary.xml with the one they downloaded from SkyDrive.
            /// </summary>
            private void ReloadCookDiary()
            {
                // The manager reloads the file first, then the view models are rebuilt on the new
                // data, the recipes window is shown and saved view and edit states are dropped.
                VMLocator.CookDiaryManagerVMStatic.CookDiaryManager.LoadCookDiary();
                CookDiaryVM.ReInitAllViewModels();
                CookDiaryVM.ShowWindow.Execute(Resources.MsgShowRecipes);

                // reset last view + edit state
                CookDiaryVM.DeleteAppStates();
            }


            #endregion
            #region Event Handlers

            /// <summary>
            /// Passes the browser's redirect to the client. A token or an error both end the
            /// sign-in dialog; other results leave it open.
            /// </summary>
            public void ParseRedirectUri(Uri uri)
            {
                var result = SkyDriveClient.ParseRedirectUri(uri);
                switch (result)
                {
                    case ParseRedirectUriResult.tokenReceived:
                        this.SignInInProgress = false;
                        break;
                    case ParseRedirectUriResult.error:
                        this.SignInInProgress = false;
                        break;
                }
            }

            void SkyDriveClient_TokenChanged(object sender, TokenChangedEventArgs e)
            {
                // An access token means sign-in finished. A refresh token is stored so the
                // constructor can log in automatically on the next start.
                switch (e.TokenType)
                {
                    case TokenType.AccessToken:
                        SignInInProgress = false;
                        break;
                    case TokenType.RefreshToken:
                        Settings.Default.RefreshToken = e.Token;
                        break;
                }
            }

            void SkyDriveClient_IsConnectedChanged(object sender, EventArgs e)
            {
                // LoginMessage is sent only when connecting; disconnecting only updates
                // IsConnected.
                if (SkyDriveClient.IsConnected)
                {
                    // fire login message
                    Messenger.Default.Send<LoginMessage>(new LoginMessage());
                }

                RaisePropertyChanged("IsConnected");
            }

            void SkyDriveClient_LoginInProgressChanged(object sender, EventArgs e)
            {
                // Once the client reports a login in progress, SignInInProgress is cleared; the
                // LoginInProgress notification is raised in both cases.
                if (SkyDriveClient.LoginInProgress)
                {
                    SignInInProgress = false;
                }

                RaisePropertyChanged("LoginInProgress");
            }

            void SkyDriveClient_OnException(object sender, landavex.SkyDrive.ExceptionEventArgs e)
            {
                // Messages are appended with no separator, so several errors run together in one
                // string. HasErrors turns true with the first one.
                this.Errors += e.Exception.Message;
            }

            void SkyDriveClient_ContactsAquired(object sender, EventArgs e)
            {
                // The client's contacts are copied into a new collection, and the setter raises
                // the change for bindings.
                this.Contacts = new ObservableCollection<JSONContact>(SkyDriveClient.Contacts);
            }

            #endregion
        }
}
