/*
 * Builds one process-wide list of countries from a semicolon-separated resource embedded in the
 * assembly. The display name is taken from the German or English column, chosen by the current UI
 * culture, and the list is then sorted by that name. FindCountry looks countries up by ID. Any
 * failure while loading is swallowed, so the list keeps whatever was added before the failure.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.IO;
using System.Reflection;

namespace landavex.CookDiary.Models
{
    public class CountryRepository
    {
        #region members

        #endregion

        //singleton pattern
        public static readonly CountryRepository Instance = new CountryRepository();
        private CountryRepository()
        {
            this.Countries = new List<Country>();
            this.LoadCountries();
        }

        #region methods

        /// <summary>
        /// Returns true on success and false on any exception, though the constructor ignores that
        /// result.
        /// </summary>
        private bool LoadCountries()
        {
            try
            {
                this.Countries.Add(new Country()); //add a undefined Country

                Stream ressourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("landavex.CookDiary.Resources.Countries.csv");
                StreamReader reader = new StreamReader(ressourceStream, Encoding.Default);
                // Lines are split on CRLF only and blank lines are dropped, so a resource with
                // LF-only line endings would come through as a single entry.
                string[] splittedContent = reader.ReadToEnd().Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                reader.Close();

                foreach (string content in splittedContent)
                {
                    // Each line is read as ID;English name;German name. A line missing the column
                    // that is needed throws, and the catch below ends the loading.
                    string[] splittedCountry = content.Split(new string[] { ";" }, StringSplitOptions.None);

                    string id = splittedCountry[0];
                    // For example, under a German UI culture the third column is used, and under
                    // any other culture the second.
                    string name = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de" ? splittedCountry[2] : splittedCountry[1];

                    Country country = new Country();
                    country.ID = id;
                    country.Name = name;
                    // Example: id "xx" maps to resource
                    // "landavex.CookDiary.Resources.Images.Flags.xx.png".
                    country.Image = "landavex.CookDiary.Resources.Images.Flags." + id + ".png";
                    this.Countries.Add(country);
                }
                // The sort runs after every row has been added, so the list order follows the
                // localized names, not the order of the file.
                this.Countries.Sort((country1, country2) => country1.Name.CompareTo(country2.Name));
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Linear scan that returns the first country with an equal ID. When no ID matches, a new
        /// Country is returned that is not in the list.
        /// </summary>
        public Country FindCountry(string id)
        {
            foreach (Country country in this.Countries)
            {
                if (country.ID == id)
                    return country;
            }
            return new Country();
        }
        #endregion

        #region Properties
        public List<Country> Countries { get; private set; }
        #endregion
    }
}
