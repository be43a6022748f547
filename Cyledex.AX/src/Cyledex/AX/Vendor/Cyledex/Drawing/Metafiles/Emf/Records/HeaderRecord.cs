/*
 * Describes the metafile header: its bounds and frame, byte, record and handle counts, description
 * text and reference device size. Size grows with the description, and DpiX and DpiY are worked
 * out from the device size in pixels and in millimeters. The setters are internal, so code in the
 * same assembly fills these properties in after construction.
 */
namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles.Emf.Records
{
    internal class HeaderRecord : Record
    {
        /// <summary>
        /// Three header lengths in bytes, and only HEADER_EXTENSION2_SIZE enters Size below.
        /// </summary>
        public const uint HEADER_ORIGINAL_SIZE = 88;
        public const uint HEADER_EXTENSION1_SIZE = 100;
        public const uint HEADER_EXTENSION2_SIZE = 108;

        private const double MILLIMETERS_TO_INCHES = 0.0393701;

        public override Enums.EmfRecordType Type
        {
            get { return Enums.EmfRecordType.EMR_HEADER; }
        }

        public override uint Size
        {
            get
            {
                // Each description character counts two bytes and a null description counts zero,
                // so a 10-character text gives 108 + 20 = 128.
                return (uint)(HEADER_EXTENSION2_SIZE + (2 * (Description == null ? 0 : Description.Length)));
            }
        }

        /// <summary>
        /// RectL is a struct, so changing one edge means assigning a whole new RectL to the
        /// property.
        /// </summary>
        public Structures.RectL Bounds { get; internal set; }

        public Structures.RectL Frame { get; internal set; }

        public uint Bytes { get; internal set; }

        public uint Records { get; internal set; }

        public uint Handles { get; internal set; }

        public string Description { get; internal set; }

        public Structures.SizeL ReferenceDeviceSizePixels { get; internal set; }

        public Structures.SizeL ReferenceDeviceSizeMilimeters { get; internal set; }

        public Structures.SizeL ReferenceDeviceSizeMicrometers { get; internal set; }

        public double DpiX
        {
            // Pixels are divided by the width in inches, so 1920 pixels over 508 mm (about 20
            // inches) gives about 96. A zero millimeter width makes this double division give
            // infinity or NaN rather than throw.
            get { return ReferenceDeviceSizePixels.X / (ReferenceDeviceSizeMilimeters.X * MILLIMETERS_TO_INCHES); }
        }

        public double DpiY
        {
            get { return ReferenceDeviceSizePixels.Y / (ReferenceDeviceSizeMilimeters.Y * MILLIMETERS_TO_INCHES); }
        }

        public override string ToString()
        {
            // Prints the frame's width as Right minus Left and its height as Bottom minus Top.
            return string.Format("Header '[{0}, {1}'", Frame.Right - Frame.Left, Frame.Bottom - Frame.Top);
        }
    }
}
