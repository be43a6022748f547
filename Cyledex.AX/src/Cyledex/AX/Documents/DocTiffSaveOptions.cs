using Cyledex.AX.CompositionRoot;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Options for saving documents as TIFF images
    /// </summary>
    public class DocTiffSaveOptions : DocImageSaveOptions
    {
        /// <summary>
        /// Creates new <see cref="DocTiffSaveOptions"/> instance with default settings.
        /// </summary>
        protected DocTiffSaveOptions() : base(DocSaveFormat.Tiff)
        {
        }


        /// <summary>
        /// Creates new <see cref="DocTiffSaveOptions"/> instance for saving multi-pages documents as multi-page TIFF images.
        /// </summary>
        /// <param name="compression">TIFF compression option. The default value is <see cref="DocTiffCompression.Lzw"/></param>
        /// <param name="colorDepth">Color depth (bit depth) of the rendered images. The default value is <see cref="DocImageColorDepth"/>.Default</param>
        /// <returns>An <see cref="DocTiffSaveOptions"/> instance.</returns>
        public static DocTiffSaveOptions SaveAsTiff(DocTiffCompression compression = DocTiffCompression.Lzw, DocImageColorDepth colorDepth = DocImageColorDepth.Default)
        {
            // Both factories set 200 DPI and quality 100, so the only difference between them is
            // ProduceSingleMultiPageTiffImage. Compression and color depth come from the caller,
            // and these values replace any defaults that the base class or the property
            // initializers would give.
            return new DocTiffSaveOptions()
            {
                DpiX = 200,
                DpiY = 200,
                Compression = compression,
                ColorDepth = colorDepth,
                Quality = 100,
                ProduceSingleMultiPageTiffImage = true
            };
        }

        /// <summary>
        /// Creates new <see cref="DocTiffSaveOptions"/> instance for saving multi-pages documents as multiple single-pages TIFF images.
        /// </summary>
        /// <param name="compression">TIFF compression option. The default value is <see cref="DocTiffCompression.Lzw"/></param>
        /// <param name="colorDepth">Color depth (bit depth) of the rendered images. The default value is<see cref="DocImageColorDepth"/>.Default</param>
        /// <returns>Newly created <see cref="DocTiffSaveOptions"/>.</returns>
        public static DocTiffSaveOptions SaveAsSinglePageTiff(DocTiffCompression compression = DocTiffCompression.Lzw, DocImageColorDepth colorDepth = DocImageColorDepth.Default)
        {
            // This sets the same values as SaveAsTiff except that ProduceSingleMultiPageTiffImage
            // is false. A document of N pages then yields N separate TIFF images, for example 5
            // pages give 5 files. Keep the shared values of the two factories in step when
            // changing either one.
            return new DocTiffSaveOptions()
            {
                DpiX = 200,
                DpiY = 200,
                Compression = compression,
                ColorDepth = colorDepth,
                Quality = 100,
                ProduceSingleMultiPageTiffImage = false
            };
        }

        /// <summary>
        /// The TIFF compression scheme/method to use when producing the destination file. 
        /// </summary>
        public DocTiffCompression Compression { get; set; } = DocTiffCompression.Lzw;

        /// <summary>
        /// If the value if <see langword="true"/> multi-pages documents will have all rendered pages saved in a single multi-page TIFF image; 
        /// if the value is <see langword="false"/> (the default) multi-pages documents will have separate single-page TIFF images for each page in the document.
        /// </summary>
        public bool ProduceSingleMultiPageTiffImage { get; set; }
    }
}
