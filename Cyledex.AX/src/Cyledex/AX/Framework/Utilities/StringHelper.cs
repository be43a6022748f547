using System;
using System.Text.RegularExpressions;

namespace Cyledex.AX.Framework.Utilities
{
    /// <summary>
    /// String helper.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Replaces a string inside a string.
        /// </summary>
        /// <param name="inputString">Input string.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        /// <param name="ignoreCase">True if case should be ignored when searching for occurrences</param>
        /// <returns>String in which a part of the input string is given new value.</returns>
        public static string Replace(
            string inputString,
            string oldValue,
            string newValue,
            bool ignoreCase = true)
        {
            // Null or empty oldValue, or a replacement equal to oldValue under ordinal comparison,
            // returns the input as it is, including a null input.
            if (oldValue == null || oldValue == "" || oldValue.Equals(newValue))
                return inputString;

            if (ignoreCase)
            {
                // Escaping makes the search text match literally, so characters such as "." or "("
                // are not treated as regex syntax.
                var pattern = Regex.Escape(oldValue);
                const RegexOptions options = RegexOptions.IgnoreCase;
                
                return Regex.Replace(
                    inputString,
                    pattern,
                    String.IsNullOrEmpty(newValue) ? "" : /* Escape any backreference in the value */ newValue.Replace("$", "$$"), 
                    options);
            }

            // The case-sensitive path uses ordinal String.Replace and throws on a null input,
            // while the regex path throws ArgumentNullException for it.
            return inputString.Replace(oldValue, String.IsNullOrEmpty(newValue) ? "" : newValue);
        }
    }
}
