/*
 * Code-behind for the update view, which only loads the component defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using landavex.CookDiary.Properties;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            InitializeComponent();
        }
    }
}
