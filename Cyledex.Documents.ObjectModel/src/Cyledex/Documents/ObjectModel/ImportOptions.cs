namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Class that specifies options for importing documents.
    /// </summary>
    public class ImportOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportOptions"/> class.
        /// </summary>
        public ImportOptions()
        {
            this.ImportStyleMode = ImportStyleMode.UseTargetDocumentStyles;
            // The starting-section delimiter is the default. That means the section-start and
            // page-numbering options below take effect unless the delimiter is changed.
            this.ImportedDocumentDelimiter = ImportedDocumentDelimiter.SourceDocumentStartingSection;
            this.ImportedDocumentDelimiterSectionStart = ImportedDocumentDelimiterSectionStart.ForceNewPage;
            this.ImportedDocumentPageNumbering = ImportedDocumentPageNumbering.ForceContinuation;
        }
        /// <summary>
        /// Gets or sets the <see cref="ImportStyleMode"/>.
        /// </summary>
        public ImportStyleMode ImportStyleMode { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="ImportedDocumentDelimiter"/>.<br />
        /// </summary>
        public ImportedDocumentDelimiter ImportedDocumentDelimiter { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="ImportedDocumentDelimiterSectionStart"/>.<br />
        /// It applies if <see cref="ImportedDocumentDelimiter"/> is set to <see cref="ImportedDocumentDelimiter.SourceDocumentStartingSection"/>.
        /// </summary>
        public ImportedDocumentDelimiterSectionStart ImportedDocumentDelimiterSectionStart { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="ImportedDocumentPageNumbering"/>.<br />
        /// It applies if <see cref="ImportedDocumentDelimiter"/> is set to <see cref="ImportedDocumentDelimiter.SourceDocumentStartingSection"/>.
        /// </summary>
        public ImportedDocumentPageNumbering ImportedDocumentPageNumbering { get; set; }
    }
}
