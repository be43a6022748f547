/*
 * Numbers the ten object kinds 0 to 9 as uint. Zero is ObjectTypeInvalid, so a field left at its
 * default reads as invalid rather than as a real object kind.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum ObjectType : uint
        {
            ObjectTypeInvalid = 0x00000000,
            ObjectTypeBrush = 0x00000001,
            ObjectTypePen = 0x00000002,
            ObjectTypePath = 0x00000003,
            ObjectTypeRegion = 0x00000004,
            ObjectTypeImage = 0x00000005,
            ObjectTypeFont = 0x00000006,
            ObjectTypeStringFormat = 0x00000007,
            ObjectTypeImageAttributes = 0x00000008,
            ObjectTypeCustomLineCap = 0x00000009,
        }
    }
}
