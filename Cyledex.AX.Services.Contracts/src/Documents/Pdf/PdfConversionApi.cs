/*
 * Image formats, TIFF compression modes with fixed values 0 to 4, and color depths for converting
 * PDF pages to images.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfConversionImageFormat
{
    Emf,
    Gif,
    Jpeg,
    Png,
    Tiff
}

internal enum PdfTiffCompression
{
    None = 0,
    Ccitt3 = 1,
    Ccitt4 = 2,
    Lzw = 3,
    MacintoshPackBits = 4,
}

internal enum PdfImageColorDepth
{
    Default,
    Format1bpp,
    Format4bpp,
    Format8bpp,
}
