namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Represents save options for a document.
    /// </summary>
    public abstract class SaveOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveOptions" /> class.
        /// </summary>
        protected SaveOptions()
        {
        }

        /// <summary>
        /// Gets the save options for the Word file format.
        /// </summary>
        public static WordSaveOptions Word => new WordSaveOptions();

        /// <summary>
        /// Gets the save options for the PDF file format.
        /// </summary>
        public static PdfSaveOptions Pdf => new PdfSaveOptions();

        /// <summary>
        /// Gets the save options for the XPS file format.
        /// </summary>
        public static XpsSaveOptions Xps => new XpsSaveOptions();
    }
}
