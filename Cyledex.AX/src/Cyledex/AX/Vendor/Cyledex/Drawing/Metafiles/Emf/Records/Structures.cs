/*
 * Groups the value types the records use for points, rectangles, sizes and transforms. Each has
 * public mutable fields and a bracketed ToString for when a record formats one.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    /// <summary>
    /// This class exists only to group the structures together, so that they can be hidden from 
    /// intellisense (as their not visible due to being "internal").
    /// </summary>
    internal class Structures
    {
        /// <summary>
        /// Signed 32-bit coordinates, and since this is a struct every assignment copies it, so
        /// editing a copy leaves a record's value unchanged.
        /// </summary>
        public struct PointL
        {
            public int X;
            public int Y;

            public override string ToString()
            {
                return string.Format("[{0}, {1}]", X, Y);
            }
        }

        /// <summary>
        /// Edges are signed 32-bit values, and HeaderRecord.ToString takes width as Right minus
        /// Left.
        /// </summary>
        public struct RectL
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public override string ToString()
            {
                return string.Format("[{0}, {1}], [{2}, {3}]", Left, Top, Right, Bottom);
            }
        }

        /// <summary>
        /// Unlike PointL, both parts are unsigned, so they can't be negative, and HeaderRecord.DpiX
        /// and DpiY divide by them.
        /// </summary>
        public struct SizeL
        {
            public uint X;
            public uint Y;

            public override string ToString()
            {
                return string.Format("[{0}, {1}]", X, Y);
            }
        }

        /// <summary>
        /// Six floats: the four matrix terms M11 to M22 and the offsets Dx and Dy.
        /// </summary>
        public struct XForm
        {
            public float M11;
            public float M12;
            public float M21;
            public float M22;
            public float Dx;
            public float Dy;

            public override string ToString()
            {
                return string.Format("[{0}, {1}], [{2}, {3}]", M11, M12, M21 - M22, Dx - Dy);
            }
        }
    }
}
