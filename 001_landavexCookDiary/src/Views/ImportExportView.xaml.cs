/*
 * Code-behind for the import/export view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class ImportExportView : UserControl
    {
        public ImportExportView()
        {
            InitializeComponent();
        }
    }
}
