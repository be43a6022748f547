namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Data transfer object that stores options used when converting a PDF document
/// to a raster image format.
/// </summary>
/// <remarks>
/// This type is used internally to marshal PDF to image conversion settings across service boundaries
/// (isolated worker processes) during document conversion.
/// </remarks>
[Serializable]
internal sealed class PdfImageConversionOptionsDto
{
    /// <summary>
    /// Gets the raster image output format.
    /// </summary>
    /// <remarks>
    /// This value determines the encoding format of the generated image bytes.
    /// </remarks>
    public PdfConversionImageFormat ImageFormat { get; init; }

    /// <summary>
    /// Gets the output image resolution in DPI.
    /// </summary>
    /// <remarks>
    /// Higher values produce larger files and improved quality.</remarks>
    public int ImageResolution { get; init; } = 300;

    /// <summary>
    /// Gets the first page to convert (1-based, inclusive).
    /// </summary>
    /// <remarks>Pages are counted from 1, where 1 is the first page of the document.</remarks>
    public int StartPage { get; init; }

    /// <summary>
    /// Gets the last page to convert (1-based, inclusive).
    /// </summary>
    /// <remarks>Pages are counted from 1, where 1 is the first page of the document.</remarks>
    public int EndPage { get; init; } = int.MaxValue;

    /// <summary>
    /// Gets the color depth rendering preset.
    /// </summary>
    /// <remarks>
    /// Controls the pixel format used when rasterizing pages.
    /// </remarks>
    public PdfImageColorDepth ColorDepth { get; init; }

    /// <summary>
    /// Gets the TIFF compression algorithm.
    /// </summary>
    public PdfTiffCompression TiffCompression { get; init; } = PdfTiffCompression.Lzw;
}
