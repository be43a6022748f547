/*
 * PDF/A conformance targets across parts 1 to 3, with None at zero.
 */
namespace Cyledex.AX.Documents.Pdf.PdfAConversion
{
    public enum DocPdfAConformanceLevel
    {
        None = 0,
        PdfA_1A = 1,
        PdfA_1B = 2,
        PdfA_2A = 3,
        PdfA_2B = 4,
        PdfA_2U = 5,
        PdfA_3A = 6,
        PdfA_3B = 7,
        PdfA_3U = 8
    }
}
