/*
 * Loads the user's cook diary from the current file, or migrates one from either of two older
 * storage locations, and falls back to a new diary filled with samples. The CookDiary property
 * holds the active diary: the constructor creates an empty one bound to this manager, and
 * LoadCookDiary either fills that instance or replaces it. A migrated diary is first saved into
 * the current diary directory, and then its image files are copied beside it. NewImageFileName
 * builds paths in that same directory, so new images and migrated images share one folder.
 */
using System;
using System.IO.Compression;
using System.Windows.Controls;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using Newtonsoft.Json;
using landavex.SkyDrive;
using landavex.CookDiary.Properties;
using System.Windows.Xps.Packaging;
using System.Printing;
using landavex.CookDiary.ViewModels;
using System.Windows.Media.Effects;
using System.Drawing.Imaging;
using System.IO;
using GalaSoft.MvvmLight.Messaging;

namespace landavex.CookDiary.Models
{
    public class CookDiaryManager : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool debugMode;

        public CookDiaryManager()
        {
            // The diary receives this manager, and it exists before InitCookDiaryManager runs.
            CookDiary = new CookDiary(this);
            InitCookDiaryManager();
        }

        public CookDiary CookDiary { get; private set; }

        public bool DebugMode
        {
            get { return this.debugMode; }
            set
            {
                this.debugMode = value;
                RaisePropertyChanged("DebugMode");
            }
        }

        public void InitCookDiaryManager()
        {
        }

        /// <summary>
        /// The extension argument is a search pattern such as "*.png". Each match is copied into
        /// the current diary directory under its own name. File.Copy without overwrite throws if
        /// that name already exists there, and LoadCookDiary's catch then wraps the exception.
        /// </summary>
        private void CopyOldFiles(string directory, string extension)
        {
            var files = Directory.EnumerateFiles(directory, extension);
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                File.Copy(file, Path.Combine(Common.MyCookDiaryDirectory, fileInfo.Name));
            }
        }

        /// <summary>
        /// Returns Ok or Error. Any exception from loading, migration or copying is rethrown
        /// wrapped, with the original as the inner exception.
        /// </summary>
        public CookDiaryLoadResult LoadCookDiary()
        {
            try
            {
                bool result = false;
                if (File.Exists(Common.MyCookDiaryFileName) == true)
                {
                    result = CookDiary.Load(Common.MyCookDiaryFileName);
                    // Only a loaded diary of version 4 takes part in this merge. Each top-level
                    // meal of the version-2 file is cloned into the current meal root; recipes and
                    // menus from that file are not merged.
                    if (result == true && CookDiary.Version == 4)
                    {
                        if (File.Exists(Common.Version2CookDiaryFileName))
                        {
                            var oldCookDiary = new CookDiary(this);
                            oldCookDiary.Load(Common.Version2CookDiaryFileName);

                            foreach (var child in oldCookDiary.MealRoot.Children)
                            {
                                child.Clone(CookDiary, CookDiary.MealRoot);
                            }
                        }
                    }

                    // These counts are top-level children only, and they are sent even when Load
                    // returned false.
                    ImprovementManager.Instance.TrackEventValue("CookDiary", "LoadRecipes", CookDiary.RecipeRoot.Children.Count.ToString());
                    ImprovementManager.Instance.TrackEventValue("CookDiary", "LoadMenus", CookDiary.MenuRoot.Children.Count.ToString());
                    ImprovementManager.Instance.TrackEventValue("CookDiary", "LoadMeals", CookDiary.MealRoot.Children.Count.ToString());
                }
                else
                {
                    // The version-2 location is tried first. The version-1 location is tried only
                    // when no cookdiary.xml exists here.
                    var oldCookDiaryDir = Common.Version2UserDiariesDirectory;
                    var oldCookDiaryFileName = Path.Combine(oldCookDiaryDir, "cookdiary.xml");
                    if (File.Exists(oldCookDiaryFileName))
                    {
                        result = CookDiary.Load(oldCookDiaryFileName);
                        // The diary is saved to the current directory before the images are
                        // copied, so the next start finds the current file and skips migration.
                        CookDiary.Save(Common.MyCookDiaryDirectory);
                        CopyOldFiles(oldCookDiaryDir, "*.png");
                        CopyOldFiles(oldCookDiaryDir, "*.jpg");
                        CopyOldFiles(oldCookDiaryDir, "*.bmp");
                        CopyOldFiles(oldCookDiaryDir, "*.jpeg");
                        CopyOldFiles(oldCookDiaryDir, "*.gif");
                        // The return value of Load is overwritten, so a found old file always
                        // counts as success.
                        result = true;
                    }
                    else if (Settings.Default.LastCookDiaryId != string.Empty)
                    {
                        oldCookDiaryDir = Path.Combine(Common.Version1UserDiariesDirectory, Settings.Default.LastCookDiaryId);
                        oldCookDiaryFileName = Path.Combine(oldCookDiaryDir, "cookdiary.xml");
                        if (File.Exists(oldCookDiaryFileName))
                        {
                            result = CookDiary.Load(oldCookDiaryFileName);
                            CookDiary.Save(Common.MyCookDiaryDirectory);
                            foreach (var extension in Common.ImageExtensions)
                            {
                                CopyOldFiles(oldCookDiaryDir, "*" + extension);
                            }
                            result = true;
                        }
                    }
                    // When no old diary is found, the sample diary takes over and the result is
                    // still Ok. Error comes only from a failed Load of the current file.
                    if (result == false)
                    {
                        // This replaces the diary created in the constructor with a new sample
                        // diary.
                        CookDiary = CreateNewCookDiary();
                        result = true;
                    }
                }

                return result ? CookDiaryLoadResult.Ok : CookDiaryLoadResult.Error;
            }
            catch (Exception ex)
            {
                // The message is fixed, so callers must inspect the inner exception for the real
                // cause.
                throw new Exception("Beim Laden des CookDiary ist ein Fehler aufgetreten", ex);
            }
        }

        /// <summary>
        /// Sets the CookDiary property as well as returning it, so callers and bindings see the
        /// same sample-filled instance.
        /// </summary>
        public CookDiary CreateNewCookDiary()
        {
            CookDiary = new CookDiary(this);
            CookDiary.ImportSamples();
            return CookDiary;
        }

        /// <summary>
        /// The extension is appended as given, so it must carry its dot. For example, "cake" and
        /// ".jpg" become "cake.jpg" in the diary directory. The directory is created on each call.
        /// An empty name returns an empty string and does not touch the disk.
        /// </summary>
        public string NewImageFileName(string imageName, string extension)
        {
            if (imageName != string.Empty)
            {
                Directory.CreateDirectory(Common.MyCookDiaryDirectory);
                return Path.Combine(Common.MyCookDiaryDirectory, imageName) + extension;
            }
            return string.Empty;
        }
    }
}
