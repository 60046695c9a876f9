/*
 * A toolbar user control whose layout comes entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace landavex.CookDiary.Views
{
    public partial class ToolbarView : UserControl
    {
        public ToolbarView()
        {
            this.InitializeComponent();
        }
    }
}
