/*
 * Compression schemes available when a document is written as TIFF.
 */
namespace Cyledex.AX.Documents
{
    public enum DocTiffCompression
    {
        None = 0,
        Ccitt3 = 1,
        Ccitt4 = 2,
        Lzw = 3,
        MacintoshPackBits = 4
    }
}
