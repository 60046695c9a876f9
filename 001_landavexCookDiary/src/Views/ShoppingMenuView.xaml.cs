/*
 * Code-behind whose constructor only builds the control from its XAML, plus a selector that picks
 * menusTemplate, mealsTemplate or recipesTemplate by a folder view model's runtime type.
 */
namespace landavex.CookDiary.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    using CookDiary.ViewModels;

    #endregion

    /// <summary>
    /// Interaction logic for ShoppingMenuView.xaml
    /// </summary>
    public partial class ShoppingMenuView : UserControl
    {
        public ShoppingMenuView()
        {
            this.InitializeComponent();
        }
    }

    public class ShoppingMenuTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            FolderViewModel folderVM = item as FolderViewModel;

            // Returns null for any other folder kind, for a non-folder item or when the container
            // is not a FrameworkElement; FindResource throws if a key is missing.
            if (element != null && folderVM != null)
            {
                if (folderVM is MenuViewModel)
                {
                    return element.FindResource("menusTemplate") as DataTemplate;
                }
                else if (folderVM is MealViewModel)
                {
                    return element.FindResource("mealsTemplate") as DataTemplate;
                }
                else if (folderVM is RecipeFolderViewModel)
                {
                    return element.FindResource("recipesTemplate") as DataTemplate;
                }
            }

            return null;
        }
    }
}
