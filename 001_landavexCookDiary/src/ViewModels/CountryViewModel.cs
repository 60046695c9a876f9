/*
 * Wraps a Country model for binding and raises a change notification each time the Country
 * property is set.
 */
using landavex.CookDiary.Models;
using System;

namespace landavex.CookDiary.ViewModels
{
    public class CountryViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private Country country;

        public CountryViewModel(Country country)
        {
            // Null is rejected only here. The setter itself accepts null.
            if (country == null)
                throw new ArgumentNullException("country");

            Country = country;
        }

        public Country Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
                RaisePropertyChanged("Country");
            }
        }
    }
}
