/*
 * Wraps a NutritionLabel for binding. The constructor throws on null, and the label cannot be
 * replaced from outside the class.
 */
using System;

using GalaSoft.MvvmLight;

using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class NutritionLabelViewModel : ViewModelBase
    {
        public NutritionLabelViewModel(NutritionLabel nutritionLabel)
        {
            if (nutritionLabel == null)
                throw new ArgumentNullException("nutritionLabel");

            NutritionLabel = nutritionLabel;
        }

        public NutritionLabel NutritionLabel { get; private set; }
    }
}
