using System.Text;

namespace Cyledex.AX.Framework.Collections
{
    /// <summary>
    /// Named values; <see cref="DocDictionary{TKey,TValue}.SerializeToJson"/> writes an instance as this type.
    /// </summary>
    public class DocKeyValueCollection : DocDictionary<string, object>
    {
    }

    public partial class DocDictionary<TKey, TValue>
    {
        /// <summary>
        /// Converts the dictionary to a <see cref="string" />: one "key=value" line per entry, each
        /// but the last followed by the separator, as <see cref="DocList{T}"/> does.
        /// </summary>
        /// <param name="separator">The separator used between the entries.</param>
        /// <param name="removeEmptyOnes">Do not add the keys without value in the result.</param>
        public string ToString(string separator, bool removeEmptyOnes = false)
        {
            var builder = new StringBuilder();
            int index = 0;
            foreach (var pair in this)
            {
                index++;
                if (removeEmptyOnes && pair.Value == null)
                    continue;
                string text = pair.Key + "=" + pair.Value;
                if (index < Count)
                    builder.AppendLine(text + separator);
                else
                    builder.AppendLine(text);
            }

            return builder.ToString();
        }
    }
}
