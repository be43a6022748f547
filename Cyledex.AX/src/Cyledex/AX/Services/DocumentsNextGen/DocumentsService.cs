using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Documents;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.Execution;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using DocumentFormat.OpenXml.Packaging;
using Contract = Cyledex.AX.Services.Contracts.Documents.NextGen;
using ToolkitDiagnosticSeverity = Cyledex.Toolkit.Reporting.DiagnosticSeverity;

namespace Cyledex.AX.Services.DocumentsNextGen
{
    /// <summary>
    /// The documents service of the NextGen engine (Cyledex.Toolkit): generation from Word templates,
    /// conversion, page images, concatenation, template inspection and printing.
    /// </summary>
    internal sealed class DocumentsService : Contract.IDocumentsService
    {
        private static readonly string EngineVersion = AssemblyVersionReader.Read(() => typeof(Document).Assembly);

        public DocumentGenerationResultDto GenerateDocument(string executionId, BinaryPayload template, string dataSourcePackageXml, DocumentSaveOptionsDto saveOptions,
            ILabelProviderCallback labelProvider, IDocumentConverterCallback documentConverter, BinaryPayloadConsumer result)
        {
            var timer = new DocumentGenerationTimer();
            // A custom converter gets the Word document and makes the requested format itself.
            bool customConversion = documentConverter != null && saveOptions.SaveFormat != DocSaveFormatDto.Word;
            byte[] document = Generate(timer, template, dataSourcePackageXml, labelProvider, customConversion ? SaveOptions.Word : ToSaveOptions(saveOptions), out DocumentGenerationResult generated);
            var diagnostics = generated.Diagnostics.Select(d => new DocumentDiagnosticDto { Severity = ToSeverity(d.Severity), Message = d.Message }).ToList();
            if (customConversion)
            {
                DocumentConverterResultDto converted = timer.MeasureCustomConversion(() => documentConverter.ConvertDocument(BinaryPayload.FromBytes(document), saveOptions, result));
                diagnostics.AddRange(converted.Errors.Select(e => new DocumentDiagnosticDto { Severity = DocumentDiagnosticSeverity.Error, Message = e }));
            }
            else
            {
                result.Lend(BinaryPayload.FromBytes(document));
            }
            return timer.ToResult(EngineVersion, diagnostics.ToArray());
        }

        public DocumentGenerationResultDto GenerateDocumentAsEmfImages(string executionId, BinaryPayload template, string dataSourcePackageXml, int? pageRangeFrom, int? pageRangeTo,
            ILabelProviderCallback labelProvider, BinaryPayloadConsumer result)
        {
            var timer = new DocumentGenerationTimer();
            byte[] document = Generate(timer, template, dataSourcePackageXml, labelProvider, SaveOptions.Word, out DocumentGenerationResult generated);
            var options = new ImageSaveOptions(ImageFormat.Emf) { PageSelection = new PrintPageSelection(pageRangeFrom ?? 1, pageRangeTo ?? int.MaxValue) };
            SaveAsImageResult images = timer.MeasureConversion(() => RenderPages(Load(document), options));
            result.LendEachFromBytes(images.PageImages.Select(i => i.Data).ToList());
            return timer.ToResult(EngineVersion, generated.Diagnostics.Select(d => new DocumentDiagnosticDto { Severity = ToSeverity(d.Severity), Message = d.Message }).ToArray());
        }

        public void ConvertWord(BinaryPayload word, DocumentSaveOptionsDto saveOptions, BinaryPayloadConsumer result)
        {
            using (var output = new MemoryStream())
            {
                Load(word).Save(output, ToSaveOptions(saveOptions));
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
                ColorDepth = (ImageColorDepth)options.ColorDepth,
                Quality = options.Quality,
                ProduceSingleMultiPageTiffImage = options.ProduceSingleMultiPageTiff,
                TiffCompression = (TiffCompression)Enum.Parse(typeof(TiffCompression), options.TiffCompression ?? nameof(TiffCompression.Lzw)),
            };
            result.LendEachFromBytes(RenderPages(Load(word), imageOptions).PageImages.Select(i => i.Data).ToList());
        }

