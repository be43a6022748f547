using Cyledex.AX.Framework;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    /// <summary>
    /// Represents the signature appearance preview options.
    /// </summary>
    public class DocSignatureAppearancePreviewOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocSignatureAppearancePreviewOptions" /> class.
        /// </summary>
        public DocSignatureAppearancePreviewOptions()
        {
            // Starts as an empty string rather than null, so a caller that never sets a signer
            // name gets an empty value.
            SignerName = "";
            PageSize = DocPageSize.A4;
            // The custom width and height are taken from the A4 size once, here. Changing PageSize
            // later does not update them, so they must be set again if they should match a new
            // size.
            PageCustomWidth = PageSize.GetWidth();
            PageCustomHeight = PageSize.GetHeight();

            // Portrait, together with the A4 dimensions above, gives a default page where the
            // height is greater than the width.
            PageOrientation = DocPageOrientation.Portrait;
            PrepareOnlySamplePages = false;
        }


        /// <summary>
        /// Gets or sets the name of the signer displayed in the signature image.
        /// </summary>
        public string SignerName { get; set; }
        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        public DocPageSize PageSize { get; set; }
        /// <summary>
        /// Gets or sets the orientation of the PDF page in the output.
        /// </summary>
        public DocPageOrientation PageOrientation { get; set; }
        /// <summary>
        /// Gets or sets width of the output pdf page. if not assigned default will set.
        /// <para> Unit is pt, where 1 pt = 1/72 inch = 0.352778 mm.</para>
        /// </summary>
        public DocDocumentLength PageCustomWidth { get; set; }
        /// <summary>
        /// Gets or sets height of the output pdf page. if not assigned default will set.
        /// <para> Unit is pt, where 1 pt = 1/72 inch = 0.352778 mm.</para>
        /// </summary>
        public DocDocumentLength PageCustomHeight { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to prepare only sample result document pages.
        /// </summary>
        public bool PrepareOnlySamplePages { get; set; }
    }
}
