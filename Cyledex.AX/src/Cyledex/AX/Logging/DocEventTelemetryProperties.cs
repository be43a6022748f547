using System;
using System.Collections.Generic;
using System.Globalization;
using Cyledex.AX.Framework.Extensions;

namespace Cyledex.AX.Logging
{
    /// <summary>
    /// Represents a log event with string-based properties.
    /// </summary>
    public class DocEventTelemetryProperties : IDocEventTelemetryProperties
    {
        /// <summary>
        /// Values are always stored as text; each Add overload formats its type into a fixed,
        /// culture-independent string so the same value gives the same text on any machine.
        /// </summary>
        private readonly IDictionary<string, string> properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocEventTelemetryProperties"/> class.
        /// </summary>
        public DocEventTelemetryProperties()
        {
            properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds a boolean property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, bool value)
        {
            // A null, empty or whitespace key is rejected with ArgumentNullException, so GetValue
            // and the dictionary never see such keys.
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");
             
            // Adding an existing key overwrites its value instead of throwing, so the last Add for
            // a key wins.
            if (properties.ContainsKey(key))
                properties[key] = value.ToLowerString();
            else
                properties.Add(key, value.ToLowerString());
        }

        /// <summary>
        /// Adds a string property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");

            // The value itself is not checked, so a null string is stored as a null entry under
            // the key.
            if (properties.ContainsKey(key))
                properties[key] = value;
            else
                properties.Add(key, value);
        }

        /// <summary>
        /// Adds an integer property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, int value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");

            // "G" with the invariant culture gives plain digits with a leading minus sign and no
            // group separators, e.g. -1234 becomes "-1234".
            if (properties.ContainsKey(key))
                properties[key] = value.ToString("G", CultureInfo.InvariantCulture);
            else
                properties.Add(key, value.ToString("G", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds a DateTime property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, DateTime value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");

            // The round-trip "O" format keeps ticks and DateTimeKind, e.g.
            // "2020-01-02T03:04:05.0000000Z" for a UTC value; local values carry an offset and
            // unspecified ones carry none.
            if (properties.ContainsKey(key))
                properties[key] = value.ToString("O");
            else
                properties.Add(key, value.ToString("O"));
        }

        /// <summary>
        /// Adds a long property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, long value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");

            if (properties.ContainsKey(key))
                properties[key] = value.ToString("G", CultureInfo.InvariantCulture);
            else
                properties.Add(key, value.ToString("G", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds a decimal property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, decimal value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");

            // Decimal "G" keeps trailing zeros from the value's scale, so 1.50m becomes "1.50",
            // not "1.5".
            if (properties.ContainsKey(key))
                properties[key] = value.ToString("G", CultureInfo.InvariantCulture);
            else
                properties.Add(key, value.ToString("G", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds a double property.
        /// </summary>
        /// <param name="key">Property name.</param>
        /// <param name="value">Property value.</param>
        public void Add(string key, double value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");

            // Double "G" uses the invariant "." as decimal separator and may switch to exponent
            // form, e.g. 1E+20; NaN and infinities come out as the invariant symbols.
            if (properties.ContainsKey(key))
                properties[key] = value.ToString("G", CultureInfo.InvariantCulture);
            else
                properties.Add(key, value.ToString("G", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Clears all custom properties.
        /// </summary>
        public void Clear()
        {
            properties.Clear();
        }
        
        /// <summary>
        /// Returns the custom property keys.
        /// </summary>
        /// <returns>Returns <see cref="System.Collections.Generic.IEnumerable{T}"/> containing all property keys.</returns>
        public IEnumerable<string> GetKeys()
        {
            return properties.Keys;
        }

        /// <summary>
        /// Returns all properties (key-value pairs).
        /// </summary>
        /// <returns>Returns <see cref="System.Collections.Generic.IDictionary{TKey,TValue}"/> containing all custom properties.</returns>
        public IDictionary<string, string> GetProperties()
        {
            // Returns the live dictionary rather than a copy, so changes made through it bypass
            // the key checks in Add.
            return properties;
        }

        /// <summary>
        /// Returns the value of a specified key.
        /// </summary>
        /// <param name="key">Key of the custom property whose value is to be returned.</param>
        /// <returns>Returns the custom property value.</returns>
        public string GetValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The telemetry property key should be provided.");
            
            // A missing key throws ArgumentOutOfRangeException rather than returning null, so
            // callers must check GetKeys first if the key is optional.
            if (!properties.ContainsKey(key))
                throw new ArgumentOutOfRangeException(nameof(key), "The key was not found in custom telemetry properties.");
            
            return properties[key];
        }
    }
}
