using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for ShoppingListView.xaml. The DataContext is the shopping list shown.
    /// </summary>
    public partial class ShoppingListView : UserControl
    {
        public ShoppingListView()
        {
            InitializeComponent();
        }
    }
}
