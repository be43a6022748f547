/*
 * Three uint alignments, 0 to 2; near is zero and so the default.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum StringAlignment : uint
        {
            StringAlignmentNear = 0x00000000,
            StringAlignmentCenter = 0x00000001,
            StringAlignmentFar = 0x00000002,
        }
    }
}
