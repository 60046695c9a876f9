/*
 * A dialog view model with a single text field, Input, whose setter raises PropertyChanged on
 * every assignment, even when the value is unchanged.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;

namespace landavex.CookDiary.ViewModels
{
    public class InputViewModel : DialogViewModel
    {
        string input;

        public InputViewModel()
            : base()
        {
        }

        public string Input
        {
            get { return input; }
            set
            {
                input = value;
                RaisePropertyChanged("Input");
            }
        }
    }
}
