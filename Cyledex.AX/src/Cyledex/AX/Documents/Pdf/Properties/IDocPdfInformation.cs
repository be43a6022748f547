namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// Represents the additional document information of an opened PDF document.
    /// Accessible only for supported platforms.
    /// </summary>
    public interface IDocPdfInformation
    {
        /// <summary>
        /// Gets the number of pages in a portable document format (.pdf) document.
        /// </summary>
        int PageCount { get; }

        /// <summary>
        /// Gets or sets the document metadata and custom properties of a portable document format (.pdf) document.
        /// </summary>
        IDocPdfProperties Properties { get; set; }
    }
}
