/*
 * Lists line dash styles 0 to 5, the same numbers DashStyle uses, so a cast between the two keeps
 * each name.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        [Flags]
        internal enum LineStyle
        {
            LineStyleSolid = 0,
            LineStyleDash = 1,
            LineStyleDot = 2,
            LineStyleDashDot = 3,
            LineStyleDashDotDot = 4,
            LineStyleCustom = 5,
        }
    }
}
