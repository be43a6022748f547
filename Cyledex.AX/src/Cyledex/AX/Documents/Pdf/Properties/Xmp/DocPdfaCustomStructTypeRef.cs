namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
    using System;

    /// <summary>
    /// Custom PDF/A property value type where <c>pdfaType:type</c> is a single non-empty string.
    /// </summary>
    public sealed record DocPdfaCustomStructTypeRef : DocPdfaValueTypeRef
    {
        /// <summary>
        /// Creates a type reference for a structure name that is not predefined by this package.
        /// </summary>
        /// <param name="typeName">Non-empty struct name.</param>
        public DocPdfaCustomStructTypeRef(string typeName)
        {
            // Null, empty and whitespace-only names are all rejected here, so TypeName is never
            // empty. For example, "   " throws ArgumentException.
            if (string.IsNullOrWhiteSpace(typeName))
                throw new ArgumentException("Custom struct type name must be non-empty.", nameof(typeName));

            // The trimmed value is stored, so " Foo " is kept as "Foo". Record equality then
            // treats instances created from "Foo" and " Foo " as equal. Inner whitespace is kept
            // as it is.
            TypeName = typeName.Trim();
        }

        /// <summary>
        /// Gets the non-empty struct name.
        /// </summary>
        public string TypeName { get; }
    }
}
