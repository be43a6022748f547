using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Documents.Pdf.PdfAConversion
{
    /// <summary>
    /// Tools to manage PDF files in PDF/A format.
    /// </summary>
    public static class DocPdfAManager
    {
        /// <summary>
        /// Resolved on every call rather than cached, so each operation uses whatever gateway the
        /// container currently supplies.
        /// </summary>
        private static PdfServiceGateway GetPdfServiceGateway()
        {
            return Bootstrapper.GetService<PdfServiceGateway>();
        }

        /// <summary>
        /// Converts PDF file to PDF/A document based on provided conversion options.
        /// <para>NOTE: The conversion assesses the visual appearance of the <paramref name="sourceDocument"/>, but in the moment no tagged reading order is generated.
        /// It is recommended to also call <see cref="N:Cyledex.AX.Documents.Pdf"/> with <see cref="P:Cyledex.AX.Documents.Pdf.DocPdfUserInterface.DisplayDocTitle"/> set to SetToTrue, to enhance accessibility.</para>
        /// </summary>
        /// <param name="sourceDocument">Source document.</param>
        /// <param name="destinationDocument">Destination document.</param>
        /// <param name="conversionOptions">PDF/A conversion options.</param>
        /// <exception cref="T:System.ArgumentNullException">Thrown if any of the parameters is not specified.</exception>
        /// <exception cref="T:System.Exception">Thrown if <paramref name="destinationDocument"/> and <paramref name="sourceDocument"/> are the same stream.</exception>
        /// <exception cref="T:Cyledex.AX.Documents.Pdf.PdfAConversion.DocPdfAConversionException">Thrown if <paramref name="sourceDocument"/> is digitally signed, or if conversion failed.</exception>
        public static void ConvertToPdfA(System.IO.Stream sourceDocument, System.IO.Stream destinationDocument, DocPdfAConversionProperties conversionOptions)
        {
            // The license check runs before argument validation, so an unlicensed caller gets the
            // license failure even when the arguments are null.
            DocFullEditionFeature.PdfACompliance.CheckLicense();

            if (sourceDocument == null)
            {
                throw new System.ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentStreamMissing);
            }

            if (destinationDocument == null)
            {
                throw new System.ArgumentNullException(nameof(destinationDocument), Messages.ValidationDestinationDocumentStreamMissing);
            }

            // Reading and writing the same stream would overwrite the source while it is still
            // being read, so identical references are rejected.
            if (ReferenceEquals(sourceDocument, destinationDocument))
            {
                throw new System.Exception(Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);
            }

            if (conversionOptions == null)
            {
                throw new System.ArgumentNullException(nameof(conversionOptions), Messages.PdfAConversionOptionsMissing);
            }

            // Conversion always starts from the beginning of a seekable source. A non-seekable
            // source is read from its current position.
            if(sourceDocument.CanSeek)
            {
                sourceDocument.Position = 0;
            }

            // With level None no conversion or signature check takes place. The bytes are copied
            // as they are, so a signed file passes through unchanged.
            if (conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.None)
            {
                sourceDocument.CopyTo(destinationDocument);
                return;
            }

            try
            {
                // Only the 2 and 3 families send the source XMP metadata to the service; for other
                // levels the metadata is left null.
                bool shouldCheckMetadata =
                    conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.PdfA_2A ||
                    conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.PdfA_2B ||
                    conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.PdfA_2U ||
                    conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.PdfA_3A ||
                    conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.PdfA_3B ||
                    conversionOptions.PdfAConformanceLevel == DocPdfAConformanceLevel.PdfA_3U;

                // The payload is disposed in the finally block below, so it is released even when
                // the signature check throws.
                var sourceDocumentBinary = BinaryPayload.FromStream(sourceDocument, AccessPattern.RandomRead);
                try
                {
                    // The signature check comes before any conversion, because converting would
                    // rewrite the file and break its signature.
                    if (GetPdfServiceGateway().IsDigitallySigned(sourceDocumentBinary, conversionOptions.OwnerPassword))
                    {
                        throw new DocPdfAConversionException(Messages.PdfAConversionNotAllowedOnSignedPdfFile);
                    }

                    string sourceXmpMetadataXml = null;
                    if (shouldCheckMetadata)
                    {
                        sourceXmpMetadataXml = GetPdfServiceGateway().GetPdfProperties(sourceDocumentBinary, conversionOptions.OwnerPassword).XmpMetadataXml;
                    }

                    var conversionOptionsDto = new PdfAConversionOptionsDto
                    {
                        PdfAConformanceLevel = conversionOptions.PdfAConformanceLevel.ToString(),
                        OwnerPassword = conversionOptions.OwnerPassword,
                        SourceXmpMetadataXml = sourceXmpMetadataXml
                    };

                    // The converted output is written straight into the caller's stream, so a
                    // failure part way through can leave partial data there.
                    GetPdfServiceGateway().ConvertPdfToPdfA(sourceDocumentBinary, conversionOptionsDto, destinationDocument);

                    // A seekable destination is rewound so the caller can read the result without
                    // repositioning it first.
                    if(destinationDocument.CanSeek)
                    {
                        destinationDocument.Position = 0;
                    }
                }
                finally
                {
                    sourceDocumentBinary?.Dispose();
                }
            }
            catch (System.Exception x)
            {
                // Exceptions that are already conversion exceptions, including the signed-file
                // one, are rethrown unchanged; anything else is wrapped once.
                if (x is DocPdfAConversionException) throw;
                throw new DocPdfAConversionException(x);
            }
        }

        /// <summary>
        /// Reads the conformance level to which a PDF (PDF/A) file conforms.
        /// </summary>
        /// <returns>The conformance level of the PDF/A file or None if the input file is not PDF/A compliant.</returns>
        /// <exception cref="T:System.ArgumentNullException">Thrown if input stream is not provided.</exception>
        public static DocPdfAConformanceLevel GetPdfAConformanceLevel(System.IO.Stream sourceDocument)
        {
            if (sourceDocument == null)
            {
                throw new System.ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentStreamMissing);
            }

            // Every failure, including a gateway or read error, is swallowed and reported as None.
            // A caller therefore cannot tell "not PDF/A" apart from "could not read".
            try
            {
                var sourceDocumentBinary = BinaryPayload.FromStream(sourceDocument, AccessPattern.RandomRead);
                try
                {
                    string conformance = GetPdfServiceGateway().GetPdfAConformanceLevel(sourceDocumentBinary);

                    if (conformance != null)
                    {
                        DocPdfAConformanceLevel result;
                        // The service returns a level name that must match an enum member name; an
                        // unrecognised name falls through to None.
                        if (System.Enum.TryParse(conformance, out result))
                        {
                            return result;
                        }
                    }
                }
                finally
                {
                    sourceDocumentBinary?.Dispose();
                }
            }
            catch
            {
            }

            return DocPdfAConformanceLevel.None;
        }

        /// <summary>
        /// Verifies the conformance of a PDF (PDF/A) file using the <see href="https://github.com/veraPDF/verapdf-library">veraPDF open source library</see>.
        /// </summary>
        /// <param name="sourceDocument">Source document.</param>
        /// <param name="verifyOptions">PDF/A verification options.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the <paramref name="sourceDocument"/> or <paramref name="verifyOptions"/> parameters are not provided.</exception>
        /// <exception cref="DocPdfAVerificationException">Thrown if the verification process fails due to any reason.</exception>
        /// <returns><c>True</c> if the <paramref name="sourceDocument"/> is verified to be compliant to the <see cref="DocPdfAVerifyProperties.ConformanceLevel"/> specified in the <paramref name="verifyOptions"/>.</returns>
        public static bool VerifyPdfA(System.IO.Stream sourceDocument, DocPdfAVerifyProperties verifyOptions)
        {
            if (sourceDocument == null)
            {
                throw new System.ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentStreamMissing);
            }

            if (verifyOptions == null)
            {
                throw new System.ArgumentNullException(nameof(verifyOptions), Messages.PdfAVerificationOptionsMissing);
            }

            try
            {
                // The conversion DTO is reused here to carry the level and password; no source
                // metadata is sent for verification.
                var dto = new PdfAConversionOptionsDto
                {
                    PdfAConformanceLevel = verifyOptions.ConformanceLevel.ToString(),
                    OwnerPassword = verifyOptions.Password
                };

                var sourceDocumentBinary = BinaryPayload.FromStream(sourceDocument, AccessPattern.RandomRead);
                try
                {
                    return GetPdfServiceGateway().VerifyPdfA(sourceDocumentBinary, dto);
                }
                finally
                {
                    sourceDocumentBinary?.Dispose();
                }
            }
            catch (System.Exception x)
            {
                // Every failure, argument validation aside, comes out as a verification exception
                // with the original as inner exception.
                throw new DocPdfAVerificationException(Messages.PdfAVerificationFailed, x);
            }
        }
    }
}
