using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Excel;
using Cyledex.Toolkit.Reporting.Excel.Execution;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Xunit;
using Xunit.Abstractions;
using DataSource = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource;
using Binding = Cyledex.Toolkit.Reporting.Model.Binding;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;
using Element = Cyledex.Toolkit.Reporting.Model.Element;
using HdmDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.HdmDataSourceSchema;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// Excel reports: a workbook whose cells are tagged by hidden sheet-level names
    /// ("{ElementType}_{Id}") and whose template model data (version 2) sits in a custom XML part.
    /// The model data is written here by hand: saving it from the design-time model stops at hidden
    /// strings (the task pane dock positions of the UI settings, and each binding's result type,
    /// which needs the sample data of XPath or the reserved record names of Power Fx).
    /// SpreadsheetGenerator loads the template, runs the engine, and stops when it reads the
    /// tagged ranges: the cell address pattern of RangeParser is a hidden string.
    /// </summary>
    public class ExcelReportTests
    {

        private static readonly XNamespace Md = "urn:cyledex/toolkit/2012/reporting-template-definition";
        private static readonly XNamespace Xl = "urn:cyledex/toolkit/2012/excel-reporting-content-definition";

        internal static XElement PackageXml(DataSourcePackage package)
        {
            using (var stream = new MemoryStream())
            {
                package.Save(stream);
                stream.Position = 0;
                return XElement.Load(stream);
            }
        }

        internal static XDocument ModelData(string scriptingLanguage, DataSourcePackage package, string[] dataSources, params XElement[] storyChildren)
        {
            return new XDocument(new XElement(Md + "Template",
                new XAttribute(XNamespace.Xmlns + "excel", Xl.NamespaceName),
                new XAttribute("ModifiedProductVersion", "7.0"),
                new XAttribute("MinProductVersion", "5.0"),
                new XAttribute("RevisionId", "r1"),
                new XAttribute("ScriptingLanguage", scriptingLanguage),
                new XElement(Md + "DataSourcePackage", PackageXml(package)),
                new XElement(Md + "UISettings", new XAttribute("ElementAppearanceType", "box")),
                new XElement(Md + "DataSources", dataSources.Select(n => new XElement(Md + "DataSource", new XAttribute("DataSourceName", n)))),
                new XElement(Md + "Stories", new XElement(Md + "Story",
                    new XAttribute(Xl + "StoryIdentifier", OfficeFiles.WorksheetIdentifier),
                    new XAttribute(Xl + "StoryOrderIndex", 1),
                    new XElement(Md + "Elements", storyChildren)))));
        }

        internal static XElement Element(string type, string id, string source, string script, params object[] content)
        {
            return new XElement(Md + type,
                new XAttribute("ElementId", id),
                new XAttribute(Xl + "ElementTaggingElementNamedRange", $"'{OfficeFiles.WorksheetIdentifier}'!'{type}_{id}'"),
                new XElement(Md + "BindableElementValueBinding",
                    new XAttribute("ElementId", "b" + id),
                    new XAttribute("BindingSource", source),
                    new XAttribute("BindingScript", script)),
                content);
        }

        internal static DataSourcePackage XPathPackage()
        {
            var package = new DataSourcePackage { ScriptingLanguage = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.ScriptingLanguage.XPath };
            package.DataSources.Add(new DataSource("Orders", Cyledex.Toolkit.Reporting.Data.DataSourcePackage.XmlDataSourceSchema.From(DataSourcePackageTests.OrdersSchema()), null));
            return package;
        }

        private static MemoryStream TaggedWorkbook()
        {
            MemoryStream workbook = OfficeFiles.Workbook(
                new[] { ("A1", "Orders:"), ("B1", "[Count]"), ("A3", "[Customer]"), ("B3", "[Total]") },
                new[] { ("Field_count", "$B$1"), ("List_orders", "$A$3:$B$3"), ("Field_customer", "$A$3"), ("Field_total", "$B$3") });
            XDocument modelData = ModelData("XPath", XPathPackage(), new[] { "Orders" },
                Element("Field", "count", "Orders", "count(/Orders/Order)"),
                Element("List", "orders", "Orders", "/Orders/Order",
                    new XAttribute(Xl + "ElementRepeatDirection", "TopDown"),
                    new XAttribute(Xl + "ElementRepeatMode", "Push"),
                    new XElement(Md + "Elements",
                        Element("Field", "customer", "DataContext", "Customer"),
                        Element("Field", "total", "DataContext", "Total", new XAttribute("FieldFormatString", "0.00")))));
            OfficeFiles.AddCustomXml(workbook, modelData, spreadsheet: true);
            return workbook;
        }

        [Fact]
        public void TheTemplateModelDataLoadsFromTheWorkbook()
        {
            MemoryStream workbook = TaggedWorkbook();
            Assert.True(ExcelTemplate.TryLoad(workbook, out ExcelTemplate template, out var diagnostics));
            // The sources carry no version number, so this build's assembly is 1.0.0.0, below the
            // 5.0 an XPath template asks for: loading says so and goes on.
            Assert.Contains("too low for the template", diagnostics.Single().Message);
            Assert.Equal(ScriptingLanguage.XPath, template.ScriptingLanguage);
            Assert.Equal("Orders", template.DataSources.Single().Name);

            Story story = template.Stories.Single();
            var sheet = Assert.IsType<SheetStoryIdentifier>(story.Identifier);
            Assert.Equal(OfficeFiles.WorksheetIdentifier, sheet.Identifier);
            var count = Assert.IsType<FieldElement>(story.Elements[0]);
            Assert.Equal("count(/Orders/Order)", count.ValueBinding.Script);
            Assert.Equal("Orders", ((DataSourceBindingSource)count.ValueBinding.Source).DataSourceName);
            var list = Assert.IsType<ListElement>(story.Elements[1]);
            Assert.Equal(new[] { "customer", "total" }, list.Elements.Select(e => e.Id));
            Assert.IsType<DataContextBindingSource>(((FieldElement)list.Elements[0]).ValueBinding.Source);

            // the add-in finds elements by the names Excel gives their ranges
            Assert.True(template.TryGetElementFromNamedRangeFullName("Report!Field_count", out Element found));
            Assert.Same(count, found);
            Assert.False(template.TryGetElementFromNamedRangeFullName("Report!List_count", out _));
            Assert.False(template.TryGetElementFromNamedRangeFullName("Report!Field_missing", out _));

            var range = count.GetAttachedPropertyValue<Element, TaggingElementNamedRange>(AttachedProperties.TaggingElementNamedRange);
            Assert.Equal("Field_count", range.NamedRangeName);
            Assert.Equal(RepeatDirection.TopDown, list.GetAttachedPropertyValue<RepeaterElement, RepeatDirection>(AttachedProperties.RepeatDirection));
            Assert.Equal(RepeatMode.Push, list.GetAttachedPropertyValue<RepeaterElement, RepeatMode>(AttachedProperties.RepeatMode));
        }

        [Fact]
        public void TaggingRangesRoundTripThroughTheirText()
        {
            var range = new TaggingElementNamedRange(OfficeFiles.WorksheetIdentifier, "Field_f1");
            Assert.True(TaggingElementNamedRange.TryParse(range.ToString(), out TaggingElementNamedRange parsed));
            Assert.Equal((range.WorksheetIdentifier, range.NamedRangeName), (parsed.WorksheetIdentifier, parsed.NamedRangeName));

            // the add-in reads the names Excel gives back for the ranges it created
            Assert.True(TaggingElementNamedRangeName.TryGetNamedRangeNameFromFullName("Report!Field_f1", out string name));
            Assert.Equal("Field_f1", name);
            Assert.True(TaggingElementNamedRangeName.TryGetNamedRangePartsFromFullName("'My sheet'!Image_f2", out string fullType, out string fullId));
            Assert.Equal(("Image", "f2"), (fullType, fullId));
            Assert.True(TaggingElementNamedRangeName.TryGetNamedRangePartsFromName("List_0a1b", out string type, out string id));
            Assert.Equal(("List", "0a1b"), (type, id));
            Assert.False(TaggingElementNamedRangeName.TryGetNamedRangePartsFromName("Print_Area", out _, out _));
        }

        [Fact]
        public void WorksheetNamesWithPunctuationAreQuoted()
        {
            Assert.Equal("'Q1-2024(draft)'", WorksheetHelpers.EscapeWorksheetName("Q1-2024(draft)"));
            Assert.Equal("Sheet_1.a", WorksheetHelpers.EscapeWorksheetName("Sheet_1.a"));
        }

        [Fact]
        public void GeneratingStopsWhenTheTaggedRangesAreRead()
        {
            // Without a value for the data source the engine starts (with a warning), and the run
            // goes on until the tagged ranges are read.
            Exception stop = HiddenStrings.AssertStops(() => new SpreadsheetGenerator().GenerateSpreadsheet(TaggedWorkbook(), new MemoryStream()));
            Assert.Contains("NamedRangeLoader.LoadNamedRanges", stop.ToString());
            Assert.Contains("RangeParser", stop.ToString());
        }

        [Fact]
        public void TheOutputStreamMustBeWritableAndSeekable()
        {
            var generator = new SpreadsheetGenerator();
            Assert.Throws<ArgumentException>(() => generator.GenerateSpreadsheet(TaggedWorkbook(), new MemoryStream(new byte[0], false)));
        }

        [Fact]
        public void SavingTheDesignTimeModelStopsAtHiddenStrings()
        {
            MemoryStream workbook = OfficeFiles.Workbook(new[] { ("A1", "x") }, new (string, string)[0]);
            ExcelTemplate template = ExcelTemplate.New(workbook, XPathPackage());
            Assert.Equal(ScriptingLanguage.XPath, template.ScriptingLanguage);
            var story = new Story(new SheetStoryIdentifier(OfficeFiles.WorksheetIdentifier, 1));
            template.Stories.Add(story);
            var field = (FieldElement)Cyledex.Toolkit.Reporting.Model.Element.Create(ElementType.Field, "f1");
            story.Elements.Add(field);
            field.SetAttachedPropertyValue(AttachedProperties.TaggingElementNamedRange, new TaggingElementNamedRange(OfficeFiles.WorksheetIdentifier, "Field_f1"));
            field.ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Orders"), Script = "count(/Orders/Order)" };
            Assert.Same(field, template.GetElements().Single());

            Exception stop = HiddenStrings.AssertStops(() => ExcelModelData.CreateSerializer(template, ModelDataFormat.Compact).Serialize());
            Assert.Contains("ModelDataSerializer", stop.ToString());
        }
    }
}
