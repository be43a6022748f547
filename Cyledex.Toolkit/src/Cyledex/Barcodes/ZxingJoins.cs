// The ZXing.Net classes the flat files use, imported for the whole project.
global using BitMatrix = ZXing.Common.BitMatrix;
global using ResultPoint = ZXing.ResultPoint;
global using BarcodeFormat = ZXing.BarcodeFormat;
global using BinaryBitmap = ZXing.BinaryBitmap;
global using ErrorCorrectionLevel = ZXing.QrCode.Internal.ErrorCorrectionLevel;
global using SvgRenderer = ZXing.Rendering.SvgRenderer;
global using SupportClass = ZXing.SupportClass;

/// <summary>
/// The one member of ZXing's QR format information the QR version table calls (internal in ZXing.Net).
/// </summary>
internal static class FormatInfo
{
    internal static int NumBitsDiffering(int a, int b) => SupportClass.bitCount(a ^ b);
}
