using System;
using System.Collections.Generic;

namespace Cyledex.AX.Logging
{
    /// <summary>
    /// Represents a log event with double-based properties.
    /// </summary>
    public class DocMeasurementTelemetryProperties : IDocMeasurementTelemetryProperties
    {
        /// <summary>
        /// Measurements are stored as double; int and long values are widened on Add, and long
        /// values above 2^53 may lose precision.
        /// </summary>
        private readonly IDictionary<string, double> properties;


        /// <summary>
        /// Initializes a new instance of the <see cref="DocMeasurementTelemetryProperties"/> class.
        /// </summary>
        public DocMeasurementTelemetryProperties()
        {
            properties = new Dictionary<string, double>();
        }

        /// <summary>
        /// Adds a measurement using integer value.
        /// </summary>
        /// <param name="key">Measurement name.</param>
        /// <param name="value">Measurement value.</param>
        public void Add(string key, int value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The measurement telemetry property key should be provided.");

            // Unlike the text properties, a repeated key is not overwritten: Dictionary.Add throws
            // ArgumentException on a duplicate.
            properties.Add(key, value);
        }

        /// <summary>
        /// Adds a measurement using long value.
        /// </summary>
        /// <param name="key">Measurement name.</param>
        /// <param name="value">Measurement value.</param>
        public void Add(string key, long value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The measurement telemetry property key should be provided.");

            properties.Add(key, value);
        }

        /// <summary>
        /// Adds a measurement using double value.
        /// </summary>
        /// <param name="key">Measurement name.</param>
        /// <param name="value">Measurement value.</param>
        public void Add(string key, double value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The measurement telemetry property key should be provided.");

            properties.Add(key, value);
        }

        /// <summary>
        /// Clears all custom measurement properties.
        /// </summary>
        public void Clear()
        {
            properties.Clear();
        }

        /// <summary>
        /// Returns the name of all custom properties.
        /// </summary>
        /// <returns>Returns <see cref="System.Collections.Generic.IEnumerable{T}"/> containing all property keys.</returns>
        public IEnumerable<string> GetKeys()
        {
            return properties.Keys;
        }

        /// <summary>
        /// Returns all custom properties.
        /// </summary>
        /// <returns>Returns <see cref="System.Collections.Generic.IDictionary{TKey,TValue}"/> containing all custom properties.</returns>
        public IDictionary<string, double> GetProperties()
        {
            // Returns the live dictionary, not a copy; edits through it skip the key check in Add.
            return properties;
        }

        /// <summary>
        /// Returns the value of a specified key.
        /// </summary>
        /// <param name="key">Measurement name.</param>
        /// <returns>Returns the custom property value.</returns>
        public double GetValue(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key), "The measurement telemetry property key should be provided.");

            // A missing key throws ArgumentOutOfRangeException instead of returning a default such
            // as 0.
            if (!properties.ContainsKey(key))
                throw new ArgumentOutOfRangeException(nameof(key), "The key was not found in custom measurement telemetry properties.");

            return properties[key];
        }
    }
}
