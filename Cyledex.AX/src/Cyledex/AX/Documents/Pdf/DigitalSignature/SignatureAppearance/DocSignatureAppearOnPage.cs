/*
 * Which pages a visible signature appears on, all or a single chosen page.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    public enum DocSignatureAppearOnPage
    {
        AllPages = 0,
        UserDefinedPage = 1,
        FirstPage = 2,
        LastPage = 3
    }
}
