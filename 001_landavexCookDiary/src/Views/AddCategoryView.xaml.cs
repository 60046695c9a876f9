/*
 * Code-behind for the add-category view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class AddCategoryView : UserControl
    {
        public AddCategoryView()
        {
            InitializeComponent();
        }
    }
}
