using System;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.PdfAConversion
{
    /// <summary>
    /// Converting to PDF/A was refused or failed.
    /// </summary>
    public class DocPdfAConversionException : Exception
    {
        public DocPdfAConversionException(string message) : base(message)
        {
        }

        public DocPdfAConversionException(Exception innerException) : base(Messages.PdfAConversionFailed, innerException)
        {
        }
    }

    /// <summary>
    /// Verifying PDF/A conformance failed.
    /// </summary>
    public class DocPdfAVerificationException : Exception
    {
        public DocPdfAVerificationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
