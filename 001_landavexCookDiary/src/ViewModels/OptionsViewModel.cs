/*
 * Options dialog model that edits copies of the application settings and commits them only on
 * confirmation. The constructor copies Settings.Default into fields, and the bound properties
 * change only those copies. yesExecute writes the copies back and then broadcasts four change
 * messages. Language is handled differently: the German and English setters write
 * Settings.Default.CultureNew immediately. noExecute therefore restores the culture captured at
 * opening.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Properties;
using System;
using System.Globalization;
using System.Windows;

namespace landavex.CookDiary.ViewModels
{
    public class OptionsViewModel : DialogViewModel
    {
        private string initialCulture;
        private bool ingredientsFirst;
        private int saveInterval;
        private bool autoLogin;
        private bool autoSync;
        private int syncInterval;
        private DayOfWeek firstDayOfWeek;
        private bool improveProduct;

        public OptionsViewModel()
        {
            // Keeps the chosen culture as it was on opening, so cancelling can restore it.
            initialCulture = Settings.Default.CultureNew;
            // The first five values go through their setters. The last two are assigned to fields
            // directly, so no change notification is raised for them.
            IngredientsFirst = Settings.Default.IngredientsFirst;
            SaveInterval = Settings.Default.SaveInterval;
            AutoLogin = Settings.Default.AutoLogin;
            AutoSync = Settings.Default.AutoSync;
            SyncInterval = Settings.Default.SyncInterval;
            firstDayOfWeek = Settings.Default.FirstDayOfWeek;
            improveProduct = Settings.Default.ImproveProduct;
        }

        public ObservableCollection<DayOfWeek> WeekDays
        {
            get
            {
                // Each read builds a new collection, and Monday and Sunday are the only two
                // choices.
                return new ObservableCollection<DayOfWeek>() { DayOfWeek.Monday, DayOfWeek.Sunday };
            }
        }

        public DayOfWeek FirstDayOfWeek
        {
            get
            {
                return firstDayOfWeek;
            }
            set
            {
                firstDayOfWeek = value;
                RaisePropertyChanged("FirstDayOfWeek");
            }
        }

        public bool IngredientsFirst
        {
            get
            {
                return ingredientsFirst;
            }
            set
            {
                ingredientsFirst = value;
                RaisePropertyChanged("IngredientsFirst");
            }
        }

        public int SaveInterval
        {
            get
            {
                return saveInterval;
            }
            set
            {
                saveInterval = value;
                RaisePropertyChanged("SaveInterval");
            }
        }

        public bool AutoLogin
        {
            get
            {
                return autoLogin;
            }
            set
            {
                autoLogin = value;
                RaisePropertyChanged("AutoLogin");
            }
        }

        public bool AutoSync
        {
            get
            {
                return autoSync;
            }
            set
            {
                autoSync = value;
                RaisePropertyChanged("AutoSync");
            }
        }

        public int SyncInterval
        {
            get
            {
                return syncInterval;
            }
            set
            {
                syncInterval = value;
                RaisePropertyChanged("SyncInterval");
            }
        }

        public bool ImproveProduct
        {
            get {
                return improveProduct;
            }
            set {
                improveProduct = value;
                RaisePropertyChanged("ImproveProduct");
            }
        }


        public bool German
        {
            get
            {
                var localCulture = CultureInfo.CurrentUICulture;
                // True when German is chosen explicitly, or when no culture is set and the UI
                // language is German. For example, an empty setting with UI culture de-AT gives
                // "de" and so true.
                return (Settings.Default.CultureNew == "de-DE") || (string.IsNullOrEmpty(Settings.Default.CultureNew) && localCulture.TwoLetterISOLanguageName == "de");
            }

            set
            {
                // Setting false does nothing. Only selecting a language writes CultureNew, and it
                // does so at once rather than on confirmation.
                if (value == true)
                {
                    SetCulture("de-DE");
                    RaisePropertyChanged("German");
                }
            }
        }

        public bool English
        {
            get
            {
                var localCulture = CultureInfo.CurrentUICulture;
                return (Settings.Default.CultureNew == "en-US") || (string.IsNullOrEmpty(Settings.Default.CultureNew) && localCulture.TwoLetterISOLanguageName == "en");
            }

            set
            {
                if (value == true)
                {
                    SetCulture("en-US");
                    RaisePropertyChanged("English");
                }
            }
        }
        /// <summary>
        /// Always false, so anything bound to it stays off.
        /// </summary>
        public bool TraceAllowed
        {
            get { return false; }
        }


        /// <summary>
        /// An empty culture name is ignored, so the stored choice is kept.
        /// </summary>
        private void SetCulture(string culture)
        {
            if (culture != string.Empty)
            {
                Settings.Default.CultureNew = culture;
            }
        }

        /// <summary>
        /// The values are written before the messages are sent, so receivers that read
        /// Settings.Default see the new values. The culture is not written here because the
        /// language setters already stored it.
        /// </summary>
        protected override void yesExecute()
        {
            Settings.Default.IngredientsFirst = IngredientsFirst;
            Settings.Default.SaveInterval = SaveInterval;
            Settings.Default.AutoLogin = AutoLogin;
            Settings.Default.AutoSync = AutoSync;
            Settings.Default.SyncInterval = SyncInterval;
            Settings.Default.FirstDayOfWeek = FirstDayOfWeek;
            Settings.Default.ImproveProduct = ImproveProduct;
            Messenger.Default.Send<OptionsChangedMessage>(new OptionsChangedMessage());
            Messenger.Default.Send<AutoSaveIntervalChangedMessage>(new AutoSaveIntervalChangedMessage());
            Messenger.Default.Send<AutoSyncIntervalChangedMessage>(new AutoSyncIntervalChangedMessage());
            Messenger.Default.Send<FirstDayOfWeekChangedMessage>(new FirstDayOfWeekChangedMessage());
            // The base handling runs last, after settings and messages are done.
            base.yesExecute();
        }

        protected override void noExecute()
        {
            // Writes back the culture captured in the constructor, even an empty one.
            Settings.Default.CultureNew = initialCulture;
            // The base handling runs after the culture has been restored.
            base.noExecute();
        }

    }
}
