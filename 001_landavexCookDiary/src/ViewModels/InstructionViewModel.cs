/*
 * Shows one numbered instruction step of a recipe, tied to the RecipeViewModel that holds the
 * selected step. IsSelected compares that selection with this instance and stores nothing, so
 * UpdateSelection must be called after the selection changes.
 */
using System;
using GalaSoft.MvvmLight;

namespace landavex.CookDiary.ViewModels
{
    public class InstructionViewModel : ViewModelBase
    {
        public InstructionViewModel(RecipeViewModel recipeVM, string text, int index)
        {
            if (recipeVM == null)
            {
                throw new ArgumentNullException("recipeVM");
            }

            this.Text = text;
            this.Index = index;
            this.RecipeVM = recipeVM;
        }

        #region Properties

        public string Text { get; private set; }

        public int Index { get; private set; }

        public RecipeViewModel RecipeVM { get; private set; }

        public string IndexText
        {
            get
            {
                // Numbers below 10 get two leading spaces to line up, e.g. 7 gives "  7" and 12
                // gives "12".
                if (this.Index < 10)
                {
                    return "  " + this.Index.ToString();
                }

                return this.Index.ToString();
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.RecipeVM.SelectedInstructionVM == this;
            }
        }

        #endregion Properties

        public void UpdateSelection()
        {
            RaisePropertyChanged("IsSelected");
        }
    }
}
