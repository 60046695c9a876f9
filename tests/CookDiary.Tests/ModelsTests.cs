/*
 * Checks model code that needs no WPF. This covers the MealMaster line recognisers, each of which
 * tests a line and returns its text through an out parameter, and the category list parsed from a
 * saved string. It also covers the Rating value saved to and loaded from an XElement or a binary
 * stream, and NutritionLabel and NutritionData saved and loaded as elements. The Rating round
 * trips load into a Rating built with a different value, so a passing assert shows the value came
 * from the saved data.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using landavex.CookDiary;
using landavex.CookDiary.Models;
using Xunit;
using Resources = landavex.CookDiary.Localization.Resources;

namespace CookDiary.Tests
{
    /// <summary>
    /// The model layer that runs without WPF: Meal-Master line tests, category strings, the
    /// recipe rating as a recipe saves and loads them, and nutrition labels and values.
    /// </summary>
    public class ModelsTests
    {
        [Fact]
        public void MealMasterRecipeLinesAreRecognised()
        {
            string title, categories, servings, heading;

            // Header and trailer both begin with MMMMM, but only the bare MMMMM line counts as a
            // trailer, so a header is not mistaken for the end of a recipe.
            Assert.True(MealMaster.IsRecipeHeader("MMMMM----- Recipe via Meal-Master (tm) v8.05"));
            // The recognisers strip the label and the surrounding spaces.
            Assert.True(MealMaster.IsTitle("      Title: Pancakes", out title));
            Assert.Equal("Pancakes", title);
            Assert.True(MealMaster.IsCategories(" Categories: Breakfast, Desserts", out categories));
            Assert.Equal("Breakfast, Desserts", categories);
            // The yield keeps only the number and drops the word "servings".
            Assert.True(MealMaster.IsServings("      Yield: 4 servings", out servings));
            Assert.Equal("4", servings);
            // A dashed MMMMM line with a word inside is an ingredient section heading, and the
            // dashes are removed from the result.
            Assert.True(MealMaster.IsIngredientHeading("MMMMM----------------------BATTER-----------------------", out heading));
            Assert.Equal("BATTER", heading);
            Assert.True(MealMaster.IsRecipeTrailer("MMMMM"));
            Assert.False(MealMaster.IsRecipeTrailer("MMMMM----- Recipe via Meal-Master (tm) v8.05"));
        }

        [Theory]
        [InlineData("      1 c  flour", "1 ", "Cup", " flour")]
        [InlineData("      1 l  water", "1 ", "LitersShort", " water")]
        [InlineData("      2 lg eggs", "2 ", "Large", " eggs")]
        [InlineData("  1 1/2 ts baking powder", "1 1/2 ", "TeaspoonShort", " baking powder")]
        public void MealMasterIngredientLinesGetTheUnitName(string line, string amount, string unitKey, string rest)
        {
            string ingredient;

            Assert.True(MealMaster.IsIngredient(line, out ingredient));
            // Each unit abbreviation is replaced by its localized name from Resources in its
            // current Culture, so the expected text is built the same way. Amount and rest keep
            // their spaces: "1 " + the name for c + " flour".
            Assert.Equal(amount + Resources.ResourceManager.GetString(unitKey, Resources.Culture) + rest, ingredient);
        }

        [Fact]
        public void MealMasterContinuationLineKeepsOnlyItsText()
        {
            string ingredient;

            // A line of spaces and then a dash continues the previous ingredient, and only the
            // text after the dash is returned.
            Assert.True(MealMaster.IsIngredient("           -sifted", out ingredient));
            Assert.Equal("sifted", ingredient);
            // Indented text with neither an amount nor a dash is an instruction, not an
            // ingredient.
            Assert.False(MealMaster.IsIngredient("  Mix everything", out ingredient));
        }

        [Theory]
        [InlineData("Soup,Vegetarian", "Soup,Vegetarian")]
        [InlineData("Soup, Soup,Cake", "Soup,Cake")]
        [InlineData(" Soup ,,Cake ", "Soup,Cake")]
        public void CategoriesRoundTripThroughTheirString(string saved, string expected)
        {
            // ToCategoryList trims names and drops empty entries and repeats, keeping the
            // first-seen order: " Soup ,,Cake " becomes Soup and Cake.
            var categories = saved.ToCategoryList();

            Assert.Equal(expected, string.Join(",", categories.Select(category => category.Name)));
            // ConvertToString joins the names with a bare comma, so the parsed list saves back as
            // the cleaned string.
            Assert.Equal(expected, categories.ConvertToString());
        }

        [Fact]
        public void RatingRoundTripsThroughTheRecipeElement()
        {
            // The output of Save("ranking") sits inside a Recipe element. The loaded Rating starts
            // at 2, so only a real load can make it 3.
            var recipeElement = new XElement("Recipe", new Rating(1, 3, 3).Save("ranking"));
            var loaded = new Rating(1, 3, 2);

            loaded.Load("ranking", recipeElement);

            Assert.Equal(3, loaded.Value);
        }

        [Fact]
        public void RatingKeepsItsValueWhenTheRecipeHasNoRanking()
        {
            var loaded = new Rating(1, 3, 2);

            // When the element has no ranking, Load leaves the value as it was built rather than
            // resetting it.
            loaded.Load("ranking", new XElement("Recipe", new XElement("servings", 4)));

            Assert.Equal(2, loaded.Value);
        }

        [Fact]
        public void RatingRoundTripsThroughABinaryStream()
        {
            var stream = new MemoryStream();
            new Rating(1, 3, 1).Save(new BinaryWriter(stream));
            // Rewinds the stream so the reader starts at the bytes just written.
            stream.Position = 0;
            var loaded = new Rating(1, 3, 2);

            loaded.Load(new BinaryReader(stream));

            Assert.Equal(1, loaded.Value);
        }

        [Fact]
        public void NutritionLabelsRoundTripThroughTheirElements()
        {
            // DailyMaximum 2000 must survive Save and Load into a label built with other
            // arguments.
            var label = new NutritionLabel("1", "Calories") { Visible = true, DailyMaximum = 2000 };
            var loadedLabel = new NutritionLabel("0", string.Empty);
            loadedLabel.Load(label.Save());
            Assert.Equal(2000, loadedLabel.DailyMaximum);

            // The value is saved in the invariant form and must read back the same in a culture
            // with a decimal comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE uses a decimal comma, so a culture-dependent parse would not read "1.5"
                // back as 1.5.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var loadedData = new NutritionData(null);
                // Save and Load both run under de-DE here.
                loadedData.Load(new NutritionData(null, "1") { Value = 1.5 }.Save());
                Assert.Equal(1.5, loadedData.Value);
            }
            finally
            {
                // Restores the culture so later tests on this thread are not affected.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
