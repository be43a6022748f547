/*
 * Contracts for reading and writing barcodes. Readers are configured through get/set pairs for
 * try-harder, pure-barcode, character set, candidate formats and a DecodingOptions object. They
 * report results through listener actions that are added and removed. They decode raw bytes with a
 * width, height and RawDataFormat, an ImageSource, or an image of the type T chosen by the caller.
 * Lower-level decoders take a BarcodeSource plus an optional hint dictionary, and writers turn
 * text into a PixelMatrix of a requested size.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Takes the same ReadEventArgs that the Action&lt;ReadEventArgs&gt; read listeners below receive.
/// </summary>
internal delegate void ItemEventHandler(ReadEventArgs args);

/// <summary>
/// Each format is a distinct power of two, so a set of formats is built with |, for example AZTEC |
/// QR_CODE = 2049, and the zero default stands for no format at all.
/// </summary>
[Flags]
internal enum BarcodeFormat
{
    AZTEC = 1,
    CODABAR = 2,
    CODE_39 = 4,
    CODE_93 = 8,
    CODE_128 = 16,
    DATA_MATRIX = 32,
    EAN_8 = 64,
    EAN_13 = 128,
    ITF = 256,
    MAXICODE = 512,
    PDF_417 = 1024,
    QR_CODE = 2048,
    RSS_14 = 4096,
    RSS_EXPANDED = 8192,
    UPC_A = 16384,
    UPC_E = 32768,
    UPC_EAN_EXTENSION = 65536,
    MSI = 131072,
    PLESSEY = 262144,
    /// <summary>
    /// Combined value: 2+4+8+16 (CODABAR to CODE_128) + 64+128 (EAN_8, EAN_13) + 256 (ITF) +
    /// 4096+8192 (RSS_14, RSS_EXPANDED) + 16384+32768 (UPC_A, UPC_E) = 61918, so MSI, PLESSEY,
    /// UPC_EAN_EXTENSION, AZTEC and the 2D codes are not in it.
    /// </summary>
    All_1D = 61918,
}

/// <summary>
/// AUTO is 0, so an unset TextEncodingMode field defaults to AUTO.
/// </summary>
internal enum TextEncodingMode
{
    AUTO = 0,
    TEXT = 1,
    BYTE = 2,
    NUMERIC = 3,
}

/// <summary>
/// Single-result reader: each Decode overload returns one BarcodeResult, while the two interfaces
/// below return arrays from their DecodeAll methods.
/// </summary>
internal interface IBarcodeReader<T>
{
    void AddReadListener(Action<ReadEventArgs> listener);
    void RemoveReadListener(Action<ReadEventArgs> listener);
    void AddResultListener(Action<BarcodeResult> listener);
    void RemoveResultListener(Action<BarcodeResult> listener);
    bool GetTryHarder();
    void SetTryHarder(bool tryHarder);
    bool GetPureBarcode();
    void SetPureBarcode(bool pureBarcode);
    string GetCharacterSet();
    void SetCharacterSet(string characterSet);
    IList<BarcodeFormat> GetPossibleFormats();
    void SetPossibleFormats(IList<BarcodeFormat> formats);
    Cyledex.Barcodes.Common.DecodingOptions GetOptions();
    void SetOptions(Cyledex.Barcodes.Common.DecodingOptions options);
    BarcodeResult Decode(byte[] rawBytes, int width, int height, RawDataFormat format);
    BarcodeResult Decode(ImageSource image);
    BarcodeResult Decode(T image);
}

internal interface IBarcodeMultiReader
{
    void AddReadListener(Action<ReadEventArgs> listener);
    void RemoveReadListener(Action<ReadEventArgs> listener);
    void AddResultListener(Action<BarcodeResult> listener);
    void RemoveResultListener(Action<BarcodeResult> listener);
    bool GetTryHarder();
    void SetTryHarder(bool tryHarder);
    bool GetPureBarcode();
    void SetPureBarcode(bool pureBarcode);
    string GetCharacterSet();
    void SetCharacterSet(string characterSet);
    IList<BarcodeFormat> GetPossibleFormats();
    void SetPossibleFormats(IList<BarcodeFormat> formats);
    Cyledex.Barcodes.Common.DecodingOptions GetOptions();
    void SetOptions(Cyledex.Barcodes.Common.DecodingOptions options);
    BarcodeResult[] DecodeAllRaw(byte[] rawBytes, int width, int height, RawDataFormat format);
    BarcodeResult[] DecodeAllBitmap(ImageSource image);
}

/// <summary>
/// Repeats every IBarcodeMultiReader member and adds DecodeAllImage for T without inheriting that
/// interface, so an implementation cannot be passed as an IBarcodeMultiReader unless it also
/// declares it.
/// </summary>
internal interface IBarcodeReaderBase<T>
{
    void AddReadListener(Action<ReadEventArgs> listener);
    void RemoveReadListener(Action<ReadEventArgs> listener);
    void AddResultListener(Action<BarcodeResult> listener);
    void RemoveResultListener(Action<BarcodeResult> listener);
    bool GetTryHarder();
    void SetTryHarder(bool tryHarder);
    bool GetPureBarcode();
    void SetPureBarcode(bool pureBarcode);
    string GetCharacterSet();
    void SetCharacterSet(string characterSet);
    IList<BarcodeFormat> GetPossibleFormats();
    void SetPossibleFormats(IList<BarcodeFormat> formats);
    Cyledex.Barcodes.Common.DecodingOptions GetOptions();
    void SetOptions(Cyledex.Barcodes.Common.DecodingOptions options);
    BarcodeResult[] DecodeAllRaw(byte[] rawBytes, int width, int height, RawDataFormat format);
    BarcodeResult[] DecodeAllBitmap(ImageSource image);
    BarcodeResult[] DecodeAllImage(T image);
}

/// <summary>
/// Hint values are typed object, so each DecodeHintType key's value must be cast by the
/// implementation; the overload without hints takes only the source.
/// </summary>
internal interface IBarcodeDecoder
{
    BarcodeResult Decode(BarcodeSource source);
    BarcodeResult Decode(BarcodeSource source, IDictionary<Cyledex.Barcodes.DecodeHintType, object> hints);
    void Reset();
}

internal interface IMultiBarcodeDecoder
{
    BarcodeResult[] DecodeAllBarcodes(BarcodeSource source);
    BarcodeResult[] DecodeAllBarcodes(BarcodeSource source, IDictionary<Cyledex.Barcodes.DecodeHintType, object> hints);
}

internal interface IBarcodeWriter
{
    PixelMatrix WriteBarcode(string contents, BarcodeFormat format, int width, int height);
    PixelMatrix WriteBarcode(string contents, BarcodeFormat format, int width, int height, IDictionary<Cyledex.Barcodes.EncodeHintType, object> hints);
}

/// <summary>
/// T is covariant (out), which is legal because T appears only as a return type; an
/// IResolver&lt;string&gt; can therefore stand in where an IResolver&lt;object&gt; is expected.
/// </summary>
internal interface IResolver<out T>
{
    PixelMatrix ParseText(string text);
    T ConvertFromString(string text);
    T ConvertFromToken(PixelMatrix matrix);
}

internal interface IStringResolver
{
    PixelMatrix ResolveText(string text);
}
