/*
 * Presents a ShoppingList model: it builds a view model for each of the list's folders by
 * reflection. It rebuilds the combined ingredient text whenever the folders, the servings options
 * or Update change. It listens on the messenger for changes to its parent meal, which rebuild the
 * folders and may navigate back. It also listens for the end of an upload, which clears the sync
 * flag. Its toolbar offers a print preview through the main view model and a send action. The send
 * action writes the list as XML to a temp file and hands it to the sync view model for upload.
 */
using System;
using System.Linq;
using System.Windows.Input;
using landavex.CookDiary.Localization;
using landavex.CookDiary.Models;
using landavex.CookDiary.Properties;
using Resources = landavex.CookDiary.Localization.Resources;
using System.Collections.ObjectModel;
using landavex.CookDiary.ViewModels;
using System.Printing;
using System.Xml.Linq;
using System.IO;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using landavex.SkyDrive;
using landavex.CookDiary;

namespace landavex.CookDiary.ViewModels
{
  public class ShoppingListViewModel : ItemViewModel, IPrintable
  {
    bool changeAllRecipeServings;
    int allRecipeServings;

    public ShoppingListViewModel(CookDiaryViewModel cookDiaryVM, ShoppingList shoppingList, ItemViewModel parentVM)
      : base(cookDiaryVM, shoppingList, parentVM)
    {
      if (shoppingList == null) throw new ArgumentNullException("shoppingList");
      ShoppingList = shoppingList;

      // Assigned to the fields, not the properties, so no change notification or extra rebuild
      // happens here. They are set first, so the build below already uses the common servings.
      changeAllRecipeServings = true;
      allRecipeServings = 1;

      // The FolderVMs setter rebuilds the ingredients here.
      InitFolderVMs();

      // Registration comes after the initial build, so messages are only handled once the folders
      // exist.
      InitMessaging();
    }

    #region Properties

    public ShoppingList ShoppingList { get; private set; }

    ObservableCollection<FolderViewModel> folderVMs;
    public ObservableCollection<FolderViewModel> FolderVMs
    {
      get { return folderVMs; }
      // Only assigning a new collection triggers the rebuild; adding to or removing from the
      // existing collection does not.
      set { folderVMs = value; RaisePropertyChanged("FolderVMs"); UpdateIngredients(); }
    }

    public int AllRecipeServings
    {
      get { return allRecipeServings; }
      // Every assignment rebuilds the ingredients, even when the value is unchanged.
      set { allRecipeServings = value; RaisePropertyChanged("AllRecipeServings"); UpdateIngredients(); }
    }

    public bool ChangeAllRecipeServings
    {
      get { return changeAllRecipeServings; }
      set { changeAllRecipeServings = value; RaisePropertyChanged("ChangeAllRecipeServings"); UpdateIngredients(); }
    }

    void InitFolderVMs()
    {
      // The view model type is found by convention: a folder of model type X becomes
      // landavex.CookDiary.ViewModels.XViewModel. It is created with the main view model, the
      // folder and a null parent. If no such type exists, Type.GetType returns null and
      // CreateInstance throws.
      FolderVMs = new ObservableCollection<FolderViewModel>
        (
        ShoppingList.Folders.Select
        (
          folder =>
            (FolderViewModel)Activator.CreateInstance(Type.GetType("landavex.CookDiary.ViewModels." + folder.GetType().Name + "ViewModel"),
              CookDiaryVM, folder, null)
        ).ToList()
        );
    }

    public int RecipeCount
    {
      get
      {
        // The anonymous pair is discarded again, so this counts recipe items across all folders;
        // for example, folders holding 2 and 1 recipes give 3.
        return FolderVMs.SelectMany(folderVM => folderVM.AllFlat, (folderVM, itemVM) => new { folderVM, itemVM }).Where(pair => pair.itemVM is RecipeViewModel).Select(pair => pair.itemVM).Count();
      }
    }

    #endregion

    #region Methods

    public override void Update()
    {
      UpdateIngredients();
    }

    #endregion

    #region IPrintable implementation

    public string TemplateType { get { return "ShoppingListPrintTemplate"; } }
    public string TemplateName { get { return "Einkaufsliste"; } }

    public PageOrientation PageOrientation
    {
      get { return Settings.Default.PrintingPageOrientationShoppingList; }
      set { Settings.Default.PrintingPageOrientationShoppingList = value; }
    }

    #endregion

    #region Toolbar commands

    public override ObservableCollection<ICommand> ToolbarCommands
    {
      get { return new ObservableCollection<ICommand> { ShowPrintPreview, SendToSkyDrive }; }
    }

