/*
 * Splits one nutrition entry at its first space into a value and a name.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace landavex.CookDiary.ViewModels
{
    public class NutritionDataViewModel : ViewModelBase
    {
        #region Construction

        public NutritionDataViewModel(string nutritionData)
        {
            NutritionData = nutritionData;

            var index = NutritionData.IndexOf(" ");

            // Without a space, Value and Name stay null and only NutritionData is set; a null
            // argument already throws at IndexOf.
            if (index != -1)
            {
                // "120 kcal" gives Value "120" and Name " kcal"; the Name substring starts at the
                // space, so the leading space is kept.
                Value = NutritionData.Substring(0, NutritionData.IndexOf(" "));
                Name = NutritionData.Substring(NutritionData.IndexOf(" "),
                    NutritionData.Length - NutritionData.IndexOf(" "));
            }
        }

        #endregion        

        #region Public Properties

        public string NutritionData { get; private set; }
        public string Name { get; private set; }
        public string Value { get; private set; }
        #endregion
    }
}
