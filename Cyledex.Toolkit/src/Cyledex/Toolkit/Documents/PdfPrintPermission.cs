using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the PDF permissions to print the document.
    /// </summary>
    [ComVisible(true)]
    public enum PdfPrintPermission
    {
        /// <summary>
        /// Printing of the document content is not permitted only 
        /// if PdfDocumentPublishOptions.EncryptionType is Aes128 or Aes256
        /// and PdfDocumentPublishOptions.ExtensibleMetadata is false.
        /// 
        /// NOTE: <br />
        /// This value can do not harm to any document so it's recommended to specify it
        /// if PdfDocumentPublishOptions.EncryptionType is Aes128 or Aes256 and  PdfDocumentPublishOptions.ExtensibleMetadata is false.
        /// Otherwise it have no effect.
        /// </summary>
        None,

        /// <summary>
        /// Printing is permitted at a low resolution.
        /// </summary>
        LowResolution,

        /// <summary>
        /// Printing is permitted to a high resolution.
        /// </summary>
        HighResolution
    }
}
