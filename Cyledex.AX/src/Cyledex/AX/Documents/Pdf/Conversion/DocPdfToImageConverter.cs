using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;
using System;
using System.IO;

namespace Cyledex.AX.Documents.Pdf.Conversion
{
    /// <summary>
    /// Converts PDF documents into image collections via the isolated PDF service.
    /// </summary>
    public static class DocPdfToImageConverter
    {
        /// <summary>
        /// Resolves the PDF service gateway.
        /// </summary>
        /// <returns>The configured PDF service gateway instance.</returns>
        private static PdfServiceGateway Services()
        {
            // A new gateway is resolved from the composition root on every call, so no instance is
            // held between conversions.
            return Bootstrapper.GetService<PdfServiceGateway>();
        }

        /// <summary>
        /// Converts a PDF document stream into one or more images based on provided conversion options.
        /// </summary>
        /// <param name="sourceDocument">The input PDF document stream.</param>
        /// <param name="conversionOptions">The graphic format and conversion settings.</param>
        /// <returns>A collection of byte arrays, where each item represents one generated image page.</returns>
        public static DocByteArrayList ConvertToImage(Stream sourceDocument, DocImageConversionOptions conversionOptions)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException("sourceDocument", Messages.ValidationSourceDocumentStreamMissing);

            if (conversionOptions == null)
                throw new ArgumentNullException("conversionOptions", Messages.PdfToImageConversionOptionsMissing);

            try
            {
                // Only TIFF options carry compression and colour depth; for any other options type
                // the cast yields null and the service defaults below apply.
                DocTiffConversionOptions tiffOptions = conversionOptions as DocTiffConversionOptions;

                PdfImageConversionOptionsDto serviceOptions = new PdfImageConversionOptionsDto
                {
                    ImageFormat = MapImageFormat(conversionOptions.ImageFormat),
                    ImageResolution = conversionOptions.ImageResolution,
                    StartPage = conversionOptions.StartPage,
                    EndPage = conversionOptions.EndPage,
                    TiffCompression = tiffOptions != null ? MapTiffCompression(tiffOptions.Compression) : PdfTiffCompression.Lzw,
                    ColorDepth = tiffOptions != null ? MapColorDepth(tiffOptions.ColorDepth) : PdfImageColorDepth.Default
                };

                // The payload is disposed when the using block ends, after the service has
                // returned its images, so the service must finish reading it before returning.
                using (BinaryPayload sourcePayload = BinaryPayload.FromStream(sourceDocument, AccessPattern.RandomRead))
                {
                    System.Collections.Generic.IReadOnlyList<byte[]> result = Services().ConvertPdfToImages(sourcePayload, serviceOptions);
                    DocByteArrayList images = new DocByteArrayList();

                    // Each page image is copied into a host-side list in the order the service
                    // returned them; an empty result gives an empty list, not null.
                    foreach (byte[] image in result)
                    {
                        images.Add(image);
                    }

                    return images;
                }
            }
            catch (Exception ex)
            {
                // ArgumentOutOfRangeException is rethrown unchanged so callers can still tell
                // invalid page ranges or settings apart from conversion failures; every other
                // exception is wrapped with the requested format and the original message.
                if (ex is ArgumentOutOfRangeException)
                    throw;

                throw new Exception(string.Format(Messages.PdfToImageConversionFailed, conversionOptions.ImageFormat, ex.Message), ex);
            }
        }

        /// <summary>
        /// Maps host image format values to the service DTO enum.
        /// </summary>
        /// <param name="imageFormat">The host-side image format.</param>
        /// <returns>The service-side image format.</returns>
        private static PdfConversionImageFormat MapImageFormat(DocImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case DocImageFormat.Emf:
                    return PdfConversionImageFormat.Emf;

                case DocImageFormat.Gif:
                    return PdfConversionImageFormat.Gif;

                case DocImageFormat.Jpeg:
                    return PdfConversionImageFormat.Jpeg;

                case DocImageFormat.Png:
                    return PdfConversionImageFormat.Png;

                case DocImageFormat.Tiff:
                    return PdfConversionImageFormat.Tiff;

                // Any value outside the listed cases maps to EMF rather than failing.
                default:
                    return PdfConversionImageFormat.Emf;
            }
        }

        /// <summary>
        /// Maps host TIFF compression values to the service DTO enum.
        /// </summary>
        /// <param name="compression">The host-side TIFF compression mode.</param>
        /// <returns>The service-side TIFF compression mode.</returns>
        private static PdfTiffCompression MapTiffCompression(DocTiffCompression compression)
        {
            switch (compression)
            {
                case DocTiffCompression.None:
                    return PdfTiffCompression.None;

                case DocTiffCompression.Ccitt3:
                    return PdfTiffCompression.Ccitt3;
                
                case DocTiffCompression.Ccitt4:
                    return PdfTiffCompression.Ccitt4;

                case DocTiffCompression.MacintoshPackBits:
                    return PdfTiffCompression.MacintoshPackBits;

                // Lzw and any unlisted value both map to LZW, matching the default of the options
                // class.
                default:
                    return PdfTiffCompression.Lzw;
            }
        }

        /// <summary>
        /// Maps host color-depth values to the service DTO enum.
        /// </summary>
        /// <param name="colorDepth">The host-side image color depth.</param>
        /// <returns>The service-side image color depth.</returns>
        private static PdfImageColorDepth MapColorDepth(DocImageColorDepth colorDepth)
        {
            switch (colorDepth)
            {
                case DocImageColorDepth.BitsPerPixel1:
                    return PdfImageColorDepth.Format1bpp;

                case DocImageColorDepth.BitsPerPixel4:
                    return PdfImageColorDepth.Format4bpp;

                case DocImageColorDepth.BitsPerPixel8:
                    return PdfImageColorDepth.Format8bpp;

                // Any value not listed, including the default of the host enum, maps to Auto so
                // the service picks the depth.
                default:
                    return PdfImageColorDepth.Default;
            }
        }
    }
}
