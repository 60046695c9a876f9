/*
 * Code-behind for the scale view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class ScaleView : UserControl
    {
        public ScaleView()
        {
            InitializeComponent();
        }
    }
}
