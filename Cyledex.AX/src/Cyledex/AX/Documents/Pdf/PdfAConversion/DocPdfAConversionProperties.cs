namespace Cyledex.AX.Documents.Pdf.PdfAConversion
{
    /// <summary>
    /// Type that defines conversion of PDF document to PDF/A ("PDF for archiving") conformance. This type is used as an argument when invoking DocPdfAConverter.ConvertPdf
    /// </summary>
    public class DocPdfAConversionProperties
    {
        /// <summary>
        /// The owner password is stored only; nothing shown here applies it.
        /// </summary>
        private DocPdfAConformanceLevel _pdfAConformanceLevel;
        private string _ownerPassword;

        /// <summary>
        /// Initializes a new instance of the <see cref="Cyledex.AX.Documents.Pdf.PdfAConversion.DocPdfAConversionProperties"/> class.
        /// </summary>
        public DocPdfAConversionProperties()
        {
            // PDF/A-3B is the default conformance level when none is set.
            PdfAConformanceLevel = DocPdfAConformanceLevel.PdfA_3B;
        }

        /// <summary>
        /// Gets or sets a value specifying PDF/A conformance level.
        /// </summary>
        public DocPdfAConformanceLevel PdfAConformanceLevel
        {
            get { return _pdfAConformanceLevel; }
            set { _pdfAConformanceLevel = value; }
        }

        /// <summary>
        /// Gets or sets the document's 'owner' (permissions) password. If this property is set to String.Empty (“”), the document may be opened with either the 'user' or the 'owner' password. If this property is set to an actual string value, the document may be opened only with the 'owner' password. The 'owner' password specifies the permissions password required to extract, edit and annotate the document. A document may have an empty permissions password but not vice versa.
        /// </summary>
        public string OwnerPassword
        {
            get { return _ownerPassword; }
            set { _ownerPassword = value; }
        }
    }
}
