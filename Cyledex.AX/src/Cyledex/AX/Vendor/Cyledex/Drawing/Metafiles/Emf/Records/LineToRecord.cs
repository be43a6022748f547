/*
 * Holds the end point of a line-drawing record, 16 bytes in size: the 8-byte record header plus
 * the two 32-bit coordinates of a PointL.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class LineToRecord : Record
    {
        public LineToRecord(Structures.PointL point)
        {
            Point = point;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_LINETO; }
        }

        public override uint Size
        {
            get { return 16; }
        }

        public Structures.PointL Point { get; private set; }

        public override string ToString()
        {
            // Formats the point through PointL.ToString, e.g. "Line To [10, 20]".
            return string.Format("Line To {0}", Point);
        }
    }
}
