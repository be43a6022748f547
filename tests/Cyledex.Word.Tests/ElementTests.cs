using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Word.Model;
using Cyledex.Word.Model.Data;
using Cyledex.Word.Model.Definitions;
using Xunit;

namespace Cyledex.Word.Tests
{
    public class ElementTests
    {
        private readonly DocumentGenerator generator = new DocumentGenerator(null);

        private T Create<T>(ElementDefinitionBase definition, object value) where T : BindableElement
        {
            var element = (T)ElementBase.Create(generator, definition, null, null);
            ((BindableElement)element).Value = value;
            element.Initialize();
            return element;
        }

        [Fact]
        public void EachElementTypeIsCreatedFromItsDefinition()
        {
            ElementDefinitionBase[] definitions =
            {
                new FieldElementDefinition(generator), new ListElementDefinition(generator), new GroupElementDefinition(generator),
                new ImageElementDefinition(generator), new IfElementDefinition(generator), new ChartElementDefinition(generator),
                new HyperlinkElementDefinition(generator), new SummaryFieldElementDefinition(generator), new SubDocumentElementDefinition(generator),
            };

            Assert.Equal(
                new[] { typeof(FieldElement), typeof(ListElement), typeof(GroupElement), typeof(ImageElement), typeof(IfElement),
                    typeof(ChartElement), typeof(HyperlinkElement), typeof(SummaryFieldElement), typeof(SubDocumentElement) },
                definitions.Select(d => ElementBase.Create(generator, d, null, null).GetType()));
        }

        [Fact]
        public void ElementsConvertTheirValuesAndRaiseTheInitializedEvent()
        {
            var initialized = 0;
            generator.ElementInitialized += (sender, e) => initialized++;
            var field = (FieldElement)ElementBase.Create(generator, new FieldElementDefinition(generator) { FormatString = "000" }, null, null);
            field.Initialize();
            field.Value = 7;

            Assert.Equal("007", field.Text);
            Assert.Equal(new byte[] { 1, 2, 3 }, Create<ImageElement>(new ImageElementDefinition(generator), "AQID").Value);
            Assert.Equal(new byte[] { 1, 2, 3 }, Create<SubDocumentElement>(new SubDocumentElementDefinition(generator), "AQID").Value);
            Assert.Equal(new Uri("http://cyledex.invalid/a"), Create<HyperlinkElement>(new HyperlinkElementDefinition(generator), "http://cyledex.invalid/a").Uri);
            Assert.True(Create<IfElement>(new IfElementDefinition(generator) { Invert = true }, null).Value);
            Assert.Equal(5, initialized);
            Assert.True(generator.GetResult().Succeeded);
        }

        [Fact]
        public void WrongValuesAreReportedAsErrors()
        {
            Assert.Null(Create<ListElement>(new ListElementDefinition(generator) { SortDescriptors = new SortDescriptorDefinition[0] }, 5).Value);
            Assert.Equal(new Uri("local://invalid"), Create<HyperlinkElement>(new HyperlinkElementDefinition(generator), "no uri").Uri);
            Create<ImageElement>(new ImageElementDefinition(generator), "%");
            Create<SubDocumentElement>(new SubDocumentElementDefinition(generator), 5);

            DocumentGenerationResult result = generator.GetResult();
            Assert.False(result.Succeeded);
            string[] messages = result.Errors.Select(e => e.Message).ToArray();
            Assert.Equal(4, messages.Length);
            Assert.Contains("no collection", messages[0]);
            Assert.Contains("Invalid hyperlink", messages[1]);
            Assert.Contains("no Base64 image", messages[2]);
            Assert.Contains("instead of a document", messages[3]);
        }

        [Fact]
        public void DefinitionsWithoutTypeOrIdOrOfAnUnknownTypeAreRejected()
        {
            Assert.Equal(Resources.ErrElementNoTypeAttr, Assert.ThrowsAny<Exception>(() => ElementDefinitionBase.CreateFromXml(generator, BindingTests.Xml("<Element id='1'/>"))).Message);
            Assert.Equal("Unknown element type: Table.", Assert.ThrowsAny<Exception>(() => ElementDefinitionBase.CreateFromXml(generator, BindingTests.Xml("<Element type='Table' id='1'/>"))).Message);
            Assert.Equal(Resources.ErrElementNoIdAttr, Assert.ThrowsAny<Exception>(() => ElementDefinitionBase.CreateFromXml(generator, BindingTests.Xml("<Element type='Field'/>"))).Message);
        }

