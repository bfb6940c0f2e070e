using System.Linq;

namespace ValbeLia.IxtadorCore.Util
{
    public static class StringUtil
    {
        /// <summary>
        /// Joins the texts with ", ", leaving out null and empty ones.
        /// </summary>
        public static string CommaSeparate(this string first, params string[] others)
        {
            return string.Join(", ", new[] { first }.Concat(others ?? new string[0]).Where(text => !string.IsNullOrEmpty(text)));
        }

        /// <summary>
        /// Trims white space and NUL characters from both ends; null stays null.
        /// </summary>
        public static string TrimEvenNulls(this string value)
        {
            return value == null ? null : value.Trim().Trim('\0').Trim();
        }

        /// <summary>
        /// Gives exactly numberOfCharacters characters: a longer text is cut at the end and a
        /// shorter one is padded with spaces on the left, so numbers stay right-aligned.
        /// </summary>
        public static string TrimPad(this string value, int numberOfCharacters)
        {
            value = value ?? string.Empty;
            return value.Length > numberOfCharacters ? value.Substring(0, numberOfCharacters) : value.PadLeft(numberOfCharacters);
        }

        /// <summary>
        /// Replaces each leading oldChar with newChar, e.g. "00A0" with '0' and ' ' gives "  A0".
        /// </summary>
        public static string ReplaceLeading(string value, char oldChar, char newChar)
        {
            if (value == null)
                return null;
            var count = value.TakeWhile(character => character == oldChar).Count();
            return new string(newChar, count) + value.Substring(count);
        }
    }
}
