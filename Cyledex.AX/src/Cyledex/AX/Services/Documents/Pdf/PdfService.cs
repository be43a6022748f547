using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Cyledex.AX.Documents.Pdf.DigitalSignature.SignatureAppearance;
using Cyledex.AX.Documents.Pdf.Properties;
using Cyledex.AX.Documents.Pdf.Properties.Xmp;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Vendor.PdfSharp.Fonts;
using Cyledex.IsolatedServices.Buffers;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Signatures;

namespace Cyledex.AX.Services.Documents.Pdf
{
    /// <summary>
    /// The PDF service of the Services domain: PDFsharp reads and writes the documents, PDFium
    /// (Docnet) renders pages to images.
    /// </summary>
    internal sealed class PdfService : IPdfService
    {
        private const double MinimumFontSize = 8, MaximumFontSize = 38, MinimumRectangleSize = 5 / 25.4 * 72;

        static PdfService()
        {
            // The signature appearance is drawn with the fonts embedded in this assembly.
            GlobalFontSettings.FontResolver = SignatureFontResolver.GetInstance();
        }

        public void ConcatenatePdf(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result) => Concatenate(pdfDocuments, false, result);

        public void ConcatenatePdfSharp(BinaryPayload[] pdfDocuments, BinaryPayloadConsumer result) => Concatenate(pdfDocuments, true, result);

        /// <summary>
        /// Joins the pages in input order; a document that asks for a password is skipped or refused.
        /// </summary>
        private static void Concatenate(BinaryPayload[] pdfDocuments, bool skipEncrypted, BinaryPayloadConsumer result)
        {
            using (var output = new PdfDocument())
            {
                for (int i = 0; i < pdfDocuments.Length; i++)
                {
                    PdfDocument source;
                    try
                    {
                        source = Open(pdfDocuments[i], null, PdfDocumentOpenMode.Import);
                    }
                    catch (PdfReaderException) when (skipEncrypted)
                    {
                        continue;
                    }
                    catch (PdfReaderException ex)
                    {
                        throw new PdfConcatenateException(PdfConcatenateErrorCode.EncryptedDocument, i, ex.Message);
                    }
                    catch (Exception ex)
                    {
                        throw new PdfConcatenateException(PdfConcatenateErrorCode.InvalidFormat, i, ex.Message);
                    }

                    using (source)
                        foreach (PdfPage page in source.Pages)
                            output.AddPage(page);
                }

                Save(output, result);
            }
        }

        public void ConvertPdfToImages(BinaryPayload pdf, PdfImageConversionOptionsDto options, BinaryPayloadConsumer result)
        {
            ImageFormat format = options.ImageFormat switch
            {
                PdfConversionImageFormat.Png => ImageFormat.Png,
                PdfConversionImageFormat.Jpeg => ImageFormat.Jpeg,
                PdfConversionImageFormat.Gif => ImageFormat.Gif,
                PdfConversionImageFormat.Tiff => ImageFormat.Tiff,
                _ => throw new NotSupportedException(Messages.PdfToImageConversionUnsupportedFormat)
            };

            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                pdf.WriteTo(buffer);
                bytes = buffer.ToArray();
            }

            using (var reader = DocLib.Instance.GetDocReader(bytes, new PageDimensions(options.ImageResolution / 72.0)))
            {
                int pageCount = reader.GetPageCount();
                if (pageCount == 0)
                    throw new InvalidOperationException(Messages.PdfToImageConversionSourceDocumentHasNoPages);
                // Pages count from 1; a start of 0 means the first page.
                int first = Math.Max(options.StartPage, 1);
                if (first > pageCount)
                    throw new ArgumentOutOfRangeException(nameof(options), Messages.PdfToImageConversionStartPageOutOfRange);

                for (int page = first; page <= Math.Min(options.EndPage, pageCount); page++)
                    using (var pageReader = reader.GetPageReader(page - 1))
                        result.Consume(BinaryPayload.FromBytes(Encode(pageReader.GetImage(new NaiveTransparencyRemover(255, 255, 255)),
                            pageReader.GetPageWidth(), pageReader.GetPageHeight(), options.ImageResolution, format, options)));
            }
        }

        /// <summary>
        /// Encodes the BGRA pixels; TIFF takes the compression and colour depth of the options.
        /// </summary>
        private static byte[] Encode(byte[] bgra, int width, int height, int resolution, ImageFormat format, PdfImageConversionOptionsDto options)
        {
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (var output = new MemoryStream())
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < height; row++)
                    Marshal.Copy(bgra, row * width * 4, data.Scan0 + row * data.Stride, width * 4);
                bitmap.UnlockBits(data);
                bitmap.SetResolution(resolution, resolution);

