/*
 * Code-behind for a user control whose constructor builds the content declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace landavex.CookDiary
{
    public partial class CookingIngredientView : UserControl
    {
        public CookingIngredientView()
        {
            InitializeComponent();
        }
    }
}
