/*
 * Defines the MVVM Light message types that view models and views exchange through the messenger.
 * Most carry no data and signal an event by their type alone. The others take their payload in the
 * constructor and expose it through read-only properties. ObjectMessage stores an untyped Content.
 * ItemViewModelMessage and the messages derived from it read that Content back as an
 * ItemViewModel, so a receiver can tell which item a message concerns.
 */
using landavex.CookDiary.ViewModels;
using landavex.CookDiary.Localization;

namespace landavex.CookDiary
{
  public class CloseMainWindowMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class FocusModalControlMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class PrintDocumentChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class CategoriesChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class OptionsChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class AutoSaveIntervalChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class AutoSyncIntervalChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class AutoSaveDoneMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class MRURecipesChanged : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class ImageLoadedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class SignInMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class LoginMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class FirstDayOfWeekChangedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }
  public class ShoppingListUploadDoneMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }

  public class ImageDownloadedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
    /// <summary>
    /// The string is stored as given; no check is made on it.
    /// </summary>
    public ImageDownloadedMessage(string image) { Image = image; }

    public string Image { get; private set; }
  }

  public class ObjectMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
    /// <summary>
    /// Content is untyped, so each subclass decides how to read it back.
    /// </summary>
    public ObjectMessage(object content) { Content = content; }

    public object Content { get; private set; }
  }

  public class ItemViewModelMessage : ObjectMessage
  {
    public ItemViewModelMessage(ItemViewModel itemVM)
      : base(itemVM)
    {
    }

    /// <summary>
    /// The `as` cast gives null if Content is not an ItemViewModel; every constructor in this chain
    /// passes an ItemViewModel, so it normally returns what was passed in.
    /// </summary>
    public ItemViewModel ItemVM { get { return Content as ItemViewModel; } }
  }

  public class SelectItemViewModelMessage : ItemViewModelMessage
  {
    public SelectItemViewModelMessage(ItemViewModel itemVM, bool deselect, bool modal)
      : base(itemVM)
    {
      // Deselect and Modal are left to receivers to interpret; this class only carries them.
      Deselect = deselect;
      Modal = modal;
    }

    public bool Deselect { get; private set; }
    public bool Modal { get; private set; }
  }

  public class ItemSelectedMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
    /// <summary>
    /// Unlike ItemViewModelMessage, this takes the item as a plain object, so receivers must cast
    /// it themselves.
    /// </summary>
    public ItemSelectedMessage(object itemVM, ItemSelection itemSelection) { ItemVM = itemVM; ItemSelection = itemSelection; }

    public object ItemVM { get; private set; }
    public ItemSelection ItemSelection { get; private set; }
  }

  public class ShowWindowMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
    public ShowWindowMessage(string windowID)
    {
      WindowID = windowID;
    }

    public string WindowID { get; private set; }
  }

  public class ShowModalFolderMessage : ItemViewModelMessage
  {
    public ShowModalFolderMessage(FolderViewModel folderVM) : base(folderVM) { }
    /// <summary>
    /// This reads the FolderVM property of the stored item rather than returning the constructor
    /// argument itself.
    /// </summary>
    public FolderViewModel FolderVM { get { return ItemVM.FolderVM; } }
  }

  public class FocusElementMessage : ObjectMessage
  {
    public FocusElementMessage(object content)
      : base(content)
    {
    }
  }

  public class CloseChooseRecipeMessage : GalaSoft.MvvmLight.Messaging.MessageBase
  {
  }

  public class MealViewModelChangedMessage : ItemViewModelMessage
  {
    /// <summary>
    /// deleteAll defaults to false. ShoppingListViewModel treats true as a reason to navigate back
    /// even when recipes remain.
    /// </summary>
    public MealViewModelChangedMessage(MealViewModel mealVM, bool deleteAll = false)
      : base(mealVM)
    {
      DeleteAll = deleteAll;
    }

    public bool DeleteAll { get; private set; }
  }
}
