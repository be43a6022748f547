/*
 * Stands for a save-state record that carries no data, so its size equals the 8-byte
 * Record.HEADER_SIZE.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class SaveDcRecord : Record
    {
        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_SAVEDC; }
        }

        public override uint Size
        {
            get { return 8; }
        }

        public override string ToString()
        {
            return "Save Device Context";
        }
    }
}
