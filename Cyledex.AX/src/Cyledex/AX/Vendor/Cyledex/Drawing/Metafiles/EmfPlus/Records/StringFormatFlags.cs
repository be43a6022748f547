/*
 * String layout bit flags that combine, e.g. StringFormatNoWrap | StringFormatNoClip = 0x5000. The
 * enum must stay uint-backed, as StringFormatBypassGDI uses the top bit, 0x80000000, which does
 * not fit a signed int.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum StringFormatFlags : uint
        {
            StringFormatDirectionRightToLeft = 0x00000001,
            StringFormatDirectionVertical = 0x00000002,
            StringFormatNoFitBlackBox = 0x00000004,
            StringFormatDisplayFormatControl = 0x00000020,
            StringFormatNoFontFallback = 0x00000400,
            StringFormatMeasureTrailingSpaces = 0x00000800,
            StringFormatNoWrap = 0x00001000,
            StringFormatLineLimit = 0x00002000,
            StringFormatNoClip = 0x00004000,

            StringFormatBypassGDI = 0x80000000,
        }
    }
}
