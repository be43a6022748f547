/*
 * Five tiling and clamp modes, 0 to 4, int-backed unlike most enums beside it.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum WrapMode
        {
            WrapModeTile = 0,
            WrapModeTileFlipX = 1,
            WrapModeTileFlipY = 2,
            WrapModeTileFlipXY = 3,
            WrapModeClamp = 4,
        }
    }
}
