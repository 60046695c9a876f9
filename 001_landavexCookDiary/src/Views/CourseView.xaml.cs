using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using landavex.CookDiary.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for CourseView.xaml
    /// </summary>
    public partial class CourseView : UserControl
    {
        #region ConDestructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CourseView"/> class.
        /// </summary>
        public CourseView()
        {
            InitializeComponent();

            this.NameComboBox.ItemsSource = VMLocator.CourseNamesVMStatic.List;

            // The messenger keeps this view as the recipient for the broadcast focus message.
            Messenger.Default.Register<FocusCourseViewModelMessage>(this, FocusCourse);
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Handles the FocusVM message.
        /// </summary>
        /// <param name="courseVMMessage">The message containing the ViewModel to be focused on.</param>
        private void FocusCourse(FocusCourseViewModelMessage courseVMMessage)
        {
            // The null check comes first because a view with no DataContext would otherwise match
            // a message that carries no ViewModel. Every CourseView receives each message, so only
            // the view bound to the given ViewModel takes focus.
            if (courseVMMessage.CourseVM != null)
                if (courseVMMessage.CourseVM == this.DataContext)
                {
                    FocusManager.SetFocusedElement(this, this.NameComboBox);
                    // Focus must reach the editable text box inside the ComboBox's template, so
                    // the caret lands in the name and typing goes straight into it.
                    var textBox = (TextBox)this.NameComboBox.Template.FindName("PART_EditableTextBox", this.NameComboBox);
                    Keyboard.Focus(textBox);
                }
        }

        /// <summary>
        /// Called when the stretched header template is loaded.
        /// </summary>
        private void OnStretchedHeaderTemplateLoaded(object sender, RoutedEventArgs e)
        {
            Border frameContainer = sender as Border;
            ContentPresenter tabItemContentPresenter = frameContainer.TemplatedParent as ContentPresenter;
            tabItemContentPresenter.HorizontalAlignment = HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Updates the states for controls depending on the visibility of the mouse over the stackpanel.
        /// </summary>
        /// <param name="show">if set to <c>true</c> show the controls, otherwise hide.</param>
        private void UpdateStates(bool show)
        {
            // These names must match visual states defined for the image buttons.
            var VisibleState = show ? "Visible" : "Hidden";
            VisualStateManager.GoToElementState(this.DeleteButton, VisibleState, true);
            VisualStateManager.GoToElementState(this.MoveUpButton, VisibleState, true);
            VisualStateManager.GoToElementState(this.MoveDownButton, VisibleState, true);
        }

        /// <summary>
        /// Handles the MouseEnter event of the StackPanel control and shows the controls
        /// </summary>
        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            UpdateStates(true);
        }

        /// <summary>
        /// Handles the MouseLeave event of the StackPanel control and hides the controls.
        /// </summary>
        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateStates(false);
        }

        /// <summary>
        /// Handles the KeyDown event of the NameComboBox control and acts on the Return key.
        /// </summary>
        private void NameComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var courseVM = this.DataContext as CourseViewModel;
                if (courseVM != null)
                {
                    // Enter is marked handled before Edit runs so the ComboBox and parent elements
                    // don't also act on it. Without a bound CourseViewModel, Enter passes through.
                    e.Handled = true;
                    courseVM.Edit.Execute(null);
                }
            }
        }

        #endregion
    }
}
