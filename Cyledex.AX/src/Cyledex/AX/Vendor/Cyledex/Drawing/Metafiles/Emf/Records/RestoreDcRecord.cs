/*
 * Carries the saved-state number of a restore record, 12 bytes in size: the 8-byte header plus the
 * one 32-bit SavedDC value.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class RestoreDcRecord : Record
    {
        public RestoreDcRecord(int savedDC)
        {
            SavedDC = savedDC;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_RESTOREDC; }
        }

        public override uint Size
        {
            get { return 12; }
        }

        public int SavedDC { get; private set; }

        public override string ToString()
        {
            // SavedDC 1 prints as "Restore Device Context [1]".
            return string.Format("Restore Device Context [{0}]", SavedDC);
        }
    }
}
