using System;
using Cyledex.AX.Documents;
using Cyledex.AX.Services.Contracts.Documents;

namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// Maps between the public value objects on both sides of the document-generation isolation
    /// boundary:
    ///   - transport <see cref="DocumentGenerationResultDto"/> → <see cref="DocumentGenerationResult"/>.
    ///   - <see cref="DocSaveOptions"/> ⇄ <see cref="DocumentSaveOptionsDto"/>.
    ///   - the image options → <see cref="DocWordImageOptionsDto"/>.
    /// </summary>
    internal static class DocumentGenerationDtoMapper
    {
        /// <summary>
        /// Assigns members in initializer order, so an unsupported SaveFormat throws from
        /// ToFormatDto before anything else is read, and null options fail on that first access.
        /// The TIFF flag is true only when options is a DocTiffSaveOptions that sets it; any other
        /// subclass yields false. The timeout does not come from the options: ReportEngineHelper
        /// supplies it anew on every call.
        /// </summary>
        internal static Cyledex.AX.Services.Contracts.Documents.DocumentSaveOptionsDto ToDto(
            Cyledex.AX.Documents.DocSaveOptions options) => new Cyledex.AX.Services.Contracts.Documents.DocumentSaveOptionsDto
            {
                SaveFormat = ToFormatDto(options.SaveFormat),
                ApplicationName = options.ApplicationName,
                ApplicationVersion = options.ApplicationVersion,
                Author = options.Author,
                Category = options.Category,
                Comments = options.Comments,
                Company = options.Company,
                DateCreated = options.DateCreated,
                DateLastModified = options.DateLastModified,
                Keywords = options.Keywords,
                Manager = options.Manager,
                Subject = options.Subject,
                Title = options.Title,
                ProduceSingleMultiPageTiffImage = (options as Cyledex.AX.Documents.DocTiffSaveOptions)?.ProduceSingleMultiPageTiffImage ?? false,
                ConversionTimeoutSeconds = global::Cyledex.AX.Reporting.ReportEngineHelper.GetDefaultConversionTimeout()
            };

        /// <summary>
        /// Maps each member to the DTO member of the same name, for example DocSaveFormat.Tiff to
        /// DocSaveFormatDto.Tiff, so both enums can change independently of their numeric values.
        /// </summary>
        private static global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto ToFormatDto(Cyledex.AX.Documents.DocSaveFormat format)
        {
            switch (format)
            {
                case Cyledex.AX.Documents.DocSaveFormat.Word: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Word;
                case Cyledex.AX.Documents.DocSaveFormat.Pdf: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Pdf;
                case Cyledex.AX.Documents.DocSaveFormat.Xps: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Xps;
                case Cyledex.AX.Documents.DocSaveFormat.Html: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Html;
                case Cyledex.AX.Documents.DocSaveFormat.Tiff: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Tiff;
                case Cyledex.AX.Documents.DocSaveFormat.Bmp: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Bmp;
                case Cyledex.AX.Documents.DocSaveFormat.Emf: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Emf;
                case Cyledex.AX.Documents.DocSaveFormat.Gif: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Gif;
                case Cyledex.AX.Documents.DocSaveFormat.Jpeg: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Jpeg;
                case Cyledex.AX.Documents.DocSaveFormat.Png: return global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Png;
                // Any format added to DocSaveFormat must also be added here, or mapping it throws
                // NotSupportedException.
                default: throw new global::System.NotSupportedException(string.Format("Unsupported DocSaveFormat: {0}", format));
            }
        }

        /// <summary>
        /// Worked example: options saved as Png go through ToDto as DocSaveFormatDto.Png, and
        /// because Png is neither Pdf nor Xps, this method returns SaveAsWord options carrying the
        /// same metadata. A null dto fails on the first SaveFormat read.
        /// </summary>
        internal static DocSaveOptions ToDocSaveOptions(
            Cyledex.AX.Services.Contracts.Documents.DocumentSaveOptionsDto dto)
        {
            // Only PDF and XPS are rebuilt as their own options types; every other format, images
            // included, falls back to Word options.
            var _options = dto.SaveFormat != global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Pdf
                ? (dto.SaveFormat != global::Cyledex.AX.Services.Contracts.Documents.DocSaveFormatDto.Xps ? DocSaveOptions.SaveAsWord()
                    : DocSaveOptions.SaveAsXps())
                : DocSaveOptions.SaveAsPdf();

            // Only the document metadata is copied back; the TIFF flag and the timeout carried by
            // the DTO are not applied.
            _options.ApplicationName = dto.ApplicationName;
            _options.ApplicationVersion = dto.ApplicationVersion;
            _options.Author = dto.Author;
            _options.Category = dto.Category;
            _options.Comments = dto.Comments;
            _options.Company = dto.Company;
            // Both dates are copied unchanged, with no conversion or validation, so whatever the
            // DTO held becomes the options' value.
            _options.DateCreated = dto.DateCreated;
            _options.DateLastModified = dto.DateLastModified;
            _options.Keywords = dto.Keywords;
            _options.Manager = dto.Manager;
            _options.Subject = dto.Subject;
            _options.Title = dto.Title;
            return _options;
        }

        // ---- image conversion over the wire ------------------------------------------------

        /// <summary>Maps public image options to the serializable transport form.</summary>
        internal static DocWordImageOptionsDto ToWordImageOptionsDto(Cyledex.AX.Documents.DocImageSaveOptions options)
        {
            // Every case that does not throw assigns this local, which satisfies definite
            // assignment before it is used in the initializer below.
            string _imageFormat;
            // The format travels as a plain string, so these names must match what the worker
            // parses.
            switch (options.SaveFormat)
            {
                // Each string is the exact member name, for example DocSaveFormat.Jpeg maps to
                // "Jpeg", with the same casing as the enum.
                case Cyledex.AX.Documents.DocSaveFormat.Bmp: _imageFormat = "Bmp"; break;
                case Cyledex.AX.Documents.DocSaveFormat.Gif: _imageFormat = "Gif"; break;
                case Cyledex.AX.Documents.DocSaveFormat.Jpeg: _imageFormat = "Jpeg"; break;
                case Cyledex.AX.Documents.DocSaveFormat.Png: _imageFormat = "Png"; break;
                case Cyledex.AX.Documents.DocSaveFormat.Emf: _imageFormat = "Emf"; break;
                case Cyledex.AX.Documents.DocSaveFormat.Tiff: _imageFormat = "Tiff"; break;
                // Word, PDF, XPS and HTML are not image formats and are rejected here.
                default:
                    // Throwing here, before the DTO is built, means unsupported options never
                    // produce a partly filled transport object.
                    throw new global::System.NotSupportedException(
                        string.Format("Unsupported image format: {0}", options.SaveFormat));
            }

            // DPI, scale and quality are passed through without range checks, so any bounds must
            // be enforced on the options side or by the worker.
            return new DocWordImageOptionsDto
            {
                ImageFormat = _imageFormat,
                DpiX = options.DpiX,
                DpiY = options.DpiY,
                ScaleX = options.ScaleX,
                ScaleY = options.ScaleY,
                ColorDepth = ToWordImageColorDepthDto(options.ColorDepth),
                Quality = options.Quality,
                ProduceSingleMultiPageTiff =
                    (options as Cyledex.AX.Documents.DocTiffSaveOptions)?.ProduceSingleMultiPageTiffImage ?? false,
                TiffCompression =
                    (options as Cyledex.AX.Documents.DocTiffSaveOptions)?.Compression.ToString() ?? "Lzw"
            };
        }

        /// <summary>
        /// Maps each depth to the DTO member of the same name, for example BitsPerPixel24 to
        /// BitsPerPixel24, matching by member rather than by numeric value.
        /// </summary>
        private static DocWordImageColorDepthDto ToWordImageColorDepthDto(Cyledex.AX.Documents.DocImageColorDepth depth)
        {
            switch (depth)
            {
                case Cyledex.AX.Documents.DocImageColorDepth.BitsPerPixel1: return DocWordImageColorDepthDto.BitsPerPixel1;
                case Cyledex.AX.Documents.DocImageColorDepth.BitsPerPixel4: return DocWordImageColorDepthDto.BitsPerPixel4;
                case Cyledex.AX.Documents.DocImageColorDepth.BitsPerPixel8: return DocWordImageColorDepthDto.BitsPerPixel8;
                case Cyledex.AX.Documents.DocImageColorDepth.BitsPerPixel24: return DocWordImageColorDepthDto.BitsPerPixel24;
                case Cyledex.AX.Documents.DocImageColorDepth.BitsPerPixel32: return DocWordImageColorDepthDto.BitsPerPixel32;
                // An unmapped colour depth silently becomes the DTO's default value instead of
                // throwing.
                default: return default(DocWordImageColorDepthDto);
            }
        }
        
        /// <summary>Maps a transport result to a document-mode <see cref="DocumentGenerationResult"/>.</summary>
        internal static DocumentGenerationResult ToDocumentGenerationResult(
            this Cyledex.AX.Services.Contracts.Documents.DocumentGenerationResultDto dto, byte[] document,
            GenerationSelection selection) => DocumentGenerationResult.FromOneResult(dto, document, selection);

        /// <summary>Maps a transport result to an image-mode <see cref="DocumentGenerationResult"/>.</summary>
        internal static DocumentGenerationResult ToDocumentGenerationResult(
            this Cyledex.AX.Services.Contracts.Documents.DocumentGenerationResultDto dto,
            global::System.Collections.Generic.IReadOnlyList<byte[]> pageImages, GenerationSelection selection) =>
            DocumentGenerationResult.FromOtherResults(dto, pageImages, selection);
    }
}