        [Fact]
        public void GenerationCopiesTheTemplateAndStopsAtTheHiddenStringOfItsDefinitionPart()
        {
            string template = Path.GetTempFileName(), output = Path.GetTempFileName();
            using (WordprocessingDocument document = WordprocessingDocument.Create(template, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                document.AddMainDocumentPart().Document = new Document(new Body());

            Exception stop = Record.Exception(() => generator.GenerateDocument(template, output));

            Assert.Contains("ResourceStrings2", stop.ToString());
            using (WordprocessingDocument copy = WordprocessingDocument.Open(output, false))
                Assert.NotNull(copy.MainDocumentPart.Document.Body);
        }

        [Fact]
        public void GenerationWritesFieldsAndListItemsIntoTheirControlsAndDropsAFalseIf()
        {
            var report = new Report { Title = "Orders", Orders = new[] { new BindingTests.Order { Customer = "Ann" }, new BindingTests.Order { Customer = "Bob" }, new BindingTests.Order { Customer = "Cy" } } };
            var writer = new DocumentGenerator(report);
            writer.SetDefaultDataSource(DataSourceFactory.CreateDataSourceFromXml(BindingTests.Xml("<DataSource kind='1' name='main'/>")));
            // The definition reader stops at hidden strings (the part's namespace, the "unbound" lookup value), so
            // the definitions get what it would read (id, children, value binding) directly.
            Define(writer, new FieldElementDefinition(writer), "1", "Title");
            Define(writer, new ListElementDefinition(writer) { SortDescriptors = new SortDescriptorDefinition[0] }, "2", "Orders", "3");
            Define(writer, new FieldElementDefinition(writer), "3", "Customer");
            Define(writer, new IfElementDefinition(writer), "4", "Shown");
            foreach (ElementDefinitionBase definition in writer.ElementDefinitionCollection.Values)
                definition.LinkChildren();
            string path = Path.GetTempFileName();
            using (writer.XmlTemplate = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                writer.XmlTemplate.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(new Run(new Text("Report ") { Space = SpaceProcessingModeValues.Preserve }), Control<SdtRun, SdtContentRun>("1", new Run(new Text("[Title]")))),
                    Control<SdtBlock, SdtContentBlock>("2", new Paragraph(Control<SdtRun, SdtContentRun>("3", new Run(new Text("[Customer]"))))),
                    Control<SdtBlock, SdtContentBlock>("4", new Paragraph(new Run(new Text("hidden"))))));
                writer.CreateElements();
            }

            using (WordprocessingDocument output = WordprocessingDocument.Open(path, false))
                Assert.Equal(new[] { "Report Orders", "Ann", "Bob", "Cy" }, output.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(p => p.InnerText));
            Assert.True(writer.GetResult().Succeeded);
        }

        private static void Define(DocumentGenerator writer, BindableElementDefinition definition, string id, string path, params string[] children)
        {
            typeof(ElementDefinitionBase).GetField("id", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, id);
            typeof(ElementDefinitionBase).GetField("childIds", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, children);
            typeof(BindableElementDefinition).GetField("_valueBinding", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(definition, BindingDefinition.Load(writer, BindingTests.Xml("<E><B kind='1' text='main' path='" + path + "'/></E>"), "B"));
            writer.ElementDefinitionCollection.Add(id, definition);
        }

        private static TControl Control<TControl, TContent>(string id, OpenXmlElement content) where TControl : SdtElement, new() where TContent : OpenXmlCompositeElement, new()
        {
            var control = new TControl();
            control.Append(new SdtProperties(new Tag { Val = id }), new TContent());
            control.LastChild.Append(content);
            return control;
        }

        public class Report
        {
            public string Title { get; set; }
            public BindingTests.Order[] Orders { get; set; }
            public bool Shown { get; set; }
        }
    }
}
