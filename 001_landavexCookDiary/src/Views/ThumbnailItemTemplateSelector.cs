/*
 * Chooses a thumbnail template: FolderViewModel items get FolderItemTemplate and every other item
 * gets RecipeItemTemplate, both looked up with FindResource from the container. A null item, or a
 * container that isn't a FrameworkElement, gives null.
 */
using System.Windows;
using System.Windows.Controls;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public class ThumbnailItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                if (item is FolderViewModel)
                {
                    return element.FindResource("FolderItemTemplate") as DataTemplate;
                }
                else
                {
                    return element.FindResource("RecipeItemTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
