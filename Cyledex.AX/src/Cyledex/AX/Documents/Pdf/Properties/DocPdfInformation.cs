using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// Contains data about a PDF file (page count, user properties, XMP metadata, etc.).
    /// </summary>
    public class DocPdfInformation
    {
        /// <summary>
        /// Immutable snapshot: every field is set once in the constructor and exposed through
        /// read-only properties.
        /// </summary>
        private readonly int _pageCount;
        private readonly DocPdfProperties _properties;
        private readonly System.Xml.Linq.XDocument _xmpMetadata;

        /// <summary>
        /// Initializes an instance of the <see cref="DocPdfInformation"/> class with specified document parameters.
        /// </summary>
        /// <param name="pageCount">PDF page count.</param>
        /// <param name="properties">PDF document properties.</param>
        /// <param name="xmpMetadata">PDF metadata.</param>
        public DocPdfInformation(
            int pageCount,
            DocPdfProperties properties = null,
            System.Xml.Linq.XDocument xmpMetadata = null)
        {
            // Page count is stored as given, with no range check, so zero or negative values are
            // kept.
            _pageCount = pageCount;
            // Properties is never null; a missing argument is replaced by an empty
            // DocPdfProperties.
            _properties = properties ?? new DocPdfProperties();
            // XMP metadata stays null when absent, so callers must check XmpMetadata before using
            // it.
            _xmpMetadata = xmpMetadata;
        }

        /// <summary>
        /// Gets the PDF pages count.
        /// </summary>
        public int PageCount { get { return _pageCount; } }

        /// <summary>
        /// Gets the PDF document properties.
        /// </summary>
        public DocPdfProperties Properties { get { return _properties; } }

        /// <summary>
        /// Gets the PDF metadata <see href="http://www.iso.org/standard/38920.html"/>.
        /// </summary>
        public System.Xml.Linq.XDocument XmpMetadata { get { return _xmpMetadata; } }
    }
}
