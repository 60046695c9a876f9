/*
 * Code-behind whose constructor only calls InitializeComponent to build the control from its XAML
 * markup.
 */
namespace landavex.CookDiary.Views
{
    #region Using Directives
    
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    #endregion

    /// <summary>
    /// Interaction logic for ShareView.xaml
    /// </summary>
    public partial class ShareView : UserControl
    {
        public ShareView()
        {
            this.InitializeComponent();
        }
    }
}
