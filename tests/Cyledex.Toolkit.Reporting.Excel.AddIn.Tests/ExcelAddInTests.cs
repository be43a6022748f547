using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Excel.AddIn;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Xunit;
using DataSource = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource;
using XL = Microsoft.Office.Interop.Excel;
using HdmDataSourceSchema = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.HdmDataSourceSchema;
using Record = Cyledex.Toolkit.Reporting.Data.Hdm.Record;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Data.DataSourcePackage.ScriptingLanguage;

namespace Cyledex.Toolkit.Reporting.Excel.AddIn.Tests
{
    /// <summary>
    /// The add-in on the stand-in Excel: the application controller as the add-in starts it, and a workbook made a
    /// template as CreateTemplateFromSpreadsheet does once the user has picked a package (the file dialog and the task
    /// panes are WPF and do not run under Mono).
    /// </summary>
    public class ExcelAddInTests
    {
        // One Excel and one application controller per process, as in the host (the UI artifact provider is a singleton).
        private static readonly XL.Application _excel = new XL.Application();
        private static readonly ApplicationFactory _factory = new ApplicationFactory();
        private static int _ribbonRefreshes;
        private static readonly ExcelApplicationController _application =
            new ExcelApplicationController(_excel, _factory, _factory.CreateCustomTaskPaneCollection(null, null, "", "", null), () => _ribbonRefreshes++);

        private readonly XL.Workbook _workbook;
        private readonly ExcelTemplateController _controller;

        public ExcelAddInTests()
        {
            _workbook = _excel.Workbooks.Add();

            var order = new RecordType("Order");
            order.AddField(new Field("Customer", StringType.Instance));
            var value = new Record(order);
            value[order["Customer"]] = new StringValue("Ada");
            var package = new DataSourcePackage { ScriptingLanguage = ScriptingLanguage.PowerFx };
            package.DataSources.Add(new DataSource("Order", HdmDataSourceSchema.From(order), HdmDataSourceData.From(value)));

            string path = Path.GetTempFileName();
            _workbook.SaveCopyAs(path);
            using (var stream = File.OpenRead(path))
                _controller = new ExcelTemplateController(_factory.GetVstoObject(_workbook), ExcelTemplate.New(stream, package));
            File.Delete(path);
        }

        private XL.Worksheet Sheet => (XL.Worksheet)_workbook.ActiveSheet;

        private Element Add(string address, ElementType elementType)
        {
            Sheet.get_Range(address).Select();
            return _controller.AddElementToCurrentRange(elementType);
        }

        private bool CanAdd(string address, ElementType elementType)
        {
            Sheet.get_Range(address).Select();
            return _controller.CanAddElementToCurrentRange(elementType);
        }

        private XL.Name NameOf(Element element) => Sheet.Names.Cast<XL.Name>().Single(n => n.Name.EndsWith("_" + element.Id));

        [Fact]
        public void Start_WithoutALicence_IsRefused()
        {
            var services = new ServiceContainer();
            services.AddService(typeof(XL.Application), _excel);
            var addIn = new ThisAddIn(new ApplicationFactory(), services);
            IEntryPoint entryPoint = addIn;
            entryPoint.Initialize();
            entryPoint.InitializeDataBindings();
            Assert.IsType<AddInRibbon>(entryPoint.RequestService(typeof(IRibbonExtensibility).GUID));

            Assert.Throws<LicenseException>(() => entryPoint.FinishInitialization());
            Assert.Null(addIn.ApplicationController);
            entryPoint.OnShutdown();
            Assert.True(addIn.HasShutdown);
        }

