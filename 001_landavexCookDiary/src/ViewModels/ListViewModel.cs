using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// A plain list for views to bind to, filled once from the given items.
    /// </summary>
    public class ListViewModel<T> : ViewModelBase
    {
        public ListViewModel(IEnumerable<T> items)
        {
            List = new ObservableCollection<T>(items);
        }

        public ObservableCollection<T> List { get; private set; }
    }
}
