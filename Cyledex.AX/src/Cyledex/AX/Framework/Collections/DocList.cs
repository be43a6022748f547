using Cyledex.AX.ResourceFiles.Localization;
using System;
using System.Collections.Generic;
using System.Text;

namespace Cyledex.AX.Framework.Collections
{
    /// <summary>
    /// Represents a strongly typed list of objects that can be accessed by index.
    /// </summary>
    /// <typeparam name="T">The type of the elements.</typeparam>
    public class DocList<T> : System.Collections.Generic.List<T>
    {
        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">index;Index {index} is out of the bounds of the list (0 to {this.Count} - 1.</exception>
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
        /// Executes the <code>Dispose</code> method for each element of the list.
        /// </summary>
        public void DisposeAll()
        {
            // Disposes from last to first; elements that do not implement IDisposable and null
            // elements are skipped.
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
        /// Converts the list to a <see cref="System.String" />.
        /// </summary>
        /// <param name="separator">The separator used between the list items. The default is “|”</param>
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

                // Empty here means null; an element whose ToString returns "" is still written.
                if (removeEmptyOnes && this[index] == null)
                {
                    continue;
                }

                if (this[index] != null)
                {
                    text = this[index].ToString();
                }

                // The separator is chosen by position, not by the number of items written. When
                // the last item is a skipped null, the last written item keeps a trailing
                // separator. Each item is on its own line.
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
