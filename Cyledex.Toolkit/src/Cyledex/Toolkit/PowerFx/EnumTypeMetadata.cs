using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.PowerFx
{
    /// <summary>
    /// Specifies metadata of an enumeration type.
    /// </summary>
    [ComVisible(true)]
    public class EnumTypeMetadata
    {
        /// <summary>
        /// Both values are stored as passed and never checked, so either may be null.
        /// </summary>
        private readonly string _labelCode;
        /// <summary>
        /// The caller's dictionary is kept without copying, so later changes by the caller show
        /// through Values.
        /// </summary>
        private readonly IDictionary<string, EnumValueMetadata> _values;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumTypeMetadata"/> class that represents an enum type.
        /// </summary>
        /// <param name="labelCode">A string representing the localized label of the enumeration type.</param>
        /// <param name="values">A dictionary of type <see cref="IDictionary{TKey,TValue}"/> representing the possible values of the enum type.</param>
        public EnumTypeMetadata(string labelCode, IDictionary<string, EnumValueMetadata> values)
        {
            _labelCode = labelCode;
            _values = values;
        }

        /// <summary>
        /// Gets a string representing the localized label of the enumeration type.
        /// </summary>
        public string LabelCode => _labelCode;

        /// <summary>
        /// Gets a dictionary of type <see cref="IDictionary{TKey,TValue}"/> representing the possible values of the enum type.
        /// </summary>
        public IDictionary<string, EnumValueMetadata> Values => _values;
    }

    /// <summary>
    /// Specifies metadata of an enumeration value.
    /// </summary>
    [ComVisible(true)]
    public class EnumValueMetadata 
    {
        /// <summary>
        /// Stored as passed and may be null.
        /// </summary>
        private readonly string _labelCode;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumValueMetadata"/> class that represents a value of an enum type.
        /// </summary>
        /// <param name="labelCode">A string representing the localized label of the enumeration value.</param>
        public EnumValueMetadata(string labelCode) => _labelCode = labelCode;

        /// <summary>
        /// Gets a string representing the localized label of the enumeration value.
        /// </summary>
        public string LabelCode => _labelCode;
    }
}
