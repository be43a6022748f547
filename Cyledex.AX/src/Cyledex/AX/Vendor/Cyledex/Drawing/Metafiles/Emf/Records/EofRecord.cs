/*
 * Stands for the end-of-file record, which keeps no data of its own.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class EofRecord : Record
    {
        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_EOF; }
        }

        public override uint Size
        {
            // Fixed at 20 bytes even though the class stores nothing beyond its type.
            get { return 20; }
        }

        public override string ToString()
        {
            return "EOF";
        }
    }
}