        [Fact]
        public void Ribbon_Xml_NamesOnlyCallbacksOfTheRibbon()
        {
            var customUI = XDocument.Parse(new AddInRibbon().GetCustomUI("Microsoft.XL.Workbook"));
            var callbacks = customUI.Descendants().Attributes().Where(a => a.Name.LocalName.StartsWith("get") || a.Name.LocalName.StartsWith("on") || a.Name.LocalName == "loadImage").ToList();

            Assert.Contains(callbacks, a => a.Value == "OnButtonAction" && a.Parent.Attribute("id").Value == "cmd_AddFieldElement");
            Assert.All(callbacks, a => Assert.NotNull(typeof(AddInRibbon).GetMethod(a.Value)));
        }

        [Fact]
        public void Template_GivesEachWorksheetAStoryByItsIdentifier()
        {
            var story = Assert.Single(_controller.Template.Stories);
            var identifier = Sheet.CustomProperties.Cast<XL.CustomProperty>().Single(p => p.Name == "__CYLEDEX__ID__");

            Assert.Equal(identifier.Value, ((SheetStoryIdentifier)story.Identifier).Identifier);
            Assert.Equal("Sheet1", _controller.GetCaptionForStory(story));
        }

        [Fact]
        public void WorkbookActivation_RefreshesTheRibbon()
        {
            int before = _ribbonRefreshes;
            _excel.Workbooks.Add();

            Assert.Equal(before + 2, _ribbonRefreshes);
        }

        [Fact]
        public void AddElementToCurrentRange_TagsTheSelectedCells()
        {
            var field = Add("B2:C3", ElementType.Field);

            var name = NameOf(field);
            Assert.Equal("=Sheet1!$B$2:$C$3", name.Value);
            Assert.False(name.Visible);
            Assert.Same(field, _controller.SelectedElement);
            Assert.Same(field, Assert.Single(_controller.Template.Stories[0].Elements));

            Assert.IsType<ListElement>(Add("B5", ElementType.List));
            Assert.IsType<GroupElement>(Add("B7", ElementType.Group));
            Assert.IsType<IfElement>(Add("B9", ElementType.If));
            Assert.IsType<LabelElement>(Add("B11", ElementType.Label));
            Assert.IsType<ContextElement>(Add("B13", ElementType.Context));

            Add("B15", ElementType.Var);
            Assert.Equal("(X)", Sheet.get_Range("B15").Value);

            Add("D5", ElementType.Image);
            var picture = Assert.IsType<XL.Shape>(Assert.Single(Sheet.Shapes.Cast<XL.Shape>()));
            Assert.Equal(5, picture.TopLeftCell.Row);
            Assert.Equal(4, picture.TopLeftCell.Column);

            // Excel templates have no hyperlink, chart or sub-document elements.
            Assert.Null(Add("F2", ElementType.Hyperlink));
            Assert.Null(Add("F2", ElementType.Chart));
            Assert.Null(Add("F2", ElementType.SubDocument));
        }

        [Fact]
        public void AddElementToCurrentRange_DrawsANewBarcode()
        {
            var barcode = Assert.IsType<BarcodeElement>(Add("D5", ElementType.Barcode));
            barcode.ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Order"), Script = "Customer" };

            var shape = Assert.Single(Sheet.Shapes.Cast<XL.Shape>());
            Assert.Equal(5, shape.TopLeftCell.Row);
        }

        [Fact]
        public void BindingAList_KeepsTheFieldInside()
        {
            var list = (ListElement)Add("B2:D5", ElementType.List);
            var field = (FieldElement)Add("C3", ElementType.Field);
            field.ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Order"), Script = "Customer" };

            list.ValueBinding = new Binding { Source = DataSourceBindingSource.Get("Order"), Script = "Items" };

            Assert.Equal("Customer", Sheet.get_Range("C3").Value);
            Assert.Same(list, field.ParentElement);
        }

        [Fact]
        public void RemoveElement_LeavesNoNameForANewElementToNestInto()
        {
            var ifElement = Add("B2:D5", ElementType.If);
            _controller.RemoveElement(ifElement);

            Assert.DoesNotContain(Sheet.Names.Cast<XL.Name>(), n => n.Name.EndsWith("_" + ifElement.Id));
            var field = Add("C3", ElementType.Field);
            Assert.Null(field.ParentElement);
            Assert.Same(field, Assert.Single(_controller.Template.Stories[0].Elements));
        }

