extern alias legacy;

using System;
using System.IO;
using System.Linq;
using System.Printing;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Documents;
using Cyledex.IsolatedServices.Buffers;
using legacy::Cyledex.Documents.ObjectModel;
using legacy::Cyledex.Documents.Reporting.TemplateManagement;
using legacy::Cyledex.Documents.Reporting.TemplateManagement.AX;
using Contract = Cyledex.AX.Services.Contracts.Documents.Legacy;
using DocumentGenerator = legacy::Cyledex.Documents.Reporting.DocumentGenerator;
using DocumentGenerationResult = legacy::Cyledex.Documents.Reporting.DocumentGenerationResult;
using Severity = legacy::Cyledex.Documents.Reporting.Severity;

namespace Cyledex.AX.Services.DocumentsLegacy
{
    /// <summary>
    /// The documents service of the Legacy engine (Cyledex.Documents): generation from Word templates,
    /// conversion, page images, concatenation, template inspection and printing.
    /// </summary>
    internal sealed class DocumentsService : Contract.IDocumentsService
    {
        private static readonly string EngineVersion = AssemblyVersionReader.Read(() => typeof(Document).Assembly);

        public DocumentGenerationResultDto GenerateDocument(string executionId, BinaryPayload template, string dataSourcePackageXml, DocumentSaveOptionsDto saveOptions,
            ILabelProviderCallback labelProvider, IDocumentConverterCallback documentConverter, BinaryPayloadConsumer result)
        {
            var timer = new DocumentGenerationTimer();
            // The generator writes Word, PDF or XPS; a custom converter or an image format starts from Word.
            bool customConversion = documentConverter != null && saveOptions.SaveFormat != DocSaveFormatDto.Word;
            bool generatorFormat = !customConversion && saveOptions.SaveFormat <= DocSaveFormatDto.Xps;
            byte[] document = Generate(timer, template, dataSourcePackageXml, labelProvider, generatorFormat ? saveOptions.SaveFormat : DocSaveFormatDto.Word, out DocumentGenerationResult generated);
            var diagnostics = generated.Errors.Select(e => new DocumentDiagnosticDto { Severity = e.Severity == Severity.Error ? DocumentDiagnosticSeverity.Error : DocumentDiagnosticSeverity.Warning, Message = e.Message }).ToList();
            if (customConversion)
            {
                DocumentConverterResultDto converted = timer.MeasureCustomConversion(() => documentConverter.ConvertDocument(BinaryPayload.FromBytes(document), saveOptions, result));
                diagnostics.AddRange(converted.Errors.Select(e => new DocumentDiagnosticDto { Severity = DocumentDiagnosticSeverity.Error, Message = e }));
            }
            else if (generatorFormat)
            {
                result.Lend(BinaryPayload.FromBytes(document));
            }
            else
            {
                timer.MeasureConversion(() => { ConvertWord(BinaryPayload.FromBytes(document), saveOptions, result); return 0; });
            }
            return timer.ToResult(EngineVersion, diagnostics.ToArray());
        }

        public DocumentGenerationResultDto GenerateDocumentAsEmfImages(string executionId, BinaryPayload template, string dataSourcePackageXml, int? pageRangeFrom, int? pageRangeTo,
            ILabelProviderCallback labelProvider, BinaryPayloadConsumer result)
        {
            var timer = new DocumentGenerationTimer();
            byte[] document = Generate(timer, template, dataSourcePackageXml, labelProvider, DocSaveFormatDto.Word, out DocumentGenerationResult generated);
            SaveAsImageResult images = timer.MeasureConversion(() => Load(document).SaveAsImage(new ImageSaveOptions(ImageFormat.Emf)));
            result.LendEachFromBytes(images.Pages.Where(p => p.PageIndex + 1 >= (pageRangeFrom ?? 1) && p.PageIndex + 1 <= (pageRangeTo ?? int.MaxValue)).Select(p => p.Data).ToList());
            return timer.ToResult(EngineVersion, generated.Errors.Select(e => new DocumentDiagnosticDto { Severity = e.Severity == Severity.Error ? DocumentDiagnosticSeverity.Error : DocumentDiagnosticSeverity.Warning, Message = e.Message }).ToArray());
        }

        public void ConvertWord(BinaryPayload word, DocumentSaveOptionsDto saveOptions, BinaryPayloadConsumer result)
        {
            Document document = Load(Read(word));
            if (saveOptions.SaveFormat > DocSaveFormatDto.Html)
            {
                var options = new ImageSaveOptions((ImageFormat)Enum.Parse(typeof(ImageFormat), saveOptions.SaveFormat.ToString())) { ProduceSingleMultiPageTiffImage = saveOptions.ProduceSingleMultiPageTiffImage };
                result.LendEachFromBytes(document.SaveAsImage(options).Pages.Select(p => p.Data).ToList());
                return;
            }
            using (var output = new MemoryStream())
            {
                document.Save(output, ToSaveOptions(saveOptions.SaveFormat));
                result.Lend(BinaryPayload.FromBytes(output.ToArray()));
            }
        }

