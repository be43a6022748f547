/*
 * Lists five PDF417 aspect ratio choices, A1 to A4 and AUTO, numbered 1 to 5.
 */
using System.Resources;

namespace Cyledex.Barcodes.Zxing.PDF417.Internal
{
    internal enum PDF417AspectRatio
    {
        A1 = 1,
        A2 = 2,
        A3 = 3,
        A4 = 4,
        AUTO = 5
    }
}