    bool syncRunning;
    public bool SyncRunning
    {
      get { return syncRunning; }
      // The wait cursor applies to the whole application. The requery makes WPF re-check
      // canSendToSkyDrive, so the send button disables while a sync runs.
      set { syncRunning = value; Mouse.OverrideCursor = syncRunning ? Cursors.Wait : null; CommandManager.InvalidateRequerySuggested(); }
    }

    ToolbarCommand showPrintPreview;
    public ICommand ShowPrintPreview
    {
      get
      {
        // Created on first access and cached, so the same command instance is returned each time.
        return showPrintPreview ??
          (showPrintPreview = new ToolbarCommand(showPrintPreviewExecute, canShowPrintPreview, Resources.CommandShowPrintPreview, true));
      }
    }
    ToolbarCommand sendToSkyDrive;
    public ICommand SendToSkyDrive
    {
      get
      {
        return sendToSkyDrive ??
          (sendToSkyDrive = new ToolbarCommand(sendToSkyDriveExecute, canSendToSkyDrive, Resources.CommandSendShoppingListToSkyDrive, Resources.CommandSmartphoneImageSource, true));
      }
    }

    bool canSendToSkyDrive() { return !SyncRunning; }

    void sendToSkyDriveExecute()
    {
      // When not connected, this only opens the sync UI; the list is not uploaded, and the user
      // has to send again.
      if (!CookDiaryVM.SyncVM.IsConnected)
      {
        CookDiaryVM.ShowSync.Execute(null);
      }
      else
      {
#region Upload shopping list

        // Cleared only when a ShoppingListUploadDoneMessage arrives, in ShoppingListUploadDone.
        SyncRunning = true;

        // The file is named after the list ID, so each send of the same list overwrites the same
        // temp file.
        string tempFileName = Path.Combine(Path.GetTempPath(), ShoppingList.ID.ToString() + ".shoppinglist");
        XDocument xd = new XDocument
          (
            new XDeclaration("1.0", "utf-8", "yes"),
            ShoppingList.Save()
          );
        xd.Save(tempFileName);
        CookDiaryVM.SyncVM.UploadShoppingList(tempFileName);

        #endregion
      }

      // Tracked in both branches, including when only the sync UI was shown.
      ImprovementManager.Instance.TrackEvent("ShoppingList", "SendToSkyDrive");
    }

    bool canShowPrintPreview()
    {
      // Availability is decided by the main view model's command, which receives this list as the
      // printable item.
      return CookDiaryVM.ShowPrintPreview.CanExecute(this);
    }

    void showPrintPreviewExecute()
    {
      CookDiaryVM.ShowPrintPreview.Execute(this);
      ImprovementManager.Instance.TrackEvent("ShoppingList", "ShowPrintPreview");
    }

    #endregion

    #region utilities

    void InitMessaging()
    {
      Messenger.Default.Register<MealViewModelChangedMessage>(this, MealViewModelChanged);
      Messenger.Default.Register<ShoppingListUploadDoneMessage>(this, ShoppingListUploadDone);
    }

    void ShoppingListUploadDone(ShoppingListUploadDoneMessage msg)
    {
      SyncRunning = false;
    }

    void MealViewModelChanged(MealViewModelChangedMessage msg)
    {
      // Reference comparison: only changes to the meal that owns this list are handled.
      if (msg.ItemVM == ParentVM)
      {
        // Rebuilding the folders also rebuilds the ingredients, through the FolderVMs setter.
        InitFolderVMs();

        // Navigation back happens only if this list is the item currently shown; otherwise the
        // list just stays updated.
        if (RecipeCount == 0 || msg.DeleteAll)
        {
          if (this == CookDiaryVM.CurrentItemVM)
          {
            CookDiaryVM.Back.Execute(null);
          }
        }
      }
    }

    public virtual void UpdateIngredients()
    {
      // The text starts empty on every run. Each recipe's scaled text is then folded in through
      // Combine, whose result replaces Ingredients, so earlier runs are not added twice.
      ShoppingList.Ingredients = String.Empty;
      foreach (FolderViewModel folderVM in FolderVMs)
      {
        foreach (ItemViewModel itemVM in folderVM.AllFlat)
        {
          RecipeViewModel recipeVM = itemVM as RecipeViewModel;
          if (recipeVM != null)
          {
            // With the constructor defaults (common servings on, value 1), a recipe written for 4
            // is scaled from 4 to 1. With common servings off, each recipe uses its own
            // ShoppingListServings.
            int servings = ChangeAllRecipeServings ? AllRecipeServings : recipeVM.ShoppingListServings;
            string rescaledIngredients = recipeVM.Recipe.Scale(recipeVM.Recipe.Servings, servings);
            ShoppingList.Ingredients = ShoppingList.Combine(rescaledIngredients);
          }
        }
      }
    }

    #endregion
  }
}
