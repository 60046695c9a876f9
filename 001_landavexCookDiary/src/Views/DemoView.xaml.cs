/*
 * Shows exactly one of two links: the German link when the UI culture's language is German, and
 * the English link otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace landavex.CookDiary.Views
{
    public partial class DemoView : UserControl
    {
        public DemoView()
        {
            InitializeComponent();

            // Any German culture, such as de-CH, gives "de".
            GermanLink.Visibility = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de" ? Visibility.Visible : Visibility.Collapsed;
            EnglishLink.Visibility = GermanLink.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
