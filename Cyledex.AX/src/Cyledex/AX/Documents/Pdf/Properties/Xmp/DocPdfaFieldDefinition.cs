using System;

namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
    /// <summary>
    /// Declares one field inside a PDF/A value type.
    /// </summary>
    public sealed record DocPdfaFieldDefinition
    {
        /// <summary>
        /// Field name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Reference to the field value type.
        /// </summary>
        public DocPdfaValueTypeRef ValueType { get; }

        /// <summary>
        /// Human-readable field description.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Initializes a new <see cref="DocPdfaFieldDefinition"/>.
        /// </summary>
        public DocPdfaFieldDefinition(string name, DocPdfaValueTypeRef valueType, string description)
        {
            // All three arguments are required; an empty string is still accepted for the name and
            // description.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            // The value type is held as the base reference type, so any DocPdfaValueTypeRef
            // subtype, such as a known kind, can be used.
            ValueType = valueType ?? throw new ArgumentNullException(nameof(valueType));
            Description = description ?? throw new ArgumentNullException(nameof(description));
        }
    }
}
