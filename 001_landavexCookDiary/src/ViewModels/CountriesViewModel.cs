/*
 * Builds a bindable list by wrapping each Country in a CountryViewModel, and keeps a separately
 * settable Country that notifies bindings when it changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class CountriesViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Construction

        public CountriesViewModel(List<Country> countries)
        {
            // An empty list is accepted and gives an empty All; only null is rejected.
            if (countries == null)
                throw new ArgumentNullException("countries");

            All = new ObservableCollection<CountryViewModel>
                (
                    countries.Select(country => new CountryViewModel(country))
                        .ToList()
                );
        }

        #endregion

        #region Properties

        public ObservableCollection<CountryViewModel> All {get; set;}
        
        Country country;
        public Country Country
        {
            get { return country; }
            set
            {
                // The value is stored before the notification, so listeners that read Country see
                // the new one.
                country = value;
                RaisePropertyChanged("Country");
            }
        }
        #endregion
    }
}
