using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Word.Model;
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
    }
}
