/*
 * Fonts a visible signature's text can use, with Arial as the zero default.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    public enum DocSignatureFont
    {
        Arial = 0,
        Calibri = 1,
        TimesNewRoman = 2,
        Courier = 3,
        Helvetica = 4,
        Verdana = 5
    }
}
