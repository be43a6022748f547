using System;

namespace Cyledex.AX.Documents.Pdf.Conversion
{
    /// <summary>
    /// Options for configuring the process of converting PDF documents to images.
    /// </summary>
    public class DocImageConversionOptions
    {
        /// <summary>
        /// Creates new instance of <see cref="DocImageConversionOptions"/> class
        /// </summary>
        /// <param name="imageFormat">The format the PDF document pages will be converted to</param>
        public DocImageConversionOptions(DocImageFormat imageFormat)
        {
            // ImageFormat can only be set here, while resolution and page range stay adjustable
            // after construction.
            this.ImageFormat = imageFormat;
        }

        /// <summary>
        /// The format the PDF document pages will be converted to
        /// </summary>
        public DocImageFormat ImageFormat { get; }

        /// <summary>
        /// Image resolution in Dots Per Inch (DPI).
        /// </summary>
        public int ImageResolution { get; set; } = 300;

        /// <summary>
        /// The number of the first page that needs to be converted.
        /// </summary>
        public int StartPage { get; set; }

        /// <summary>
        /// The number of the last page that needs to be converted.
        /// </summary>
        public int EndPage { get; set; } = Int32.MaxValue;
    }
}
