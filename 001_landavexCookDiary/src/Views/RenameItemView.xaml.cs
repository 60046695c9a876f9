/*
 * Code-behind for the rename-item view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class RenameItemView : UserControl
    {
        public RenameItemView()
        {
            InitializeComponent();
        }
    }
}
