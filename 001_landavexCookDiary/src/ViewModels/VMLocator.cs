/*
 * Gives bindings and code one shared instance each of the diary manager, country list and course
 * name view models. Each static property creates its view model on first read from the matching
 * repository singleton. The instance properties just return the static ones, so every VMLocator
 * object sees the same instances. Cleanup calls Cleanup on each instance created so far and clears
 * its field, so the next read builds a fresh view model.
 */
using GalaSoft.MvvmLight;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class VMLocator
    {
        private static CookDiaryManagerViewModel cookDiaryManagerVM;
        public static CookDiaryManagerViewModel CookDiaryManagerVMStatic
        {
            get
            {
                return cookDiaryManagerVM ?? (cookDiaryManagerVM = new CookDiaryManagerViewModel(DataRepository.Instance.CookDiaryManager));
            }
        }
        public CookDiaryManagerViewModel CookDiaryManagerVM
        {
            get
            {
                return CookDiaryManagerVMStatic;
            }
        }

        private static CountriesViewModel countriesVM;
        public static CountriesViewModel CountriesVMStatic
        {
            get
            {
                return countriesVM ?? (countriesVM = new CountriesViewModel(CountryRepository.Instance.Countries));
            }
        }
        public CountriesViewModel CountriesVM
        {
            get
            {
                return CountriesVMStatic;
            }
        }

        private static ListViewModel<string> courseNamesVM;
        public static ListViewModel<string> CourseNamesVMStatic
        {
            get
            {
                return courseNamesVM ?? (courseNamesVM = new ListViewModel<string>(DataRepository.Instance.CourseNames));
            }
        }
        public ListViewModel<string> CourseNamesVM
        {
            get
            {
                return CourseNamesVMStatic;
            }
        }

        public VMLocator()
        {
        }

        /// <summary>
        /// Fields never read are still null and are skipped; a second call finds every field null
        /// and does nothing.
        /// </summary>
        public static void Cleanup()
        {
            if (cookDiaryManagerVM != null)
            {
                cookDiaryManagerVM.Cleanup();
                cookDiaryManagerVM = null;
            }

            if (countriesVM != null)
            {
                countriesVM.Cleanup();
                countriesVM = null;
            }

            if (courseNamesVM != null)
            {
                courseNamesVM.Cleanup();
                courseNamesVM = null;
            }
        }
    }
}
