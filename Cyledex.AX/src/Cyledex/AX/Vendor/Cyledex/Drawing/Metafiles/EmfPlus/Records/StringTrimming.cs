/*
 * Six uint trimming modes, 0 to 5: none, cut at a character or word, or end with an ellipsis
 * placed by character, word or path.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum StringTrimming : uint
        {
            StringTrimmingNone = 0x00000000,
            StringTrimmingCharacter = 0x00000001,
            StringTrimmingWord = 0x00000002,
            StringTrimmingEllipsisCharacter = 0x00000003,
            StringTrimmingEllipsisWord = 0x00000004,
            StringTrimmingEllipsisPath = 0x00000005,
       }
    }
}
