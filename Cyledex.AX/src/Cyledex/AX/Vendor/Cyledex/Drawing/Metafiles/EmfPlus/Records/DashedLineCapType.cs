/*
 * Names dash cap shapes 0, 2 and 3; no member takes the value 1.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum DashedLineCapType
        {
            DashedLineCapTypeFlat = 0,
            DashedLineCapTypeRound = 2,
            DashedLineCapTypeTriangle = 3,
        }
    }
}
