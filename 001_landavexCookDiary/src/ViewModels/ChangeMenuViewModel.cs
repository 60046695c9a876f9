/*
 * Adds no members: it passes the diary, starting folder and item view models straight to
 * AddItemsToFolderViewModel, so all behaviour comes from that base class.
 */
using landavex.CookDiary.Localization;
using System.Windows.Controls;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using System.Printing;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using GalaSoft.MvvmLight.CommandWpf;
using landavex.CookDiary.Models;
namespace landavex.CookDiary.ViewModels
{
    public class ChangeMenuViewModel : AddItemsToFolderViewModel
    {
        public ChangeMenuViewModel(CookDiaryViewModel cookDiaryVM, FolderViewModel initialFolderVM, ItemViewModel itemVM)
            : base(cookDiaryVM, initialFolderVM, itemVM)
        {
        }
    }
}
