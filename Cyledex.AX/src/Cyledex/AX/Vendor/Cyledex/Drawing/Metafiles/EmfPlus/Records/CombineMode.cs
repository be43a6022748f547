/*
 * Lists six ways, 0 to 5, to combine a new clip or region with the current one; replace is zero
 * and so the default.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum CombineMode : uint
        {
            CombineModeReplace = 0x00000000,
            CombineModeIntersect = 0x00000001,
            CombineModeUnion = 0x00000002,
            CombineModeXOR = 0x00000003,
            CombineModeExclude = 0x00000004,
            CombineModeComplement = 0x00000005,
        }
    }
}
