/*
 * Wraps a CourseViewModel in the item message and hands it back through CourseVM, which casts the
 * stored item.
 */
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary
{
    public class FocusCourseViewModelMessage : ItemViewModelMessage
    {
        public FocusCourseViewModelMessage(CourseViewModel courseVM)
            : base(courseVM)
        {
        }

        public CourseViewModel CourseVM
        {
            get { return ItemVM as CourseViewModel; }
        }
    }
}
