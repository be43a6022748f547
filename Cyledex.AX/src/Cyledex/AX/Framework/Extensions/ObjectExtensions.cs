using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Framework.Extensions
{
    /// <summary>
    /// General helpers for any value type or reference type.
    /// </summary>
    public static class ObjectExtensions
    {
        public static T Max<T>(this T currentValue, T secondValue)
        {
            // A null on either side loses, so the non-null value is returned. When the values are
            // equal, secondValue is returned.
            return currentValue == null ? secondValue : (secondValue == null || Comparer<T>.Default.Compare(currentValue, secondValue) > 0 ? currentValue : secondValue);
        }

        public static T Min<T>(this T currentValue, T secondValue)
        {
            // Same null rule as Max. When the values are equal, secondValue is returned.
            return currentValue == null ? secondValue : (secondValue == null || Comparer<T>.Default.Compare(currentValue, secondValue) < 0 ? currentValue : secondValue);
        }

        /// <summary>
        /// Checks whether a value is between two bounds.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="lowerBound">The lower bound.</param>
        /// <param name="upperBound">The upper bound.</param>
        /// <param name="exclusive">if set to <c>true</c> the value provided equal to the <paramref name="lowerBound"/> or <paramref name="upperBound"/> is not considered to be in bounds.</param>
        /// <returns><c>true</c> if <paramref name="value"/> is between specified bouds; otherwise, <c>false</c>.</returns>
        public static bool IsBetween<T>(this T value, T lowerBound, T upperBound, bool exclusive = false) where T : IComparable
        {
            // The inclusive form accepts either bound itself, e.g. 5.IsBetween(1, 5) is true and
            // IsBetween(1, 5, true) is false. Swapped bounds always give false.
            return exclusive
              ? Comparer<T>.Default.Compare(value, lowerBound) > 0 && Comparer<T>.Default.Compare(value, upperBound) < 0
              : Comparer<T>.Default.Compare(value, lowerBound) >= 0 && Comparer<T>.Default.Compare(value, upperBound) <= 0;
        }

        /// <summary>
        /// Default parameter values and CallerMemberName let a bare call still report the calling
        /// method.
        /// </summary>
        public static void ThrowIfNull<T>(this T source, [LocalizableString("source")] string parameterName = null, [CallerMemberName]string methodName = null)
        {
            // For value types T the comparison is never true, so this never throws.
            if (source == null)
                throw new ArgumentNullException(parameterName, string.Format(Messages.MethodParameterNotNull, methodName, parameterName));
        }
    }
}
