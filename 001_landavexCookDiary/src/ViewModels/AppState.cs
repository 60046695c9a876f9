/*
 * Pairs a window identifier with an item view model. Both are set by the constructor and stay
 * writable afterwards.
 */
namespace landavex.CookDiary.ViewModels
{
    public class AppState
    {
        public AppState(string windowID, ItemViewModel itemVM)
        {
            WindowID = windowID;
            ItemVM = itemVM;
        }

        public string WindowID
        {
            get;
            set;
        }

        public ItemViewModel ItemVM
        {
            get;
            set;
        }
    }
}
