using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary.ViewModels
{
    public class ItemsThumbnailItemMultiSelectionTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Only menus and recipes get a template. Folders and everything else return null, which
        /// leaves WPF's default display for them.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement application = container as FrameworkElement;
            if (application != null && item != null)
            {
                if (item is MenuViewModel)
                {
                    return application.FindResource("menuMultiSelectionDestDataTemplate") as DataTemplate;
                }
                else if (item is RecipeViewModel)
                {
                    return application.FindResource("recipeMultiSelectionDestDataTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