        [Fact]
        public void TaggingElementManager_InsertsElementsOnlyWhereTheyNest()
        {
            var list = Add("B2:D5", ElementType.List);
            var field = Add("C3", ElementType.Field);
            Assert.Same(list, field.ParentElement);

            Assert.False(CanAdd("A1:B2", ElementType.Field));   // straddles the list's edge
            Assert.False(CanAdd("C3", ElementType.Field));      // inside a field, which holds no elements
            Assert.False(CanAdd("B2:E6", ElementType.Field));   // a field cannot hold the list
            _excel.Union(Sheet.get_Range("F1"), Sheet.get_Range("F3")).Select();
            Assert.False(_controller.CanAddElementToCurrentRange(ElementType.Field));

            // A composite on exactly a field's cells takes the field's place and holds it.
            var group = Add("C3", ElementType.Group);
            Assert.Same(list, group.ParentElement);
            Assert.Same(group, field.ParentElement);

            // Siblings stay in reading order, row before column, whatever order they were added in.
            var later = Add("A9", ElementType.Field);
            var earlier = Add("F7", ElementType.Field);
            Assert.Equal(new[] { list, earlier, later }, _controller.Template.Stories[0].Elements.ToArray());
        }

        [Fact]
        public void SelectionChange_SelectsTheElementUnderTheCursor()
        {
            var field = Add("B2", ElementType.Field);

            Sheet.get_Range("D4").Select();
            Assert.Null(_controller.SelectedElement);
            Sheet.get_Range("B2").Select();
            Assert.Same(field, _controller.SelectedElement);
        }

        [Fact]
        public void HighlightTaggingElement_SelectsEveryTaggedRangeOfTheSheet()
        {
            Add("B2", ElementType.Field);
            Add("D4:E5", ElementType.List);

            _controller.HighlightTaggingElement();

            var selection = Assert.IsType<XL.Range>(_excel.Selection);
            Assert.Equal(2, selection.Areas.Count);
            Assert.Equal(4, selection.Areas[2].Row);
        }

        [Fact]
        public void HighlightTaggingElement_SelectsThePictureCellOfAnImage()
        {
            Add("B2", ElementType.Field);
            Add("D5", ElementType.Image);

            _controller.HighlightTaggingElement();

            var selection = Assert.IsType<XL.Range>(_excel.Selection);
            Assert.Equal(2, selection.Areas.Count);
            Assert.Equal(5, selection.Areas[2].Row);
            Assert.Equal(4, selection.Areas[2].Column);
        }

        [Fact]
        public void SheetChange_DropsElementsWhoseNamedRangeIsGone()
        {
            var field = Add("B2", ElementType.Field);
            Add("B4", ElementType.Field);

            NameOf(field).Delete();
            Sheet.get_Range("H9").Value = 1;

            Assert.DoesNotContain(field, _controller.Template.GetElements());
            Assert.Single(_controller.Template.GetElements());
        }

        [Fact]
        public void DeleteTemplateModelDataCustomXmlPart_RemovesCurrentAndLegacyModelData()
        {
            _workbook.CustomXMLParts.Add(new XElement(SerializationV2Names.ModelDataNames.NS + "Template").ToString());
            _workbook.CustomXMLParts.Add(new XElement(XNamespace.Get("http://Cyledex.org/ProjectData.xml") + "Project").ToString());
            _workbook.CustomXMLParts.Add(new XElement(XNamespace.Get("urn:other") + "Data").ToString());

            _controller.DeleteTemplateModelDataCustomXmlPart();

            Assert.Equal("urn:other", Assert.Single(_workbook.CustomXMLParts.Cast<CustomXMLPart>()).NamespaceURI);
        }
    }
}
