/*
 * Code-behind that only loads the view's XAML; it has no logic.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class DeleteRecipesFromCategoryView : UserControl
    {
        public DeleteRecipesFromCategoryView()
        {
            InitializeComponent();
        }
    }
}
