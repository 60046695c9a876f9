using System;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using landavex.CookDiary.Models;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Shows a rating as one checkable item per step from Min to Max inclusive.
    /// </summary>
    public class RatingViewModel : ViewModelBase
    {
        #region private fields
        private RelayCommand<RatingItemViewModel> check; 
        #endregion

        #region Ctor
        public RatingViewModel(Rating rating)
        {
            if (rating == null)
                throw new ArgumentNullException("rating");

            this.Rating = rating;
            this.RatingItems = new ObservableCollection<RatingItemViewModel>();

            // Items up to Value start checked, e.g. Min 1, Max 5, Value 3 gives five items with
            // the first three checked.
            for (int i = this.Rating.Min; i <= this.Rating.Max; i++)
            {
                bool isChecked = (i <= this.Rating.Value);

                this.RatingItems.Add(new RatingItemViewModel(isChecked));
            }
        }
        #endregion

        #region Properties
        public Rating Rating { get; private set; }
        
        public ObservableCollection<RatingItemViewModel> RatingItems { get; private set; }
        #endregion

        #region Commands
        public ICommand Check
        {
            get
            {
                if (check == null)
                {
                    check = new RelayCommand<RatingItemViewModel>(checkExecute);
                }

                return check;
            }
        }

        private void checkExecute(RatingItemViewModel ratingItemVM)
        {
            // Clicking the item at index 2 checks items 0 to 2 and sets Value to Min + 2, e.g. 3
            // for Min 1, the value the constructor checks the same items for. An item not in the
            // list leaves the checks alone and sets Value to Min - 1.
            int index = this.RatingItems.IndexOf(ratingItemVM);

            if (index != -1)
            {
                for (int i = 0; i < this.RatingItems.Count; i++)
                {
                    this.RatingItems[i].IsChecked = (i <= index);   // let others be checked                
                }
            }

            this.Rating.Value = index + this.Rating.Min;
        }
        #endregion
    }
}
