using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents.Pdf.Properties;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// Provides methods and helper methods related to the management of the properties
    /// of PDF documents.
    /// </summary>
    public static class DocPdfPropertyManager
    {
        private static PdfServiceGateway GetService() => Bootstrapper.GetService<PdfServiceGateway>();

        /// <summary>
        /// Sets document properties of a PDF document.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <param name="destinationDocument">The destination document.</param>
        /// <param name="properties">The properties.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="sourceDocument"/> is <c>null</c>, 
        /// if <paramref name="destinationDocument"/> is <c>null</c>,
        /// or if <paramref name="properties"/> is <c>null</c></exception>
        /// <exception cref="Exception">If <paramref name="sourceDocument"/> and <paramref name="destinationDocument"/>
        /// are the same stream object.</exception>
        /// <remarks>
        /// It is recommended that <paramref name="sourceDocument"/> and <paramref name="destinationDocument"/>
        /// are assigned buffers (<see cref="MemoryStream.GetBuffer" />) of <see cref="MemoryStream"/> objects or
        /// these streams are previously populated with content (<see cref="BinaryPayload.FromStream(Stream, AccessPattern, long?)"/>).
        /// </remarks>
        public static void SetProperties(Stream sourceDocument, Stream destinationDocument, DocPdfProperties properties)
        {
            // The license check runs before argument validation, so an unlicensed caller gets the
            // license failure even with null arguments.
            DocFullEditionFeature.PdfProperties.CheckLicense();

            if (sourceDocument == null)
            {
                throw new ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentStreamMissing);
            }

            if (destinationDocument == null)
            {
                throw new ArgumentNullException(nameof(destinationDocument), Messages.ValidationDestinationDocumentStreamMissing);
            }

            // Reading and writing the same stream would let the written output overwrite input
            // that has not been read yet, so identical instances are rejected before any work
            // starts.
            if (ReferenceEquals(sourceDocument, destinationDocument))
            {
                throw new Exception(Messages.ValidationSourceAndDestinationDocumentStreamsAreSame);
            }

            if (properties == null)
            {
                throw new ArgumentNullException(nameof(properties), Messages.PdfDocumentPropertiesMissing);
            }

            // The DTO holds a copy of the values, so changing the properties object after this
            // point does not affect what is written.
            PdfPropertiesDto dto = BuildDto(properties);
            XmpMetadataUpdateCallback xmpMetadataUpdateCallback = null;
            if (properties.XmpMetadataUpdateHandler != null)
            {
                // The callback is created only when a handler is set; with null, the service uses
                // its own default XMP processing.
                xmpMetadataUpdateCallback = new XmpMetadataUpdateCallback(
                    xml =>
                    {
                        // An empty or whitespace XMP record becomes an empty XDocument, so the
                        // handler always gets a document. Malformed XML is not caught and
                        // propagates out of SetProperties.
                        var doc = string.IsNullOrWhiteSpace(xml) ? new XDocument() : XDocument.Parse(xml);

                        // The handler is read from properties each time the callback runs, so it
                        // must stay set until SetProperties returns.
                        properties.XmpMetadataUpdateHandler.Update(doc);

                        return doc.ToString();
                    });
            }
            // The finally block disposes the callback even when buffering or the service call
            // throws.
            try
            {
                using (var source = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
                {
                    // The destination stream is passed straight through and is not disposed here;
                    // the caller owns it.
                    GetService().SetPdfProperties(source, dto, destinationDocument, xmpMetadataUpdateCallback);
                }
            }
            finally
            {
                xmpMetadataUpdateCallback?.Dispose();
            }
        }

        private static PdfPropertiesDto BuildDto(DocPdfProperties src)
        {
            var dto = new PdfPropertiesDto
            {
                Author = src.Author,
                Subject = src.Subject,
                Title = src.Title,
                Keywords = src.Keywords,
                CustomProperties = src.CustomProperties?
                    .Select(x => new PdfCustomPropertyDto { Name = x.Name, Value = x.Value })
                    .ToArray() ?? Array.Empty<PdfCustomPropertyDto>()
            };

            return dto;
        }

        /// <summary>
        /// Gets the properties stored in the information dictionary and the XMP metadata streams of a PDF document.
        /// </summary>
        /// <param name="sourceDocument">The source document.</param>
        /// <returns><see cref="DocPdfInformation"/> object containing the obtained properties.</returns>
        /// <remarks>
        /// It is recommended that <paramref name="sourceDocument"/>
        /// is assigned a buffer (<see cref="MemoryStream.GetBuffer" />) of a <see cref="MemoryStream"/> object or
        /// this stream is previously populated with content (<see cref="BinaryPayload.FromStream(Stream, AccessPattern, long?)"/>).
        /// </remarks>
        public static DocPdfInformation GetProperties(Stream sourceDocument)
        {
            DocPdfInformation info = default;

            if (sourceDocument == null)
            {
                throw new ArgumentNullException(nameof(sourceDocument), Messages.ValidationSourceDocumentMissing);
            }

            // The source is buffered for one sequential pass and disposed before the result is
            // built, so BuildProperties works only on the returned DTO.
            using (var bp = BinaryPayload.FromStream(sourceDocument, AccessPattern.Sequential))
            {
                info = BuildProperties(GetService().GetPdfProperties(bp, null));
            }

            return info;
        }

        private static DocPdfInformation BuildProperties(PdfInformationDto info)
        {
            XDocument xmpMetadata = null;
            // A missing or whitespace XMP record leaves xmpMetadata null instead of an empty
            // document.
            if (!string.IsNullOrWhiteSpace(info.XmpMetadataXml))
            {
                // Unparseable XMP is ignored, so the caller gets a null XMP document with the
                // other properties instead of an exception.
                try
                {
                    xmpMetadata = XDocument.Parse(info.XmpMetadataXml);
                }
                catch
                {
                }
            }

            var newInfo = new DocPdfInformation(
                            info.PageCount,
                            new DocPdfProperties(),
                            xmpMetadata);

            newInfo.Properties.Author = info.Author;
            // Creator and Producer can be set only through internal setters, so this is the one
            // place they get values.
            newInfo.Properties.SetCreator(info.Creator);
            newInfo.Properties.Keywords = info.Keywords;
            newInfo.Properties.SetProducer(info.Producer);
            newInfo.Properties.Subject = info.Subject;
            newInfo.Properties.Title = info.Title;

            if (info.CustomProperties != null)
            {
                foreach (var item in info.CustomProperties)
                {
                    // Each entry is added directly to the collection and its Add result is not
                    // checked, so a duplicate name is not reported here, unlike AddCustomProperty.
                    newInfo.Properties.CustomProperties.Add(
                        new DocPdfCustomProperty(item.Name, item.Value ?? string.Empty));
                }
            }

            return newInfo;
        }
    }
}
