using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Base of the options a document is saved with; the type picks the output format.
    /// </summary>
    [ComVisible(true)]
    public abstract class SaveOptions
    {
        public static WordSaveOptions Word => new WordSaveOptions();

        public static PdfSaveOptions Pdf => new PdfSaveOptions();

        public static XpsSaveOptions Xps => new XpsSaveOptions();
    }

    /// <summary>
    /// Saves as DOCX.
    /// </summary>
    [ComVisible(true)]
    public class WordSaveOptions : SaveOptions
    {
        /// <summary>
        /// How files the document links to are handled when it is saved.
        /// </summary>
        public LinkedFilesHandling LinkedFilesHandling { get; } = new LinkedFilesHandling();
    }

    /// <summary>
    /// Base of the options for laid-out (paged) output.
    /// </summary>
    [ComVisible(true)]
    public abstract class FixedDocumentSaveOptions : SaveOptions
    {
    }

    /// <summary>
    /// Saves as PDF.
    /// </summary>
    [ComVisible(true)]
    public class PdfSaveOptions : FixedDocumentSaveOptions
    {
        /// <summary>
        /// Gets or sets the encryption applied while saving, or null for none.
        /// </summary>
        public PdfEncryption Encryption { get; set; }

        /// <summary>
        /// Gets or sets which outline entries the PDF gets.
        /// </summary>
        public PdfBookmarkCreation BookmarkCreation { get; set; }

        /// <summary>
        /// Gets or sets whether viewers smooth the images when they scale them.
        /// </summary>
        public bool IsImageInterpolationEnabled { get; set; }
    }

    /// <summary>
    /// Saves as XPS.
    /// </summary>
    [ComVisible(true)]
    public class XpsSaveOptions : FixedDocumentSaveOptions
    {
    }

    /// <summary>
    /// The passwords and permissions a saved PDF is protected with.
    /// </summary>
    [ComVisible(true)]
    public class PdfEncryption
    {
        public string UserPassword { get; set; }

        public string OwnerPassword { get; set; }

        public PdfPrintPermission PrintPermission { get; set; }

        /// <summary>
        /// Gets or sets what readers may do; null forbids everything.
        /// </summary>
        public PdfPermissions Permissions { get; set; }
    }
}
