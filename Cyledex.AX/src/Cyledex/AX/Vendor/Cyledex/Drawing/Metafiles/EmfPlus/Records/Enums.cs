/*
 * Gives path point kinds and point flags as bytes, with the same numbers as
 * Metafiles.PathPointType and PathPointTypeFlags, so a byte cast carries each name across.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.EmfPlus.Records
{
    internal partial class Enums
    {
        internal enum PathPointType : byte
        {
            PathPointTypeStart = 0,
            PathPointTypeLine = 1,
            PathPointTypeBezier = 3,
        }

        [Flags]
        internal enum PathPointTypeFlags : byte
        {
            PathPointTypeDashMode = 1,
            PathPointTypePathMarker = 2,
            PathPointTypeCloseSubpath = 8,
        }
    }
}
