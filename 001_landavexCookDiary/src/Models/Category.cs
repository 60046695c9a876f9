/*
 * Category holds one category name and raises a change notification each time it is set. The
 * extension methods turn a list of categories into one comma-joined string and back, dropping
 * duplicate names both ways.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using System.Xml.Serialization;
using landavex.CookDiary.Properties;
using Newtonsoft.Json;
using Lordevan.Extensions;

namespace landavex.CookDiary.Models
{
    public class Category : ViewModelBase
    {
        private string name;

        #region Ctor
        public Category()
        {
            this.Name = String.Empty;
        }

        public Category(string name)
        {
            this.Name = name;
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return this.name; }
            set 
            { 
                this.name = value;
                base.RaisePropertyChanged("Name");
            }
        }
        #endregion
    }

    // Extension methods
    public static class CategoryExtensions
    {
        public static string ConvertToString(this List<Category> categories)
        {
            string[] names = (from c in categories select c.Name).ToArray();
            names.Trim();
            // Distinct uses default string equality, so it is case-sensitive: names Soup, Cake,
            // Soup give "Soup,Cake", but Soup and soup both stay. An empty list gives an empty
            // string.
            return String.Join(",", names.Distinct());
        }

        public static List<Category> ToCategoryList(this string categoriesString)
        {
            // RemoveEmptyEntries drops the gap in "Soup,,Cake", so that gives two categories, and
            // an empty string gives an empty list.
            string[] names = categoriesString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            names.Trim();
            return new List<Category>((from category in names.Distinct()
                                       select new Category(category.Trim())).ToList());
        }
    }
}
