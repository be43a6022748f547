namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
    /// <summary>
    /// Value type reference to a standard XMP value kind.
    /// </summary>
    public sealed record DocPdfaKnownValueTypeRef : DocPdfaValueTypeRef
    {
        /// <summary>
        /// Gets the standard XMP value kind.
        /// </summary>
        public DocPdfaValueKind Known { get; }

        /// <summary>
        /// Initializes a new <see cref="DocPdfaKnownValueTypeRef"/>.
        /// </summary>
        /// <param name="known">Standard value kind.</param>
        public DocPdfaKnownValueTypeRef(DocPdfaValueKind known) : base()
        {
            // The kind is stored without a range check, so a value cast from an undefined integer
            // is kept as given.
            Known = known;
        }
    }
}
