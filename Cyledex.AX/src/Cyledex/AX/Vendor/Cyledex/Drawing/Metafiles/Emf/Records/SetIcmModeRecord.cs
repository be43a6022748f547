/*
 * Stores the color-management mode of a set-ICM-mode record, 12 bytes in size: the 8-byte header
 * plus one 4-byte value.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class SetIcmModeRecord : Record
    {
        public SetIcmModeRecord(Enums.IcmMode icmMode)
        {
            IcmMode = icmMode;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_SETICMMODE; }
        }

        public override uint Size
        {
            get { return 12; }
        }

        public Enums.IcmMode IcmMode { get; private set; }

        public override string ToString()
        {
            // An IcmMode value with no name in the enum prints as its number.
            return string.Format("Set Icm Mode '{0}'", IcmMode);
        }
    }
}
