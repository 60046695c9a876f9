/*
 * Subclasses the WPF Calendar and adds two dependency properties, a MealFolderViewModel and an
 * Interactive flag, so that XAML can bind and style them. The CLR wrappers only pass values
 * through GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary
{
    public class MealCalendar : Calendar
    {
        /// <summary>
        /// The registered name must match the wrapper property's name for bindings to resolve, and
        /// the value stays null until something binds it.
        /// </summary>
        public static DependencyProperty MealsVMProperty = DependencyProperty.Register("MealsVM", typeof(MealFolderViewModel), typeof(MealCalendar), new FrameworkPropertyMetadata(null));
        public static DependencyProperty InteractiveProperty = DependencyProperty.Register("Interactive", typeof(bool), typeof(MealCalendar), new FrameworkPropertyMetadata(false));

        public MealFolderViewModel MealsVM
        {
            get { return (MealFolderViewModel)GetValue(MealsVMProperty); }
            set { SetValue(MealsVMProperty, value); }
        }

        public bool Interactive
        {
            get { return (bool)GetValue(InteractiveProperty); }
            set { SetValue(InteractiveProperty, value); }
        }
    }
}
