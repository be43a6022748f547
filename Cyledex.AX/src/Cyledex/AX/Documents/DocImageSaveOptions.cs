namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Class that defines additional options for saving a document to an Image format.
    /// </summary>
    public class DocImageSaveOptions : DocSaveOptions
    {
        /// <summary>
        /// The DPI fields start at 0 when the constructor is called directly. Only the factory
        /// methods set 200.
        /// </summary>
        private float _dpiX;
        private float _dpiY;
        private DocImageColorDepth _colorDepth;
        private float _scaleX = 1f;
        private float _scaleY = 1f;
        /// <summary>
        /// Quality defaults to 100, the highest JPEG quality.
        /// </summary>
        private int _quality = 100;

        /// <param name="format">The format the document is saved to.</param>
        protected DocImageSaveOptions(DocSaveFormat format) : base(format)
        {
        }

        /// <summary>
        /// Gets the default options for saving a document to BMP format.
        /// </summary>
        /// <returns>An instance of <see cref="DocImageSaveOptions">DocImageSaveOptions</see> class with the default options for saving a document to BMP format.</returns>
        public static DocImageSaveOptions SaveAsBmp()
        {
            return new DocImageSaveOptions(DocSaveFormat.Bmp)
            {
                DpiX = 200,
                DpiY = 200,
                ColorDepth = DocImageColorDepth.Default,
                Quality = 100
            };
        }

        /// <summary>
        /// Gets the default options for saving a document to Gif format.
        /// </summary>
        /// <returns>An instance of <see cref="DocImageSaveOptions">DocImageSaveOptions</see> class with the default options for saving a document to Gif format.</returns>
        public static DocImageSaveOptions SaveAsGif()
        {
            return new DocImageSaveOptions(DocSaveFormat.Gif)
            {
                DpiX = 200,
                DpiY = 200,
                ColorDepth = DocImageColorDepth.Default,
                Quality = 100
            };
        }

        /// <summary>
        /// Gets the default options for saving a document to Jpeg format.
        /// </summary>
        /// <returns>An instance of <see cref="DocImageSaveOptions">DocImageSaveOptions</see> class with the default options for saving a document to Jpeg format.</returns>
        public static DocImageSaveOptions SaveAsJpeg(DocImageColorDepth colorDepth = DocImageColorDepth.Default, int quality = 100)
        {
            // Quality is passed through unchecked, so the caller must keep it within the encoder's
            // accepted range.
            return new DocImageSaveOptions(DocSaveFormat.Jpeg)
            {
                DpiX = 200,
                DpiY = 200,
                ColorDepth = colorDepth,
                Quality = quality
            };
        }

        /// <summary>
        /// Gets the default options for saving a document to Png format.
        /// </summary>
        /// <returns>An instance of <see cref="DocImageSaveOptions">DocImageSaveOptions</see> class with the default options for saving a document to Png format.</returns>
        public static DocImageSaveOptions SaveAsPng(DocImageColorDepth colorDepth = DocImageColorDepth.Default)
        {
            return new DocImageSaveOptions(DocSaveFormat.Png)
            {
                DpiX = 200,
                DpiY = 200,
                ColorDepth = colorDepth,
                Quality = 100
            };
        }

        /// <summary>
        /// Gets the default options for saving a document to Emf format.
        /// </summary>
        /// <returns>An instance of <see cref="DocImageSaveOptions">DocImageSaveOptions</see> class with the default options for saving a document to Emf format.</returns>
        public static DocImageSaveOptions SaveAsEmf()
        {
            // EMF is scaled rather than given a DPI. Each axis gets its own factor from 300 over a
            // measured value: 300 / 81.551796 ≈ 3.679 horizontally and 300 / 81.642815 ≈ 3.675
            // vertically. DpiX and DpiY stay 0 here.
            return new DocImageSaveOptions(DocSaveFormat.Emf)
            {
                ScaleX = (300f / 81.551796f),
                ScaleY = (300f / 81.642815f),
                Quality = 100
            };
        }
        /// <summary>
        /// DPI in X direction.
        /// </summary>
        public float DpiX
        {
            get { return this._dpiX; }
            set { this._dpiX = value; }
        }
        /// <summary>
        /// DPI in Y direction.
        /// </summary>
        public float DpiY
        {
            get { return this._dpiY; }
            set { this._dpiY = value; }
        }
        /// <summary>
        /// Scale image horizontally.
        /// </summary>
        public float ScaleX
        {
            get { return this._scaleX; }
            set { this._scaleX = value; }
        }
        /// <summary>
        /// Scale image vertically.
        /// </summary>
        public float ScaleY
        {
            get { return this._scaleY; }
            set { this._scaleY = value; }
        }
        /// <summary>
        /// Color depth of a saved document.
        /// </summary>
        public DocImageColorDepth ColorDepth
        {
            get { return this._colorDepth; }
            set { this._colorDepth = value; }
        }
        /// <summary>
        /// Quality of the file saved. Only makes sense for JPEG format.
        /// </summary>
        public int Quality
        {
            get { return this._quality; }
            set { this._quality = value; }
        }
    }
}
