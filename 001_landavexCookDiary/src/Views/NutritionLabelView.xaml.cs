/*
 * Code-behind for the nutrition label view; it only initializes its XAML content.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class NutritionLabelView : UserControl
    {
        public NutritionLabelView()
        {
            this.InitializeComponent();
        }
    }
}
