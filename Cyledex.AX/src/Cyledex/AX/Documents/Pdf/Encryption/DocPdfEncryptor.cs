using System;
using System.IO;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Documents.Pdf.Encryption
{
    /// <summary>
    /// Type that supports encrypting (protecting) and decrypting (un-protecting) a PDF document.
    /// </summary>
    public static class DocPdfEncryptor
    {
        /// <summary>
        /// The gateway is resolved from the container on every call instead of being cached.
        /// </summary>
        private static PdfServiceGateway PdfService()
        {
            return Bootstrapper.GetService<PdfServiceGateway>();
        }

        /// <summary>
        /// Creates an encrypted (password protected) copy of the input PDF document using the specified encryption parameters.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="destinationDocument">The destination document.</param>
        /// <param name="encryptionProperties">The encryption properties.</param>
        /// <exception cref="System.ArgumentNullException">
        /// sourceDocument
        /// or
        /// destinationDocument
        /// or
        /// encryptionProperties
        /// or
        /// encryptionProperties
        /// </exception>
        /// <exception cref="System.Exception">Source and destination document streams should be different!</exception>
        public static void EncryptPdf(Stream sourceDocument, Stream destinationDocument,
                                      IDocPdfEncryptionProperties encryptionProperties)
        {
            // The license is checked before the arguments, so an unlicensed caller gets the
            // license failure even when the arguments are invalid.
            DocFullEditionFeature.PdfSecurity.CheckLicense();

            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument),
                                                Messages.ValidationSourceDocumentStreamMissing);

            if (destinationDocument == null)
                throw new ArgumentNullException(nameof(destinationDocument),
                                                Messages.ValidationDestinationDocumentStreamMissing);

            // Reference equality only: two different stream objects over the same file are not
            // caught.
            if (sourceDocument == destinationDocument)
                throw new Exception(Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);

            if (encryptionProperties == null)
                throw new ArgumentNullException(nameof(encryptionProperties),
                                                Messages.PdfDocumentEncryptionPropertiesMissing);

            // A user password is required to encrypt, so the constructor that takes no password
            // cannot be used here as it stands.
            if (string.IsNullOrEmpty(encryptionProperties.UserPassword))
                throw new ArgumentNullException(nameof(encryptionProperties),
                                                Messages.PdfDocumentEncryptionUserPasswordMissing);

            PdfEncryptionPropertiesDto props = ToPdfEncryptionPropertiesDto(encryptionProperties);

            // The source is read sequentially and the payload is disposed once the service call
            // returns; the caller still owns both streams.
            using (var input = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
            {
                PdfService().EncryptPdf(input, props, destinationDocument);
            }
        }

        /// <summary>
        /// Determines whether the PDF document is encrypted (protected).
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static bool IsEncrypted(Stream sourceDocument)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument),
                                                Messages.ValidationSourceDocumentStreamMissing);

            using (var input = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
            {
                return PdfService().IsEncrypted(input);
            }
        }

        /// <summary>
        /// Creates a non-encrypted (unprotected) copy of the input PDF document using the specified user password and optional owner password. If the owner password is specified, it should match the one specified when encrypting the document using the "DocPdfEncryptor.EncryptPdf" method. The owner password is needed to set the filled in form fields in the "non-encrypted" copy of the document.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="destinationDocument">The destination document.</param>
        /// <param name="userPassword">The user password.</param>
        /// <param name="ownerPassword">The owner password.</param>
        /// <exception cref="System.ArgumentNullException">
        /// sourceDocument
        /// or
        /// destinationDocument
        /// or
        /// encryptionProperties
        /// </exception>
        /// <exception cref="System.Exception">
        /// Source and destination document streams should be different!
        ///  or
        /// User password should be provided!
        /// </exception>
        public static void DecryptPdf(Stream sourceDocument, Stream destinationDocument, string userPassword,
                                      string ownerPassword = null)
        {
            // IsEncrypted and ReadSecuritySettings skip this license check; only encrypting and
            // decrypting require it.
            DocFullEditionFeature.PdfSecurity.CheckLicense();

            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument),
                                                Messages.ValidationSourceDocumentStreamMissing);

            if (destinationDocument == null)
                throw new ArgumentNullException(nameof(destinationDocument),
                                                Messages.ValidationDestinationDocumentStreamMissing);

            if (sourceDocument == destinationDocument)
                throw new Exception(Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);

            // Whitespace is rejected here, while EncryptPdf rejects only null or empty.
            if (string.IsNullOrWhiteSpace(userPassword))
                throw new Exception(Messages.PdfDocumentDecryptionUserPasswordMissing);

            using (var input = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
            {
                // The owner password may be null; it is passed to the service unchanged.
                PdfService().DecryptPdf(input, userPassword, ownerPassword, destinationDocument);
            }
        }

        /// <summary>
        /// Reads the provided PDF file's security settings.
        /// </summary>
        /// <param name="sourceDocument">The source PDF document's stream.</param>
        /// <param name="openPassword">The open password.</param>
        /// <exception cref="System.ArgumentNullException">
        /// sourceDocument</exception>
        /// <returns>The security settings found in the specified file.</returns>
        public static IDocPdfEncryptionProperties ReadSecuritySettings(Stream sourceDocument, string openPassword = null)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentMissing);

            using (var input = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
            {
                // The open password is fed back into the result, so it becomes both the user and
                // owner password when not blank.
                return ToDocPdfEncryptionProperties(PdfService().ReadPdfSecuritySettings(input, openPassword), openPassword);
            }
        }

        #region Helpers

        private static PdfEncryptionPropertiesDto ToPdfEncryptionPropertiesDto(IDocPdfEncryptionProperties dal)
        {
            return new PdfEncryptionPropertiesDto()
            {
                EncryptionAlgorithm = dal.EncryptionAlgorithm.ToString(),
                UserPassword = dal.UserPassword,
                OwnerPassword = dal.OwnerPassword,
                AllowModifyContents = dal.AllowModifyContents,
                AllowCopy = dal.AllowCopy,
                AllowModifyAnnotations = dal.AllowModifyAnnotations,
                AllowFillIn = dal.AllowFillIn,
                AllowScreenReaders = dal.AllowScreenReaders,
                AllowAssembly = dal.AllowAssembly,
                AllowPrinting = dal.AllowPrinting
            };
        }

        private static IDocPdfEncryptionProperties ToDocPdfEncryptionProperties(PdfEncryptionPropertiesDto dto,
                                                                                string openPassword)
        {
            DocPdfEncryptionAlgorithm encryptionAlgorithm;
            // If the name does not parse, the algorithm is the enum's default value, which
            // replaces the AES-128 default set by the constructor.
            Enum.TryParse(dto.EncryptionAlgorithm, out encryptionAlgorithm);
            // The owner password from the document cannot be read back; it is the open password,
            // or a random one when no open password is given.
            var result = new DocPdfEncryptionProperties(openPassword)
            {
                EncryptionAlgorithm = encryptionAlgorithm,
                AllowAssembly = dto.AllowAssembly,
                AllowCopy = dto.AllowCopy,
                AllowFillIn = dto.AllowFillIn,
                AllowModifyAnnotations = dto.AllowModifyAnnotations,
                AllowModifyContents = dto.AllowModifyContents,
                AllowPrinting = dto.AllowPrinting,
                AllowScreenReaders = dto.AllowScreenReaders,
            };

            return result;
        }

        #endregion
    }
}
