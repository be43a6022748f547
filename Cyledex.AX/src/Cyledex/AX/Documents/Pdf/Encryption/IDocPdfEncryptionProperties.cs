/*
 * Settings for encrypting a PDF: permission flags for each kind of use, the algorithm to apply,
 * and the user and owner passwords.
 */
namespace Cyledex.AX.Documents.Pdf.Encryption
{
    public interface IDocPdfEncryptionProperties
    {
        /// <summary>
        /// Each Allow flag grants one kind of use of the encrypted document.
        /// </summary>
        bool AllowModifyContents { get; set; }

        bool AllowCopy { get; set; }

        bool AllowModifyAnnotations { get; set; }

        bool AllowFillIn { get; set; }

        bool AllowScreenReaders { get; set; }

        bool AllowAssembly { get; set; }

        bool AllowPrinting { get; set; }

        DocPdfEncryptionAlgorithm EncryptionAlgorithm { get; set; }

        string UserPassword { get; set; }

        string OwnerPassword { get; set; }
    }
}
