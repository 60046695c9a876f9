using System;
using System.Globalization;

namespace Lordevan.Common
{
    public static class MathHelper
    {
        /// <summary>
        /// Reads a number in the current culture ("1.5"), a fraction ("1/2", also with the division
        /// slash U+2215) or a whole number and a fraction ("2 1/2" gives 2.5). Anything else, and a
        /// zero denominator, gives false with result 0.
        /// </summary>
        public static bool TryParseToDouble(string s, out double result)
        {
            result = 0;
            if (s == null) return false;

            string[] parts = s.Replace('\u2215', '/').Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double whole = 0;
            double fraction;
            if (parts.Length == 2)
            {
                // Only the last part may be a fraction: "2 1/2", not "1/2 2".
                if (parts[0].Contains("/") || !TryParseNumber(parts[0], out whole) || !parts[1].Contains("/")) return false;
            }
            else if (parts.Length != 1)
            {
                return false;
            }

            if (!TryParseFraction(parts[parts.Length - 1], out fraction)) return false;
            result = whole + fraction;
            return true;
        }

        private static bool TryParseFraction(string s, out double result)
        {
            result = 0;
            string[] parts = s.Split('/');
            if (parts.Length == 1) return TryParseNumber(s, out result);

            double numerator, denominator;
            if (parts.Length != 2 || !TryParseNumber(parts[0], out numerator) || !TryParseNumber(parts[1], out denominator) || denominator == 0) return false;
            result = numerator / denominator;
            return true;
        }

        private static bool TryParseNumber(string s, out double result)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out result);
        }
    }
}
