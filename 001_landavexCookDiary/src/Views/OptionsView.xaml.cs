/*
 * Code-behind that only loads the options view's XAML; no logic.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class OptionsView : UserControl
    {
        public OptionsView()
        {
            InitializeComponent();
        }
    }
}
