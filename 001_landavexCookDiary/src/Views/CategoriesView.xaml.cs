/*
 * Category list view that accepts recipes dragged onto a category entry. DragOver offers a copy
 * effect for every drag, and Drop reads a RecipeViewModel stored under the "ItemViewModel" data
 * format and adds the target category to that recipe. IsModal is a bindable flag that defaults to
 * false.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Models;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for CategoriesView.xaml
    /// </summary>
    public partial class CategoriesView : UserControl
    {
        #region Modal Dependency Property

        public static DependencyProperty IsModalProperty = DependencyProperty.Register("IsModal", typeof(bool), typeof(CategoriesView), new FrameworkPropertyMetadata(false));

        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        #endregion

        #region Constructors

        public CategoriesView()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Every drag is marked as a copy whatever it carries, so the payload is only checked on
        /// drop.
        /// </summary>
        private void Control_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;
            e.Handled = true;
        } 

        /// <summary>
        /// A recipe dropped on a category gets that category. The two fixed entries ("all" and
        /// Uncategorized) are no categories a recipe can hold.
        /// </summary>
        private void Control_Drop(object sender, DragEventArgs e)
        {
            var recipeVM = e.Data.GetData("ItemViewModel") as RecipeViewModel;
            var categoryVM = (sender as FrameworkElement).DataContext as CategoryViewModel;
            // The category's Rename.CanExecute decides whether the target accepts recipes. The
            // recipe receives a new Category with the same name rather than the list entry's own
            // instance, a name it already holds is skipped, and UpdateCategories runs only when
            // something was added.
            if (recipeVM != null && categoryVM != null && categoryVM.Rename.CanExecute(null)
                && !recipeVM.Recipe.Categories.Exists(category => category.Name == categoryVM.Category.Name))
            {
                recipeVM.Recipe.Categories.Add(new Category(categoryVM.Category.Name));
                recipeVM.UpdateCategories();
            }
            // The drop is marked handled even when nothing was added.
            e.Handled = true;
        }
    }
}
