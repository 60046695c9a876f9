using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Properties;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    /// <summary>
    /// Interaction logic for RecipeView.xaml. The DataContext is the recipe being edited.
    /// </summary>
    public partial class RecipeView : UserControl
    {
        public RecipeView()
        {
            InitializeComponent();
            OrderIngredientsAndInstructions(null);
            Messenger.Default.Register<OptionsChangedMessage>(this, OrderIngredientsAndInstructions);
        }

        /// <summary>
        /// The block the option "Ingredients first" names comes first.
        /// </summary>
        private void OrderIngredientsAndInstructions(OptionsChangedMessage msg)
        {
            UIElement first = Settings.Default.IngredientsFirst ? Ingredients : Instructions;
            IngredientsAndInstructions.Children.Remove(first);
            IngredientsAndInstructions.Children.Insert(0, first);
        }

        /// <summary>
        /// A dropped file or web address becomes the recipe's image.
        /// </summary>
        private void Image_Drop(object sender, DragEventArgs e)
        {
            var recipeVM = DataContext as RecipeViewModel;
            if (recipeVM == null) return;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (fileNames.Length > 0) recipeVM.UseImage.Execute(fileNames[0]);
            }
            else if (e.Data.GetDataPresent(DataFormats.Text))
            {
                string url = (string)e.Data.GetData(DataFormats.Text);
                if (Uri.IsWellFormedUriString(url, UriKind.Absolute)) recipeVM.UseImageFromUrl.Execute(url);
            }
        }

        /// <summary>
        /// The nutrition label is rebuilt from the edited text.
        /// </summary>
        private void NutritionDataTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var recipeVM = DataContext as RecipeViewModel;
            if (recipeVM != null) recipeVM.UpdateNutritionData();
        }
    }
}
