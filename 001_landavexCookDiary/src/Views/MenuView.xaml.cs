/*
 * Forwards focus requests for courses. The constructor subscribes to FocusElementMessage. When the
 * message carries a course shown in CoursesItemsControl, a FocusCourseViewModelMessage for it is
 * posted through the dispatcher at Input priority. That lets higher-priority work such as
 * rendering finish first.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public partial class MenuView : UserControl
    {
        public MenuView()
        {
            InitializeComponent();
            Messenger.Default.Register<FocusElementMessage>(this, FocusElement);
        }

        private delegate void FocusCourseDelegate(CourseViewModel courseVM);
        private void FocusElement(FocusElementMessage msg)
        {
            CourseViewModel courseVM = msg.Content as CourseViewModel;
            if (courseVM != null)
            {
                foreach (CourseViewModel item in CoursesItemsControl.Items)
                {
                    // Courses are compared by reference and the loop doesn't stop at a match, so a
                    // course listed twice is posted twice.
                    if (courseVM == item)
                    {
                        FocusCourseDelegate focusElement = new FocusCourseDelegate(focusCourse);
                        Dispatcher.BeginInvoke(focusElement, DispatcherPriority.Input, new CourseViewModel[] { courseVM });
                    }
                }
            }
        }

        private void focusCourse(CourseViewModel courseVM)
        {
            Messenger.Default.Send(new FocusCourseViewModelMessage(courseVM));
        }
    }
}
