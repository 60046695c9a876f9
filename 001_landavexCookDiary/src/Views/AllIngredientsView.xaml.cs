/*
 * Code-behind for the all-ingredients view; it only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class AllIngredientsView : UserControl
    {
        public AllIngredientsView()
        {
            this.InitializeComponent();
        }
    }
}
