using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Cyledex.Documents.Reporting;
using Cyledex.Documents.Reporting.Model;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
using Cyledex.Documents.Reporting.TemplateManagement;
using Cyledex.Documents.Reporting.TemplateManagement.Metadata.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Cyledex.Documents.Tests.Reporting
{
    using DataKind = Cyledex.Documents.Reporting.Model.Data.DataKind;
    using ElementBase = Cyledex.Documents.Reporting.Model.ElementBase;
    using MetadataDataSource = Cyledex.Documents.Reporting.TemplateManagement.Metadata.DataSource;
    using MetadataKind = Cyledex.Documents.Reporting.TemplateManagement.Metadata.DataKind;

    public class ReportingTests
    {
        public class Order
        {
            public string Customer { get; set; }
            public decimal Amount { get; set; }
            public string Paid { get; set; }
        }

        public class Report
        {
            public DateTime Date { get; set; } = new DateTime(2016, 8, 25);
            public List<Order> Orders { get; set; } = new List<Order>
            {
                new Order { Customer = "B", Amount = 2m, Paid = "1" },
                new Order { Customer = "A", Amount = 1m, Paid = "0" },
                new Order { Customer = "B", Amount = 3m, Paid = "True" },
            };
        }

        // The template definition is read through hidden strings, so these tests build the
        // definitions the reader would make (their fields are set as OnDeserialize sets them).
        private static BindingDefinition Binding(string path)
        {
            var binding = (BindingDefinition)Activator.CreateInstance(typeof(BindingDefinition), true);
            typeof(BindingDefinition).GetField("_dataKind", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(binding, DataKind.DotNetObject);
            typeof(BindingDefinition).GetField("_path", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(binding, path);
            return binding;
        }

        private static T Bound<T>(T definition, string path) where T : BindableElementDefinition
        {
            typeof(BindableElementDefinition).GetField("_valueBinding", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, Binding(path));
            return definition;
        }

        // As InitializeFromDocument reads them: the element id as key, the ids of the children.
        private static T Keyed<T>(DocumentGenerator generator, T definition, string key, params string[] childKeys) where T : ElementDefinitionBase
        {
            typeof(ElementDefinitionBase).GetField("key", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, key);
            typeof(ElementDefinitionBase).GetField("childKeys", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, childKeys);
            generator.elementDefinitions.Add(key, definition);
            return definition;
        }

        private static W.SdtProperties Tag(string id)
        {
            return new W.SdtProperties(new W.Tag { Val = id });
        }

        private static E Create<E>(DocumentGenerator generator, ElementDefinitionBase definition, DataContext context = null) where E : ElementBase
        {
            ElementBase element = ElementBase.Create(generator, definition, null, context);
            element.Initialize();
            return (E)element;
        }

        private static DocumentGenerator Generator(object data)
        {
            var generator = new DocumentGenerator(data);
            var source = new Cyledex.Documents.Reporting.Model.Data.DotNetObject.DataSource();
            source.Value = data;
            generator.SetDefaultDataSource(source);
            return generator;
        }

        [Fact]
        public void Elements_bind_fields_sorted_lists_groups_and_conditions_to_a_net_object()
        {
            var generator = Generator(new Report());
            int initialized = 0;
            generator.ElementInitialized += (sender, e) => initialized++;

            var field = Create<FieldElement>(generator, Bound(new FieldElementDefinition(generator) { FormatString = "yyyy-MM-dd" }, "Date"));
            Assert.Equal("2016-08-25", field.Text);

            var listDefinition = Bound(new ListElementDefinition(generator), "Orders");
            listDefinition.SortDescriptors = new List<SortDescriptorDefinition> { new SortDescriptorDefinition(Binding("Customer"), SortDirection.Ascending), new SortDescriptorDefinition(Binding("Amount"), SortDirection.Descending) };
            var list = Create<ListElement>(generator, listDefinition);
            Assert.Equal(new[] { 1m, 3m, 2m }, list.Value.Cast<Order>().Select(o => o.Amount));

            // Each item is the data context of the elements inside the list.
            var item = new DataContext(null, list.GetValueObject().EnumerateValues().First());
            var conditions = list.Value.Cast<Order>().Select(o => Create<IfElement>(generator, Bound(new IfElementDefinition(generator), "Paid"), new DataContext(null, ValueObjectBase.Create(DataKind.DotNetObject, o))).Value);
            Assert.Equal(new[] { false, true, true }, conditions);
            Assert.Equal("A", Create<FieldElement>(generator, Bound(new FieldElementDefinition(generator), "Customer"), item).Text);

            var groups = (IEnumerable<object>)list.GetValueObject().GroupItems(generator, new List<BindingBase> { BindingBase.Create(list, Binding("Customer")) }.Select(b => { b.Source = new ListItemBindingSource(list); return b; }).ToList(), null, null).Value;
            Assert.Equal(new[] { 1, 2 }, groups.Select(g => ((List<object>)g).Count).OrderBy(c => c));
            Assert.Equal(6, initialized);
            Assert.True(generator.GetResult().Succeeded);
        }

        [Fact]
        public void A_binding_to_a_missing_member_is_reported_in_the_result()
        {
            var generator = Generator(new Report());
            var field = Create<FieldElement>(generator, Bound(new FieldElementDefinition(generator), "Orders.Missing"));

            DocumentGenerationResult result = generator.GetResult();
            Assert.Equal(string.Empty, field.Text);
            Assert.False(result.Succeeded);
            Assert.Contains("does not contain member Missing", result.Errors.Single().Message);
            Assert.Equal(Severity.Error, result.Errors.Single().Severity);
        }

        [Fact]
        public void Images_take_base64_text_and_refuse_other_values_barcodes_take_the_text()
        {
            var generator = Generator(new { Logo = "AQID", Text = "not base64!" });
            Assert.Equal(new byte[] { 1, 2, 3 }, Create<ImageElement>(generator, Bound(new ImageElementDefinition(generator), "Logo")).Value);
            Assert.Null(Create<ImageElement>(generator, Bound(new ImageElementDefinition(generator), "Text")).Value);
            Assert.Equal("not base64!", Create<BarcodeElement>(generator, Bound(new BarcodeElementDefinition(generator), "Text")).Text);
            Assert.False(generator.GetResult().Succeeded);
        }

        [Fact]
        public void A_summary_field_over_only_ignored_null_values_has_no_value()
        {
            var generator = Generator(new { Rows = new[] { new { Value = (int?)null }, new { Value = (int?)null } } });
            var definition = Bound(new SummaryFieldElementDefinition(generator) { IgnoreNullValues = true }, "Rows");
            typeof(SummaryFieldElementDefinition).GetField("aggregateBinding", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, Binding("Value"));
            typeof(SummaryFieldElementDefinition).GetField("aggregateFunction", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(definition, AggregateFunction.Average);

            Assert.Null(Create<SummaryFieldElement>(generator, definition).AggregatedValue);
            Assert.True(generator.GetResult().Succeeded);
        }

        [Fact]
        public void Generation_writes_each_result_in_place_of_the_control_tagged_with_its_id()
        {
            var report = new Report();
            var generator = Generator(new { report.Date, report.Orders, Shown = false });
            Keyed(generator, Bound(new FieldElementDefinition(generator) { FormatString = "yyyy-MM-dd" }, "Date"), "1");
            Keyed(generator, Bound(new ListElementDefinition(generator) { SortDescriptors = new List<SortDescriptorDefinition>() }, "Orders"), "2", "3");
            Keyed(generator, Bound(new FieldElementDefinition(generator), "Amount"), "3");
            Keyed(generator, Bound(new IfElementDefinition(generator), "Shown"), "4");
            foreach (ElementDefinitionBase definition in generator.elementDefinitions.Values)
                definition.LinkChildren();
            var stream = new MemoryStream();
            using (var package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                package.AddMainDocumentPart().Document = new W.Document(new W.Body(
                    new W.Paragraph(new W.Run(new W.Text("Date: ") { Space = SpaceProcessingModeValues.Preserve }), new W.SdtRun(Tag("1"), new W.SdtContentRun(new W.Run(new W.Text("[Date]"))))),
                    new W.SdtBlock(Tag("2"), new W.SdtContentBlock(new W.Paragraph(new W.SdtRun(Tag("3"), new W.SdtContentRun(new W.Run(new W.Text("[Amount]"))))))),
                    new W.SdtBlock(Tag("4"), new W.SdtContentBlock(new W.Paragraph(new W.Run(new W.Text("Shown only when true")))))));

            using (generator.document = WordprocessingDocument.Open(stream, true))
                generator.CreateElements();

            using (var package = WordprocessingDocument.Open(stream, false))
            {
                W.Body body = package.MainDocumentPart.Document.Body;
                Assert.Equal(new[] { "Date: 2016-08-25", "2", "1", "3" }, body.Elements<W.Paragraph>().Select(p => p.InnerText));
                Assert.Empty(body.Descendants<W.SdtElement>());
            }
            Assert.True(generator.GetResult().Succeeded);
        }

        private static string FindUp(string relativePath)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, relativePath)))
                    return Path.Combine(dir.FullName, relativePath);
            throw new FileNotFoundException(relativePath);
        }

        // The template's definition is found by the namespace of its custom XML part, a hidden
        // string: generation stops there, before any output is written.
        [Fact]
        public void Generating_the_sample_template_stops_at_the_hidden_definition_namespace()
        {
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            string template = FindUp("Reporting/EvalReportTemplate.docx");
            var generator = new DocumentGenerator(new Report());

            Exception error = Assert.ThrowsAny<Exception>(() => generator.GenerateDocument(template, output));

            Assert.Contains("CustomXmlPartManager.FindCustomXmlPart", error.StackTrace);
            Assert.False(File.Exists(output));
        }

        // A template without a definition takes the error path; its message is a hidden string.
        [Fact]
        public void A_template_without_a_definition_stops_at_its_hidden_error_message()
        {
            string template = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            File.WriteAllBytes(template, TestDocuments.CreateDocx("No definition"));
            string output = Path.ChangeExtension(template, ".out.docx");

            Exception error = Assert.ThrowsAny<Exception>(() => new DocumentGenerator(new Report()).GenerateDocument(template, output));

            Assert.Contains("CustomXmlPartManager.Create", error.StackTrace);
            Assert.DoesNotContain("FindCustomXmlPart", error.StackTrace);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void MakeTemplate_stores_data_sources_and_their_schemas_in_the_document()
        {
            var stream = new MemoryStream();
            var docx = TestDocuments.CreateDocx("Orders");
            stream.Write(docx, 0, docx.Length);
            stream.Position = 0;
            using (TemplateDocument document = TemplateDocument.Open(stream))
            {
                Assert.False(document.IsTemplate);
                document.MakeTemplate();
                document.Metadata.DataSources.Add(new MetadataDataSource(MetadataKind.Xml, "Orders") { Schema = Schema.FromSampleXml(XElement.Parse("<Orders><Order Id=\"1\"/></Orders>")) });
                var xsd = XElement.Parse("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"Customer\" type=\"xs:string\"/></xs:schema>");
                document.Metadata.DataSources.Add(new MetadataDataSource(MetadataKind.Xml, "Customers") { Schema = Schema.FromXsd(xsd) });
            }

            stream.Position = 0;
            using (var package = WordprocessingDocument.Open(stream, false))
            {
                string metadata = XDocument.Load(package.MainDocumentPart.CustomXmlParts.Single().GetStream()).ToString();
                Assert.Contains("name=\"Order\"", metadata);
                Assert.Contains("name=\"Customer\"", metadata);
            }
            stream.Position = 0;
            using (TemplateDocument document = TemplateDocument.Open(stream))
            {
                Assert.True(document.IsTemplate);
                Assert.Equal(new[] { "Orders", "Customers" }, document.Metadata.DataSources.Select(d => d.Name));
                Assert.All(document.Metadata.DataSources, d => Assert.Equal(MetadataKind.Xml, d.DataKind));
            }
        }

        [Fact]
        public void A_saved_schema_lists_each_declared_namespace_with_its_prefix()
        {
            var xsd = XElement.Parse("<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:a=\"urn:a\" xmlns:b=\"urn:b\" targetNamespace=\"urn:a\"><xs:element name=\"Customer\" type=\"xs:string\"/></xs:schema>");
            var saved = new XElement("schema");
            Schema.FromXsd(xsd).WriteToXml(saved);

            var namespaces = saved.Element("DefinedNamespaces").Elements("DefinedNamespace").Select(e => (string)e.Attribute("Prefix") + "=" + (string)e.Attribute("Uri"));
            Assert.Equal(new[] { "a=urn:a", "b=urn:b" }, namespaces.OrderBy(n => n));
        }

        [Fact]
        public void A_template_opened_and_closed_keeps_its_data_sources_schemas_and_preview_data()
        {
            var stream = new MemoryStream();
            var docx = TestDocuments.CreateDocx("Orders");
            stream.Write(docx, 0, docx.Length);
            stream.Position = 0;
            var sample = XElement.Parse("<Orders><Order Id=\"1\"/></Orders>");
            using (TemplateDocument document = TemplateDocument.Open(stream))
            {
                document.MakeTemplate();
                document.Metadata.DataSources.Add(new MetadataDataSource(MetadataKind.Xml, "Orders") { Schema = Schema.FromSampleXml("orders.xml", sample), PreviewData = new PreviewData(sample) });
            }
            stream.Position = 0;
            TemplateDocument.Open(stream).Dispose();

            stream.Position = 0;
            using (TemplateDocument document = TemplateDocument.Open(stream))
            {
                MetadataDataSource source = document.Metadata.DataSources.Single();
                Assert.Equal("orders.xml", ((Schema)source.Schema).SourceFilePath);
                Assert.Equal(sample.ToString(), ((PreviewData)source.PreviewData).SampleXml.ToString());
            }
            stream.Position = 0;
            using (var package = WordprocessingDocument.Open(stream, false))
                Assert.Contains("name=\"Order\"", XDocument.Load(package.MainDocumentPart.CustomXmlParts.Single().GetStream()).ToString());
        }
    }
}