                if (format.Equals(ImageFormat.Tiff))
                {
                    var parameters = new EncoderParameters(options.ColorDepth == PdfImageColorDepth.Default ? 1 : 2);
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)(options.TiffCompression switch
                    {
                        PdfTiffCompression.None => EncoderValue.CompressionNone,
                        PdfTiffCompression.Ccitt3 => EncoderValue.CompressionCCITT3,
                        PdfTiffCompression.Ccitt4 => EncoderValue.CompressionCCITT4,
                        PdfTiffCompression.MacintoshPackBits => EncoderValue.CompressionRle,
                        _ => EncoderValue.CompressionLZW
                    }));
                    if (options.ColorDepth != PdfImageColorDepth.Default)
                        parameters.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth,
                            options.ColorDepth == PdfImageColorDepth.Format1bpp ? 1L : options.ColorDepth == PdfImageColorDepth.Format4bpp ? 4L : 8L);
                    bitmap.Save(output, ImageCodecInfo.GetImageEncoders().First(e => e.FormatID == ImageFormat.Tiff.Guid), parameters);
                }
                else
                {
                    bitmap.Save(output, format);
                }

                return output.ToArray();
            }
        }

        /// <summary>
        /// Marks the document as PDF/A at the asked level, with PDFsharp's sRGB output intent; the
        /// source's own XMP descriptions are kept.
        /// </summary>
        public void ConvertPdfToPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options, BinaryPayloadConsumer result)
        {
            byte[] converted;
            using (PdfDocument document = Open(sourcePdf, options.OwnerPassword, PdfDocumentOpenMode.Modify))
            {
                // PDF/A allows no encryption.
                document.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                document.SetPdfA();
                converted = ToBytes(document);
            }

            using (PdfDocument document = PdfReader.Open(new MemoryStream(converted), PdfDocumentOpenMode.Import))
            {
                XDocument xmp = XDocument.Parse(GetXmp(document));
                string level = options.PdfAConformanceLevel.Substring("PdfA_".Length);
                DocPdfMetadataManager.CreateFrom(xmp)
                    .UpsertTextElement(PdfAIdNamespace, "pdfaid", "part", level.Substring(0, 1))
                    .UpsertTextElement(PdfAIdNamespace, "pdfaid", "conformance", level.Substring(1));
                if (!string.IsNullOrWhiteSpace(options.SourceXmpMetadataXml))
                {
                    XElement rdf = xmp.Root.Element(DocPdfXmpVocabulary.RdfElements.RDF);
                    var described = new HashSet<string>(rdf.Elements().SelectMany(e => e.Attributes()).Where(a => a.IsNamespaceDeclaration).Select(a => a.Value));
                    rdf.Add(XDocument.Parse(options.SourceXmpMetadataXml).Descendants(DocPdfXmpVocabulary.RdfElements.Description)
                        .Where(d => !d.Attributes().Any(a => a.IsNamespaceDeclaration && described.Contains(a.Value))));
                }

                result.Consume(BinaryPayload.FromBytes(WithXmp(converted, document, xmp.ToString())));
            }
        }

        /// <summary>
        /// True when the document claims the asked level, is not encrypted and has an output intent.
        /// </summary>
        public bool VerifyPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options)
        {
            using (PdfDocument document = Open(sourcePdf, options.OwnerPassword, PdfDocumentOpenMode.Import))
                return GetConformanceLevel(document) == options.PdfAConformanceLevel
                    && document.SecurityHandler.Elements.Count == 0
                    && document.Internals.Catalog.Elements.GetArray("/OutputIntents")?.Elements.Count > 0;
        }

        public bool IsDigitallySigned(BinaryPayload sourcePdf, string openPassword = null)
        {
            using (PdfDocument document = Open(sourcePdf, openPassword, PdfDocumentOpenMode.Import))
                return IsSigned(document);
        }

        public string GetPdfAConformanceLevel(BinaryPayload sourcePdf)
        {
            using (PdfDocument document = Open(sourcePdf, null, PdfDocumentOpenMode.Import))
                return GetConformanceLevel(document);
        }

        public void EncryptPdf(BinaryPayload sourcePdf, PdfEncryptionPropertiesDto properties, BinaryPayloadConsumer result)
        {
            using (PdfDocument document = Open(sourcePdf, null, PdfDocumentOpenMode.Modify))
            {
                var settings = document.SecuritySettings;
                settings.UserPassword = properties.UserPassword;
                settings.OwnerPassword = properties.OwnerPassword;
                settings.PermitPrint = settings.PermitFullQualityPrint = properties.AllowPrinting;
                settings.PermitModifyDocument = properties.AllowModifyContents;
                settings.PermitExtractContent = properties.AllowCopy;
                settings.PermitAnnotations = properties.AllowModifyAnnotations;
                settings.PermitFormsFill = properties.AllowFillIn;
                settings.PermitAssembleDocument = properties.AllowAssembly;
                switch (properties.EncryptionAlgorithm)
                {
                    case "None":
                        document.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                        break;
                    case "Encryption_RC4_40bit":
                        document.SecurityHandler.SetEncryptionToV1();
                        break;
                    case "Encryption_RC4_128bit":
                        document.SecurityHandler.SetEncryptionToV2With128Bits();
                        break;
                    case "Encryption_AES_256bit":
                        document.SecurityHandler.SetEncryptionToV5(false);
                        break;
                    default:
                        document.SecurityHandler.SetEncryptionToV4UsingAES(false);
                        break;
                }

                Save(document, result);
            }
        }

        /// <summary>
        /// With the owner password the document itself loses its encryption; with the user password
        /// alone its pages and information are copied into a new, unencrypted document.
        /// </summary>
        public void DecryptPdf(BinaryPayload sourcePdf, string userPassword, string ownerPassword, BinaryPayloadConsumer result)
        {
            if (!string.IsNullOrEmpty(ownerPassword))
            {
                using (PdfDocument document = Open(sourcePdf, ownerPassword, PdfDocumentOpenMode.Modify))
                {
                    document.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                    Save(document, result);
                }

                return;
            }

            using (PdfDocument source = Open(sourcePdf, userPassword, PdfDocumentOpenMode.Import))
            using (var document = new PdfDocument())
            {
                foreach (PdfPage page in source.Pages)
                    document.AddPage(page);
                foreach (KeyValuePair<string, PdfItem> entry in source.Info.Elements)
                    document.Info.Elements[entry.Key] = entry.Value;
                Save(document, result);
            }
        }

        /// <summary>
        /// Encrypted when it asks for a password or carries an encryption dictionary.
        /// </summary>
        public bool IsEncrypted(BinaryPayload sourcePdf)
        {
            try
            {
                using (PdfDocument document = Open(sourcePdf, null, PdfDocumentOpenMode.Import))
                    return document.SecurityHandler.Elements.Count > 0;
            }
            catch (PdfReaderException)
            {
                return true;
            }
        }

        public PdfEncryptionPropertiesDto ReadPdfSecuritySettings(BinaryPayload sourcePdf, string openPassword)
        {
            using (PdfDocument document = Open(sourcePdf, openPassword, PdfDocumentOpenMode.Import))
            {
                var encryption = document.SecurityHandler.Elements;
                // Without an encryption dictionary everything is permitted.
                int permissions = encryption.Count == 0 ? -1 : encryption.GetInteger("/P");
                bool Permits(int bit) => (permissions & (1 << (bit - 1))) != 0;
                string algorithm;
                switch (encryption.GetInteger("/V"))
                {
                    case 0:
                        algorithm = "None";
                        break;
                    case 1:
                        algorithm = "Encryption_RC4_40bit";
                        break;
                    case 4:
                        algorithm = encryption.GetDictionary("/CF")?.Elements.GetDictionary("/StdCF")?.Elements.GetName("/CFM") == "/AESV2"
                            ? "Encryption_AES_128bit" : "Encryption_RC4_128bit";
                        break;
                    case 5:
                        algorithm = "Encryption_AES_256bit";
                        break;
                    default:
                        algorithm = encryption.GetInteger("/Length") == 40 ? "Encryption_RC4_40bit" : "Encryption_RC4_128bit";
                        break;
                }

                return new PdfEncryptionPropertiesDto
                {
                    EncryptionAlgorithm = algorithm,
                    AllowPrinting = Permits(3),
                    AllowModifyContents = Permits(4),
                    AllowCopy = Permits(5),
                    AllowModifyAnnotations = Permits(6),
                    AllowFillIn = Permits(9),
                    AllowScreenReaders = Permits(10),
                    AllowAssembly = Permits(11)
                };
            }
        }

        public PdfInformationDto GetPdfProperties(BinaryPayload sourcePdf, string openPassword = null)
        {
            using (PdfDocument document = Open(sourcePdf, openPassword, PdfDocumentOpenMode.Import))
            {
                PdfDocumentInformation info = document.Info;
                return new PdfInformationDto
                {
                    Author = info.Author,
                    Creator = info.Creator,
                    Keywords = info.Keywords,
                    Producer = info.Producer,
                    Subject = info.Subject,
                    Title = info.Title,
                    CustomProperties = info.Elements.Keys.Where(key => !StandardInfoKeys.Contains(key))
                        .Select(key => new PdfCustomPropertyDto { Name = key.Substring(1), Value = info.Elements.GetString(key) })
                        .ToArray(),
                    XmpMetadataXml = GetXmp(document),
                    PageCount = document.PageCount
                };
            }
        }

        private static readonly HashSet<string> StandardInfoKeys = new HashSet<string>
        {
            "/Title", "/Author", "/Subject", "/Keywords", "/Creator", "/Producer", "/CreationDate", "/ModDate", "/Trapped"
        };

        public void SetPdfProperties(BinaryPayload sourcePdf, PdfPropertiesDto properties, XmpMetadataUpdateCallback xmpCallback, BinaryPayloadConsumer result)
        {
            using (PdfDocument document = Open(sourcePdf, null, PdfDocumentOpenMode.Modify))
            {
                document.Info.Author = properties.Author;
                document.Info.Subject = properties.Subject;
                document.Info.Title = properties.Title;
                document.Info.Keywords = properties.Keywords;
                foreach (PdfCustomPropertyDto property in properties.CustomProperties)
                    document.Info.Elements.SetString("/" + property.Name, property.Value ?? string.Empty);
                byte[] saved = ToBytes(document);
                if (xmpCallback != null)
                    using (PdfDocument written = PdfReader.Open(new MemoryStream(saved), PdfDocumentOpenMode.Import))
                        saved = WithXmp(saved, written, xmpCallback.Invoke(GetXmp(written)));
                result.Consume(BinaryPayload.FromBytes(saved));
            }
        }

        /// <summary>
        /// Each attachment becomes an embedded file of the document's name tree, with its
        /// description, MIME type and relationship.
        /// </summary>
        public void AddPdfAttachments(BinaryPayload sourcePdf, PdfAttachmentDto[] attachments, BinaryPayloadConsumer result)
        {
            using (PdfDocument document = Open(sourcePdf, null, PdfDocumentOpenMode.Modify))
            {
                PdfArray names = GetOrAdd<PdfArray>(GetOrAdd<PdfDictionary>(GetOrAdd<PdfDictionary>(document.Internals.Catalog, "/Names"), "/EmbeddedFiles"), "/Names");
                foreach (PdfAttachmentDto attachment in attachments)
                {
                    var content = new PdfDictionary(document);
                    content.Elements.SetName("/Type", "/EmbeddedFile");
                    if (!string.IsNullOrEmpty(attachment.MimeType))
                        content.Elements.SetName("/Subtype", "/" + attachment.MimeType.Replace("/", "#2F"));
                    using (Stream stream = attachment.Content.OpenRead())
                    using (var buffer = new MemoryStream())
                    {
                        stream.CopyTo(buffer);
                        content.CreateStream(buffer.ToArray());
                    }

                    document.Internals.AddObject(content);
                    var specification = new PdfDictionary(document);
                    specification.Elements.SetName("/Type", "/Filespec");
                    specification.Elements.SetString("/F", attachment.Filename);
                    specification.Elements.SetString("/UF", attachment.Filename);
                    if (attachment.Description != null)
                        specification.Elements.SetString("/Desc", attachment.Description);
                    specification.Elements.SetName("/AFRelationship", "/" + (attachment.Relationship ?? PdfAttachmentRelationshipDto.Unspecified));
                    var files = new PdfDictionary(document);
                    files.Elements.SetReference("/F", content);
                    specification.Elements["/EF"] = files;
                    document.Internals.AddObject(specification);
                    names.Elements.Add(new PdfString(attachment.Filename));
                    names.Elements.Add(specification.Reference);
                }

                Save(document, result);
            }
        }

        public PdfAttachmentInfoDto[] GetPdfAttachments(BinaryPayload sourcePdf, string openPassword, BinaryPayloadConsumer contents)
        {
            using (PdfDocument document = Open(sourcePdf, openPassword, PdfDocumentOpenMode.Import))
            {
                PdfArray names = document.Internals.Catalog.Elements.GetDictionary("/Names")?.Elements.GetDictionary("/EmbeddedFiles")?.Elements.GetArray("/Names");
                var infos = new List<PdfAttachmentInfoDto>();
                // The name tree holds name and file specification pairs.
                for (int i = 1; i < (names?.Elements.Count ?? 0); i += 2)
                {
                    PdfDictionary specification = names.Elements.GetDictionary(i);
                    PdfDictionary content = specification.Elements.GetDictionary("/EF").Elements.GetDictionary("/F");
                    Enum.TryParse(specification.Elements.GetName("/AFRelationship").TrimStart('/'), out PdfAttachmentRelationshipDto relationship);
                    string mimeType = content.Elements.GetName("/Subtype");
                    infos.Add(new PdfAttachmentInfoDto
                    {
                        Filename = specification.Elements.GetString(specification.Elements.ContainsKey("/UF") ? "/UF" : "/F"),
                        Description = specification.Elements.ContainsKey("/Desc") ? specification.Elements.GetString("/Desc") : null,
                        MimeType = string.IsNullOrEmpty(mimeType) ? null : mimeType.Substring(1).Replace("#2F", "/"),
                        Relationship = relationship
                    });
                    contents.Consume(BinaryPayload.FromBytes(content.Stream.UnfilteredValue));
                }

                return infos.ToArray();
            }
        }

        /// <summary>
        /// Signs through the host's signature provider; the private key never comes here. With LTV,
        /// the provider's validation material goes into the document security store first.
        /// </summary>
        public void SignPdf(BinaryPayload sourcePdf, PdfSignatureOptionsDto options, SignatureProvider signatureProvider, BinaryPayloadConsumer result)
        {
            string password = string.IsNullOrEmpty(options.OwnerPassword) ? options.OpenPdfPassword : options.OwnerPassword;
            using (PdfDocument document = Open(sourcePdf, password, PdfDocumentOpenMode.Modify))
            {
                if (IsSigned(document))
                    throw new InvalidOperationException(Messages.ElectronicSignatureOnlyOneSignatureOnDocumentIsSupported);

                var effectiveOptions = new PdfEffectiveSignatureOptionsDto
                {
                    SignatureType = options.SignatureType,
                    EnsureLtvSignature = options.EnsureLTVSignature,
                    LtvRevocationSource = options.LtvRevocationSource,
                    DigestAlgorithm = options.DigestAlgorithm
                };
                if (options.EnsureLTVSignature)
                    AddDocumentSecurityStore(document, signatureProvider.GetLtvMaterial(effectiveOptions));

                string signerName = signatureProvider.GetCertificateCommonName();
                int pageIndex = options.AppearOnPage switch
                {
                    PdfSignatureAppearOnPage.LastPage => document.PageCount - 1,
                    PdfSignatureAppearOnPage.UserDefinedPage => UserDefinedPage(options, document.PageCount) - 1,
                    _ => 0
                };
                XRect rectangle = new XRect(0, 0, 0, 0);
                if (options.AppearanceVisible)
                {
                    PdfPage page = document.Pages[pageIndex];
                    rectangle = Place(options, page.Width.Point, page.Height.Point);
                    // PDFsharp takes the rectangle in PDF space, whose origin is at the bottom.
                    rectangle.Y = page.Height.Point - rectangle.Bottom;
                }

                DigitalSignatureHandler.ForDocument(document, new ProviderSigner(signatureProvider, effectiveOptions, signerName), new DigitalSignatureOptions
                {
                    Reason = options.Reason,
                    Location = options.Location,
                    ContactInfo = options.ContactInformation,
                    PageIndex = pageIndex,
                    Rectangle = rectangle,
                    AppearanceHandler = new SignatureAppearanceHandler(options, signerName)
                });
                Save(document, result);
            }
        }

        /// <summary>
        /// A document of blank pages of the preview size with the signature appearance where
        /// signing would put it, under a watermark.
        /// </summary>
        public void GenerateSignatureAppearancePreview(PdfSignatureOptionsDto options, string signerName, BinaryPayloadConsumer result)
        {
            double width = options.PreviewPageWidthPoints, height = options.PreviewPageHeightPoints;
            if (options.PreviewPageOrientation == PdfPageOrientation.Landscape == width < height)
                (width, height) = (height, width);
            int pageCount = options.AppearOnPage == PdfSignatureAppearOnPage.UserDefinedPage ? UserDefinedPage(options, int.MaxValue) : 1;

            using (var document = new PdfDocument())
            {
                document.Info.Title = Messages.ElectronicSignaturePreviewDocumentTitle;
                document.Info.Subject = Messages.ElectronicSignaturePreviewDocumentSubject;
                var handler = new SignatureAppearanceHandler(options, signerName);
                for (int i = 1; i <= pageCount; i++)
                {
                    PdfPage page = document.AddPage();
                    page.Width = XUnitPt.FromPoint(width);
                    page.Height = XUnitPt.FromPoint(height);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        graphics.DrawString(Messages.ElectronicSignaturePreviewDocumentWaterMarkText, new XFont("Arial", 24), XBrushes.LightGray,
                            new XRect(0, 0, width, height), XStringFormats.Center);
                        if (i == pageCount || options.AppearOnPage == PdfSignatureAppearOnPage.AllPages)
                        {
                            XRect rectangle = Place(options, width, height);
                            graphics.DrawRectangle(XPens.Gray, rectangle);
                            graphics.TranslateTransform(rectangle.X, rectangle.Y);
                            graphics.IntersectClip(new XRect(0, 0, rectangle.Width, rectangle.Height));
                            handler.DrawAppearance(graphics, new XRect(0, 0, rectangle.Width, rectangle.Height));
                        }
                    }
                }

                Save(document, result);
            }
        }

        private static int UserDefinedPage(PdfSignatureOptionsDto options, int pageCount)
        {
            if (options.SignaturePage < 1 || options.SignaturePage > pageCount)
                throw new PdfSignatureInvalidUserDefinedPageException(Messages.ElectronicSignatureSignatureAppearanceUserDefinedPageStartPageError);
            return options.SignaturePage;
        }

        /// <summary>
        /// The signature rectangle in page space (origin top left): the offsets are taken from the
        /// corner or edge middle the position names.
        /// </summary>
        private static XRect Place(PdfSignatureOptionsDto options, double pageWidth, double pageHeight)
        {
            if (options.RectX < 0)
                throw new PdfSignatureHorizontalOffsetNegativeException(Messages.ElectronicSignatureAppearanceRectangleHorizontalOffsetNegative);
            if (options.RectY < 0)
                throw new PdfSignatureVerticalOffsetNegativeException(Messages.ElectronicSignatureAppearanceRectangleVerticalOffsetNegative);
            if (options.SignatureFontSize < MinimumFontSize)
                throw new PdfSignatureFontTooSmallException(Messages.ElectronicSignatureSignatureApperanceFontToSmall);
            if (options.SignatureFontSize > MaximumFontSize)
                throw new PdfSignatureFontTooBigException(Messages.ElectronicSignatureSignatureApperanceFontToBig);

            PdfSignaturePosition position = options.SignaturePosition;
            double x = position == PdfSignaturePosition.TopLeft || position == PdfSignaturePosition.BottomLeft ? options.RectX
                : position == PdfSignaturePosition.TopMiddle || position == PdfSignaturePosition.BottomMiddle ? (pageWidth - options.RectWidth) / 2 + options.RectX
                : pageWidth - options.RectWidth - options.RectX;
            double y = position <= PdfSignaturePosition.TopRight ? options.RectY : pageHeight - options.RectHeight - options.RectY;
            var rectangle = new XRect(x, y, options.RectWidth, options.RectHeight);
            if (rectangle.Right > pageWidth || rectangle.Bottom > pageHeight)
                throw new PdfSignatureRectangleOutsidePageException(Messages.ElectronicSignatureAppearanceRectangleOutsideDocumentArea);
            if (Math.Min(rectangle.Width, rectangle.Height) < MinimumRectangleSize)
                throw new PdfSignatureRectangleTooSmallException(Messages.ElectronicSignatureSignatureApperanceRectangleToSmall);
            return rectangle;
        }

        private static PdfDocument Open(BinaryPayload pdf, string password, PdfDocumentOpenMode mode)
        {
            Stream stream = pdf.OpenRead();
            return string.IsNullOrEmpty(password) ? PdfReader.Open(stream, mode) : PdfReader.Open(stream, password, mode);
        }

        private static void Save(PdfDocument document, BinaryPayloadConsumer result) => result.Consume(BinaryPayload.FromBytes(ToBytes(document)));

        private static byte[] ToBytes(PdfDocument document)
        {
            using (var output = new MemoryStream())
            {
                document.Save(output, false);
                return output.ToArray();
            }
        }

        private static bool IsSigned(PdfDocument document)
        {
            PdfArray fields = document.Internals.Catalog.Elements.GetDictionary("/AcroForm")?.Elements.GetArray("/Fields");
            return fields != null && Enumerable.Range(0, fields.Elements.Count).Select(fields.Elements.GetDictionary)
                .Any(field => field.Elements.GetName("/FT") == "/Sig" && field.Elements.ContainsKey("/V"));
        }

        private const string PdfAIdNamespace = "http://www.aiim.org/pdfa/ns/id/";

        /// <summary>
        /// "PdfA_" with the part and conformance the XMP claims, such as "PdfA_3B"; null when it claims none.
        /// </summary>
        private static string GetConformanceLevel(PdfDocument document)
        {
            string xmp = GetXmp(document);
            if (xmp == null)
                return null;
            XNamespace pdfaId = PdfAIdNamespace;
            XElement[] descriptions = XDocument.Parse(xmp).Descendants(DocPdfXmpVocabulary.RdfElements.Description).ToArray();
            string Value(string name) => descriptions.Select(d => (string)d.Element(pdfaId + name) ?? (string)d.Attribute(pdfaId + name)).FirstOrDefault(v => v != null);
            string part = Value("part");
            return part == null ? null : "PdfA_" + part + Value("conformance");
        }

        private static string GetXmp(PdfDocument document)
        {
            byte[] xmp = document.Internals.Catalog.Elements.GetDictionary("/Metadata")?.Stream?.UnfilteredValue;
            return xmp == null ? null : Encoding.UTF8.GetString(xmp).Trim('\uFEFF', '\0');
        }

        /// <summary>
        /// PDFsharp writes XMP of its own making on every save, so the given XMP goes into an
        /// incremental update of the saved PDF: a new metadata stream and a catalog pointing at it.
        /// </summary>
        private static byte[] WithXmp(byte[] pdf, PdfDocument written, string xmp)
        {
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
            int trailerStart = text.LastIndexOf("trailer", StringComparison.Ordinal);
            string trailer = text.Substring(trailerStart + "trailer".Length, text.IndexOf("startxref", trailerStart, StringComparison.Ordinal) - trailerStart - "trailer".Length);
            trailer = trailer.Substring(0, trailer.LastIndexOf(">>", StringComparison.Ordinal));
            int metadataNumber = int.Parse(Regex.Match(trailer, @"/Size\s*(\d+)").Groups[1].Value);
            string previous = Regex.Match(text.Substring(trailerStart), @"startxref\s*(\d+)").Groups[1].Value;

            var catalogObject = new MemoryStream();
            written.Internals.WriteObject(catalogObject, written.Internals.Catalog);
            string catalog = Regex.Replace(Encoding.GetEncoding("ISO-8859-1").GetString(catalogObject.ToArray()), @"/Metadata\s*\d+\s+\d+\s+R", string.Empty);
            catalog = catalog.Insert(catalog.LastIndexOf(">>", StringComparison.Ordinal), "/Metadata " + metadataNumber + " 0 R");
            int catalogNumber = PdfSharp.Pdf.Advanced.PdfInternals.GetObjectID(written.Internals.Catalog).ObjectNumber;

            byte[] xml = Encoding.UTF8.GetBytes(xmp);
            using (var output = new MemoryStream())
            {
                output.Write(pdf, 0, pdf.Length);
                void Write(string value) => output.Write(Encoding.GetEncoding("ISO-8859-1").GetBytes(value), 0, value.Length);
                Write("\n");
                long metadataOffset = output.Position;
                Write(metadataNumber + " 0 obj\n<</Type/Metadata/Subtype/XML/Length " + xml.Length + ">>\nstream\n");
                output.Write(xml, 0, xml.Length);
                Write("\nendstream\nendobj\n");
                long catalogOffset = output.Position;
                Write(catalog.TrimEnd() + "\n");
                long xrefOffset = output.Position;
                Write("xref\n0 1\n0000000000 65535 f \n" + catalogNumber + " 1\n" + catalogOffset.ToString("D10") + " 00000 n \n"
                    + metadataNumber + " 1\n" + metadataOffset.ToString("D10") + " 00000 n \n");
                Write("trailer\n" + Regex.Replace(trailer, @"/Size\s*\d+", "/Size " + (metadataNumber + 1)) + "/Prev " + previous + ">>\nstartxref\n" + xrefOffset + "\n%%EOF\n");
                return output.ToArray();
            }
        }

        private static void AddDocumentSecurityStore(PdfDocument document, LtvMaterialDto material)
        {
            var store = new PdfDictionary(document);
            AddStreams(document, store, "/Certs", material.Certificates);
            AddStreams(document, store, "/CRLs", material.Crls);
            AddStreams(document, store, "/OCSPs", material.OcspResponses);
            if (store.Elements.Count == 0)
                return;
            document.Internals.AddObject(store);
            document.Internals.Catalog.Elements.SetReference("/DSS", store);
        }

        private static void AddStreams(PdfDocument document, PdfDictionary store, string key, byte[][] items)
        {
            if (items.Length == 0)
                return;
            var array = new PdfArray(document);
            foreach (byte[] item in items)
            {
                var stream = new PdfDictionary(document);
                stream.CreateStream(item);
                document.Internals.AddObject(stream);
                array.Elements.Add(stream.Reference);
            }

            store.Elements[key] = array;
        }

        private static T GetOrAdd<T>(PdfDictionary dictionary, string key) where T : PdfObject, new()
        {
            if (dictionary.Elements.GetObject(key) is T value)
                return value;
            value = new T();
            dictionary.Elements[key] = value;
            return value;
        }

        /// <summary>
        /// PDFsharp's signer, answered by the host's signature provider.
        /// </summary>
        private sealed class ProviderSigner : IDigitalSigner
        {
            private readonly SignatureProvider _provider;
            private readonly PdfEffectiveSignatureOptionsDto _options;

            public ProviderSigner(SignatureProvider provider, PdfEffectiveSignatureOptionsDto options, string certificateName)
            {
                _provider = provider;
                _options = options;
                CertificateName = certificateName;
            }

            public string CertificateName { get; }

            public Task<int> GetSignatureSizeAsync() => Task.FromResult(_provider.EstimateSignatureSize(_options));

            public Task<byte[]> GetSignatureAsync(Stream stream)
            {
                // PDFsharp's ranged stream reads from where it is set and cannot copy itself.
                stream.Position = 0;
                using (var buffer = new MemoryStream())
                {
                    var chunk = new byte[81920];
                    int read;
                    while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                        buffer.Write(chunk, 0, read);
                    return Task.FromResult(_provider.GetSignedCms(buffer.ToArray(), _options));
                }
            }
        }

        /// <summary>
        /// Draws the signature: the image as the type asks, else the seal icon, and the text lines
        /// the options show.
        /// </summary>
        private sealed class SignatureAppearanceHandler : IAnnotationAppearanceHandler
        {
            private readonly PdfSignatureOptionsDto _options;
            private readonly string _signerName;
            private readonly XFont _font;

            public SignatureAppearanceHandler(PdfSignatureOptionsDto options, string signerName)
            {
                _options = options;
                _signerName = signerName;
                _font = new XFont(((DocSignatureFont)options.SignatureFont).GetFontName(), options.SignatureFontSize);
            }

            public void DrawAppearance(XGraphics graphics, XRect rectangle)
            {
                rectangle = new XRect(0, 0, rectangle.Width, rectangle.Height);
                switch (_options.AppearanceType)
                {
                    case PdfSignatureAppearanceType.ImageOnly:
                        graphics.DrawImage(Image(_options.SignatureImage), rectangle);
                        return;
                    case PdfSignatureAppearanceType.ImageAsBackground:
                        graphics.DrawImage(Image(_options.SignatureImage), rectangle);
                        break;
                    case PdfSignatureAppearanceType.ImageBelowText:
                        graphics.DrawImage(Image(_options.SignatureImage), new XRect(0, rectangle.Height / 2, rectangle.Width, rectangle.Height / 2));
                        break;
                    default:
                        if (_options.ShowSignatureAppearanceIcon && _options.SealIconBytes != null)
                        {
                            graphics.DrawImage(Image(_options.SealIconBytes), new XRect(0, 0, rectangle.Height, rectangle.Height));
                            rectangle = new XRect(rectangle.Height, 0, rectangle.Width - rectangle.Height, rectangle.Height);
                        }
                        break;
                }

                double y = rectangle.Y;
                foreach (string line in Lines())
                {
                    graphics.DrawString(line, _font, XBrushes.Black, new XRect(rectangle.X, y, rectangle.Width, _font.GetHeight()), XStringFormats.TopLeft);
                    y += _font.GetHeight();
                }
            }

            private IEnumerable<string> Lines()
            {
                if (_options.ShowSigner)
                    yield return Label(_options.SignedByLabel) + _signerName;
                if (_options.ShowReason && !string.IsNullOrEmpty(_options.Reason))
                    yield return Label(_options.ReasonLabel) + _options.Reason;
                if (_options.ShowLocation && !string.IsNullOrEmpty(_options.Location))
                    yield return Label(_options.LocationLabel) + _options.Location;
                if (_options.ShowContactInformation && !string.IsNullOrEmpty(_options.ContactInformation))
                    yield return Label(_options.ContactInformationLabel) + _options.ContactInformation;
                if (_options.ShowSignatureDate)
                {
                    DateTimeOffset now = DateTimeOffset.Now;
                    if (!string.IsNullOrEmpty(_options.SignatureTargetTimeZoneId))
                        now = TimeZoneInfo.ConvertTime(now, TimeZoneInfo.FindSystemTimeZoneById(_options.SignatureTargetTimeZoneId));
                    CultureInfo culture = string.IsNullOrEmpty(_options.SignatureCultureInfoName) ? CultureInfo.CurrentCulture : CultureInfo.GetCultureInfo(_options.SignatureCultureInfoName);
                    yield return Label(_options.SignatureDateLabel) + now.ToString(_options.SignatureDateFormat, culture);
                }
            }

            private string Label(string label) => _options.ShowLabels ? label + ": " : string.Empty;

            private static XImage Image(byte[] bytes) => XImage.FromStream(new MemoryStream(bytes));
        }
    }
}
