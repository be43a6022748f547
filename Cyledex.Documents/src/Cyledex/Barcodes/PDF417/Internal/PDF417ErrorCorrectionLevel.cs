/*
 * Nine PDF417 error correction levels, L0 to L8, each valued by its number.
 */
namespace Cyledex.Barcodes.PDF417.Internal
{
    internal enum PDF417ErrorCorrectionLevel
    {
        L0 = 0,
        L1 = 1,
        L2 = 2,
        L3 = 3,
        L4 = 4,
        L5 = 5,
        L6 = 6,
        L7 = 7,
        L8 = 8,
    }
}
