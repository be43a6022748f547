/*
 * Thirteen bit flags, one per optional pen field, from 0x1 up to 0x1000 with no gap, so any set of
 * them fits in the low 13 bits. For example PenDataStartCap | PenDataEndCap = 0x6, and (flags &
 * PenDataJoin) != 0 tells whether the join bit is set.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum PenDataFlags : uint
        {
            PenDataTransform = 0x00000001,
            PenDataStartCap = 0x00000002,
            PenDataEndCap = 0x00000004,
            PenDataJoin = 0x00000008,
            PenDataMiterLimit = 0x00000010,
            PenDataLineStyle = 0x00000020,

            PenDataDashedLineCap = 0x00000040,

            PenDataDashedLineOffset = 0x00000080,
            PenDataDashedLine = 0x00000100,
            PenDataNonCenter = 0x00000200,
            PenDataCompoundLine = 0x00000400,
            PenDataCustomStartCap = 0x00000800,
            PenDataCustomEndCap = 0x00001000,
        }
    }
}
