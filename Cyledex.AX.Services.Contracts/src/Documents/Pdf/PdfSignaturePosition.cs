/*
 * Six anchor positions for a signature, in a top or bottom row.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfSignaturePosition
{
    TopLeft,
    TopMiddle,
    TopRight,
    BottomLeft,
    BottomMiddle,
    BottomRight
}
