/*
 * Holds, as ObjectIndex, the object to select, the same kind of index CreatePenRecord carries. It
 * is 12 bytes in size: the 8-byte header plus that one 32-bit index.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class SelectObjectRecord : Record
    {
        public SelectObjectRecord(uint objectIndex)
        {
            ObjectIndex = objectIndex;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_SELECTOBJECT; }
        }

        public override uint Size
        {
            get { return 12; }
        }

        public uint ObjectIndex { get; private set; }

        public override string ToString()
        {
            // Index 3 prints as "Select Object [3]".
            return string.Format("Select Object [{0}]", ObjectIndex);
        }
    }
}
