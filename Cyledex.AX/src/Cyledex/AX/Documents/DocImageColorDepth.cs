/*
 * Colour depths for document images; each non-default member's value equals its bits per pixel.
 */
namespace Cyledex.AX.Documents
{
    public enum DocImageColorDepth
    {
        Default = 0,
        BitsPerPixel1 = 1,
        BitsPerPixel4 = 4,
        BitsPerPixel8 = 8,
        BitsPerPixel24 = 24,
        BitsPerPixel32 = 32
    }
}
