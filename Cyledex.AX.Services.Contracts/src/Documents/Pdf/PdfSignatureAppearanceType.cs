/*
 * How text and an image combine in a signature appearance.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfSignatureAppearanceType
{
    TextOnly,
    ImageOnly,
    ImageAsBackground,
    ImageBelowText
}
