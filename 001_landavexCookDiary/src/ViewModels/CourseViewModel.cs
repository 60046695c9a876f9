/*
 * Presents a course as the recipe view models whose items belong to it, sorted by name. Init
 * filters the recipe root's flat list, so the root must be built before Init runs. Editing hands
 * this course and the recipe root to the diary view model.
 */
using landavex.CookDiary.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace landavex.CookDiary.ViewModels
{
    public class CourseViewModel : FolderViewModel
    {
        #region EditCommand
        protected override void editExecute()
        {
            CookDiaryVM.CallEditCourse(new BrowseFolderViewModelArgs(this, CookDiaryVM.RecipeRootVM));
        }
        #endregion EditCommand
        #region CookDiary
        public CourseViewModel(CookDiaryViewModel cookDiaryVM, Folder folder, FolderViewModel parentVM)
            : base(cookDiaryVM, folder, parentVM)
        { }
        public Course Course
        {
            get { return Item as Course; }
        }
        public override void Init(ObservableCollection<Item> items)
        {
            // With null items, All and AllSorted keep their previous values.
            if (items != null)
            {
                List<ItemViewModel> allFlat = CookDiaryVM.RecipeRootVM.AllFlat;
                // The kept recipes follow AllFlat's order; each recipe is matched against items by
                // Contains.
                All = new ObservableCollection<ItemViewModel>(allFlat.Where(recipeVM => items.Contains(recipeVM.Item)).ToList());
                AllSorted = new CollectionViewSource();
                AllSorted.Source = All;
                // The sort reads Name through each view model's Item property.
                AllSorted.SortDescriptions.Add(new SortDescription("Item.Name", ListSortDirection.Ascending));
                // AllSorted is a new object, so bindings must be told to pick it up.
                RaisePropertyChanged("AllSorted");
            }
        }
        #endregion CookDiary
    }
}
