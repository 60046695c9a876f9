/*
 * Registration input made of a chain of text boxes in which focus moves on to the next box once
 * one is filled to its MaxLength. The first box gets focus, with its text selected, on the first
 * RequestBringIntoView and whenever a FocusModalControlMessage arrives through the default
 * MvvmLight Messenger, but only while the view is Visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Localization;
using System.Windows.Controls.Primitives;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for RegisterView.xaml
    /// </summary>
    public partial class RegisterView : UserControl
    {
        #region Construction, Initiation Management

        /// <summary>
        /// True until the first RequestBringIntoView has set focus; later requests leave focus
        /// wherever the user put it.
        /// </summary>
        private bool firstRequest;

        public RegisterView()
        {
            InitializeComponent();
            firstRequest = true;

            // This instance is registered as recipient, so every FocusModalControlMessage sent
            // through Messenger.Default refocuses the first box while the view is visible.
            Messenger.Default.Register<FocusModalControlMessage>(this, CallSetFocus);
        }

        private void CallSetFocus(FocusModalControlMessage focusModalControlMessage)
        {
            SetFocus();
        }

        private void SetFocus()
        {
            // Hidden views ignore the request, so a message meant for another modal view cannot
            // pull focus here.
            if (Visibility == System.Windows.Visibility.Visible)
            {
                Keyboard.Focus(TextBox1);
                // Selecting all text lets typing replace the existing contents.
                TextBox1.SelectAll();
            }
        }

        private void UserControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            if (firstRequest)
            {
                firstRequest = false;
                SetFocus();
            }
        }
        #endregion

        #region input event handlers

        private void TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // GetLineLength(0) measures only the first line. When it reaches MaxLength focus moves
            // to TextBox2, unless the text equals the literal "xxxx", in which case focus stays.
            // With a MaxLength of 4, typing the fourth character moves on.
            if ((TextBox1.GetLineLength(0) == TextBox1.MaxLength) && (TextBox1.Text != "xxxx"))
            {
                Keyboard.Focus(TextBox2);
                TextBox2.SelectAll();
            }
        }

        private void TextBox2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((TextBox2.GetLineLength(0) == TextBox2.MaxLength) && (TextBox2.Text != "xxxx"))
            {
                Keyboard.Focus(TextBox3);
                TextBox3.SelectAll();
            }
        }

        /// <summary>
        /// The chain ends at TextBox4, which has no handler here, so filling it moves focus
        /// nowhere.
        /// </summary>
        private void TextBox3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((TextBox3.GetLineLength(0) == TextBox3.MaxLength) && (TextBox3.Text != "xxxx"))
            {
                Keyboard.Focus(TextBox4);
                TextBox4.SelectAll();
            }
        }

        #endregion
    }
}
