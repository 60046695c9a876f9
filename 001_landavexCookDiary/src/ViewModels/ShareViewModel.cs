/*
 * Tracks and changes whether one diary item is shared on a SkyDrive account, and offers commands
 * to open or send its share link. Reading IsShared while the status is unknown and no lookup runs
 * starts an asynchronous chain: find or create the root CookDiary folder, list its files, match
 * the item's online file, then set IsShared, ShareLink and ShareStatusKnown. Setting IsShared
 * after that lookup shares, or revokes and re-uploads, the document and any image file
 * synchronously under a wait cursor. The folder ID and matched online file live in fields filled
 * by the lookup and used by the setter, so share and unshare depend on the lookup having finished.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json.Linq;
using landavex.CookDiary.Models;
using landavex.SkyDrive;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    public class ShareViewModel : ViewModelBase
    {
        #region backing variables
        private bool isShared = false;
        /// <summary>
        /// Filled by the folder lookup or creation; every SkyDrive call in the IsShared setter uses
        /// it.
        /// </summary>
        private string cookDiaryFolderID = null;
        /// <summary>
        /// The item's document as found online; null until DetermineSharedStatus matches it, then
        /// refreshed while sharing.
        /// </summary>
        private JSONFile onlineFile = null;
        private bool shareStatusKnown = false;
        /// <summary>
        /// True while the asynchronous status lookup runs; it keeps IsShared from starting a second
        /// lookup and disables Share and UnShare.
        /// </summary>
        private bool isRunning = false;
        private string shareLink = null;
        private string message = null;
        #endregion // backing variables

        #region ctor
        public ShareViewModel(CookDiaryViewModel cookDiaryVM, ItemViewModel itemVM, SkyDriveClient skyDriveClient)
        {
            if (cookDiaryVM == null)
                throw new ArgumentNullException("cookDiaryVM");
            if (itemVM == null)
                throw new ArgumentNullException("itemVM");
            if (skyDriveClient == null)
                throw new ArgumentNullException("skyDriveClient");

            CookDiaryVM = cookDiaryVM;
            ItemVM = itemVM;
            SkyDriveClient = skyDriveClient;
            // After a sign-in the status is looked up again (it can't be while signed out).
            Messenger.Default.Register<LoginMessage>(this, msg => ShareStatusKnown = false);
        }
        #endregion // ctor

        #region Public Properties
        public CookDiaryViewModel CookDiaryVM { get; private set; }
        public ItemViewModel ItemVM { get; private set; }
        public SkyDriveClient SkyDriveClient { get; private set; }
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                RaisePropertyChanged("Message");
            }
        }
        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                isRunning = value;
                RaisePropertyChanged("IsRunning");
                // Queues InvalidateRequerySuggested on the current thread's dispatcher, so the
                // CanExecute of Share and UnShare is asked again after the change.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
            }
        }
        public string ShareLink
        {
            get
            {
                return shareLink;
            }
            set
            {
                shareLink = value;
                RaisePropertyChanged("ShareLink");
                // Re-queried so VisitLink becomes enabled once a non-empty link is set.
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
            }
        }
        public bool ShareStatusKnown
        {
            get
            {
                return shareStatusKnown;
            }
            set
            {
                shareStatusKnown = value;
                // Clearing the status also clears IsRunning and notifies IsShared, so a bound view
                // reads IsShared again and that read starts a new lookup.
                if (shareStatusKnown == false)
                {
                    IsRunning = false;
                    RaisePropertyChanged("IsShared");
                }
                RaisePropertyChanged("ShareStatusKnown");
            }
        }
        /// <summary>
        /// Returns an empty string when there is no document file, which keeps VisitLink disabled.
        /// Example: document ID d1 with no picture gives RecipeOnlineAdress followed by
        /// "?documentid=d1"; a picture p1 adds "&amp;pictureid=p1".
        /// </summary>
        private string BuildLink(JSONFile documentFile, JSONFile pictureFile)
        {
            string sharingLink = string.Empty;
            if (documentFile != null)
            {
                sharingLink = Common.RecipeOnlineAdress + "?documentid=" + documentFile.ID;
                if (pictureFile != null)
                    sharingLink += "&pictureid=" + pictureFile.ID;
            }
            
            return sharingLink;
        }
        public bool IsShared
        {
            get
            {
                // Reading is what starts the lookup; while it runs or once the status is known,
                // the stored value is returned as is, so the first read returns the field's
                // current value before the lookup has set it.
                if (IsRunning == false && ShareStatusKnown == false)
                    DetermineIsShared();

                return isShared;
            }
            set
            {
                bool oldValue = isShared;
                isShared = value;
                // Only a changed value set after the lookup touches SkyDrive.
                // DetermineSharedStatus assigns IsShared while IsRunning is still true, so that
                // assignment only stores the value and notifies.
                if (IsRunning == false && ShareStatusKnown == true && isShared != oldValue)
                {
                    if (isShared)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        try
                        {
                            // Upload Document file
                            SkyDriveClient.SyncFile(cookDiaryFolderID, onlineFile, System.IO.Path.Combine(Common.MyCookDiaryDirectory, ItemVM.Item.FileName), SkyDrive.GetOnlineFileName(ItemVM.Item.FileName));
                            // After the sync the file is fetched again by its online name, and
                            // once more after ShareFile, so onlineFile reflects first the upload
                            // and then the shared state.
                            onlineFile = SkyDriveClient.GetFile(cookDiaryFolderID, SkyDrive.GetOnlineFileName(ItemVM.Item.FileName));
                            // Parsing the ShareFile response makes a reply that is not valid JSON
                            // throw into the catch below.
                            JObject.Parse(SkyDriveClient.ShareFile(onlineFile.ID));
                            onlineFile = SkyDriveClient.GetFile(cookDiaryFolderID, SkyDrive.GetOnlineFileName(ItemVM.Item.FileName));
                            // Upload Image file
                            JSONFile imageFile = null;
                            IImage imageItem = ItemVM.Item as IImage;
                            // The image is handled only when the item has one and its file exists
                            // in the diary directory; otherwise imageFile stays null and the link
                            // gets no picture part.
                            if ((imageItem != null) && File.Exists(Path.Combine(Common.MyCookDiaryDirectory, imageItem.Image)))
                            {
                                // The existing online copy, or null, is fetched first because
                                // SyncFile takes it along with the local path.
                                imageFile = SkyDriveClient.GetFile(cookDiaryFolderID, SkyDrive.GetOnlineFileName(imageItem.Image));
                                SkyDriveClient.SyncFile(cookDiaryFolderID, imageFile, Path.Combine(Common.MyCookDiaryDirectory, imageItem.Image), SkyDrive.GetOnlineFileName(imageItem.Image));
                                imageFile = SkyDriveClient.GetFile(cookDiaryFolderID, SkyDrive.GetOnlineFileName(imageItem.Image));
                                JObject.Parse(SkyDriveClient.ShareFile(imageFile.ID));
                                imageFile = SkyDriveClient.GetFile(cookDiaryFolderID, SkyDrive.GetOnlineFileName(imageItem.Image));
                            }
                            // Build recipe link
                            ShareLink = BuildLink(onlineFile, imageFile); 
                        }
                        catch (Exception)
                        {
                            // A failed share keeps the item unshared, so a later unshare does not
                            // revoke a file that was never shared.
                            isShared = oldValue;
                            throw;
                        }
                        finally
                        {
                            // Runs after success and failure alike, so the wait cursor is reset
                            // either way.
                            Mouse.OverrideCursor = null;
                        }

                    }
                    else
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        try
                        {
                            // Upload Document file
                            SkyDriveClient.RevokeShareFile(onlineFile.ID);
                            SkyDriveClient.UploadFile(cookDiaryFolderID, new FileInfo(Path.Combine(Common.MyCookDiaryDirectory, ItemVM.Item.FileName)), SkyDrive.GetOnlineFileName(ItemVM.Item.FileName));
                            // Upload Image file
                            IImage imageItem = ItemVM.Item as IImage;
                            // Unlike sharing, this checks only that an image name is set, not that
                            // the local file exists, and skips an image with no online copy.
                            if ((imageItem != null) && string.IsNullOrEmpty(imageItem.Image) == false)
                            {
                                JSONFile imageFile = SkyDriveClient.GetFile(cookDiaryFolderID, SkyDrive.GetOnlineFileName(imageItem.Image));
                                if (imageFile != null)
                                {
                                    SkyDriveClient.RevokeShareFile(imageFile.ID);
                                    SkyDriveClient.UploadFile(cookDiaryFolderID, new FileInfo(Path.Combine(Common.MyCookDiaryDirectory, imageItem.Image)), SkyDrive.GetOnlineFileName(imageItem.Image));
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A failed unshare keeps the item shared.
                            isShared = oldValue;
                            throw;
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                    }
                }
                // Reached only when no exception was thrown; after a failure the field is restored
                // but no change is raised.
                RaisePropertyChanged("IsShared");
            }
        }

        #region VisitLink command
        ICommand visitLink = null;
        public ICommand VisitLink
        {
            get
            {
                // Created on first access and reused afterwards; the same pattern serves every
                // command below.
                return visitLink ?? (visitLink = new RelayCommand(visitLinkExecute, canVisitLink));
            }
        }
        private bool canVisitLink()
        {
            return !string.IsNullOrEmpty(ShareLink);
        }
        private void visitLinkExecute()
        {
            // Starting the link as a process opens it with the system's default handler for that
            // URL.
            ProcessStartInfo processStartInfo = new ProcessStartInfo(ShareLink);
            Process.Start(processStartInfo);
        }
        #endregion // VisitLink command
        #region Share command
        ICommand share = null;
        public ICommand Share
        {
            get
            {
                return share ?? (share = new RelayCommand(shareExecute, canShare));
            }
        }
        private bool canShare()
        {
            // Share and UnShare use the same condition and neither checks the current IsShared;
            // the setter ignores a value equal to the current one, so a repeated share does
            // nothing online.
            return IsRunning == false && ShareStatusKnown == true;
        }
        private void shareExecute()
        {
            // Save runs before the share, so the upload reads the item's file after saving.
            CookDiaryVM.Save.Execute(null);
            IsShared = true;
        }
        #endregion // Share command
        #region UnShare command
        ICommand unShare = null;
        public ICommand UnShare
        {
            get
            {
                return unShare ?? (unShare = new RelayCommand(unShareExecute, canUnShare));
            }
        }
        private bool canUnShare()
        {
            return IsRunning == false && ShareStatusKnown == true;
        }
        private void unShareExecute()
        {
            IsShared = false;
        }
        #endregion // Unhare command

        #region NotifyLive command
        ICommand notifyLive = null;
        public ICommand NotifyLive
        {
            get
            {
                // No CanExecute is given, so this command stays enabled even before a link exists.
                return notifyLive ?? (notifyLive = new RelayCommand(notifyLiveExecute));
            }
        }
        public void notifyLiveExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Message and ShareLink are passed as they are, which may be null when no lookup
                // or share has filled them.
                SkyDriveClient.ShareMessage(Message, ShareLink);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion // NotifyLive command
        #region NotifyMail command
        ICommand notifyMail = null;
        public ICommand NotifyMail
        {
            get
            {
                return notifyMail ?? (notifyMail = new RelayCommand(notifyMailExecute));
            }
        }
        /// <summary>
        /// Opens a new mail in the user's mail program: the item's name as subject, Message and
        /// ShareLink as body.
        /// </summary>
        public void notifyMailExecute()
        {
            string body = Message + Environment.NewLine + ShareLink;
            // Subject and body are percent-escaped, so spaces, line breaks and ampersands don't
            // split the mailto query; a name "Pie & Tea" becomes Pie%20%26%20Tea.
            Process.Start(new ProcessStartInfo("mailto:?subject=" + Uri.EscapeDataString(ItemVM.Item.Name) + "&body=" + Uri.EscapeDataString(body)));
        }
        #endregion // NotifyMail command
        #endregion // Public Properties

        #region private methods
        private void DetermineIsShared()
        {
            // Set before the connection check so further reads of IsShared start no second lookup
            // while this one runs.
            IsRunning = true;
            // create CookDiary folder if not exists
            // Check if share on Live for this item
            if (SkyDriveClient.IsConnected)
            {
                // Root folders are acquired before searching them for one named CookDiary; a
                // missing folder is created, otherwise its ID is stored and the files are
                // examined.
                SkyDriveClient.AquireRootFoldersAsync((object sender, FoldersAquiredEventArgs e) =>
                    {
                        SkyDriveClient.CheckForFolderInRootFilesAsync("CookDiary", (object sender_, FolderAquiredEventArgs e_) =>
                        {
                            if (e_.Folder == null)
                                CreateCookDiaryFolder();
                            else
                            {
                                cookDiaryFolderID = e_.Folder.ID;
                                    DetermineSharedStatus();
                            }                     
                        });
                    });
            }
        }
        private void CreateCookDiaryFolder()
        {
            SkyDriveClient.CreateRootFolder("CookDiary", "CookDiary-Data", (object e_sender, FolderAquiredEventArgs e_) =>
            {
                // A folder that could not be created ends the lookup; the status stays unknown, so
                // the next read of IsShared tries again.
                if (e_.Folder == null)
                {
                    IsRunning = false;
                    return;
                }
                // A new folder continues the same way as a found one: its ID is stored and its
                // files are examined.
                cookDiaryFolderID = e_.Folder.ID;
                DetermineSharedStatus();
            });
        }
        private void DetermineSharedStatus()
        {
            SkyDriveClient.AquireFolderFilesAsync(cookDiaryFolderID, (object sender, FilesAquiredEventArgs e) =>
                {
                    // Online names are mapped back with GetOfflineFileName and compared with the
                    // item's file name; SingleOrDefault gives null for no match and throws if two
                    // files match.
                    onlineFile = e.Files.Where((file_) => SkyDrive.GetOfflineFileName(file_.Name) == ItemVM.Item.FileName).SingleOrDefault();
                    if (onlineFile != null)
                    {
                        // IsRunning is still true here, so this stores the online flag without
                        // uploading anything.
                        IsShared = onlineFile.IsShared;
                        // Get Image file share status if applicable
                        JSONFile imageFile = null;
                        IImage imageItem = ItemVM.Item as IImage;
                        if (imageItem != null)
                            imageFile = e.Files.Where((file_) => SkyDrive.GetOfflineFileName(file_.Name) == imageItem.Image).SingleOrDefault();

                        // The link is built whenever the document exists online, whether or not it
                        // is shared.
                        ShareLink = BuildLink(onlineFile, imageFile);
                    }
                    // IsRunning is cleared before the status is marked known; with no matching
                    // online file, IsShared and ShareLink keep their previous values.
                    IsRunning = false;
                    ShareStatusKnown = true;
                });
        }
    }
    #endregion // private methods
}
