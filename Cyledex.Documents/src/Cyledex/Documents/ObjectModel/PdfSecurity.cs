using System.Runtime.InteropServices;

// Written for this build: the PDF encryption settings PdfSaveOptions.Encryption holds and the PDF
// builder applies (PDFsharp's security handler).
namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Passwords and permissions of an encrypted PDF.
    /// </summary>
    [ComVisible(true)]
    public sealed class PdfEncryption
    {
        /// <summary>Gets or sets the password needed to open the document.</summary>
        public string UserPassword { get; set; }

        /// <summary>Gets or sets the password that gives full access.</summary>
        public string OwnerPassword { get; set; }

        /// <summary>Gets or sets what a reader may do; null forbids everything.</summary>
        public PdfPermissions Permissions { get; set; }
    }

    /// <summary>
    /// What the readers of an encrypted PDF may do.
    /// </summary>
    [ComVisible(true)]
    public sealed class PdfPermissions
    {
        /// <summary>Permissions that allow nothing.</summary>
        public static PdfPermissions ForbidAll
        {
            get { return new PdfPermissions(); }
        }

        public bool AccessibilityExtractContent { get; set; }

        public bool AssembleDocument { get; set; }

        public bool ExtractContent { get; set; }

        public bool FillInForms { get; set; }

        public bool ModifyAnnotations { get; set; }

        public bool ModifyDocument { get; set; }

        public PdfPrintPermission Print { get; set; }

        /// <summary>
        /// True when every permission is granted, so the document needs no security handler.
        /// </summary>
        internal bool AllowsAll()
        {
            return AccessibilityExtractContent && AssembleDocument && ExtractContent && FillInForms
                && ModifyAnnotations && ModifyDocument && Print == PdfPrintPermission.HighResolution;
        }
    }
}
