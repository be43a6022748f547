/*
 * Seven uint units, 0 to 6; world units are zero and so the default for an unset field.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum UnitType : uint
        {
            UnitTypeWorld = 0x00000000,
            UnitTypeDisplay = 0x00000001,
            UnitTypePixel = 0x00000002,
            UnitTypePoint = 0x00000003,
            UnitTypeInch = 0x00000004,
            UnitTypeDocument = 0x00000005,
            UnitTypeMillimeter = 0x00000006,
        }
    }
}
