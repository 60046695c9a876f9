using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    public partial class CountriesView : UserControl
    {
        #region Constructor

        /// <summary>
        /// DataContext is fixed to the shared country list, so the recipe must arrive through
        /// RecipeVM, not an inherited DataContext.
        /// </summary>
        public CountriesView()
        {
            InitializeComponent();

            // Format country UI
            this.DataContext = ViewModels.VMLocator.CountriesVMStatic;
        }

        #endregion

        #region VM dependency-property

        public static DependencyProperty RecipeVMProperty = DependencyProperty.Register("RecipeVM", typeof(RecipeViewModel), typeof(CountriesView), new FrameworkPropertyMetadata(null));
        public RecipeViewModel RecipeVM
        {
            get { return (RecipeViewModel)GetValue(RecipeVMProperty); }
            set { SetValue(RecipeVMProperty, value);  }
        }

        #endregion

        #region Events

        void countriesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (a recipe whose country is not in the list) leaves the country
            // as it is.
            if (RecipeVM == null || (sender as ComboBox).SelectedValue == null)
                return;

            // With no SelectedValuePath this is the selected item.
            RecipeVM.CountryVM = (sender as ComboBox).SelectedValue as CountryViewModel;
        }
        #endregion
    }
}
