/*
 * Converts a recipe view model into the entry of the shared countries list whose Country has the
 * same ID, so a control bound to that list receives an instance it actually holds; the conversion
 * is one-way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Views
{
    [ValueConversion(typeof(RecipeViewModel), typeof(CountryViewModel))]
    public class RecipeVMToCountryVMConverter : IValueConverter
    {

        #region Functions

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            RecipeViewModel recipeVM = value as RecipeViewModel;

            // Null input, or any value that is not a RecipeViewModel, yields null.
            if (recipeVM == null)
                return null;

            // Compara por ID
            foreach(CountryViewModel countryVM in countriesVM.All)
                if (countryVM.Country.ID == recipeVM.CountryVM.Country.ID)
                    return countryVM;
            // With no ID match the result is null, which clears the bound selection.
            return null;
        }

        // From back to source: No supported
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Variables

        private ViewModels.CountriesViewModel countriesVM = ViewModels.VMLocator.CountriesVMStatic;

        #endregion
    }
}
