/*
 * Reads each embedded data set through the code that loads it (country list, default nutrition
 * labels, unit names and the localized window ids) and checks that entries exist and that names,
 * flags or ids are present and not repeated. The countries and labels come from shared singleton
 * instances, so each test sees whatever those instances have already loaded.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using landavex.CookDiary;
using landavex.CookDiary.Models;
using Xunit;
using Resources = landavex.CookDiary.Localization.Resources;

namespace CookDiary.Tests
{
    /// <summary>
    /// The data files and localized texts shipped inside CookDiary.exe, read through the code that
    /// uses them.
    /// </summary>
    public class ResourcesTests
    {
        [Fact]
        public void CountriesLoadFromTheShippedListEachWithAFlag()
        {
            // Entries with an empty ID are left out, so their name and flag are not checked.
            var countries = CountryRepository.Instance.Countries.Where(country => country.ID != string.Empty).ToList();

            Assert.NotEmpty(countries);
            foreach (var country in countries)
            {
                Assert.NotEqual(string.Empty, country.Name);
                // Image holds a manifest resource name; GetManifestResourceStream returns null
                // when no resource has that name.
                using (Stream flag = typeof(Country).Assembly.GetManifestResourceStream(country.Image))
                {
                    Assert.NotNull(flag);
                }
            }
            // Same checks identity, so FindCountry must return the very instance in the list, not
            // an equal copy.
            Assert.Same(countries.First(country => country.ID == "fr"), CountryRepository.Instance.FindCountry("fr"));
        }

        [Fact]
        public void DefaultNutritionLabelsLoadFromTheShippedFile()
        {
            var labels = DefaultNutritionLabelsRepository.Instance.DefaultNutritionLabels;

            Assert.NotEmpty(labels);
            // Equal counts mean no two labels share an Id.
            Assert.Equal(labels.Count, labels.Select(label => label.Id).Distinct().Count());
            Assert.All(labels, label => Assert.NotEqual(string.Empty, label.Name));
        }

        [Fact]
        public void EveryUnitHasALabel()
        {
            // The first use runs the static constructor, which reads the embedded Units.xml.
            foreach (UnitType unitType in Enum.GetValues(typeof(UnitType)))
            {
                // The enum value is the failure message, naming the unit without a label.
                Assert.False(string.IsNullOrEmpty(Units.GetShortName(unitType)), unitType.ToString());
            }
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void WindowIdsAreDistinct(string culture)
        {
            // MainWindow shows the view whose id equals the one sent, so each id must be unique.
            var ids = typeof(Resources).GetProperties()
                .Where(property => property.Name.StartsWith("MsgShow"))
                .Select(property => Resources.ResourceManager.GetString(property.Name, new CultureInfo(culture)))
                .ToList();

            // Seven MsgShow entries are expected, so adding or removing one needs this number
            // changed.
            Assert.Equal(7, ids.Count);
            Assert.DoesNotContain(null, ids);
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }
    }
}
