namespace Cyledex.AX.Documents.Pdf
{
    /// <summary>
    /// Options that can be utilized to make the PDF concatenation process and result more configurable.
    /// </summary>
    public class DocPdfConcatenateOptions
    {
        /// <summary>
        /// The engine is the only state, so a copy only needs to carry this one value.
        /// </summary>
        private DocPdfConcatenateEngine _engine;

        /// <summary>
        /// Initializes a new instance of the <see cref="Cyledex.AX.Documents.Pdf.DocPdfConcatenateOptions"/> class.
        /// </summary>
        /// <param name="concatenateEngine">The PDF concatenate engine.</param>
        public DocPdfConcatenateOptions(DocPdfConcatenateEngine concatenateEngine)
        {
            SetConcatenateOptions(concatenateEngine);
        }

        /// <summary>
        /// Gets the PDF concatenate engine.
        /// </summary>
        public DocPdfConcatenateEngine Engine { get { return _engine; } }

        /// <summary>
        /// Internal so that only this assembly can switch engines, as the concatenation fallback
        /// does on a copy.
        /// </summary>
        internal void SetConcatenateOptions(DocPdfConcatenateEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Returns a new instance so a fallback can change the engine without altering the caller's
        /// options object.
        /// </summary>
        internal DocPdfConcatenateOptions Copy()
        {
            return new DocPdfConcatenateOptions(Engine);
        }

    }
}
