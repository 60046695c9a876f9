using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// One selectable item of a rating.
    /// </summary>
    public class RatingItemViewModel : ViewModelBase
    {
        private bool isChecked;

        /// <summary>
        /// Initializes a new instance of the <see cref="RatingItemViewModel"/> class.
        /// </summary>
        /// <param name="isChecked">The value indicates whether the item is checked.</param>
        public RatingItemViewModel(bool isChecked)
        {
            IsChecked = isChecked;
        }

        /// <summary>
        /// Gets or sets whether the rating item is checked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Change notification is raised on every set, even when the value is unchanged.
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
    }
}