        /// <summary>
        /// Appends each later document to the first, each starting with its own first section.
        /// </summary>
        public void ConcatenateWord(BinaryPayload[] documents, BinaryPayloadConsumer result)
        {
            Document target = Load(documents[0]);
            foreach (BinaryPayload payload in documents.Skip(1))
            {
                Document source = Load(payload);
                var context = new CloneContext(CloneMode.Importing, target, new ImportOptions());
                target.Body.Elements.Add(new SectionBreak((Section)source.Sections[0].CloneInternal(context)));
                foreach (Element element in source.Body.Elements.ToList())
                    target.Body.Elements.Add((Element)element.CloneInternal(context));
            }
            using (var output = new MemoryStream())
            {
                target.Save(output, SaveOptions.Word);
                result.Lend(BinaryPayload.FromBytes(output.ToArray()));
            }
        }

        public void ConvertWordToHtml(BinaryPayload word, BinaryPayloadConsumer result)
        {
            throw new NotSupportedException("The NextGen document engine does not write HTML.");
        }

        public TemplateDocumentInfoDto InspectTemplate(BinaryPayload document)
        {
            ReportTemplate template = LoadTemplate(document);
            if (template == null)
                return new TemplateDocumentInfoDto();
            ApplicationPropertyCollection properties = template.GetDataPackage().ApplicationProperties;
            string Property(string name) => properties.TryGetPropertyValue(name, out string value) ? value : null;
            return new TemplateDocumentInfoDto
            {
                IsCyledexAXTemplate = template.ProductType == ProductType.CyledexAx,
                ReportId = Property("ReportId"),
                ReportGroupId = Property("ReportGroupId"),
                DataSourceProviderClassName = Property("DataSourceProviderClassName"),
                ErModelMappingGuid = Property("ErModelMappingGuid"),
                ErModelMappingName = Property("ErModelMappingName"),
                ErDataModelGuid = Property("ErDataModelGuid"),
                ErDataModelName = Property("ErDataModelName"),
                ErSolutionGuid = Property("ErSolutionGuid"),
                ErSolutionName = Property("ErSolutionName"),
                DataSourceType = Property("DataSourceType"),
            };
        }

        /// <summary>
        /// The template's data sources as a data source package: a section per data source (named by
        /// its tag) with its schema and sample data.
        /// </summary>
        public string ExtractSampleDataSource(BinaryPayload template)
        {
            ReportTemplate reportTemplate = LoadTemplate(template) ?? throw new TemplateFileFormatException("The document is not a template.");
            System.Xml.Linq.XNamespace dsp = Reporting.ReportEngineHelper.XN.dsp._;
            var sections = new System.Xml.Linq.XElement(dsp + "dataSections");
            foreach (DataSource source in reportTemplate.GetDataPackage().DataSources)
            {
                var schema = new System.Xml.Linq.XElement(dsp + "schema");
                if (source.Schema is XmlDataSourceSchema xmlSchema)
                    foreach (System.Xml.Schema.XmlSchema part in xmlSchema.XmlSchemaSet.Schemas())
                        using (var writer = new StringWriter())
                        {
                            part.Write(writer);
                            schema.Add(System.Xml.Linq.XElement.Parse(writer.ToString()));
                        }
                sections.Add(new System.Xml.Linq.XElement(dsp + "dataSection", new System.Xml.Linq.XAttribute(dsp + "type", source.Tag ?? source.Name), schema,
                    new System.Xml.Linq.XElement(dsp + "data", (source.Data as XmlDataSourceData)?.XElement)));
            }
            return new System.Xml.Linq.XElement(dsp + "dataSourcePackage", sections).ToString();
        }

