/*
 * Backs the import and export dialog. It lists the .cookdiary archives in the backup directory,
 * newest first, and writes new backups through the diary view model. It can restore a chosen
 * archive over the diary directory, or import the top-level recipes of another archive into the
 * current diary. Both restore and import first write a safety backup of the current diary under a
 * GUID name. Every archive entry is checked by ExtractAllWithin before anything is extracted. The
 * Restore and ImportMealMaster commands only show the demo message.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using landavex.CookDiary.Models;

using Microsoft.Win32;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;

using Ionic.Zip;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary.ViewModels
{
    public class ImportExportViewModel : DialogViewModel
    {
        #region members

        /// <summary>
        /// When true, an import replaces existing recipes that have the same name. Otherwise those
        /// imported recipes are skipped.
        /// </summary>
        bool overwriteRecipes;
        FileInfo selectedBackup;

        #endregion

        #region ctors
        public ImportExportViewModel(CookDiaryViewModel cookDiaryVM)
        {
            if (cookDiaryVM == null)
                throw new ArgumentNullException("cookDiaryVM");

            this.CookDiaryVM = cookDiaryVM;

            // The list is built once here, so backups written later, including the safety backups
            // below, only show up when the view model is created again. A missing backup directory
            // makes the enumeration throw.
            this.AllBackups = new ObservableCollection<FileInfo>(
                        Directory.EnumerateFiles(Common.MyCookDiaryBackupDirectory, "*.cookdiary")
                                    .OrderByDescending(file => new FileInfo(file).CreationTime)
                                    .Select(file => new FileInfo(file)));
            // Null when no backup exists, which keeps RestoreSelectedBackup disabled.
            this.SelectedBackup = this.AllBackups.FirstOrDefault();
        }
        #endregion

        #region  Properties (8)

        /// <summary>
        /// Gets a list of all backup files.
        /// </summary>
        public ObservableCollection<FileInfo> AllBackups { get; private set; }

        /// <summary>
        /// Gets or sets the selected backup file.
        /// </summary>
        public FileInfo SelectedBackup
        {
            get { return selectedBackup; }
            set
            {
                selectedBackup = value;
                this.RaisePropertyChanged("SelectedBackup");
            }
        }

        /// <summary>
        /// Gets whether any backup exists.
        /// </summary>
        public bool NoBackups
        {
            get { return this.AllBackups.Count == 0; }
        }

        public bool OverwriteRecipes
        {
            get
            {
                return overwriteRecipes;
            }
            set
            {
                overwriteRecipes = value;
                this.RaisePropertyChanged("OverwriteRecipes");
            }
        }

        public CookDiaryViewModel CookDiaryVM { get; private set; }
        #endregion

        #region Commands
        RelayCommand backup;
        public ICommand Backup
        {
            get
            {
                return backup ?? (backup = new RelayCommand(backupExecute));
            }
        }
        /// <summary>
        /// The wait cursor is reset in the finally block even if the dialog or the save throws. The
        /// event is recorded after that block, so a cancelled dialog is tracked too, but an
        /// exception skips the tracking.
        /// </summary>
        private void backupExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
                dlg.DefaultExt = "cookdiary";
                dlg.Filter = "CookDiary-Backup (*.cookdiary)|*.cookdiary";

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Saved first, so the backup holds the latest edits.
                    VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.Save.Execute(null);
                    VMLocator.CookDiaryManagerVMStatic.CookDiaryVM.Backup(dlg.FileName);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            ImprovementManager.Instance.TrackEvent("ImportExport", "Backup");
        }

        RelayCommand restore;
        public ICommand Restore
        {
            get
            {
                return restore ?? (restore = new RelayCommand(restoreExecute));
            }
        }
        private void restoreExecute()
        {
            this.CookDiaryVM.CallShowDemo(new ShowDemoArgs(Resources.DefaultDemoMessage));
        }

        RelayCommand restoreSelectedBackup;
        public ICommand RestoreSelectedBackup
        {
            get
            {
                return restoreSelectedBackup ?? (restoreSelectedBackup = new RelayCommand(restoreSelectedBackupExecute, canRestoreSelectedBackup));
            }
        }
        /// <summary>
        /// Polled by the command to enable or disable it, so nothing can be restored until a backup
        /// is selected.
        /// </summary>
        private bool canRestoreSelectedBackup()
        {
            return this.SelectedBackup != null;
        }
        private void restoreSelectedBackupExecute()
        {
            this.RestoreBackup(this.SelectedBackup.FullName);
            ImprovementManager.Instance.TrackEvent("ImportExport", "RestoreSelected");
        }

        /// <summary>
        /// A missing file does nothing. The confirmation box defaults to Cancel, and only OK goes
        /// on to back up, extract, replace the directory, reload and reset the sync state, in that
        /// order.
        /// </summary>
        private void RestoreBackup(string fileName)
        {
            if (File.Exists(fileName))
            {
                if (Microsoft.Windows.Controls.MessageBox.Show(string.Format(Resources.RestoreConfirmation, fileName),
                    Resources.Restore, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                {
                    // The safety backup is named like "restore_<guid>_backup.cookdiary", so
                    // repeated restores never overwrite each other.
                    this.CookDiaryVM.Backup(Path.Combine(Common.MyCookDiaryBackupDirectory, "restore_" + Guid.NewGuid().ToString() + "_backup.cookdiary"));

                    using (ZipFile zip = new ZipFile(fileName))
                    {
                        // Extracts straight into the system temp directory, not a subfolder of it,
                        // overwriting any files there that have the same names.
                        string extractDirectory = Path.GetTempPath(); //extract to a temporary directory first.
                        ExtractAllWithin(zip, extractDirectory);

                        //load the restored cookdiary.xml to be able to save it again so we do not create a backup than cannot be restored again.
                        this.CookDiaryVM.CookDiary.Load(Path.Combine(extractDirectory, "cookdiary.xml"));

                        // Deleting and recreating the directory leaves none of the replaced diary's
                        // files next to the restored ones. It happens only once the archive has
                        // opened and extracted, so a corrupt archive leaves the diary in place.
                        Directory.Delete(Common.MyCookDiaryDirectory, true);
                        Directory.CreateDirectory(Common.MyCookDiaryDirectory);

                        //then we can copy the files to its destination directory.
                        ExtractAllWithin(zip, Common.MyCookDiaryDirectory); 
                    }

                    // Only diaries whose loaded Version is 3 or lower are saved again. For
                    // example, version 3 is re-saved, while version 4 stays exactly as extracted.
                    if (this.CookDiaryVM.CookDiary.Version <= 3)
                        this.CookDiaryVM.Save.Execute(null);

                    //reload cookdiary
                    VMLocator.CookDiaryManagerVMStatic.CookDiaryManager.LoadCookDiary();
                    this.CookDiaryVM.ReInitAllViewModels();
                    this.CookDiaryVM.DeleteAppStates();
                    this.CookDiaryVM.ShowWindow.Execute(Resources.MsgShowRecipes);

                    Properties.Settings.Default.ClearOnNextSync = true; //partly undo changes on skydrive
                    // Persists the flag so it survives a restart before the next sync.
                    Properties.Settings.Default.Save();
                }
            }
        }

        RelayCommand importMealMaster;
        public ICommand ImportMealMaster
        {
            get
            {
                return importMealMaster ?? (importMealMaster = new RelayCommand(importMealMasterExecute));
            }
        }
        private void importMealMasterExecute()
        {
            this.CookDiaryVM.CallShowDemo(new ShowDemoArgs(Resources.DefaultDemoMessage));
        }

        RelayCommand importCookDiary;
        public ICommand ImportCookDiary
        {
            get
            {
                return importCookDiary ?? (importCookDiary = new RelayCommand(ImportCookDiaryExecute));
            }
        }
        /// <summary>
        /// Loads the chosen archive into a separate CookDiary bound to the same manager, so the
        /// current diary stays untouched until ImportRecipes moves recipes into it. The event is
        /// tracked as soon as a file is chosen, before extraction, so failed imports are counted
        /// too.
        /// </summary>
        private void ImportCookDiaryExecute()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.DefaultExt = "cookdiary";
                dlg.Filter = "CookDiary-Backup (*.cookdiary)|*.cookdiary";

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ImprovementManager.Instance.TrackEvent("ImportExport", "ImportCookDiary");

                    CookDiary.Models.CookDiary importedCookDiary = new CookDiary.Models.CookDiary(this.CookDiaryVM.CookDiaryManagerVM.CookDiaryManager);

                    //extract
                    string extractDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()); //extract to a temporary directory first.
                    // Each import extracts into a fresh folder with a random name under the temp
                    // path, so files from different archives never mix.
                    using (ZipFile zip = new ZipFile(dlg.FileName))
                    {
                        ExtractAllWithin(zip, extractDirectory);
                    }

                    importedCookDiary.Load(Path.Combine(extractDirectory, "cookdiary.xml"));

                    this.ImportRecipes(importedCookDiary, extractDirectory);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// The outer finally always resets the cursor. Any failure inside, including a path
        /// rejected by GetPathWithin, is caught by the inner catch, which shows the error, reports
        /// it and shuts the application down. A null diary only toggles the cursor.
        /// </summary>
        private void ImportRecipes(CookDiary.Models.CookDiary cookDiary, string sourceDirectory)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    if (cookDiary != null)
                    {
                        // The safety backup, named like "import_<guid>_backup.cookdiary", is
                        // written before the current diary is saved and before anything is
                        // imported.
                        this.CookDiaryVM.Backup(Path.Combine(Common.MyCookDiaryBackupDirectory, "import_" + Guid.NewGuid().ToString() + "_backup.cookdiary"));
                        this.CookDiaryVM.Save.Execute(null);

                        int importCount = 0;
                        int overwriteCount = 0;

                        // Folders in either recipe root are passed over.
                        foreach (Recipe recipe in cookDiary.RecipeRoot.Folder.Children.OfType<Recipe>())
                        {
                            // When existing recipes share the name, the first of them is taken.
                            Recipe existingRecipe = this.CookDiaryVM.CookDiary.RecipeRoot.Children.FirstOrDefault(recipe_ => (recipe_ as Recipe)?.Name == recipe.Name) as Recipe;

                            // Example: if an imported recipe "Soup" already exists and
                            // OverwriteRecipes is false, it is skipped and neither count changes.
                            // If OverwriteRecipes is true, the old recipe is removed and
                            // overwriteCount rises by 1. If no recipe has that name, importCount
                            // rises by 1.
                            if (existingRecipe == null ||
                                this.OverwriteRecipes)
                            {
                                if (existingRecipe != null)
                                {
                                    this.CookDiaryVM.CookDiary.RecipeRoot.Folder.Children.Remove(existingRecipe);
                                    overwriteCount++;
                                }
                                else
                                {
                                    importCount++;
                                }

                                // The new GUID also names the copied image below.
                                Guid newGuid = cookDiary.CreateNewGuidForItem(recipe);

                                // The recipe object itself is moved over and keeps its data from
                                // the imported archive.
                                this.CookDiaryVM.CookDiary.RecipeRoot.Children.Add(recipe);

                                //copy/rename image (a recipe may have none)
                                if (Directory.Exists(sourceDirectory) && !string.IsNullOrEmpty(recipe.Image))
                                {
                                    // Example: an image "a.jpg" is copied as "<guid>.jpg", and
                                    // recipe.Image then points at that new name.
                                    string extension = Path.GetExtension(recipe.Image);
                                    string importFileName = newGuid.ToString() + extension;
                                    // The source path goes through GetPathWithin, so an image
                                    // reference that leads outside the extracted folder throws
                                    // instead of being copied. File.Copy throws if the target
                                    // already exists.
                                    File.Copy(GetPathWithin(sourceDirectory, recipe.Image), Path.Combine(Common.MyCookDiaryDirectory, importFileName));
                                    recipe.Image = importFileName;
                                }
                            }
                        }

                        // Rebuilt before saving, so the view models wrap the merged recipe set.
                        this.CookDiaryVM.ReInitAllViewModels();
                        try
                        {
                            this.CookDiaryVM.CookDiary.Save(Common.GetTempDirectory());
                            this.CookDiaryVM.CookDiaryManagerVM.OptimizeCookDiary();

                            Microsoft.Windows.Controls.MessageBox.Show(String.Format(Resources.ImportCountMessage, importCount, overwriteCount), Resources.ImportSuccessfull, MessageBoxButton.OK, MessageBoxImage.Information);
                            ImprovementManager.Instance.TrackEventValue("ImportExport", "Import", importCount);
                        }
                        catch (Exception)
                        {
                            // If saving or optimizing fails, the manager reloads the diary before
                            // the exception is rethrown to the outer catch.
                            VMLocator.CookDiaryManagerVMStatic.CookDiaryManager.LoadCookDiary();
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached by any failure during import. After the message and the report, the
                    // application exits.
                    Microsoft.Windows.Controls.MessageBox.Show(String.Format("{0} {1}", Resources.ImportError, ex.Message), Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    ImprovementManager.Instance.TrackException(ex);
                    Application.Current.Shutdown();
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Resolves relativePath against baseDirectory and returns the full path. It throws
        /// InvalidDataException when the result would lie outside the base directory.
        /// </summary>
        private static string GetPathWithin(string baseDirectory, string relativePath)
        {
            // A trailing separator is added so that the prefix test is exact. Without it, base "T"
            // would also accept "T2\f".
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;

            // Example: base "T\" with "..\x" resolves beside T, fails the prefix test and throws.
            // "sub\x" resolves to "T\sub\x" and is returned. The comparison ignores letter case.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException(String.Format("The path {0} lies outside {1}.", relativePath, basePath));

            return fullPath;
        }

        /// <summary>
        /// Checks every entry before extracting any of them, so one entry that escapes the target
        /// directory stops the whole extraction before a single file is written.
        /// </summary>
        private static void ExtractAllWithin(ZipFile zip, string directory)
        {
            foreach (ZipEntry entry in zip)
                GetPathWithin(directory, entry.FileName);

            // Files that already exist in the directory are overwritten without asking.
            zip.ExtractAll(directory, ExtractExistingFileAction.OverwriteSilently);
        }

        #endregion
    }
}
