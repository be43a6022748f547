/*
 * Numbers the five brush kinds 0 to 4 as uint; solid color is 0 and so also the default.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum BrushType : uint
        {
            BrushTypeSolidColor = 0x00000000,
            BrushTypeHatchFill = 0x00000001,
            BrushTypeTextureFill = 0x00000002,
            BrushTypePathGradient = 0x00000003,
            BrushTypeLinearGradient = 0x00000004,
        }
    }
}
