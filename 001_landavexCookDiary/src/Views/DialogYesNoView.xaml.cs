/*
 * Code-behind of a yes/no dialog view. It exposes Caption, Text and CancelAllowed as dependency
 * properties so the XAML and callers can bind them. Caption and Text default to empty strings, and
 * CancelAllowed defaults to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary.Views
{
    public partial class DialogYesNoView : UserControl
    {
        public static DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(DialogYesNoView), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DialogYesNoView), new FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// Because the default is false, cancelling is not allowed unless a caller sets this
        /// property.
        /// </summary>
        public static DependencyProperty CancelAllowedProperty = DependencyProperty.Register("CancelAllowed", typeof(bool), typeof(DialogYesNoView), new FrameworkPropertyMetadata(false));

        public DialogYesNoView()
        {
            this.InitializeComponent();
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool CancelAllowed
        {
            get { return (bool)GetValue(CancelAllowedProperty); }
            set { SetValue(CancelAllowedProperty, value); }
        }
    }
}
