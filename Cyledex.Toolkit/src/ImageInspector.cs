using SixLabors.ImageSharp;

/// <summary>
/// Reads facts about encoded images without decoding their pixels.
/// </summary>
internal static partial class ImageInspector
{
    /// <summary>
    /// The pixel size and resolution of an image; a resolution the image does not state is read
    /// as 96 dots per inch.
    /// </summary>
    internal static void GetImageSize(byte[] data, out int width, out int height, out double horizontalDpi, out double verticalDpi)
    {
        IImageInfo info = Image.Identify(data);
        width = info.Width;
        height = info.Height;
        double toDpi = info.Metadata.ResolutionUnits == SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerCentimeter ? 2.54
            : info.Metadata.ResolutionUnits == SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerMeter ? 0.0254 : 1;
        bool stated = info.Metadata.ResolutionUnits != SixLabors.ImageSharp.Metadata.PixelResolutionUnit.AspectRatio && info.Metadata.HorizontalResolution > 0 && info.Metadata.VerticalResolution > 0;
        horizontalDpi = stated ? info.Metadata.HorizontalResolution * toDpi : 96;
        verticalDpi = stated ? info.Metadata.VerticalResolution * toDpi : 96;
    }

    /// <summary>The same facts, under the name the worksheet renderer calls.</summary>
    internal static void GetImageInfo(byte[] data, out int width, out int height, out double horizontalDpi, out double verticalDpi)
        => GetImageSize(data, out width, out height, out horizontalDpi, out verticalDpi);
}
