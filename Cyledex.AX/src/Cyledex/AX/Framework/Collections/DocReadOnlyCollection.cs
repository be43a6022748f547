using Cyledex.AX.ResourceFiles.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Cyledex.AX.Framework.Collections
{
    /// <summary>
    /// Provides the base class for a generic read-only collection.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public class DocReadOnlyCollection<T> : ReadOnlyCollection<T>
    {
        /// <summary>
        /// Initializes a new instance that wraps the specified list.
        /// </summary>
        /// <param name="list">The list to wrap.</param>
        public DocReadOnlyCollection(IList<T> list)
            : base(list)
        {
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">index;Index {index} is out of the bounds of the collection (0 to {Count} - 1.</exception>
        public T GetByIndex(int index)
        {
            if (index >= 0 && index < Count)
            {
                return this[index];
            }

            throw new ArgumentOutOfRangeException(
                "index", 
                string.Format(Messages.CollectionIndexOutOfBounds, index, Count));
        }

        /// <summary>
        /// Executes the <code>Dispose</code> method for each element of the collection.
        /// </summary>
        public void DisposeAll()
        {
            // Disposes from last to first; elements that do not implement IDisposable and null
            // elements are skipped. The wrapped list itself is not changed.
            for (int index = Count - 1; index >= 0; index--)
            {
                var item = this[index] as System.IDisposable;

                item?.Dispose();
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return ToString("|");
        }

        /// <summary>
        /// Converts the collection to a <see cref="System.String" />.
        /// </summary>
        /// <param name="separator">The separator used between the collection items. The default is “|”</param>
        /// <param name="removeEmptyOnes">Do not add the keys without value in the result.</param>
        public string ToString(string separator, bool removeEmptyOnes = false)
        {
            if (Count == 0)
            {
                return "";
            }

            var builder = new StringBuilder();

            for (int index = 0; index < Count; index++)
            {
                var text = "";

                if (removeEmptyOnes && this[index] == null)
                {
                    continue;
                }

                if (this[index] != null)
                {
                    text = this[index].ToString();
                }

                // The separator follows every item except the one at the last index, even when
                // that item was skipped. Each item ends with a line break.
                if (index < Count - 1)
                {
                    builder.AppendLine(text + separator);
                }
                else
                {
                    builder.AppendLine(text ?? "");
                }
            }

            return builder.ToString();
        }
    }
}
