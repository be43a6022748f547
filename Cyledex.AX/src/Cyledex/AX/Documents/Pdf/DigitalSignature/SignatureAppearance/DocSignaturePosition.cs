/*
 * Page corners and edge midpoints where a signature can be placed, top positions first.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    public enum DocSignaturePosition
    {
        TopRight = 0,
        TopMiddle = 1,
        TopLeft = 2,
        BottomRight = 3,
        BottomMiddle = 4,
        BottomLeft = 5
    }
}
