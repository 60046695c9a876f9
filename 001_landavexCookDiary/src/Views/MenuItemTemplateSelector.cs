/*
 * Picks a data template for an item view model from the container's resources: recipeTemplate for
 * recipes and menuItemTemplate for menus. Any other item, or a container that is not a
 * FrameworkElement, yields null.
 */
namespace landavex.CookDiary.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    using CookDiary.ViewModels;

    #endregion

    public class MenuItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            ItemViewModel itemVM = item as ItemViewModel;

            if (element != null && itemVM != null)
            {
                if (itemVM is RecipeViewModel)
                {
                    // FindResource throws if the key is not found.
                    return element.FindResource("recipeTemplate") as DataTemplate;
                }
                else if (itemVM is MenuViewModel)
                {
                    return element.FindResource("menuItemTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }
}
