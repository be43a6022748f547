/*
 * Tells whether bitmap data is raw pixels (0) or compressed (1), stored as uint.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum BitmapDataType : uint
        {
            BitmapDataTypePixel = 0x00000000,
            BitmapDataTypeCompressed = 0x00000001,
        }
    }
}
