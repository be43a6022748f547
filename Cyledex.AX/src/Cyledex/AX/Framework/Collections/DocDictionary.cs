using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Cyledex.AX.Framework.JsonConverters;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Framework.Collections
{
    /// <summary>
    /// Represents a collection of keys and values.
    /// </summary>
    /// <typeparam name="TKey">The type of the key of the dictionary.</typeparam>
    /// <typeparam name="TValue">The type of the value of the dictionary.</typeparam>
    public partial class DocDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// Gets the value of the dictionary using its key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public TValue GetValue(TKey key)
        {
            return base[key];
        }

        /// <summary>
        /// Gets the key at a specified index.
        /// </summary>
        /// <param name="index">The index of the key.</param>
        /// <exception cref="ArgumentOutOfRangeException">index;Index {index} is out of the bounds of the dictionary (0 to {Count} - 1.</exception>
        public TKey GetKeyByIndex(int index)
        {
            if (index >= 0 && index < Count)
            {
                // Copies all keys to a list on every call, so each lookup costs O(Count). The
                // index follows the dictionary's enumeration order.
                return Keys.ToList()[index];
            }

            throw new ArgumentOutOfRangeException(
                "index",
                string.Format(Messages.CollectionIndexOutOfBounds, index, Count));
        }

        /// <summary>
        /// Gets the value of the dictionary using its index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Index was outside the bounds of the dictionary.</exception>
        public TValue GetValueByIndex(int index)
        {
            if (index >= 0 && index < Count)
            {
                // The index is checked here as well as in GetKeyByIndex, so an out-of-range index
                // gets the same exception from either method.
                return this[GetKeyByIndex(index)];
            }
            throw new ArgumentOutOfRangeException(
                "index",
                string.Format(Messages.CollectionIndexOutOfBounds, index, Count));
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Calls a ToString(string, bool) overload that is not declared in this file.
            return ToString("|", false);
        }

        /// <summary>
        /// Serializes the dictionary to JSON string.
        /// </summary>
        /// <returns>The JSON string representation of the instance.</returns>
        public string SerializeToJson()
        {
            // Serializes a DocKeyValueCollection with that type, so that type's converters and
            // shape decide the JSON; other instances use their own runtime type. Dates are written
            // with seven fractional digits and a trailing Z.
            var json = JsonSerializer.Serialize(
                this,
                this is DocKeyValueCollection ? typeof(DocKeyValueCollection) : GetType(),
                new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.Never,
                    Converters = { new CustomDateTimeConverter("yyyy-MM-ddTHH:mm:ss.fffffffZ", true) },
                    WriteIndented = false,
                });

            return json;
        }
    }
}
