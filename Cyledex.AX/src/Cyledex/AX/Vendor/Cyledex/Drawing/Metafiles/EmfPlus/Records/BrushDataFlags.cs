/*
 * Bit flags for optional brush data, so several combine into one value, e.g. BrushDataTransform |
 * BrushDataPresetColors = 0x6.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum BrushDataFlags : uint
        {
            BrushDataPath = 0x00000001,
            BrushDataTransform = 0x00000002,
            BrushDataPresetColors = 0x00000004,
            BrushDataBlendFactorsH = 0x00000008,
            BrushDataBlendFactorsV = 0x00000010,

            /// <summary>
            /// Bit 0x20 has no name; the flags skip from 0x10 to 0x40.
            /// </summary>
            BrushDataFocusScales = 0x00000040,
            BrushDataIsGammaCorrected = 0x00000080,

            BrushDataDoNotTransform = 0x00000100,
        }
    }
}
