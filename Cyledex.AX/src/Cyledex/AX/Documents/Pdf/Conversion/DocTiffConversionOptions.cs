namespace Cyledex.AX.Documents.Pdf.Conversion
{
    /// <summary>
    /// Represents TIFF compression options for image creation.
    /// </summary>
    public enum DocTiffCompression
    {
        /// <summary>
        /// No compression.
        /// </summary>
        None,
        /// <summary>
        /// CCITT T.3 bi-level (1 bit per pixel) compression.
        /// </summary>
        Ccitt3,
        /// <summary>
        /// CCITT T.4 bi-level (1 bit per pixel) compression.
        /// </summary>
        Ccitt4,
        /// <summary>
        /// LZW compression.
        /// </summary>
        Lzw,
        /// <summary>
        /// MacPaint version 1 bi-level (1 bit per pixel) compression.
        /// </summary>
        MacintoshPackBits
    }

    /// <summary>
    /// Represents TIFF options for PDF to image conversion.
    /// </summary>
    public class DocTiffConversionOptions : DocImageConversionOptions
    {
        /// <summary>
        /// Left at the enum default, which MapColorDepth turns into Auto unless it is one of the
        /// listed bit depths.
        /// </summary>
        DocImageColorDepth _colorDepth;
        /// <summary>
        /// LZW is the initial compression, the same value the converter uses when no TIFF options
        /// are given.
        /// </summary>
        DocTiffCompression _compression = DocTiffCompression.Lzw;

        /// <summary>
        /// Initializes a new <see cref="DocTiffConversionOptions"/> instance.
        /// </summary>
        public DocTiffConversionOptions()
            : base(DocImageFormat.Tiff) { }

        /// <summary>
        /// Gets or sets TIFF compression mode used during generation.
        /// </summary>
        public DocTiffCompression Compression { get { return _compression; } set { _compression = value; } }
        /// <summary>
        /// Gets or sets the color depth used when creating the output image.
        /// </summary>
        public DocImageColorDepth ColorDepth { get { return _colorDepth; } set { _colorDepth = value; } }
    }
}