        /// <summary>
        /// Prints the pages as metafiles through the engine's image printer.
        /// </summary>
        public void PrintDocument(BinaryPayload word, PrintDocumentDto options)
        {
            var selection = new PrintPageSelection(options.PageRangeFrom ?? 1, options.PageRangeTo ?? int.MaxValue);
            SaveAsImageResult pages = RenderPages(Load(word), new ImageSaveOptions(ImageFormat.Emf) { PageSelection = selection });
            var printer = new PrinterSettings
            {
                PrinterName = options.PrinterName,
                Copies = (short)options.CopyCount,
                Collate = options.Collate,
                Duplex = options.Duplexing ? Duplex.Default : Duplex.Simplex,
            };
            new ImagePrinter(pages, printer, selection, null).Print();
        }

        public void SetEngineDefaults() => EngineProperties.Reset(typeof(EngineSettings));

        public bool HasEngineProperty(string propertyName) => EngineProperties.Has(typeof(EngineSettings), propertyName);

        public string GetEngineProperty(string propertyName) => EngineProperties.Get(typeof(EngineSettings), propertyName);

        public bool SetEngineProperty(string propertyName, string value) => EngineProperties.Set(typeof(EngineSettings), propertyName, value);

        private static byte[] Generate(DocumentGenerationTimer timer, BinaryPayload template, string dataSourcePackageXml, ILabelProviderCallback labelProvider,
            SaveOptions saveOptions, out DocumentGenerationResult generated)
        {
            byte[] templateBytes = Read(template);
            var generator = new DocumentGenerator();
            timer.MeasureDdspRead(() =>
            {
                // The template's data sources are the package's data sections their tags name.
                var package = new DataSourcePackageXml(dataSourcePackageXml);
                foreach (DataSource source in LoadTemplate(BinaryPayload.FromBytes(templateBytes))?.GetDataPackage()?.DataSources ?? Enumerable.Empty<DataSource>())
                    generator.SetDataSourceValue(source.Name, package.GetData(source.Tag ?? source.Name));
                return package;
            });
            if (labelProvider != null)
                generator.LabelResolve += (sender, e) => e.LabelTranslation = labelProvider.ProvideLabel(e.LabelCode);
            using (var input = new MemoryStream(templateBytes))
            using (var output = new MemoryStream())
            {
                generated = timer.MeasureGeneration(() => generator.GenerateDocument(input, output, saveOptions));
                return output.ToArray();
            }
        }

        private static SaveAsImageResult RenderPages(Document document, ImageSaveOptions options)
        {
            var images = new SaveAsImageResult();
            new PdfPageRenderer(document, new ExportContext(), new FixedDocumentImageBuilder2(document, images, options), new ExportOptions(options), null, new FlatFormatProvider(), null, options.PageSelection).Render();
            return images;
        }

        private static ReportTemplate LoadTemplate(BinaryPayload document)
        {
            using (Stream stream = document.OpenRead())
            using (WordprocessingDocument word = WordprocessingDocument.Open(stream, false))
                return WordModelDataManager.TryGetModelData(word, out ModelData modelData) ? modelData.Load().Template : null;
        }

        private static SaveOptions ToSaveOptions(DocumentSaveOptionsDto options)
        {
            switch (options.SaveFormat)
            {
                case DocSaveFormatDto.Word: return SaveOptions.Word;
                case DocSaveFormatDto.Pdf: return SaveOptions.Pdf;
                case DocSaveFormatDto.Xps: return SaveOptions.Xps;
                case DocSaveFormatDto.Html: throw new NotSupportedException("The NextGen document engine does not write HTML.");
                default:
                    return new ImageSaveOptions((ImageFormat)Enum.Parse(typeof(ImageFormat), options.SaveFormat.ToString()))
                    {
                        ProduceSingleMultiPageTiffImage = options.ProduceSingleMultiPageTiffImage
                    };
            }
        }

        private static DocumentDiagnosticSeverity ToSeverity(ToolkitDiagnosticSeverity severity) => (DocumentDiagnosticSeverity)(int)severity;

        private static Document Load(BinaryPayload payload)
        {
            using (Stream stream = payload.OpenRead())
                return Document.Load(stream);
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
