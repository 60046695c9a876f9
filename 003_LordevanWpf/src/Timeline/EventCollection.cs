namespace Lordevan.Wpf.Timeline
{
    #region Namespaces
    using System.Collections.ObjectModel;
    using System.Windows;
    #endregion

    /// <summary>
    /// Коллекция событий.
    /// </summary>
    public class EventCollection : ObservableCollection<Event> {}
}
