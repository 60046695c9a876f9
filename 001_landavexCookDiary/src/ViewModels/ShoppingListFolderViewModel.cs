/*
 * Folder view model for shopping lists. Its default view is the AllSortedFlat collection view from
 * the base class.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using landavex.CookDiary.Views;
using landavex.CookDiary.Models;

namespace landavex.CookDiary.ViewModels
{
    public class ShoppingListFolderViewModel : FolderViewModel
    {
        public ShoppingListFolderViewModel(CookDiaryViewModel cookDiaryVM, Folder folder, ItemViewModel parentVM)
            : base(cookDiaryVM, folder, parentVM)
        {
        }

        public override ICollectionView DefaultView
        {
            get
            {
                return AllSortedFlat.View;
            }
        }
    }
}
