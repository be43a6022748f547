using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Reporting.Word.Execution;
using Xunit;
using Xunit.Abstractions;
using DataSource = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource;
using HdmDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.HdmDataSourceSchema;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// Word reports: content controls whose ids are the element ids, and the template model data
    /// (version 2) in a custom XML part, written here by hand (see <see cref="ExcelReportTests"/>).
    /// With Power Fx and HDM data the whole job runs: fields, lists, conditions and the removal of
    /// the model data; scripts that use names stop at the reserved binding names. With XPath the
    /// run stops when the XML data is bound.
    /// </summary>
    public class WordReportTests
    {

        private static readonly XNamespace Md = "urn:cyledex/toolkit/2012/reporting-template-definition";
        private static readonly XNamespace Wd = "urn:cyledex/toolkit/2012/word-reporting-content-definition";

        internal static XDocument ModelData(string scriptingLanguage, DataSourcePackage package, string[] dataSources, params XElement[] elements)
        {
            return new XDocument(new XElement(Md + "Template",
                new XAttribute(XNamespace.Xmlns + "word", Wd.NamespaceName),
                new XAttribute("ModifiedProductVersion", "7.0"),
                new XAttribute("MinProductVersion", "1.0"),
                new XAttribute("RevisionId", "r1"),
                new XAttribute("ScriptingLanguage", scriptingLanguage),
                new XElement(Md + "DataSourcePackage", ExcelReportTests.PackageXml(package)),
                new XElement(Md + "UISettings", new XAttribute("ElementAppearanceType", "box")),
                new XElement(Md + "DataSources", dataSources.Select(n => new XElement(Md + "DataSource", new XAttribute("DataSourceName", n)))),
                new XElement(Md + "Stories", new XElement(Md + "Story",
                    new XAttribute(Wd + "StoryIdentifier", "body"),
                    new XElement(Md + "Elements", elements)))));
        }

        internal static XElement Element(string type, int id, string source, string script, params object[] content)
        {
            return new XElement(Md + type,
                new XAttribute("ElementId", id),
                new XElement(Md + "BindableElementValueBinding",
                    new XAttribute("ElementId", "b" + id),
                    new XAttribute("BindingSource", source),
                    new XAttribute("BindingScript", script)),
                content);
        }

        private static DataSourcePackage PowerFxPackage()
        {
            var package = new DataSourcePackage();
            package.DataSources.Add(new DataSource("Order", HdmDataSourceSchema.FromObject(typeof(DataSourcePackageTests.Order)), null));
            package.DataSources.Add(new DataSource("Names", HdmDataSourceSchema.From(new Cyledex.Toolkit.Reporting.Data.Hdm.CollectionType(Cyledex.Toolkit.Reporting.Data.Hdm.StringType.Instance)), null));
            return package;
        }

        private static MemoryStream PowerFxDocument(params XElement[] extraElements)
        {
            MemoryStream document = OfficeFiles.Document("Order report", "Total: [Total]", "[Line]", "[Paid]", "End");
            OfficeFiles.TagRun(document, "Total: [Total]", "Field", 1);
            OfficeFiles.TagParagraph(document, "[Line]", "List", 2);
            OfficeFiles.TagRun(document, "[Line]", "Field", 3);
            OfficeFiles.TagParagraph(document, "[Paid]", "If", 4);
            XDocument modelData = ModelData("PowerFx", PowerFxPackage(), new[] { "Order", "Names" },
                new[]
                {
                    Element("Field", 1, "Order", "Text(12.5, \"0.00\")"),
                    Element("List", 2, "Names", "", new XAttribute(Wd + "ElementRepeatMode", "auto"),
                        new XElement(Md + "Elements", Element("Field", 3, "DataContext", "\"line\""))),
                    Element("If", 4, "Order", "1 > 2"),
                }.Concat(extraElements).ToArray());
            OfficeFiles.AddCustomXml(document, modelData, spreadsheet: false);
            return document;
        }

        private static HdmDataSourceData Names()
        {
            var names = new Cyledex.Toolkit.Reporting.Data.Hdm.Collection(new Cyledex.Toolkit.Reporting.Data.Hdm.CollectionType(Cyledex.Toolkit.Reporting.Data.Hdm.StringType.Instance));
            names.Add(new Cyledex.Toolkit.Reporting.Data.Hdm.StringValue("Ada"));
            names.Add(new Cyledex.Toolkit.Reporting.Data.Hdm.StringValue("Bob"));
            return HdmDataSourceData.From(names);
        }

        private static DocumentGenerator PowerFxGenerator()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var generator = new DocumentGenerator();
            generator.SetDataSourceValue("Order", HdmDataSourceData.FromObject(new DataSourcePackageTests.Order { Customer = "Ada", Lines = new List<DataSourcePackageTests.Line>() }));
            generator.SetDataSourceValue("Names", Names());
            return generator;
        }

        [Fact]
        public void APowerFxDocumentIsFilled()
        {
            var output = new MemoryStream();
            DocumentGenerationResult result = PowerFxGenerator().GenerateDocument(PowerFxDocument(), output, null);

            Assert.Empty(result.Diagnostics);
            Assert.Equal("Order report\n12.50\nline\nline\nEnd", OfficeFiles.BodyText(output));
            Assert.Equal(0, OfficeFiles.ContentControlCount(output));
            output.Position = 0;
            using (var document = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(output, false))
                Assert.Empty(document.MainDocumentPart.CustomXmlParts);
        }

        [Fact]
        public void DiagnosticsCanBeWrittenToTheDocument()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var generator = new DocumentGenerator { WriteDiagnosticsToDocument = true };
            generator.SetDataSourceValue("Order", HdmDataSourceData.FromObject(new DataSourcePackageTests.Order { Customer = "Ada", Lines = new List<DataSourcePackageTests.Line>() }));
            var output = new MemoryStream();
            DocumentGenerationResult result = generator.GenerateDocument(PowerFxDocument(), output, null);

            // no value for "Names": a warning, and the list repeats nothing
            Assert.Contains(result.Diagnostics, d => d.Message.Contains("No value is given for the data source 'Names'"));
            string[] paragraphs = OfficeFiles.BodyText(output).Split('\n');
            Assert.Equal(new[] { "Order report", "12.50", "End" }, paragraphs.Take(3));
            Assert.Contains(paragraphs.Skip(3), p => p.Contains("No value is given for the data source 'Names'"));
        }

        [Fact]
        public void ATableRowRepeatsForEachItem()
        {
            var document = new MemoryStream();
            using (var word = WordprocessingDocument.Create(document, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = word.AddMainDocumentPart();
                var item = new DocumentFormat.OpenXml.Wordprocessing.SdtBlock(
                    new DocumentFormat.OpenXml.Wordprocessing.SdtProperties(new DocumentFormat.OpenXml.Wordprocessing.SdtId { Val = 2 }),
                    new DocumentFormat.OpenXml.Wordprocessing.SdtContentBlock(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(
                        new DocumentFormat.OpenXml.Wordprocessing.SdtRun(
                            new DocumentFormat.OpenXml.Wordprocessing.SdtProperties(new DocumentFormat.OpenXml.Wordprocessing.SdtId { Val = 3 }),
                            new DocumentFormat.OpenXml.Wordprocessing.SdtContentRun(new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Text("[Item]")))))));
                var table = new DocumentFormat.OpenXml.Wordprocessing.Table(
                    new DocumentFormat.OpenXml.Wordprocessing.TableRow(new DocumentFormat.OpenXml.Wordprocessing.TableCell(new DocumentFormat.OpenXml.Wordprocessing.Paragraph(new DocumentFormat.OpenXml.Wordprocessing.Run(new DocumentFormat.OpenXml.Wordprocessing.Text("Header"))))),
                    new DocumentFormat.OpenXml.Wordprocessing.TableRow(new DocumentFormat.OpenXml.Wordprocessing.TableCell(item)));
                main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new DocumentFormat.OpenXml.Wordprocessing.Body(table));
                main.Document.Save();
            }
            OfficeFiles.AddCustomXml(document, ModelData("PowerFx", PowerFxPackage(), new[] { "Order", "Names" },
                Element("List", 2, "Names", "", new XAttribute(Wd + "ElementRepeatMode", "table-row"),
                    new XElement(Md + "Elements", Element("Field", 3, "DataContext", "\"row\"")))), spreadsheet: false);

            var output = new MemoryStream();
            DocumentGenerationResult result = PowerFxGenerator().GenerateDocument(document, output, null);
            Assert.Empty(result.Diagnostics);
            output.Position = 0;
            using (var word = WordprocessingDocument.Open(output, false))
            {
                var rows = word.MainDocumentPart.Document.Body.Descendants<DocumentFormat.OpenXml.Wordprocessing.TableRow>().Select(r => r.InnerText).ToArray();
                Assert.Equal(new[] { "Header", "row", "row" }, rows);
            }
        }

        [Fact]
        public void APreviewIsGeneratedFromTheEditedTemplateAndTheOpenDocument()
        {
            MemoryStream document = PowerFxDocument();
            Assert.True(Cyledex.Toolkit.Reporting.Word.Model.WordTemplate.TryLoad(document, out var template, out var diagnostics));
            Assert.Empty(diagnostics);
            Assert.Equal(3, template.Body.Elements.Count);

            string flatOpc;
            document.Position = 0;
            using (var word = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(document, false))
                flatOpc = word.ToFlatOpcString();

            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var data = HdmDataSourceData.FromObject(new DataSourcePackageTests.Order { Customer = "Ada", Lines = new List<DataSourcePackageTests.Line>() });
            DocumentGenerator generator = DocumentGenerator.CreateForPreviewGeneration(template, new List<(string, object)> { ("Order", data), ("Names", Names()) });
            var output = new MemoryStream();
            DocumentGenerationResult result = generator.GeneratePreviewDocumentFromFlatOpcString(flatOpc, output, null);
            Assert.Empty(result.Diagnostics);
            Assert.Equal("Order report\n12.50\nline\nline\nEnd", OfficeFiles.BodyText(output));
        }

        [Fact]
        public void AnXPathDocumentStopsWhenItsDataIsBound()
        {
            MemoryStream document = OfficeFiles.Document("[Count]");
            OfficeFiles.TagRun(document, "[Count]", "Field", 1);
            OfficeFiles.AddCustomXml(document, ModelData("XPath", ExcelReportTests.XPathPackage(), new[] { "Orders" },
                Element("Field", 1, "Orders", "count(/Orders/Order)")), spreadsheet: false);
            var generator = new DocumentGenerator();
            generator.SetDataSourceValue("Orders", DataSourcePackageTests.OrdersXml());
            Exception stop = HiddenStrings.AssertStops(() => generator.GenerateDocument(document, new MemoryStream(), null));
            Assert.Contains("XPathValue", stop.ToString());
        }

        /// <summary>
        /// PDF output goes through the document library (Cyledex.Toolkit's documents side): the filled
        /// document is loaded and laid out. Laying out text reads each run's font, whose names are
        /// hidden strings (FontIdentifier), so the run ends there.
        /// </summary>
        [Fact]
        public void PdfOutputGoesThroughTheDocumentLibrary()
        {
            var output = new MemoryStream();
            Exception error = Record.Exception(() => PowerFxGenerator().GenerateDocument(PowerFxDocument(), output, new Cyledex.Toolkit.Documents.PdfSaveOptions()));
            if (error == null)
            {
                Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(output.ToArray(), 0, 4));
                return;
            }
            Assert.Contains("PdfPageRenderer.Render", error.ToString());
            Assert.Contains("FontIdentifier", error.ToString());
            Assert.True(HiddenStrings.IsHiddenStringStop(error));
        }

        [Fact]
        public void ANewPowerFxTemplateRequiresTheFirstPowerFxVersion()
        {
            var template = Cyledex.Toolkit.Reporting.Word.Model.WordTemplate.New(OfficeFiles.Document("Order report"), PowerFxPackage());

            Assert.Equal(new Version(7, 0), template.MinimumProductVersion);
        }

        [Fact]
        public void AHyperlinkBuildsANewDataContextProviderAfterTheTemplateCachesAreCleared()
        {
            Assert.True(Cyledex.Toolkit.Reporting.Word.Model.WordTemplate.TryLoad(PowerFxDocument(), out var template, out _));
            var hyperlink = new Cyledex.Toolkit.Reporting.Model.HyperlinkElement("1");
            template.Body.Elements.Add(hyperlink);
            var provider = hyperlink.DataContextProvider;

            template.InvalidateCaches();

            Assert.NotSame(provider, hyperlink.DataContextProvider);
        }

        [Fact]
        public void ACopiedGroupKeepsTheNamesOfItsKeys()
        {
            var group = new Cyledex.Toolkit.Reporting.Model.GroupElement("1");
            group.GroupByKeys.Add(new Cyledex.Toolkit.Reporting.Model.GroupByKey { Name = "TEAM" });
            var copy = new Cyledex.Toolkit.Reporting.Model.GroupElement("2");

            copy.CopyPropertiesFrom(group);

            Assert.Equal("TEAM", copy.GroupByKeys.Single().Name);
        }
    }
}
