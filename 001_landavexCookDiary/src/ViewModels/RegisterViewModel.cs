/*
 * Dialog view model that collects a serial number as four bound text parts, each starting as
 * "xxxx". On confirmation it stores their concatenation in the application settings.
 */
using landavex.CookDiary.Properties;

namespace landavex.CookDiary.ViewModels
{
    public class RegisterViewModel : DialogViewModel
    {
        private string part1;
        private string part2;
        private string part3;
        private string part4;

        public RegisterViewModel()
        {
            Part1 = "xxxx";
            Part2 = "xxxx";
            Part3 = "xxxx";
            Part4 = "xxxx";
        }

        public string Part1
        {
            get { return part1; }
            // The string passed to RaisePropertyChanged must match the property name, or bindings
            // to the property won't refresh.
            set { part1 = value; RaisePropertyChanged("Part1"); }
        }

        public string Part2
        {
            get { return part2; }
            set { part2 = value; RaisePropertyChanged("Part2"); }
        }

        public string Part3
        {
            get { return part3; }
            set { part3 = value; RaisePropertyChanged("Part3"); }
        }

        public string Part4
        {
            get { return part4; }
            set { part4 = value; RaisePropertyChanged("Part4"); }
        }

        protected override bool canYesExecute()
        {
            return false;
        }

        /// <summary>
        /// The parts are joined with no separator, so "ABCD", "EFGH", "IJKL" and "MNOP" are saved
        /// as "ABCDEFGHIJKLMNOP" before the base yesExecute runs.
        /// </summary>
        protected override void yesExecute()
        {
            // save serial in settings
            Settings.Default.SerialNumber = part1 + part2 + part3 + part4;
            base.yesExecute();
        }
    }
}
