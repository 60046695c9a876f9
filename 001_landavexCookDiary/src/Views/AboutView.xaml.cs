/*
 * Appends " - Demo" to the title from the XAML. It then shows the German link for a German UI
 * culture and the English link otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using Lordevan.Extensions;
using System.Threading;

namespace landavex.CookDiary.Views
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
            AppTitleLabel.Text = AppTitleLabel.Text + " - Demo";

            // TwoLetterISOLanguageName is "de" for both de-DE and de-AT, and exactly one link ends
            // up visible.
            GermanLink.Visibility = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de" ? Visibility.Visible : Visibility.Collapsed;
            EnglishLink.Visibility = GermanLink.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
