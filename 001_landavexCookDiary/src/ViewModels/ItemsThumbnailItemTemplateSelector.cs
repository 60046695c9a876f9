/*
 * Chooses the thumbnail template for an item by its view model type, looked up in the container's
 * resources. Menus and folders get their own templates, and every other non-null item falls
 * through to recipeDataTemplate. A null item, or a container that isn't a FrameworkElement, yields
 * null.
 */
using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary.ViewModels
{
    public class ItemsThumbnailItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                if (item is MenuViewModel)
                {
                    return element.FindResource("menuDataTemplate") as DataTemplate;
                }
                else if (item is FolderViewModel)
                {
                    return element.FindResource("folderDataTemplate") as DataTemplate;
                }
                else
                {
                    return element.FindResource("recipeDataTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
