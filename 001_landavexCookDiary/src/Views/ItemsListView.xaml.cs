/*
 * Code-behind for a user control that only loads its XAML content.
 */
namespace landavex.CookDiary.Views
{
    using System.Windows.Controls;

    public partial class ItemsListView : UserControl
    {
        public ItemsListView()
        {
            InitializeComponent();
        }
    }
}
