/*
 * Code-behind for the SearchBoxHintView user control; its constructor only loads the XAML-defined
 * layout, with no other logic.
 */
namespace landavex.CookDiary.Views
{
    using System.Windows;
    using System.Windows.Controls;

    #region SearchBoxHintView

    public partial class SearchBoxHintView : UserControl
    {
        #region Constructor

        public SearchBoxHintView()
        {
            InitializeComponent();
        }

        #endregion
    }

    #endregion
}
