/*
 * Declares the contracts for writing and reading barcodes. Writer and settings types hold a
 * BarcodeFormat, ZXing EncodingOptions and a margins writer, and turn a string into a BitMatrix.
 * IEncoder turns that BitMatrix, the format and the source text into an output of type T. Reader
 * and decoder types turn a BinaryBitmap into ZXing Result objects, and each has an overload that
 * takes a dictionary of decode hints. IBarcodeWriter and IBarcodeEncoderSettings declare the same
 * members with the same signatures.
 */
using System.Collections.Generic;

internal interface IBarcodeWriter
{
    BarcodeFormat GetFormat();
    void SetFormat(BarcodeFormat format);
    ZXing.Common.EncodingOptions GetOptions();
    void SetOptions(ZXing.Common.EncodingOptions options);
    IBarcodeMarginsWriter GetMargins();
    void SetMargins(IBarcodeMarginsWriter writer);
    BitMatrix Encode(string contents);
}

internal interface IBarcodeEncoderSettings
{
    BarcodeFormat GetFormat();
    void SetFormat(BarcodeFormat format);
    ZXing.Common.EncodingOptions GetOptions();
    void SetOptions(ZXing.Common.EncodingOptions options);
    IBarcodeMarginsWriter GetMargins();
    void SetMargins(IBarcodeMarginsWriter writer);
    BitMatrix Encode(string contents);
}

/// <summary>
/// The out variance lets an IEncoder of a derived result type be used where an IEncoder of its base
/// type is expected. The second overload also passes encoding options.
/// </summary>
internal interface IEncoder<out T>
{
    T Encode(BitMatrix matrix, BarcodeFormat format, string contents);
    T Encode(BitMatrix matrix, BarcodeFormat format, string contents, ZXing.Common.EncodingOptions options);
}

internal interface IBarcodeReader
{
    ZXing.Result[] DecodeMultiple(BinaryBitmap image);
    ZXing.Result[] DecodeMultiple(BinaryBitmap image, IDictionary<ZXing.DecodeHintType, object> hints);
}

internal interface IBarcodeDecoder
{
    ZXing.Result Decode(BinaryBitmap image);
    ZXing.Result Decode(BinaryBitmap image, IDictionary<ZXing.DecodeHintType, object> hints);
    /// <summary>
    /// Reset is declared beside the two Decode overloads, and each implementation decides what
    /// state it clears.
    /// </summary>
    void Reset();
}

internal interface IBarcodeMarginsWriter
{
    /// <summary>
    /// Width and height are passed with the format on every call, unlike IBarcodeWriter.Encode,
    /// which takes only the contents. The second overload adds ZXing EncodeHintType settings.
    /// </summary>
    BitMatrix Encode(string contents, BarcodeFormat format, int width, int height);
    BitMatrix Encode(string contents, BarcodeFormat format, int width, int height, IDictionary<ZXing.EncodeHintType, object> hints);
}

internal interface EncoderBase
{
    int GetPosition();
    void Encode(CodewordStream stream);
}

internal interface IResourceLocator
{
    DataBlock Locate(string name);
    DataBlock Locate(BitMatrix style);
}

/// <summary>
/// It is out-variant like IEncoder. IResolverOfBvv declares the same two lookups with the result
/// fixed to SvgRenderer.SvgImage.
/// </summary>
internal interface IResolver<out T>
{
    T Resolve(string name);
    T Resolve(BitMatrix style);
}

internal interface IResolverOfBvv
{
    SvgRenderer.SvgImage Resolve(string name);
    SvgRenderer.SvgImage Resolve(BitMatrix style);
}

/// <summary>
/// AUTO is 0, so default(CodeEncodingMode) and a zeroed field both read as AUTO.
/// </summary>
internal enum CodeEncodingMode
{
    AUTO = 0,
    TEXT = 1,
    BYTE = 2,
    NUMERIC = 3,
}

/// <summary>
/// The values are not contiguous: None is 0 and the barcode kinds start at 18. Casting an integer
/// such as 1 therefore gives a value with no name.
/// </summary>
internal enum Gs1BarcodeType
{
    None = 0,
    Code128 = 18,
    DataMatrix = 19,
    QrCode = 20,
}
