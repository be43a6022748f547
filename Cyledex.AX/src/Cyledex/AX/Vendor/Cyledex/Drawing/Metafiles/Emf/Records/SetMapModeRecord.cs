/*
 * Stores the mapping mode of a set-map-mode record, 12 bytes in size: the 8-byte header plus one
 * 4-byte value.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class SetMapModeRecord : Record
    {
        public SetMapModeRecord(Enums.MapMode mapMode)
        {
            MapMode = mapMode;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_SETMAPMODE; }
        }

        public override uint Size
        {
            get { return 12; }
        }

        public Enums.MapMode MapMode { get; private set; }

        public override string ToString()
        {
            // A MapMode value with no name in the enum prints as its number.
            return string.Format("Set Map Mode '{0}'", MapMode);
        }
    }
}
