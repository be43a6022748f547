using System;
using System.Collections.Generic;

namespace Cyledex.AX.Framework.Collections
{
    /// <summary>
    /// Represents a generic collection <see cref="T:System.String" /> with indication for empty elements.
    /// </summary>
    public class DocStringCollection : System.Collections.Generic.List<string>
    {
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="System.IndexOutOfRangeException">Index was outside the bounds of the array.</exception>
        public string GetByIndex(int index)
        {
            if (index < 0 || index >= Count)
            {
                // Throws IndexOutOfRangeException rather than the ArgumentOutOfRangeException used
                // by the other collections. For an empty collection the message gives the range as
                // 0 to -1.
                throw new IndexOutOfRangeException($"The specified index {index} is out of range. Valid indices are between 0 and {Count-1}.");
            }

            return this[index];
        }
    }
}
