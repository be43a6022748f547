/*
 * Holds the target point of a move-to record, with the same 16-byte layout as LineToRecord (a
 * header plus one PointL), but exposed as Offset.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class MoveToExRecord : Record
    {
        public MoveToExRecord(Structures.PointL offset)
        {
            Offset = offset;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_MOVETOEX; }
        }

        public override uint Size
        {
            get { return 16; }
        }

        public Structures.PointL Offset { get; private set; }

        public override string ToString()
        {
            // A default PointL prints as "Move To [0, 0]".
            return string.Format("Move To {0}", Offset);
        }
    }
}
