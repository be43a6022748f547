/*
 * Byte-sized point kinds and flags; None lets an empty flag set print by name.
 */
using System;

namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles
{
    internal enum PathPointType : byte
    {
        Start = 0,
        Line = 1,
        Bezier = 3
    }

    [Flags]
    internal enum PathPointTypeFlags : byte
    {
        None = 0,
        DashMode = 1,
        Marker = 2,
        CloseSubpath = 8
    }
}
