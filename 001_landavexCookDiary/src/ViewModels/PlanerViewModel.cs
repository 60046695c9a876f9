/*
 * Shows a seven-day week of meals starting from the week that holds SelectedDay, and offers
 * commands to step between weeks, print the plan and build a shopping list for the shown week.
 * VisibleMeals is recomputed on every read. Changes to SelectedDay, to the first weekday setting
 * (arriving by messenger) or to the meals therefore cause a fresh read when the view model raises
 * a property change for it. Can-execute checks for printing and the shopping list scan those same
 * seven meals. Update queues a WPF command requery so those checks are re-evaluated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using Lordevan.Extensions;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Localization;
using landavex.CookDiary.Models;
using landavex.CookDiary.Properties;
using Resources = landavex.CookDiary.Localization.Resources;

namespace landavex.CookDiary.ViewModels
{
    public class PlanerViewModel : MealFolderViewModel, IPrintable
    {
        #region Fields

        RelayCommand print = null;

        DateTime selectedDay;
        bool lockVisibleMealsHaveRecipesCalculation = false;

        RelayCommand showPreviousWeek;
        RelayCommand showNextWeek;
        RelayCommand showWeekShoppingList;

        #endregion

        #region IPrintable

        public string TemplateType
        {
            get
            {
                return "PlanerPrintTemplate";
            }
        }

        public string TemplateName
        {
            get
            {
                return Resources.WeeklyPlan;
            }
        }

        public PageOrientation PageOrientation
        {
            get
            {
                return Settings.Default.PrintingPageOrientationPlaner;
            }

            set
            {
                Settings.Default.PrintingPageOrientationPlaner = value;
            }
        }

        public ICommand Print
        {
            get
            {
                return print ?? (print = new RelayCommand(printExecute, canPrintExecute));
            }
        }

        private bool canPrintExecute()
        {
            // Printing is enabled only when at least one of the seven shown meals holds a recipe.
            return VisibleMealsHaveRecipes;
        }

        private void printExecute()
        {
            CookDiaryVM.ShowPrintPreview.Execute(this);
        }

        #endregion

        public bool canShowWeekShoppingList()
        {
            // VisibleMeals is read once into a local, because each read builds a new collection.
            var visibleMeals = VisibleMeals;

            if (visibleMeals.Count > 0)
            {
                foreach (var mealVM in visibleMeals)
                {
                    if (mealVM.All.Count > 0)
                        return true;
                }
            }
            return false;
        }

        private void showWeekShoppingListExecute()
        {
            var visibleMeals = VisibleMeals;

            // Make shopping list for the shows week
            ShoppingList shoppingList = new ShoppingList(CookDiaryVM.CookDiary, Item);

            var meals = new List<Meal>(visibleMeals.Select(mealVM => mealVM.Meal));
            // The name is built from the first and last of the seven meals. VisibleMeals always
            // adds seven entries, so First and Last have something to return.
            shoppingList.Name = string.Format("{0}, {1} - {2}, {3}", meals.First().ShortWeekDay, meals.First().DateMonth,
                                                                     meals.Last().ShortWeekDay, meals.Last().DateMonth);
            foreach (Meal meal in meals)
            {
                // Meals without children are left out, so days with nothing planned add nothing to
                // the list.
                if (meal.Children.Count > 0)
                    shoppingList.Folders.Add(meal);
            }
            // The folders are sorted by meal date in ascending order, so the list follows the
            // calendar whatever order they were added in.
            shoppingList.Folders.Sort((a, b) => (a as Meal).Date.CompareTo((b as Meal).Date), System.ComponentModel.ListSortDirection.Ascending);

            // As in the menu view model, the new shopping-list view model becomes the current item
            // and is updated before its window is requested.
            CookDiaryVM.CurrentItemVM = new ShoppingListViewModel(CookDiaryVM, shoppingList, this);
            (CookDiaryVM.CurrentItemVM as ShoppingListViewModel).Update();

            CookDiaryVM.ShowWindow.Execute(Resources.MsgShowShoppingList);
        }

        public void PrepareTemplate()
        {
        }

        public override void Update()
        {
            // The requery is queued on the current dispatcher instead of being run now. WPF then
            // re-evaluates every command's CanExecute, such as Print and ShowWeekShoppingList,
            // after the current work finishes.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested), new object[0]);
        }

        #region Constructor

        public PlanerViewModel(CookDiaryViewModel cookDiaryVM, Folder folder, ItemViewModel parentVM)
            : base(cookDiaryVM, folder, parentVM)
        {
            // Initialisation

            // Todays date will be the selected day. As such the VisibleMeals will return the meals of the 
            // planed week, which includes todays date.
            SelectedDay = DateTime.Today;

            // For example, in Germany we need weeks starting with Monday.

            Messenger.Default.Register<FirstDayOfWeekChangedMessage>(this, FirstDayOfWeekChanged);
        }

        #endregion

        #region Date handling

        public string DateRangeAsString
        {
            get
            {
                String dateAsString = String.Empty;
                // Each call to VisibleMeals builds the week again, so this getter computes it
                // twice.
                dateAsString += VisibleMeals.First().Meal.FormattedDate;
                dateAsString += " - ";
                dateAsString += VisibleMeals.Last().Meal.FormattedDate;

                return dateAsString;
            }
        }

        public string DateRangeAsStringWithPrefix
        {
            get
            {
                return string.Format("{0}: {1}", Resources.WeeklyPlan, DateRangeAsString);
            }
        }

        public DateTime SelectedDay
        {
            get
            {
                return selectedDay;
            }
            set
            {
                selectedDay = value;

                RaisePropertyChanged("SelectedDay");
                // Changing the day invalidates the whole shown week, since VisibleMeals is derived
                // from it.
                RaisePropertyChanged("VisibleMeals");
            }
        }

        #endregion

        #region Planer folders (which is dates) and their meals

        public ObservableCollection<MealViewModel> VisibleMeals
        {
            get
            {
                // Always show the meals of the selected week
                ObservableCollection<MealViewModel> tempVisibleMealVMs = new ObservableCollection<MealViewModel>();

                // The week starts at the day StartOfWeek returns for the configured first weekday.
                // Entries for the following six days are appended in order, giving seven in all.
                DateTime firstDay = selectedDay.StartOfWeek(Settings.Default.FirstDayOfWeek);
                tempVisibleMealVMs.Add(FindMealVMByDate(firstDay));

                for (int i = 1; i < 7; ++i)
                {
                    tempVisibleMealVMs.Add(FindMealVMByDate(firstDay.AddDays(i)));
                }

                // Use a lock for VisibleMealsHaveRecipes property calculation
                if (!lockVisibleMealsHaveRecipesCalculation)
                {
                    try
                    {
                        // Lock so that we don't want to recalulate this property in every inner
                        // iteration. We want to calculate it only if one of the visible
                        // meals gets added or removed a recipe.
                        lockVisibleMealsHaveRecipesCalculation = true;

                        // UI should also be informed that this property changes...
                        RaisePropertyChanged("VisibleMealsHaveRecipes");
                    }
                    finally
                    {
                        // and now release the lock
                        lockVisibleMealsHaveRecipesCalculation = false;
                    }
                }

                return tempVisibleMealVMs;
            }
        }

        /// <summary>
        /// Check if recipes are available in the visible meals.
        /// </summary>
        public bool VisibleMealsHaveRecipes
        {
            get
            {
                foreach (MealViewModel mealVM in VisibleMeals)
                {
                    // A meal counts as having recipes as soon as its All list is non-empty. One
                    // such meal is enough.
                    if (mealVM.All.Count > 0)
                    {
                        // Quick return
                        return true;
                    }
                }

                return false;
            }
        }

        public MealViewModel FirstMealVM
        {
            get
            {
                return VisibleMeals.First();
            }
        }

        #endregion

        #region Commands

        #region ShowWeek

        public ICommand ShowPreviousWeek
        {
            get
            {
                return showPreviousWeek ?? (showPreviousWeek = new RelayCommand(showPreviousWeekExecute));
            }
        }

        private void showPreviousWeekExecute()
        {
            // The day moves to the configured start of its week and then seven days back. The
            // setter then refreshes VisibleMeals for that week.
            SelectedDay = SelectedDay.StartOfWeek(Settings.Default.FirstDayOfWeek).AddDays(-7);
        }

        public ICommand ShowNextWeek
        {
            get
            {
                return showNextWeek ?? (showNextWeek = new RelayCommand(showNextWeekExecute));
            }
        }

        private void showNextWeekExecute()
        {
            // This mirrors the previous-week step, moving seven days forward from the start of the
            // current week.
            SelectedDay = SelectedDay.StartOfWeek(Settings.Default.FirstDayOfWeek).AddDays(7);
        }

        #endregion

        #region ShoppingList

        public ICommand ShowWeekShoppingList
        {
            get
            {
                return showWeekShoppingList ?? (showWeekShoppingList = new RelayCommand(showWeekShoppingListExecute, canShowWeekShoppingList));
            }
        }
        #endregion 
        #endregion

        #region overridden methods

        public override void RemoveChild(ItemViewModel itemVM, bool recursive, bool deleteFile)
        {
            // The base removal runs first. Only after that is the removal broadcast and the week
            // refreshed, so listeners see the updated children.
            base.RemoveChild(itemVM, recursive, deleteFile);

            MealViewModel mealVM = itemVM as MealViewModel;
            if (mealVM != null)
            {
                // The true flag goes with a removed meal. Other child types are not broadcast, but
                // the week is still refreshed below.
                Messenger.Default.Send<MealViewModelChangedMessage>(new MealViewModelChangedMessage(mealVM, true));
            }
            RaisePropertyChanged("VisibleMeals");
        }

        #endregion

        public void UpdateVisibleMeals()
        {
            // Other code can call this to force the view to read the week again after meals change
            // outside this view model.
            RaisePropertyChanged("VisibleMeals");
        }

        #region Messenger

        private void FirstDayOfWeekChanged(FirstDayOfWeekChangedMessage msg)
        {
            RaisePropertyChanged("VisibleMeals");
        }

        #endregion
    }
}
