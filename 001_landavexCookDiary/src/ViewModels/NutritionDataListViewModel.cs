/*
 * Builds the list of nutrition rows for one recipe from the recipe's NutritionData text, with one
 * NutritionDataViewModel per kept line.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using landavex.CookDiary.Views;
using System.Windows;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class NutritionDataListViewModel : ViewModelBase
    {
        public NutritionDataListViewModel(RecipeViewModel recipeVM)
        {
            if (recipeVM == null) throw new ArgumentNullException("recipeVM");

            this.RecipeVM = recipeVM;

            string[] newLine = new string[] { Environment.NewLine, "\n" };
            double number;
            // Keeps only lines whose first space-separated word parses in the current culture as a
            // nonzero number, so "250 kcal" is kept while "0 kcal" and "Fat" are dropped. The list
            // is built once, so later edits to the recipe text do not show here.
            this.All = new ObservableCollection<NutritionDataViewModel>(
                RecipeVM.Recipe.NutritionData
                .Split(newLine, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => double.TryParse(line.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(), out number) && number != 0)
                .Select(line => new NutritionDataViewModel(line)).ToList());
        } 

        public RecipeViewModel RecipeVM { get; private set; }

        public ObservableCollection<NutritionDataViewModel> All { get; private set; }
    }
}
