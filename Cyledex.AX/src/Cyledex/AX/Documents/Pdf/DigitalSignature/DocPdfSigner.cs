/*
 * Signs PDF streams, checks whether a PDF stream is already signed, and renders a preview of a
 * signature's appearance. Each public method validates its arguments and turns the public Doc
 * option types into a PdfSignatureOptionsDto through GetPdfSignatureOptions and the private
 * enum-mapping extensions. It then hands the work to the PdfServiceGateway taken from the
 * Bootstrapper. Before any conversion, signing also checks the license and the certificate's
 * validity dates and key usage. Selected appearance exceptions from the service are caught and
 * rethrown as the matching public Doc exception types. The class keeps no state between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance;
using Cyledex.AX.Framework;
using Cyledex.AX.Licensing;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.AX.Dynamics.AX.Application.Infrastructure.Pdf;
using ResourceFiles = Cyledex.AX.ResourceFiles;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    /// <summary>
    /// Provides functionality for adding an electronic signature to PDF documents.
    /// </summary>
    public static class DocPdfSigner
    {
        /// <summary>
        /// Gets the PDF service from the <see cref="CompositionRoot"/>.
        /// </summary>
        private static PdfServiceGateway GetPdfService()
        {
            // Nothing is cached in a field, so every public call asks the Bootstrapper for the
            // gateway again.
            return Bootstrapper.GetService<PdfServiceGateway>();
        }

        /// <summary>
        /// Adds an electronic signature to a PDF document.
        /// </summary>
        /// <param name="sourceDocument">Source PDF document</param>
        /// <param name="destinationDocument">Destination PDF document</param>
        /// <param name="externalSignatureInformation">Provides information about the certificate and the signature provider used for signing the source PDF document.</param>
        /// <exception cref="DocCertificateVerificationException">The associated with the signature operation certificate is not valid.</exception>
        /// <exception cref="DocElectronicSignatureSignatureApperanceInvalidUserDefinePageException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> is using <see cref="DocSignatureAppearance.SignatureAppearanceVisibleOnPage">User defined signature appearance page</see> but is not valid.</exception>
        /// <exception cref="ArgumentNullException">A required stream or the certificate is missing.</exception>
        /// <exception cref="LicenseNotFoundException">When calling this method without a licensing context.</exception>
        /// <exception cref="LicenseProductException">When no license was provided to unlock this feature.</exception>
        /// <exception cref="LicenseOperationCountException">When the allowed number of operations for <see cref="LicenseManager"/> for this feature is exceeded.</exception>
        public static void SignPdf(Stream sourceDocument, Stream destinationDocument, IDocExternalSignatureProvider externalSignatureInformation)
        {
            // Runs before any argument check, so an unlicensed caller gets a licensing exception
            // even when the streams are also invalid.
            DocFullEditionFeature.PdfElectronicSignature.CheckLicense();

            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument), ResourceFiles.Localization.Messages.ValidationSourceDocumentStreamMissing);

            if (destinationDocument == null)
                throw new ArgumentNullException(nameof(destinationDocument), ResourceFiles.Localization.Messages.ValidationDestinationDocumentStreamMissing);

            // This compares references only, so two distinct Stream objects over the same
            // underlying data pass this check.
            if (sourceDocument == destinationDocument)
                throw new Exception(ResourceFiles.Localization.Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);

            // The destination must be readable as well as writable. A failure here is reported
            // with ArgumentNullException and the parameter's name, even though the stream is not
            // null.
            if (!destinationDocument.CanRead || !destinationDocument.CanWrite)
                throw new ArgumentNullException(nameof(destinationDocument), ResourceFiles.Localization.Messages.ValidationDestinationStreamNotReadableAndWritable);

            // VerifyCertificate rejects a null certificate, one not yet valid, an expired one, or
            // one without the DigitalSignature key usage, all before any PDF work starts.
            var certificate = externalSignatureInformation.Certificate;
            VerifyCertificate(certificate);

            // When only an open password is given, it doubles as the owner password. For example,
            // OpenPdfPassword "abc" with a null or whitespace OwnerPassword makes OwnerPassword
            // "abc". This assignment writes back to the caller's provider object, so the change
            // remains after the call returns.
            if (!string.IsNullOrWhiteSpace(externalSignatureInformation.OpenPdfPassword) && string.IsNullOrWhiteSpace(externalSignatureInformation.OwnerPassword))
            {
                externalSignatureInformation.OwnerPassword = externalSignatureInformation.OpenPdfPassword;
            }

            // No preview page size is passed, so the DTO gets width and height 0 and Portrait
            // orientation, the defaults used for real signing.
            var pdfSignatureOptions = GetPdfSignatureOptions(externalSignatureInformation.SignatureOptions, externalSignatureInformation.OpenPdfPassword, externalSignatureInformation.OwnerPassword);

            // Wraps the caller's provider so the service can use it for the actual signing
            // operation.
            var signatureProvider = new DocSignatureProvider(externalSignatureInformation);
            try
            {
                // The payload is built from the source stream and disposed when the try block
                // ends, including when the service throws.
                using var src = BinaryPayload.FromStream(sourceDocument);
                // The service writes the signed PDF into destinationDocument, which is why that
                // stream had to be readable and writable.
                GetPdfService().SignPdf(src, pdfSignatureOptions, signatureProvider, destinationDocument);
            }
            catch (PdfSignatureInvalidUserDefinedPageException ex)
            {
                // Only the invalid user-defined page case is translated during signing. The
                // service's message is kept, but the original exception is not attached as an
                // inner exception. Any other service exception propagates unchanged.
                throw new DocElectronicSignatureSignatureApperanceInvalidUserDefinePageException(ex.Message);
            }
        }

        /// <summary>
        /// Checks if a PDF document is already electronically signed.
        /// </summary>
        /// <param name="sourceDocument">Source PDF document</param>
        /// <param name="openPassword">Password to open the encrypted PDF document</param>
        /// <returns><see langword="True"/> if the PDF document is electronically signed; otherwise, <see langword="false"/>.</returns>
        public static bool IsSigned(Stream sourceDocument, string openPassword = null)
        {
            // Unlike SignPdf, this path makes no license check and needs no certificate.
            if (sourceDocument == null)
                throw new ArgumentNullException(nameof(sourceDocument), ResourceFiles.Localization.Messages.ValidationSourceDocumentStreamMissing);

            using var src = BinaryPayload.FromStream(sourceDocument);
            // openPassword is passed through unchanged, with null as its default.
            return GetPdfService().IsDigitallySigned(src, openPassword);
        }

        /// <summary>
        /// Generates an appearance preview of an electronic signature on a PDF document
        /// for testing and verification purposes. The method validates all electronic signature appearance options without
        /// requiring parameters such as a certificate or a signature provider.
        /// </summary>
        /// <param name="destinationDocument">A <see cref="Stream"/> to write the generated PDF document.</param>
        /// <param name="signatureOptions">A <see cref="DocPdfSignatureOptions"/> object that contains customized options used for the electronic signature</param>
        /// <param name="options">Optional costumizable options for the signature appearance preview like: source signature pdf document, page size and page orientation</param>
        /// <exception cref="DocElectronicSignatureSignatureApperanceInvalidUserDefinePageException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> is using <see cref="DocSignatureAppearance.SignatureAppearanceVisibleOnPage">User defined signature appearance page</see> but is not valid.</exception>
        /// <exception cref="DocElectronicSignatureAppearanceRectengleHorizontalOffsetNegativeException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> appearance is set to AutoGenerated, and signature rectangle horizontal offset in the chosen signature position is negative.</exception>
        /// <exception cref="DocElectronicSignatureAppearanceRectengleVerticalOffsetNegativeException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> appearance is set to AutoGenerated, and signature rectangle vertical offset in the chosen signature position is negative.</exception>
        /// <exception cref="DocElectronicSignatureAppearanceRectangleOutsideDocumentAreaException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> appearance is outside of the document visible area (typically when the signature appears on a user defined page and the rectangle is exceeding the pages visible area).</exception>
        /// <exception cref="DocElectronicSignatureSignatureApperanceRectangleToSmallException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> appearance is too small for the auto generated text.</exception>
        /// <exception cref="DocElectronicSignatureSignatureApperanceFontToSmallException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> font size is to small. Minimum size for this operation is 8pt.</exception>
        /// <exception cref="DocElectronicSignatureSignatureApperanceFontToBigException">The <see cref="DocPdfSignatureOptions.SignatureAppearance"/> font size is to big.  Maximum size for this operation is 38pt.</exception>
        public static void GenerateSignatureAppearancePreview(Stream destinationDocument, DocPdfSignatureOptions signatureOptions, DocSignatureAppearancePreviewOptions options = null)
        {
            if (destinationDocument == null)
                throw new ArgumentNullException(nameof(destinationDocument), ResourceFiles.Localization.Messages.ValidationDestinationDocumentStreamMissing);

            // The preview writer needs the same read and write access as signing.
            if (!destinationDocument.CanRead || !destinationDocument.CanWrite)
                throw new ArgumentNullException(nameof(destinationDocument), ResourceFiles.Localization.Messages.ValidationDestinationStreamNotReadableAndWritable);

            if (signatureOptions == null)
                throw new ArgumentNullException(nameof(signatureOptions), ResourceFiles.Localization.Messages.ElectronicSignatureOptionsAndAppearanceMissing);

            // signatureOptions is already known to be non-null here, so this only fails when
            // SignatureAppearance is null, which GetPdfSignatureOptions reads without a check.
            if (signatureOptions == null || signatureOptions.SignatureAppearance == null)
                throw new ArgumentNullException(nameof(signatureOptions), ResourceFiles.Localization.Messages.ElectronicSignatureOptionsAndAppearanceMissing);

            // With no options, the defaults of a new DocSignatureAppearancePreviewOptions are used
            // for the page size, orientation and signer name.
            if (options == null)
                options = new DocSignatureAppearancePreviewOptions();

            if (options.PageSize == DocPageSize.Custom)
            {
                // Both custom dimensions must be strictly greater than zero. For example, width
                // 210 with height 0 throws before any rendering.
                if (!(options.PageCustomWidth > (DocDocumentLength)0) || !(options.PageCustomHeight > (DocDocumentLength)0))
                {
                    throw new Exception(ResourceFiles.Localization.Messages.ElectronicSignaturePreviewCustomPageSizeMissing);
                }
            }

            // Standard sizes take their dimensions from the DocPageSize value; Custom uses the
            // caller's lengths. Both are converted to points. Orientation is passed separately, so
            // width and height are not swapped here.
            var width = options.PageSize != DocPageSize.Custom ? options.PageSize.GetWidth().ToPoints() : options.PageCustomWidth.ToPoints();
            var height = options.PageSize != DocPageSize.Custom ? options.PageSize.GetHeight().ToPoints() : options.PageCustomHeight.ToPoints();

            // The assembly's product name is the default signer name. Any non-empty SignerName
            // replaces it.
            var signerName = new AssemblyInfo(typeof(DocPdfSigner).Assembly).Product;
            if (!string.IsNullOrEmpty(options.SignerName))
            {
                signerName = options.SignerName;
            }

            // Previews never carry passwords. The page size in points and the mapped orientation
            // fill the DTO's preview fields.
            var pdfSignatureOptions = GetPdfSignatureOptions(signatureOptions, null, null, width, height, GetPageOrientation(options.PageOrientation));

            try
            {
                // No certificate or signature provider is involved, so the service only lays out
                // the appearance on a generated page.
                GetPdfService().GenerateSignatureAppearancePreview(pdfSignatureOptions, signerName, destinationDocument);
            }
            catch (PdfSignatureInvalidUserDefinedPageException ex)
            {
                throw new DocElectronicSignatureSignatureApperanceInvalidUserDefinePageException(ex.Message);
            }
            catch (PdfSignatureHorizontalOffsetNegativeException ex)
            {
                throw new DocElectronicSignatureAppearanceRectengleHorizontalOffsetNegativeException(ex.Message);
            }
            catch (PdfSignatureVerticalOffsetNegativeException ex)
            {
                throw new DocElectronicSignatureAppearanceRectengleVerticalOffsetNegativeException(ex.Message);
            }
            catch (PdfSignatureRectangleOutsidePageException ex)
            {
                // Unlike the other catches, this one builds a new localized message from the page
                // size, length unit and orientation instead of reusing the service's text, and it
                // keeps the service exception as the inner exception.
                throw new DocElectronicSignatureAppearanceRectangleOutsideDocumentAreaException(
                    string.Format(ResourceFiles.Localization.Messages.ElectronicSignatureAppearanceRectangleOutsideDocumentArea, options.PageSize.ToPageSizeString(options.PageCustomWidth, options.PageCustomHeight, signatureOptions.SignatureAppearance.SignatureRectangleLengthUnit), options.PageOrientation), ex);
            }
            catch (PdfSignatureRectangleTooSmallException ex)
            {
                throw new DocElectronicSignatureSignatureApperanceRectangleToSmallException(ex.Message);
            }
            catch (PdfSignatureFontTooSmallException ex)
            {
                throw new DocElectronicSignatureSignatureApperanceFontToSmallException(ex.Message);
            }
            catch (PdfSignatureFontTooBigException ex)
            {
                throw new DocElectronicSignatureSignatureApperanceFontToBigException(ex.Message);
            }
        }

        private static PdfSignatureOptionsDto GetPdfSignatureOptions(DocPdfSignatureOptions signatureOptions, string openPdfPassword, string ownerPassword, double previewPageWidth = 0, double previewPageHeight = 0, PdfPageOrientation pdfPageOrientation = PdfPageOrientation.Portrait)
        {
            // Both signatureOptions and its SignatureAppearance are read without null checks, so
            // callers must supply them.
            var signatureAppearance = signatureOptions.SignatureAppearance;

            var signatureRectangle = signatureAppearance.SignatureRectangle;

            // The seal icon is read from the assembly's embedded image resources each time options
            // are built.
            const string SealIconResourceName = "seal.png";
            byte[] sealIconBytes = null;
            try
            {
                var sealIconPath = AssemblyHelper.GetResourcePath(SealIconResourceName, ResourceFiles.ResourceNamespaceMarker.Images);
                sealIconBytes = AssemblyHelper.GetResourceAsByteArray(sealIconPath);
            }
            catch { /* Not critical */ }

            // Appearance type values that are not listed in the mapping become TextOnly.
            var signatureAppearanceType = signatureAppearance.SignatureAppearanceType.ToPdfSignatureAppearanceType();

            // An image-based type without a SignatureImage is downgraded to TextOnly. For example,
            // ImageOnly with a null image produces a text-only appearance.
            if (signatureAppearanceType != PdfSignatureAppearanceType.TextOnly && signatureAppearance.SignatureImage == null)
                signatureAppearanceType = PdfSignatureAppearanceType.TextOnly;

            // The passwords come from the parameters, not from signatureOptions, because SignPdf
            // may have filled OwnerPassword from the open password. Culture and time zone are
            // passed by name and id, and are null when not set.
            var pdfSignatureOptions = new PdfSignatureOptionsDto
            {
                Reason = signatureOptions.Reason,
                Location = signatureOptions.Location,
                ContactInformation = signatureOptions.ContactInformation,
                DigestAlgorithm = signatureOptions.DigestAlgorithm.Name,
                EnsureLTVSignature = signatureOptions.EnsureLTVSignature,
                LtvRevocationSource = signatureOptions.LtvRevocationSource.ToPdfLtvRevocation(),
                SignatureType = signatureOptions.SignatureType.ToPdfSignatureType(),
                OpenPdfPassword = openPdfPassword,
                OwnerPassword = ownerPassword,
                AppearanceVisible = signatureAppearance.Visible,
                AppearanceType = signatureAppearanceType,
                AppearOnPage = signatureAppearance.AppearOnPage.ToPdfAppearOnPage(),
                SignaturePage = signatureAppearance.SignaturePage,
                SignaturePosition = signatureAppearance.SignaturePosition.ToPdfSignaturePosition(),
                RectX = signatureRectangle.X,
                RectY = signatureRectangle.Y,
                RectWidth = signatureRectangle.Width,
                RectHeight = signatureRectangle.Height,
                SignatureRectangleLengthUnit = signatureAppearance.SignatureRectangleLengthUnit.ToString(),
                ShowLabels = signatureAppearance.ShowLabels,
                ShowSigner = signatureAppearance.ShowSigner,
                ShowReason = signatureAppearance.ShowReason,
                ShowLocation = signatureAppearance.ShowLocation,
                ShowContactInformation = signatureAppearance.ShowContactInformation,
                ShowSignatureDate = signatureAppearance.ShowSignatureDate,
                ShowSignatureAppearanceIcon = signatureAppearance.ShowSignatureAppearanceIcon,
                SignedByLabel = signatureAppearance.SignedByLabel,
                ReasonLabel = signatureAppearance.ReasonLabel,
                LocationLabel = signatureAppearance.LocationLabel,
                ContactInformationLabel = signatureAppearance.ContactInformationLabel,
                SignatureDateLabel = signatureAppearance.SignatureDateLabel,
                SignatureDateFormat = signatureAppearance.SignatureDateFormat,
                SignatureCultureInfoName = signatureAppearance.SignatureCultureInfo?.Name,
                SignatureTargetTimeZoneId = signatureAppearance.SignatureTargetTimeZoneInfo?.Id,
                SignatureFont = signatureAppearance.SignatureFont.ToPdfSignatureFont(),
                SignatureFontSize = signatureAppearance.SignatureFontSize,
                SignatureImage = signatureAppearance.SignatureImage,
                SealIconBytes = sealIconBytes,
                PreviewPageWidthPoints = previewPageWidth,
                PreviewPageHeightPoints = previewPageHeight,
                PreviewPageOrientation = pdfPageOrientation,
            };

            // Only appearance types that draw text are checked here. ImageOnly keeps whatever Show
            // flags the caller set, even when all of them are off.
            if (pdfSignatureOptions.AppearanceType == PdfSignatureAppearanceType.TextOnly
                || pdfSignatureOptions.AppearanceType == PdfSignatureAppearanceType.ImageAsBackground
                || pdfSignatureOptions.AppearanceType == PdfSignatureAppearanceType.ImageBelowText)
            {
                // ShowLabels and ShowSignatureAppearanceIcon are not part of this test, since they
                // add no text field of their own.
                if (!pdfSignatureOptions.ShowSigner
                    && !pdfSignatureOptions.ShowReason
                    && !pdfSignatureOptions.ShowLocation
                    && !pdfSignatureOptions.ShowContactInformation
                    && !pdfSignatureOptions.ShowSignatureDate)
                {
                    // When no text field would be shown, the signer and date are switched on, so
                    // the text block is never empty. The with expression makes a copy of the DTO
                    // with the other values unchanged.
                    pdfSignatureOptions = pdfSignatureOptions with { ShowSigner = true, ShowSignatureDate = true };
                }
            }

            return pdfSignatureOptions;
        }

        /// <summary>
        /// Any value not listed falls back to BottomLeft.
        /// </summary>
        private static PdfSignaturePosition ToPdfSignaturePosition(this DocSignaturePosition signaturePosition)
        {
            return signaturePosition switch
            {
                DocSignaturePosition.TopLeft => PdfSignaturePosition.TopLeft,
                DocSignaturePosition.TopMiddle => PdfSignaturePosition.TopMiddle,
                DocSignaturePosition.TopRight => PdfSignaturePosition.TopRight,
                DocSignaturePosition.BottomLeft => PdfSignaturePosition.BottomLeft,
                DocSignaturePosition.BottomMiddle => PdfSignaturePosition.BottomMiddle,
                DocSignaturePosition.BottomRight => PdfSignaturePosition.BottomRight,
                _ => PdfSignaturePosition.BottomLeft,
            };
        }

        private static PdfSignatureCryptoStandard ToPdfSignatureType(this DocCryptoStandard cryptoStandard)
        {
            // Every value other than CADES maps to CMS.
            return cryptoStandard == DocCryptoStandard.CADES ? PdfSignatureCryptoStandard.CADES : PdfSignatureCryptoStandard.CMS;
        }

        private static PdfLtvRevocationSource ToPdfLtvRevocation(this DocLtvRevocationSource itvRevocationSource)
        {
            // Any value not listed falls back to OcspWithCrlFallback.
            return itvRevocationSource switch
            {
                DocLtvRevocationSource.OcspAndCrl => PdfLtvRevocationSource.OcspAndCrl,
                DocLtvRevocationSource.CrlOnly => PdfLtvRevocationSource.CrlOnly,
                DocLtvRevocationSource.OcspOnly => PdfLtvRevocationSource.OcspOnly,
                _ => PdfLtvRevocationSource.OcspWithCrlFallback,
            };
        }

        private static PdfSignatureAppearanceType ToPdfSignatureAppearanceType(this DocSignatureAppearanceType appearanceType)
        {
            return appearanceType switch
            {
                DocSignatureAppearanceType.ImageOnly => PdfSignatureAppearanceType.ImageOnly,
                DocSignatureAppearanceType.ImageAsBackground => PdfSignatureAppearanceType.ImageAsBackground,
                DocSignatureAppearanceType.ImageBelowText => PdfSignatureAppearanceType.ImageBelowText,
                _ => PdfSignatureAppearanceType.TextOnly,
            };
        }

        private static PdfSignatureAppearOnPage ToPdfAppearOnPage(this DocSignatureAppearOnPage docSignatureAppearOnPage)
        {
            // Any value not listed falls back to LastPage.
            return docSignatureAppearOnPage switch
            {
                DocSignatureAppearOnPage.AllPages => PdfSignatureAppearOnPage.AllPages,
                DocSignatureAppearOnPage.UserDefinedPage => PdfSignatureAppearOnPage.UserDefinedPage,
                DocSignatureAppearOnPage.FirstPage => PdfSignatureAppearOnPage.FirstPage,
                _ => PdfSignatureAppearOnPage.LastPage,
            };
        }

        private static PdfSignatureFont ToPdfSignatureFont(this DocSignatureFont docSignatureFont)
        {
            // Any value not listed falls back to Arial.
            return docSignatureFont switch
            {
                DocSignatureFont.Calibri => PdfSignatureFont.Calibri,
                DocSignatureFont.TimesNewRoman => PdfSignatureFont.TimesNewRoman,
                DocSignatureFont.Courier => PdfSignatureFont.Courier,
                DocSignatureFont.Helvetica => PdfSignatureFont.Helvetica,
                DocSignatureFont.Verdana => PdfSignatureFont.Verdana,
                _ => PdfSignatureFont.Arial,
            };
        }

        private static PdfPageOrientation GetPageOrientation(DocPageOrientation orientation)
        {
            // Every value other than Landscape maps to Portrait.
            return orientation == DocPageOrientation.Landscape ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
        }

        private static void VerifyCertificate(X509Certificate2 certificate)
        {
            if (certificate == null)
                throw new ArgumentNullException(ResourceFiles.Localization.Messages.CertificateIsMissing);

            // X509Certificate2 reports NotBefore and NotAfter in local time, so comparing them
            // with DateTime.Now compares like with like.
            if (certificate.NotBefore > DateTime.Now)
                throw new DocCertificateVerificationException(DocCertificateStatus.IssuedInTheFuture, string.Format(ResourceFiles.Localization.Messages.ElectronicSignatureCertificateIssuedInTheFuture, GetCertificateInfo(certificate)));

            // The certificate is still accepted at the exact NotAfter instant, because only a
            // strictly earlier NotAfter throws.
            if (certificate.NotAfter < DateTime.Now)
                throw new DocCertificateVerificationException(DocCertificateStatus.HasExpired, string.Format(ResourceFiles.Localization.Messages.ElectronicSignatureCertificateHasExpired, GetCertificateInfo(certificate)));

            // Only the key usage extension is examined. A certificate that has no such extension
            // leaves this flag false and is rejected below.
            var allowedKeyUsageFound = false;
            foreach (X509Extension extension in certificate.Extensions)
            {
                if (extension is X509KeyUsageExtension keyUsage)
                {
                    // A bitwise test, so any key usage that includes DigitalSignature among other
                    // flags, such as NonRepudiation, is accepted.
                    if ((keyUsage.KeyUsages & X509KeyUsageFlags.DigitalSignature) > 0)
                    {
                        allowedKeyUsageFound = true;
                        break;
                    }
                }
            }

            if (!allowedKeyUsageFound)
                throw new DocCertificateVerificationException(certificate, DocCertificateStatus.InvalidCertificateUsage, ResourceFiles.Localization.Messages.ElectronicSignatureCertificateNotValidForDigitalSigningPurpose);
        }

        /// <summary>
        /// Builds one labeled line per certificate property, for use in the validity-date error
        /// messages.
        /// </summary>
        private static string GetCertificateInfo(X509Certificate2 certificate)
        {
            var sb = new StringBuilder();
            // This is the friendly name of the public key algorithm's OID, such as RSA. The line
            // is left out when that name is null or empty.
            if (!string.IsNullOrEmpty(certificate.PublicKey?.Oid?.FriendlyName))
                sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateFriendlyName}: {certificate.PublicKey.Oid.FriendlyName}");
            sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateSubject}: {certificate.Subject}");
            sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateIssuer}: {certificate.Issuer}");
            // The dates are formatted with the current culture, so the text varies between
            // machines.
            sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateValidFrom}: {certificate.NotBefore}");
            sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateValidTo}: {certificate.NotAfter}");
            sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateThumbprint}: {certificate.Thumbprint}");
            sb.AppendLine($"{ResourceFiles.Localization.Messages.CertificateSerialNumber}: {certificate.SerialNumber}");

            return sb.ToString();
        }
    }
}
