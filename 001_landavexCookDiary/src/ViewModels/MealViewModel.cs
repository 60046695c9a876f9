/*
 * Presents a meal whose child menus and recipes are wrapped by Init into view models kept in All,
 * and AllRecipeVMs flattens these into one recipe list. The cook-now and shopping-list toolbar
 * commands read All, so they stay disabled until Init has filled it. Moves reorder both
 * Meal.Children and All, and each change to All re-announces AllRecipeVMs and refreshes the
 * planner.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Models;
using Resources = landavex.CookDiary.Localization.Resources;
using System.IO;

namespace landavex.CookDiary.ViewModels
{
  public class MealViewModel : FolderViewModel
  {
    #region FIELDS

    /// <summary>
    /// Both toolbar commands are created on first read of their properties and reused, so
    /// ToolbarCommands hands out the same command objects each time.
    /// </summary>
    private ToolbarCommand cookNow;
    private ToolbarCommand showShoppingList;

    #endregion

    #region PROPERTIES

    public MealViewModel(CookDiaryViewModel cookDiaryVM, Meal meal, ItemViewModel parentVM)  : base(cookDiaryVM, meal, parentVM)
    {
    }

    public Meal Meal
    {
      // Yields null when Item is not a Meal, since the as cast does not throw.
      get { return Item as Meal; }
      set { Item = value; RaisePropertyChanged(() => Meal); }
    }

    public ObservableCollection<RecipeViewModel> AllRecipeVMs
    {
      get
      {
        // A new collection is built on every read, so an earlier result misses later changes;
        // bindings refresh through RaisePropertyChanged for this property. Example: All of [menu
        // with R1 and R2, R3] yields [R1, R2, R3].
        var allRecipeVMs = new ObservableCollection<RecipeViewModel>();
        foreach (var itemVM in All)
        {
          var menuVM = itemVM as MenuViewModel;
          if (menuVM != null)
          {
            foreach (var recipeVM in menuVM.AllRecipeVMs) allRecipeVMs.Add(recipeVM);

            continue;
          }

          var recipeVM1 = itemVM as RecipeViewModel;
          if (recipeVM1 != null) allRecipeVMs.Add(recipeVM1);
        }

        return allRecipeVMs;
      }
    }

    #endregion

    #region Toolbar

    public override ObservableCollection<ICommand> ToolbarCommands
    {
      get { return new ObservableCollection<ICommand>(new[] { CookNow, ShowShoppingList }); }
    }

    #region CookNow

    public ICommand CookNow
    {
      get
      {
        return cookNow ??
               (cookNow = new ToolbarCommand(cookNowExecute, canCookNow, Resources.CommandCookNow, Resources.CommandCookNowImageSource, true));
      }
    }

    private bool canCookNow()
    {
      return All.Count > 0;
    }

    private void cookNowExecute()
    {
      // update all instructions
      foreach (var recipeVM in AllRecipeVMs) recipeVM.UpdateAllInstructions();

      // The diary's CookNow command receives this meal view model only after every recipe's
      // instructions have been updated.
      CookDiaryVM.CookNow.Execute(this);
      ImprovementManager.Instance.TrackEvent("Meal", "CookNow");
    }

    #endregion

    #region ShowShoppingList

    public ICommand ShowShoppingList
    {
      get
      {
        return showShoppingList ??
               (showShoppingList = new ToolbarCommand(showShoppingListExecute, canShoppingListExecute, Resources.CommandCreateShoppingList, Resources.CommandCreateShoppingListImageSource, true));
      }
    }

    private bool canShoppingListExecute()
    {
      // Counting children alone is not enough here: a meal whose menus hold no recipes passes the
      // first test but fails the second.
      return All.Count > 0 && AllRecipeVMs.Count > 0;
    }

    #endregion

    #endregion

    #region METHODS

    public override void RemoveChild(ItemViewModel itemVM, bool recursive, bool deleteFile)
    {
      if (itemVM == null) return;
      
      base.RemoveChild(itemVM, recursive, deleteFile);
      // A recipe deleted from the diary comes as the recipe tree's view model; this meal holds its own for the same item.
      All.Remove(All.FirstOrDefault(childVM => childVM.Item == itemVM.Item));

      // if SavedMenu is empty then it it also deleted
      if (deleteFile && Folder.Children.Count == 0)
      {
        var fileName = Path.Combine(Common.MyCookDiaryDirectory, Item.FileName);
        if (File.Exists(fileName)) File.Delete(fileName);
      }

        // Sent after every non-null removal, even when nothing in All matched, because Remove
        // given null simply returns false.
        Messenger.Default.Send(new MealViewModelChangedMessage(this, false));
    }

    #region Contains
    
    /// <summary>
    /// Matches by ID rather than by reference, and searches recipes nested in menus as well as
    /// direct ones.
    /// </summary>
    public bool ContainsRecipe(Recipe recipe)
    {
      foreach (var recipeVM in AllRecipeVMs)
      {
        if (recipeVM.Recipe.ID == recipe.ID) return true;
      }

      return false;
    }

    #endregion Contains

    #region InitViewModels

    /// <summary>
    /// Null items leave All as it was and attach no handler; Recipe and Menu items get view models,
    /// other items are skipped.
    /// </summary>
    public override void Init(ObservableCollection<Item> items)
    {
      if (items == null) return;

      // create a item viewmodel for each item
      All = new ObservableCollection<ItemViewModel>(
      from item in items where item is Recipe || item is Menu select item is Menu ? (ItemViewModel)new MenuViewModel(CookDiaryVM, (Menu)item, this) : new RecipeViewModel(CookDiaryVM, (Recipe)item, this)
      );

      ReInit();

      // Attached only after the collection is built, so the initial fill raises no
      // CollectionChanged; each Init hooks its new collection.
      All.CollectionChanged += All_CollectionChanged;
    }

    protected override void All_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      base.All_CollectionChanged(sender, e);

      // AllRecipeVMs is recomputed on read, so this notification is what makes bindings see added,
      // removed or moved recipes.
      RaisePropertyChanged(() => AllRecipeVMs);
      CookDiaryVM.PlanerVM.Update();
    }

    #endregion InitViewModels

    private void showShoppingListExecute()
    {
      var shoppingList = new ShoppingList(CookDiaryVM.CookDiary, Item);
      shoppingList.Folders.Add(Folder);

      // The new list becomes the current item with this meal view model as parent, and Update
      // fills it before the window is shown.
      CookDiaryVM.CurrentItemVM = new ShoppingListViewModel(CookDiaryVM, shoppingList, this);
      (CookDiaryVM.CurrentItemVM as ShoppingListViewModel).Update();

      CookDiaryVM.ShowWindow.Execute(Resources.MsgShowShoppingList);

      ImprovementManager.Instance.TrackEvent("Meal", "ShowShoppingList");
    }

    #region Change meal

    public ICommand Change
    {
      get { return change ?? (change = new RelayCommand(changeExecute)); }
    }

    private void changeExecute()
    {
      CookDiaryVM.CallChangeMenu(new BrowseFolderViewModelArgs(this, CookDiaryVM.ChangeMenuRootFolderVM));
    }

    #endregion Change meal

    #region MoveUp | Down

    #region MoveUp

    public ICommand MoveUp
    {
      get { return moveUp ?? (moveUp = new RelayCommand<RecipeViewModel>(moveUpExecute, canMoveUp)); }
    }

    private bool canMoveUp(RecipeViewModel recipeVM)
    {
      // IndexOf returns -1 for a recipe not in the meal, so such a recipe cannot move up, and one
      // at index 0 is already first.
      return recipeVM != null && Meal.Children.IndexOf(recipeVM.Recipe) > 0;
    }

    private void moveUpExecute(RecipeViewModel recipeVM)
    {
      // Positions are looked up separately in Meal.Children and All, so each collection shifts by
      // one; a recipe at index 2 swaps with the item at 1.
      var index = Meal.Children.IndexOf(recipeVM.Recipe);
      Meal.Children.Move(index, index - 1);

      index = All.IndexOf(recipeVM);
      All.Move(index, index - 1);

      RaisePropertyChanged(() => AllRecipeVMs);
      Messenger.Default.Send(new MealViewModelChangedMessage(this, false));
    }

    #endregion MoveUp

    #region MoveDown

    public ICommand MoveDown
    {
      get { return moveDown ?? (moveDown = new RelayCommand<RecipeViewModel>(moveDownExecute, canMoveDown)); }
    }

    private bool canMoveDown(RecipeViewModel recipeVM)
    {
      // The child at Count - 1 is already last and cannot move further down.
      return recipeVM != null && Meal.Children.IndexOf(recipeVM.Recipe) < Meal.Children.Count - 1;
    }

    private void moveDownExecute(RecipeViewModel recipeVM)
    {
      var index = Meal.Children.IndexOf(recipeVM.Recipe);
      Meal.Children.Move(index, index + 1);

      index = All.IndexOf(recipeVM);
      All.Move(index, index + 1);

      RaisePropertyChanged(() => AllRecipeVMs);
      Messenger.Default.Send(new MealViewModelChangedMessage(this, false));
    }

    #endregion MoveDown

    #endregion MoveUp | Down

    #endregion METHODS

    #region COMMANDS

    private RelayCommand change;
    private RelayCommand<RecipeViewModel> moveUp;
    private RelayCommand<RecipeViewModel> moveDown;

    #endregion
  }
}
