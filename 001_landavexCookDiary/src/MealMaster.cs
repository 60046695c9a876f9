/*
 * Reads a Meal-Master plain-text recipe one line at a time. Each Is method tests a single line and
 * returns whether the line is of that kind, while its out value gives the cleaned text.
 * MeasurementToCookDiary turns the format's short unit codes into localized words for
 * IsIngredient. No state is kept between calls, so the caller chooses the order of tests, and
 * because IsInstruction accepts any non-blank line, the narrower tests must come before it.
 */
using Lordevan.Common;
using landavex.CookDiary.Localization;
using System;
using System.Text.RegularExpressions;

namespace landavex.CookDiary
{
    public static class MealMaster
    {
        /// <summary>
        /// A header starts with five M's or five dashes and must also contain "Meal-Master"
        /// somewhere on the line.
        /// </summary>
        public static bool IsRecipeHeader(string line)
        {
            if (!string.IsNullOrEmpty(line))
            {
                if (line.StartsWith("MMMMM") || line.StartsWith("-----")) return line.Contains("Meal-Master");
            }
            return false;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a trailer is either exactly "MMMMM" or a dash line
        /// with no ASCII letters; a heading such as "---DRESSING---" fails the letter test.
        /// </summary>
        public static bool IsRecipeTrailer(string line)
        {
            return !string.IsNullOrEmpty(line) && (line == "MMMMM" || line.StartsWith("-----") && !Regex.IsMatch(line, "[a-zA-Z]"));
        }

        /// <summary>
        /// The result only says whether "Title: " occurs; title is set either way, by deleting
        /// every "Title: " and trimming, so "  Title: Pancakes " gives "Pancakes".
        /// </summary>
        public static bool IsTitle(string line, out string title)
        {
            bool ret = !string.IsNullOrEmpty(line) && line.Contains("Title: ");
            title = line.Replace("Title: ", "").Trim();
            return ret;
        }

        public static bool IsCategories(string line, out string categories)
        {
            bool ret = !string.IsNullOrEmpty(line) && line.Contains("Categories: ");
            categories = line.Replace("Categories: ", "").Trim();
            return ret;
        }

        /// <summary>
        /// Both the label and the word "servings" are removed, so "Yield: 4 servings" gives "4".
        /// </summary>
        public static bool IsServings(string line, out string servings)
        {
            bool ret = !string.IsNullOrEmpty(line) && line.Contains("Yield: ");
            servings = line.Replace("Yield: ", "").Replace("servings", "").Trim();
            return ret;
        }

        /// <summary>
        /// Only codes shorter than three characters are looked up, and an unknown code gives an
        /// empty string. Matching is exact, so "t" is a teaspoon but "T" a tablespoon, and both "x"
        /// and "ea" map to per serving.
        /// </summary>
        public static string MeasurementToCookDiary(string measurement)
        {
            if (!string.IsNullOrEmpty(measurement) && measurement.Length < 3)
            {
                if (measurement == "fl") return Resources.FluidOunce;   //case sensitive!
                if (measurement == "c") return Resources.Cup;  //case sensitive!
                if (measurement == "x") return Resources.PerServing;
                if (measurement == "sm") return Resources.Small;
                if (measurement == "pt") return Resources.Pint;
                if (measurement == "md") return Resources.Medium;
                if (measurement == "qt") return Resources.Quart;
                if (measurement == "lg") return Resources.Large;
                if (measurement == "ga") return Resources.Gallon;
                if (measurement == "cn") return Resources.Can;
                if (measurement == "oz") return Resources.Ounces;
                if (measurement == "pk") return Resources.Package;
                if (measurement == "lb") return Resources.Pound;
                if (measurement == "pn") return Resources.Pinch;
                if (measurement == "ml") return Resources.MillilitersShort;
                if (measurement == "cb") return Resources.CubicCentimeterShort;
                if (measurement == "dr") return Resources.Drop;
                if (measurement == "ds") return Resources.Dash;
                if (measurement == "cl") return Resources.CentilitersShort;
                if (measurement == "ct") return Resources.Carton;
                if (measurement == "dc") return Resources.DecilitersShort;
                if (measurement == "bn") return Resources.Bunch;
                if (measurement == "l") return Resources.LitersShort;
                if (measurement == "sl") return Resources.Slice;
                if (measurement == "mg") return Resources.MilligramsShort;
                if (measurement == "ea") return Resources.PerServing;
                if (measurement == "cg") return Resources.CentigramsShort;
                if (measurement == "t") return Resources.TeaspoonShort;
                if (measurement == "dg") return Resources.DecigramsShort;
                if (measurement == "ts") return Resources.TeaspoonShort;
                if (measurement == "T") return Resources.TablespoonShort;
                if (measurement == "tb") return Resources.TablespoonShort;
                if (measurement == "kg") return Resources.KilogramsShort;
            }
            return string.Empty;
        }

        public static bool IsIngredient(string line, out string ingredient)
        {
            if (!string.IsNullOrEmpty(line) && line.Length >= 8)
            {
                // Ingredient line up to 70 chars wide, quantity immediately following the leading spaces and being up to 7 chars wide Do not use leading zeroes.
                if (line.Length >= 12 && line.StartsWith("           "))
                {
                    // From column 11 on, the line continues the previous ingredient's text, and
                    // one leading dash is dropped.
                    ingredient = line.Substring(11, line.Length - 11);
                    if (ingredient.StartsWith("-")) ingredient = ingredient.Substring(1, ingredient.Length - 1);
                    return true;
                }

                int amountParsed;
                double damountParsed;

                // Columns 1 to 7 hold the amount; an empty or non-numeric field means the line is
                // not an ingredient.
                string amount = line.Substring(1, 7).Trim();
                bool ret = int.TryParse(amount, out amountParsed) || double.TryParse(amount, out damountParsed);

                // support partial fractions 2 1/2 and 1/2.
                if (!ret) ret = amount.Contains("/") && MathHelper.TryParseToDouble(amount, out damountParsed);

                // A parsed amount on a line of only 8 or 9 characters still falls through to
                // false, because the unit columns are missing.
                if (ret && line.Length >= 10)
                {
                    // Columns 8 and 9 hold the unit code. For "       2 c  flour" the amount is
                    // "2" and the code is "c", so the result is "2 ", then the localized cup word,
                    // then " flour", because the text after column 10 keeps its spaces.
                    string measurement = line.Substring(8, 2).Trim();
                    ingredient = amount + " " + MeasurementToCookDiary(measurement);
                    if (line.Length > 10) ingredient += line.Substring(10, line.Length - 10);
                    return ret;
                }
            }
            ingredient = string.Empty;
            return false;
        }

        public static bool IsIngredientHeading(string line, out string ingredient)
        {
            if (!string.IsNullOrEmpty(line))
            {
                // Any dash line of 40 or more characters passes, with every dash and every "MMMMM"
                // removed and no trimming. A long header line also passes here, so IsRecipeHeader
                // has to be tested first.
                if (line.StartsWith("-----") || line.StartsWith("MMMMM-----"))
                {
                    if (line.Length >= 40)
                    {
                        ingredient = line.Replace("-", "").Replace("MMMMM", "");
                        return true;
                    }
                }
            }
            ingredient = string.Empty;
            return false;
        }

        /// <summary>
        /// Accepts any line that has a non-whitespace character and returns it trimmed.
        /// </summary>
        public static bool IsInstruction(string line, out string instruction)
        {
            if (!string.IsNullOrWhiteSpace(line) && line.Length > 0)
            {
                instruction = line.Trim();
                return true;
            }
            instruction = string.Empty;
            return false;
        }
    }
}
