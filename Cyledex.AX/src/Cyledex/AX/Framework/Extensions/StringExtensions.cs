using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Cyledex.AX.Framework.Utilities;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Framework.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        /// <summary>
        /// Defaults to case-insensitive replacement, unlike string.Replace.
        /// </summary>
        public static string Replace(this string value, string oldValue, string newValue, bool ignoreCase = true) =>
            StringHelper.Replace(value, oldValue, newValue, ignoreCase);

        /// <summary>
        /// Check whether a value is a valid email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns><c>true</c> if <paramref name="email"/> is a valid email; otherwise, <c>false</c>.</returns>
        public static bool IsValidEmail(this string email)
        {
            // Null, empty and whitespace input is rejected before running the regex.
            if (string.IsNullOrWhiteSpace(email))
                return false;

            try
            {
                // Matching is case-insensitive, and the 250 ms timeout bounds backtracking on long
                // input.
                return Regex.IsMatch(email, "^(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.){0,10}[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                // A timeout counts as an invalid address rather than propagating.
                return false;
            }
        }

        /// <summary>
        /// Escapes a value for use as XML text or attribute content.
        /// </summary>
        public static string ToXmlString(this string value, bool isAttribute = false)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // NUL characters are removed before building the node.
            value = value.Replace("\0", "");

            if (!isAttribute)
            {
                // The text node's ToString gives the escaped text, e.g. "a<b" becomes "a&lt;b".
                return new XElement(XName.Get("t"), value).LastNode.ToString();
            }

            // ToString of this attribute is __n="value". Substring(5) drops the name, the equals
            // sign and the opening quote, then the closing quote is trimmed. A different attribute
            // name length would need a different offset.
            return new XAttribute(XName.Get("__n"), value).ToString().Substring(5).TrimEnd('"');
        }

        /// <summary>
        /// Ensures the value is not null or empty.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterName">Name of the parameter that needs to be validated.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void ThrowIfNullOrEmpty(this string value, [LocalizableString("value")] string parameterName = null, [CallerMemberName]string methodName = null)
        {
            // Null and empty strings are rejected; whitespace-only strings pass.
            if (string.IsNullOrEmpty(value))
                throw new ArgumentNullException(parameterName, string.Format(Messages.MethodParameterNotNullOrEmpty, methodName, parameterName));
        }

        /// <summary>
        /// Ensures the value is not null or whitespace.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterName">Name of the parameter that needs to be validated.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void ThrowIfNullOrWhiteSpace(this string value, [LocalizableString("value")] string parameterName = null, [CallerMemberName]string methodName = null)
        {
            // Null, empty and whitespace-only strings are rejected.
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentNullException(parameterName, string.Format(Messages.MethodParameterNotNullOrWhiteSpace, methodName, parameterName));
        }
    }
}
