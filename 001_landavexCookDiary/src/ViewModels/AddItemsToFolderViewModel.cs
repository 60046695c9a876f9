using System.Linq;

namespace landavex.CookDiary.ViewModels
{
    /// <summary>
    /// Dialog choosing the items of a folder, e.g. the recipes of a course, from the tree under
    /// InitialFolderVM. The choice is kept in ItemVM.FolderVM.FlatSelection, which starts with
    /// the folder's present children; Yes makes the children equal the choice.
    /// </summary>
    public class AddItemsToFolderViewModel : DialogViewModel
    {
        public AddItemsToFolderViewModel(CookDiaryViewModel cookDiaryVM, FolderViewModel initialFolderVM, ItemViewModel itemVM)
        {
            InitialFolderVM = initialFolderVM;
            ItemVM = itemVM;

            ItemVM.FolderVM.FlatSelection.Clear();
            foreach (var childVM in ItemVM.FolderVM.All)
            {
                ItemVM.FolderVM.FlatSelection.Add(childVM);
            }
        }

        /// <summary>
        /// The folder the items are chosen from.
        /// </summary>
        public FolderViewModel InitialFolderVM { get; private set; }

        /// <summary>
        /// The folder that receives the items.
        /// </summary>
        public ItemViewModel ItemVM { get; private set; }

        protected override void yesExecute()
        {
            var folderVM = ItemVM.FolderVM;

            // Children no longer chosen are removed, the model only; their files stay.
            foreach (var childVM in folderVM.All.ToList())
            {
                if (!folderVM.FlatSelectionContainsItem(childVM.Item))
                {
                    folderVM.RemoveChild(childVM, false, false);
                }
            }

            // Chosen items the folder lacks are added. A course holds the recipe tree's own view
            // models (as CourseViewModel.Init does); other folders get their own view model.
            foreach (var itemVM in folderVM.FlatSelection)
            {
                if (!folderVM.Folder.Children.Contains(itemVM.Item))
                {
                    folderVM.Folder.Children.Add(itemVM.Item);
                    folderVM.All.Add(folderVM is CourseViewModel ? itemVM : itemVM.Clone(folderVM));
                }
            }

            base.yesExecute();
        }
    }
}
