/*
 * Page orientation with fixed values; Portrait, being zero, is the default.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfPageOrientation
{
    Portrait = 0,
    Landscape = 1
}
