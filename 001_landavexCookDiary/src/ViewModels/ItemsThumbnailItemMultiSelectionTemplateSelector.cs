/*
 * Picks a multi-selection template by view model type, looked up from the container's resources.
 * Menus get menuMultiSelectionDestDataTemplate and recipes get
 * recipeMultiSelectionDestDataTemplate. Any other item, a null item or a container that isn't a
 * FrameworkElement gets null.
 */
using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary.ViewModels
{
    public class ItemsThumbnailItemMultiSelectionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                if (item is MenuViewModel)
                {
                    return element.FindResource("menuMultiSelectionDestDataTemplate") as DataTemplate;
                }
                else if (item is RecipeViewModel)
                {
                    return element.FindResource("recipeMultiSelectionDestDataTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
