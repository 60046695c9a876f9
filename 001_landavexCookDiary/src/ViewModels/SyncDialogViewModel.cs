namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// The sync dialog. The one SyncViewModel of the diary does the work; this only opens and
    /// closes around it.
    /// </summary>
    public class SyncDialogViewModel : DialogViewModel
    {
        public SyncDialogViewModel(SyncViewModel syncVM)
        {
            SyncVM = syncVM;
        }

        public SyncViewModel SyncVM { get; private set; }
    }
}
