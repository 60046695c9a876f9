/*
 * Input view model that adds a user-named custom category to the diary of a given
 * CookDiaryViewModel. The constructor rejects a null view model and pre-fills Input with a
 * localized default name. On confirmation, yesExecute stores the category, calls
 * UpdateCustomCategories on the diary view model and only then runs the base confirmation.
 */
using System;
using GalaSoft.MvvmLight.CommandWpf;
using Localization = landavex.CookDiary.Localization;
using landavex.CookDiary.Models;
using System.Windows;

using GalaSoft.MvvmLight.Messaging;
using landavex.SkyDrive;

namespace landavex.CookDiary.ViewModels
{
    public class AddCategoryViewModel : CookDiary.ViewModels.InputViewModel
    {
        #region Construction, Location Management

        public AddCategoryViewModel(CookDiaryViewModel cookDiaryVM) : base()
        {
            if (cookDiaryVM == null)
            {
                throw new ArgumentNullException("cookDiaryVM");
            }

            CookDiaryVM = cookDiaryVM;
            Input = Localization.Resources.DefaultNewCategoryName;

        }

        #endregion

        #region Public Properties

        public CookDiaryViewModel CookDiaryVM { get; private set; }        

        #endregion                

        #region Private Methods

        /// <summary>
        /// An empty list is replaced by CategoryExtensions.ToCategoryList(Input) rather than
        /// appended to; otherwise one Category named Input is added. Names already in the list are
        /// not checked, so a duplicate is added as well.
        /// </summary>
        protected override void yesExecute()
        {            
            if (CookDiaryVM.CookDiary.CustomCategories.Count == 0)
            {
                CookDiaryVM.CookDiary.CustomCategories = CategoryExtensions.ToCategoryList(Input);
            }
            else
            {
                var newCategory = new Category(Input);
                CookDiaryVM.CookDiary.CustomCategories.Add(newCategory);
            }

            CookDiaryVM.UpdateCustomCategories();                        

            base.yesExecute();
        }

#endregion
    }
}
