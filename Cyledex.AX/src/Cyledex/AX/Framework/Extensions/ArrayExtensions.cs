using System;
using System.Runtime.CompilerServices;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Framework.Extensions
{
    /// <summary>
    /// Contains extensions for working with arrays.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// Ensures the array is not null or empty.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="parameterName">Name of the parameter that needs to be validated.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void ThrowIfNullOrEmtpy(this Array array, [LocalizableString("array")] string parameterName = null, [CallerMemberName]string methodName = null)
        {
            // Null and zero-length arrays are rejected in the same way; both throw
            // ArgumentNullException, not ArgumentException.
            if (array == null || array.Length <= 0)
                throw new ArgumentNullException(parameterName, string.Format(Messages.MethodParameterNotNullOrEmpty, methodName, parameterName));
        }

        /// <summary>
        /// Copies the array.
        /// Copys / truncates the original according to the specified <paramref name="newLength"/>.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original">The original array.</param>
        /// <param name="newLength">The new length.</param>
        /// <returns></returns>
        public static T[] CopyOf<T>(this T[] original, int newLength)
        {
            // A negative newLength throws OverflowException here. A null original passes this line
            // and then throws in Array.Copy.
            var result = new T[newLength];
            // Copies only the overlap. A 5-element array with newLength 3 keeps the first 3; with
            // newLength 8 the last 3 slots stay default(T).
            Array.Copy(original, 0, result, 0, Math.Min(original.Length, newLength));
            return result;
        }
    }
}
