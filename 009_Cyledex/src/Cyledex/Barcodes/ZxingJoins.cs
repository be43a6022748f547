// The ZXing classes the flat files name under other names, joined to the ZXing.Net package.
global using TextStyle = ZXing.Common.BitMatrix;
global using GridPoint = ZXing.ResultPoint;
global using BarcodeFormat = ZXing.BarcodeFormat;
global using BarcodeResult2 = ZXing.Result;
global using BinaryBitmap = ZXing.BinaryBitmap;
global using ErrorCorrectionLevel = ZXing.QrCode.Internal.ErrorCorrectionLevel;
global using SvgBarcode = ZXing.Rendering.SvgRenderer;
global using ArrayUtil = ZXing.SupportClass;

/// <summary>
/// The one member of ZXing's QR format information the QR version table calls (internal in ZXing.Net).
/// </summary>
internal static class FormatInfo
{
    internal static int NumBitsDiffering(int a, int b) => ArrayUtil.bitCount(a ^ b);
}
