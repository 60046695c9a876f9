/*
 * Drives cooking a recipe, a menu or a meal. The parent view model is kept as ItemVM, one recipe
 * is picked from it to show, and its ingredients are offered scaled to the servings chosen for
 * cooking. Init sets the selected recipe and whether more than one recipe is available. The
 * previous and next commands walk AllRecipeVMs and broadcast each move through the MVVM Light
 * messenger. Choosing a recipe tells the parent's recipe view models to refresh their selection
 * state and closes choose mode. When a MealViewModelChangedMessage names this item's parent, Init
 * runs again, and if no recipes remain or all were deleted, the diary goes back while this is its
 * current item.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Models;
using landavex.CookDiary.Localization;
using System.Linq;

namespace landavex.CookDiary.ViewModels
{
    public class CookingViewModel : ItemViewModel
    {
        #region Private Fields
        /// <summary>
        /// The recipe, menu or meal being cooked; the constructor and MealViewModelChanged both set
        /// it to the parent.
        /// </summary>
        private ItemViewModel itemVM;

        /// <summary>
        /// Flipped by SwitchEditMode; this class only reports the change to the view.
        /// </summary>
        private bool editMode;
        /// <summary>
        /// Set by Init and used as the can-execute test of ChooseDifferentRecipe.
        /// </summary>
        private bool hasMultipleRecipes;
        /// <summary>
        /// True while the view offers a choice of recipe; any assignment to SelectedRecipeVM sets
        /// it back to false.
        /// </summary>
        private bool chooseRecipeMode;

        private RecipeViewModel selectedRecipeVM;

        /// <summary>
        /// Switch edit mode command.
        /// </summary>
        private RelayCommand switchEditMode;

        /// <summary>
        /// Speak command.
        /// </summary>
        private RelayCommand speak;

        /// <summary>
        /// Choose different recipe command.
        /// </summary>
        private RelayCommand chooseDifferentRecipe;

        private RelayCommand selectPrevious;

        private RelayCommand selectNext;

        #endregion Private Fields

        /// <summary>
        /// Initializes a new instance of the CookingViewModel class.
        /// </summary>
        /// <param name="cookDiaryVM">The main view model.</param>
        /// <param name="cooking">The cooking item.</param>
        /// <param name="parent">The recipe, menu or meal to cook.</param>
        public CookingViewModel(CookDiaryViewModel cookDiaryVM, Cooking cooking, ItemViewModel parent)
            : base(cookDiaryVM, cooking, parent)
        {
            // ItemVM must be set before Init, which reads it to decide what to select.
            this.ItemVM = parent;
            Init();
            // Registers with the default messenger, keyed by this instance, so meal changes reach
            // MealViewModelChanged.
            InitMessaging();
        }

        /// <summary>
        /// Menu is checked first, then meal, then recipe, and the first type that matches sets the
        /// state. For a single recipe HasMultipleRecipes is not touched and keeps its previous
        /// value. The selection goes through the SelectedRecipeVM setter, so it also refreshes the
        /// recipe view models and closes choose mode.
        /// </summary>
        public override void Init()
        {
            base.Init();

            MenuViewModel menuVM = this.ItemVM as MenuViewModel;
            if (menuVM != null)
            {
                this.SelectedRecipeVM = menuVM.GetFirstRecipeVM();
                this.HasMultipleRecipes = menuVM.AllRecipeVMs.Count > 1;
                return;
            }

            MealViewModel mealVM = this.ItemVM as MealViewModel;
            if (mealVM != null)
            {
                // FirstOrDefault leaves the selection null for an empty meal, which makes
                // ScaledIngredients empty and disables both select commands.
                SelectedRecipeVM = mealVM.AllRecipeVMs.FirstOrDefault();
                HasMultipleRecipes = mealVM.AllRecipeVMs.Count > 1;
                return;
            }

            RecipeViewModel recipeVM = this.ItemVM as RecipeViewModel;
            if (recipeVM != null)
            {
                this.SelectedRecipeVM = recipeVM;
            }
        }


        /// <summary>
        /// Built on each read. A menu or meal hands out its own collection; anything else gets a
        /// new one-item collection holding ItemVM as a recipe, or holding null if ItemVM is not a
        /// RecipeViewModel.
        /// </summary>
        public ObservableCollection<RecipeViewModel> AllRecipeVMs
        {
            get 
            {
                MenuViewModel menuVM = this.ItemVM as MenuViewModel;
                if (menuVM != null)
                {
                    return menuVM.AllRecipeVMs;
                }

                MealViewModel mealVM = this.ItemVM as MealViewModel;
                if (mealVM != null)
                {
                    return mealVM.AllRecipeVMs;
                }

                return new ObservableCollection<RecipeViewModel>(){ ItemVM as RecipeViewModel };
            }
        }

        public string ScaledIngredients
        {
            get
            {
                if (this.SelectedRecipeVM == null)
                {
                    return string.Empty;
                }

                // Scales from the recipe's own Servings to the servings chosen for cooking; e.g. a
                // 4-serving recipe cooked for 2 passes (4, 2) to Recipe.Scale.
                return SelectedRecipeVM.Recipe.Scale(
                    this.SelectedRecipeVM.Recipe.Servings,
                    this.SelectedRecipeVM.CookingServings);
            }

            // Assignments are ignored; the value is always recomputed from the current selection.
            set
            { }
        }

        public RecipeViewModel SelectedRecipeVM
        {
            get
            {
                return this.selectedRecipeVM;
            }

            set
            {
                // Stored before the recipe view models are notified, so any of them that reads
                // back the selection while refreshing sees the new value.
                this.selectedRecipeVM = value;

                MenuViewModel menuVM = this.ItemVM as MenuViewModel;
                if (menuVM != null)
                {
                    // For a menu, every recipe in every course is refreshed, not only the old and
                    // the new selection.
                    foreach (CourseViewModel courseVM in menuVM.All)
                    {
                        foreach (RecipeViewModel recipeVM in courseVM.All)
                        {
                            recipeVM.InvalidateSelectionInMenu();
                        }
                    }
                }

                MealViewModel mealVM = this.ItemVM as MealViewModel;
                if (mealVM != null)
                {
                    foreach (RecipeViewModel recipeVM in mealVM.AllRecipeVMs)
                    {
                        recipeVM.InvalidateSelectionInMenu();
                    }
                }

                RecipeViewModel recipeVM2 = this.ItemVM as RecipeViewModel;
                if (recipeVM2 != null)
                {
                    recipeVM2.InvalidateSelectionInMenu();
                }

                // Picking a recipe always closes the chooser, including the pick made by Init.
                ChooseRecipeMode = false;
                
                this.RaisePropertyChanged("SelectedRecipeVM");
                // The ingredients depend on the selection, so their binding is refreshed as well.
                this.RaisePropertyChanged("ScaledIngredients");
            }
        }

        public ItemViewModel ItemVM
        {
            get
            {
                return this.itemVM;
            }

            set
            {
                this.itemVM = value;
                this.RaisePropertyChanged("ItemVM");
            }
        }

        public bool EditMode
        {
            get
            {
                return this.editMode;
            }

            set
            {
                this.editMode = value;
                this.RaisePropertyChanged("EditMode");
            }
        }

        public bool ChooseRecipeMode
        {
            get
            {
                return this.chooseRecipeMode;
            }

            set
            {
                this.chooseRecipeMode = value;
                RaisePropertyChanged("ChooseRecipeMode");
            }
        }

        public bool HasMultipleRecipes
        {
            get
            {
                return this.hasMultipleRecipes;
            }

            set
            {
                this.hasMultipleRecipes = value;
                this.RaisePropertyChanged("HasMultipleRecipes");
            }
        }

        /// <summary>
        /// Gets the switch edit mode command.
        /// </summary>
        public ICommand SwitchEditMode
        {
            get
            {
                // Created on first access and reused afterwards, the same lazy pattern as the
                // other commands.
                return switchEditMode ?? (switchEditMode = new RelayCommand(switchEditModeExecute));
            }
        }

        /// <summary>
        /// Switch edit mode command execution.
        /// </summary>
        private void switchEditModeExecute()
        {
            EditMode = !EditMode;
        }

        /// <summary>
        /// Gets the speak command.
        /// </summary>
        public ICommand Speak
        {
            get
            {
                // ToolbarCommand carries a label and an image from the resources for the toolbar,
                // besides the execute and can-execute delegates.
                return speak ?? (speak = new ToolbarCommand(speakExecute,
                    canSpeakExecute,
                    Resources.CommandSpeak,
                    Resources.CommandSpeakImageSource,
                    true));
            }
        }

        /// <summary>
        /// Speak command can execute.
        /// </summary>
        /// <returns></returns>
        private bool canSpeakExecute()
        {
            return false;
        }

        /// <summary>
        /// Speak command execution.
        /// </summary>
        private void speakExecute()
        {
        }

        /// <summary>
        /// Gets the choose different recipe command.
        /// </summary>
        public ICommand ChooseDifferentRecipe
        {
            get
            {
                return chooseDifferentRecipe ?? (chooseDifferentRecipe = new RelayCommand(chooseDifferentRecipeExecute, canChooseDifferentRecipe));
            }
        }

        /// <summary>
        /// Choose different recipe command can execute.
        /// </summary>
        /// <returns></returns>
        private bool canChooseDifferentRecipe()
        {
            // A RelayCommand from CommandWpf is requeried by WPF's CommandManager, so the button
            // follows HasMultipleRecipes without being raised by hand.
            return HasMultipleRecipes;
        }

        /// <summary>
        /// Choose different recipe command execution.
        /// </summary>
        private void chooseDifferentRecipeExecute()
        {
            ChooseRecipeMode = true;
        }

        private void UpdateIngredients()
        {
            this.RaisePropertyChanged("ScaledIngredients");
        }

        /// <summary>
        /// Reports ScaledIngredients as changed, so the view recomputes it from the current
        /// selection and servings.
        /// </summary>
        public override void Update()
        {
            UpdateIngredients();
        }

        public ICommand SelectPrevious
        {
            get
            {
                return selectPrevious ?? (selectPrevious = new RelayCommand(selectPreviousExecute, canSelectPrevious));
            }
        }

        private bool canSelectPrevious()
        {
            if (this.SelectedRecipeVM != null)
            {
                // IndexOf gives -1 when the selection is not in the list, which also disables
                // Previous.
                int currentIndex = AllRecipeVMs.IndexOf(this.SelectedRecipeVM);
                return currentIndex > 0;
            }

            return false;
        }

        private void selectPreviousExecute()
        {
            if (this.SelectedRecipeVM != null)
            {
                int currentIndex = AllRecipeVMs.IndexOf(this.SelectedRecipeVM);
                if (currentIndex > 0)
                {
                    // e.g. with three recipes and index 2 selected, the index drops to 1 and that
                    // recipe becomes the selection.
                    currentIndex--;
                }
                this.SelectedRecipeVM = AllRecipeVMs[currentIndex];

                // Other view models learn of the move through the messenger, and
                // ItemSelection.Previous tells them its direction.
                Messenger.Default.Send<ItemSelectedMessage>(new ItemSelectedMessage(this.SelectedRecipeVM, ItemSelection.Previous));
            }
        }

        public ICommand SelectNext
        {
            get
            {
                return selectNext ?? (selectNext = new RelayCommand(selectNextExecute, canSelectNext));
            }
        }

        private bool canSelectNext()
        {
            if (this.SelectedRecipeVM != null)
            {
                int currentIndex = AllRecipeVMs.IndexOf(this.SelectedRecipeVM);
                // e.g. with 3 recipes Next is enabled at index 0 and 1 and disabled at 2. A
                // selection not in the list gives -1, so Next is enabled and moves to the first
                // recipe.
                return currentIndex < this.AllRecipeVMs.Count - 1;
            }

            return false;
        }

        private void selectNextExecute()
        {
            if (this.SelectedRecipeVM != null)
            {
                int currentIndex = AllRecipeVMs.IndexOf(this.SelectedRecipeVM);
                if (currentIndex < this.AllRecipeVMs.Count - 1)
                {
                    currentIndex++;
                    this.SelectedRecipeVM = AllRecipeVMs[currentIndex];
                    Messenger.Default.Send<ItemSelectedMessage>(new ItemSelectedMessage(this.SelectedRecipeVM, ItemSelection.Next));
                }
            }
        }

        private void InitMessaging()
        {
            Messenger.Default.Register<MealViewModelChangedMessage>(this, MealViewModelChanged);
        }

        private void MealViewModelChanged(MealViewModelChangedMessage msg)
        {
            // Reacts only to changes of its own parent, compared by reference.
            if (msg.ItemVM == ParentVM)
            {
                // ItemVM is pointed back at the parent before Init, so the selection and the
                // multiple-recipe flag are rebuilt from the changed meal.
                ItemVM = ParentVM;
                Init();

                // AllRecipeVMs is computed, so its change has to be announced by hand.
                RaisePropertyChanged("AllRecipeVMs");

                if (this.AllRecipeVMs.Count == 0 || msg.DeleteAll)
                {
                    // Goes back only when this view model is the diary's current item; otherwise
                    // nothing is navigated.
                    if (this == this.CookDiaryVM.CurrentItemVM)
                    {
                        this.CookDiaryVM.Back.Execute(null);
                    }
                }
            }
        }
    }
}