        public void ConvertWordToImages(BinaryPayload word, DocWordImageOptionsDto options, BinaryPayloadConsumer result)
        {
            var imageOptions = new ImageSaveOptions((ImageFormat)Enum.Parse(typeof(ImageFormat), options.ImageFormat))
            {
                DpiX = options.DpiX,
                DpiY = options.DpiY,
                ScaleX = options.ScaleX,
                ScaleY = options.ScaleY,
                // The engine counts the colour depth in bits per pixel.
                ColorDepth = (ImageColorDepth)new[] { 0, 1, 4, 8, 24, 32 }[(int)options.ColorDepth],
                Quality = options.Quality,
                ProduceSingleMultiPageTiffImage = options.ProduceSingleMultiPageTiff,
                TiffCompression = (TiffCompression)Enum.Parse(typeof(TiffCompression), options.TiffCompression ?? nameof(TiffCompression.Lzw)),
            };
            result.LendEachFromBytes(Load(Read(word)).SaveAsImage(imageOptions).Pages.Select(p => p.Data).ToList());
        }

        public void ConcatenateWord(BinaryPayload[] documents, BinaryPayloadConsumer result)
        {
            using (var output = new MemoryStream())
            {
                Document.Concatenate(documents.Select(d => (Stream)new MemoryStream(Read(d))).ToArray(), new ImportOptions()).Save(output, new WordSaveOptions());
                result.Lend(BinaryPayload.FromBytes(output.ToArray()));
            }
        }

        public void ConvertWordToHtml(BinaryPayload word, BinaryPayloadConsumer result)
        {
            throw new NotSupportedException("The Legacy document engine does not write HTML.");
        }

        public TemplateDocumentInfoDto InspectTemplate(BinaryPayload document)
        {
            // The template document writes its metadata back when closed, so it gets a copy it may write.
            using (var stream = new MemoryStream())
            {
                document.WriteTo(stream);
                using (TemplateDocument template = TemplateDocument.Open(stream))
                {
                    SsrsReportInfo info = template.IsCyledexAXTemplate ? template.Metadata.AxDataSourcePackageInfo.SsrsReportInfo : null;
                    return new TemplateDocumentInfoDto
                    {
                        IsCyledexAXTemplate = template.IsCyledexAXTemplate,
                        ReportId = info?.ReportId,
                        ReportGroupId = info?.ReportGroupId,
                        DataSourceProviderClassName = info?.DataSourceProviderClassName,
                        ErModelMappingGuid = info?.ErModelMappingGuid,
                        ErModelMappingName = info?.ErModelMappingName,
                        ErDataModelGuid = info?.ErDataModelGuid,
                        ErDataModelName = info?.ErDataModelName,
                        ErSolutionGuid = info?.ErSolutionGuid,
                        ErSolutionName = info?.ErSolutionName,
                        DataSourceType = info == null ? null : info.DataSourceType == AxDataSourceType.Ssrs ? "SSRS" : info.DataSourceType.ToString(),
                    };
                }
            }
        }

        public string ExtractSampleDataSource(BinaryPayload template)
        {
            throw new NotSupportedException("The Legacy engine's templates keep no sample data source.");
        }

        public void PrintDocument(BinaryPayload word, PrintDocumentDto options)
        {
            var ticket = new PrintTicket
            {
                CopyCount = options.CopyCount,
                Duplexing = options.Duplexing ? Duplexing.TwoSidedLongEdge : Duplexing.OneSided,
                Collation = options.Collate ? Collation.Collated : Collation.Uncollated,
            };
            Load(Read(word)).Print(options.PrinterName, ticket, PrintPageSelection.AllPages());
        }

        public void SetEngineDefaults() => EngineProperties.Reset(typeof(EngineSettings));

        public bool HasEngineProperty(string propertyName) => EngineProperties.Has(typeof(EngineSettings), propertyName);

        public string GetEngineProperty(string propertyName) => EngineProperties.Get(typeof(EngineSettings), propertyName);

        public bool SetEngineProperty(string propertyName, string value) => EngineProperties.Set(typeof(EngineSettings), propertyName, value);

        /// <summary>
        /// Runs the engine's generator on files in a folder of its own: the template's default data
        /// source is the data source package.
        /// </summary>
        private static byte[] Generate(DocumentGenerationTimer timer, BinaryPayload template, string dataSourcePackageXml, ILabelProviderCallback labelProvider,
            DocSaveFormatDto format, out DocumentGenerationResult generated)
        {
            DirectoryInfo folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Cyledex.AX.Legacy." + Guid.NewGuid().ToString("N")));
            try
            {
                string templatePath = Path.Combine(folder.FullName, "template.docx");
                string outputPath = Path.Combine(folder.FullName, "document." + (format == DocSaveFormatDto.Word ? "docx" : format.ToString().ToLowerInvariant()));
                File.WriteAllBytes(templatePath, Read(template));
                DocumentGenerator generator = timer.MeasureDdspRead(() => new DocumentGenerator(new DataSourcePackageXml(dataSourcePackageXml).Document));
                if (labelProvider != null)
                    generator.LabelRequest += (sender, e) => e.Text = labelProvider.ProvideLabel(e.LabelCode);
                generated = timer.MeasureGeneration(() => generator.GenerateDocument(templatePath, outputPath));
                return File.ReadAllBytes(outputPath);
            }
            finally
            {
                folder.Delete(true);
            }
        }

        private static SaveOptions ToSaveOptions(DocSaveFormatDto format)
        {
            switch (format)
            {
                case DocSaveFormatDto.Word: return new WordSaveOptions();
                case DocSaveFormatDto.Pdf: return new PdfSaveOptions();
                case DocSaveFormatDto.Xps: return new XpsSaveOptions();
                default: throw new NotSupportedException("The Legacy document engine does not write HTML.");
            }
        }

        private static Document Load(byte[] document)
        {
            using (var stream = new MemoryStream(document))
                return Document.Load(stream);
        }

        private static byte[] Read(BinaryPayload payload)
        {
            using (var buffer = new MemoryStream())
            {
                payload.WriteTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
