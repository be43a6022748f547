/*
 * Converts the DocTiffCompression enum to and from TiffCompression, and one way to
 * CompressionType. The five named members map one to one, and any other value throws a plain
 * Exception that names it.
 */
using System;
using Aspose.Pdf.Devices;
using Cyledex.AX.Documents;
using Cyledex.Documents.ObjectModel;

internal static class TiffCompressionMapping
{
    internal static TiffCompression ToTiffCompression(this DocTiffCompression compression)
    {
        switch (compression)
        {
            case DocTiffCompression.None:
                return TiffCompression.None;
            case DocTiffCompression.Ccitt3:
                return TiffCompression.Ccitt3;
            case DocTiffCompression.Ccitt4:
                return TiffCompression.Ccitt4;
            case DocTiffCompression.Lzw:
                return TiffCompression.Lzw;
            case DocTiffCompression.MacintoshPackBits:
                return TiffCompression.MacintoshPackBits;
            default:
                // The default also catches integers cast to the enum that match no named member.
                throw new Exception(string.Format("The requested TIFF compression ({0}) is not supported.", compression));
        }
    }

    /// <summary>
    /// PackBits is a run-length scheme, so MacintoshPackBits maps to the RLE member here, while the
    /// other four map by matching name.
    /// </summary>
    internal static CompressionType ToCompressionType(this DocTiffCompression compression)
    {
        switch (compression)
        {
            case DocTiffCompression.None:
                return CompressionType.None;
            case DocTiffCompression.Ccitt3:
                return CompressionType.CCITT3;
            case DocTiffCompression.Ccitt4:
                return CompressionType.CCITT4;
            case DocTiffCompression.Lzw:
                return CompressionType.LZW;
            case DocTiffCompression.MacintoshPackBits:
                return CompressionType.RLE;
            default:
                throw new Exception(string.Format("The requested TIFF compression ({0}) is not supported.", compression));
        }
    }

    internal static DocTiffCompression ToDocTiffCompression(TiffCompression compression)
    {
        switch (compression)
        {
            case TiffCompression.None:
                return DocTiffCompression.None;
            case TiffCompression.Ccitt3:
                return DocTiffCompression.Ccitt3;
            case TiffCompression.Ccitt4:
                return DocTiffCompression.Ccitt4;
            case TiffCompression.Lzw:
                return DocTiffCompression.Lzw;
            case TiffCompression.MacintoshPackBits:
                return DocTiffCompression.MacintoshPackBits;
            default:
                throw new Exception(string.Format("The requested TIFF compression ({0}) is not supported.", compression));
        }
    }
}
