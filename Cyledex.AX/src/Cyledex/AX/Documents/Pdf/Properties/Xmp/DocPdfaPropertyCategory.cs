/*
 * Whether a PDF/A XMP property is internal or external.
 */
namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
    public enum DocPdfaPropertyCategory
    {
        Internal = 0,
        External = 1
    }
}
