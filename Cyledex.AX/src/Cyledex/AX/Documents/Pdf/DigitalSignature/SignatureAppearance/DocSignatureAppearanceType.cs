/*
 * How a visible signature combines text and an image, from text-only to layered.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance
{
    public enum DocSignatureAppearanceType
    {
        TextOnly = 0,
        ImageOnly = 1,
        ImageAsBackground = 2,
        ImageBelowText = 3
    }
}
