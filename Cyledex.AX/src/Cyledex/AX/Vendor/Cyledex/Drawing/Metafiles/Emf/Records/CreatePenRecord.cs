/*
 * Holds the values of a pen-creation record, all set once by the constructor and read-only after
 * it. The record reports a fixed 28-byte size and a description with the color in hex.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class CreatePenRecord : Record, IObjectRecord
    {
        public CreatePenRecord(uint objectIndex, Enums.PenStyle style, int width, int color)
        {
            ObjectIndex = objectIndex;
            Style = style;
            Width = width;
            Color = color;
        }

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_CREATEPEN; }
        }

        public override uint Size
        {
            // Size stays 28 whatever the field values are.
            get { return 28; }
        }

        public uint ObjectIndex { get; private set; }

        public Enums.PenStyle Style { get; private set; }

        public int Width { get; private set; }

        public int Color { get; private set; }

        public override string ToString()
        {
            // The x6 format pads the color to at least six hex digits, so 255 prints as 0x0000ff,
            // while a negative value prints all eight digits.
            return string.Format("Create Pen [{0}], Style: {1}, Width: {2}, Color: 0x{3}", ObjectIndex, Style, Width, Color.ToString("x6"));
        }
    }
}
