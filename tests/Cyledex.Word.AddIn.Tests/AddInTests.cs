using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cloudox.Server.Csom;
using StorageIdentifier = Cloudox.Server.Csom.CloudoxServiceReference.StorageIdentifier;
using ElementType = Cyledex.Documents.Reporting.Model.ElementType;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.ClrTypeSystem.Metadata.Converters;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.ReportingServices.Client;
using Cyledex.Word.AddIn;
using Cyledex.Word.AddIn.Model;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Xml;
using Cyledex.Word.AddIn.ProductModel;
using Cyledex.Word.AddIn.ViewModels;
using Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Xunit;

namespace Cyledex.Word.AddIn.Tests
{
    using Word = Microsoft.Office.Interop.Word;

    public class Customer
    {
        public string Name { get; set; }
        public List<Order> Orders { get; set; }
    }

    public class Order
    {
        public decimal Total { get; set; }
    }

    /// <summary>Template documents on the stand-in Word (the add-in's start needs a display for Windows Forms; see examples/WordAddIn).</summary>
    public class AddInTests : IDisposable
    {
        private readonly Word.Application _word = new Word.Application();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "w16-" + Guid.NewGuid().ToString("N"));

        public AddInTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private AddInDocument NewTemplate(string text = "Dear customer,")
        {
            var document = _word.Documents.Add();
            document.Range().Text = text;
            return new AddInDocument(document, ProductId.Toolkit);
        }

        private string Write(string name, string content)
        {
            var path = Path.Combine(_folder, name);
            System.IO.File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void TheLicenceCheckRefusesWithoutALicence()
        {
            Assert.False(System.ComponentModel.LicenseManager.IsValid(typeof(ThisAddIn)));
            Assert.False(ProductInfo.This.LicenseRightsManager.LicenseExists);
        }

        private class Control : IRibbonControl
        {
            public string Id { get; set; }

            public string Tag => null;
        }

        [Fact]
        public void RibbonCommandsAddElementsOnlyToTemplates()
        {
            var addIn = new ThisAddIn(new Microsoft.Office.Tools.Word.ApplicationFactory(), new ServiceContainer());
            addIn.Application = _word;
            Globals.ThisAddIn = addIn;
            var ribbon = (AddInRibbon)((IEntryPoint)addIn).RequestService(typeof(IRibbonExtensibility).GUID);
            var document = _word.Documents.Add();
            document.Range().Text = "Dear customer,";
            document.Range(5, 13).Select();
            var addField = new Control { Id = "cmd_AddFieldElement" };
            Assert.False(ribbon.OnGetEnabled(addField));

            addIn.TryMakeDocumentAsNewTemplateDocument(document, ProductId.Toolkit);
            Assert.True(ribbon.OnGetEnabled(addField));
            ribbon.OnButtonAction(addField);
            Assert.IsType<FieldElement>(addIn.CurrentAddInDocument.Regions.GetTreeElements().Single());
        }

        [Fact]
        public void ATemplateIsSavedInItsPartAndReopened()
        {
            var template = NewTemplate();
            var document = template.WordDocument;
            document.Range(5, 13).Select();
            var field = (FieldElement)template.AddElementToCurrentRange(ElementType.Field);
            field.Name = "customer";
            field.FormatString = "n";
            var path = Path.Combine(_folder, "template.docx");
            template.OnWordDocumentBeforeSave();
            document.SaveAs2(path);
            document.Close();

            var loaded = new AddInDocument(_word.Documents.Open(path));
            var element = (FieldElement)loaded.Regions.GetTreeElements().Single();
            Assert.Equal(("customer", "n"), (element.Name, element.FormatString));
            AddInDocument.RemoveTemplatePart(loaded.WordDocument);
            Assert.Null(AddInDocument.FindTemplatePart(loaded.WordDocument));
        }

        [Fact]
        public void ElementsNestOnlyInContainersAndValidateTheirBindings()
        {
            var template = NewTemplate("Items: item");
            template.WordDocument.Range(0, 11).Select();
            var list = (ListElement)template.AddElementToCurrentRange(ElementType.List);
            template.WordDocument.Range(9, 13).Select();
            var field = template.AddElementToCurrentRange(ElementType.Field);
            Assert.Same(list, field.ParentElement);
            Assert.Contains(((IBusinessObject)field).GetBrokenValidationRules(), r => r.Message == "The 'Value' binding is not set.");
            template.WordDocument.Range(11, 13).Select();
            Assert.False(template.CanAddElementToCurrentRange(ElementType.Field));
        }

        [Fact]
        public void AnXmlSampleGivesASchemaWhoseTreeGivesBindingPaths()
        {
            var template = NewTemplate();
            var dataSource = template.DefaultDataSource;
            dataSource.DataKind = DataKind.Xml;
            using (var sample = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Order id='1'><Line><Qty>2</Qty></Line></Order>")))
                dataSource.Schema = Model.Data.Xml.Schema.CreateFromXsd(dataSource, XsdInference.Infer(sample));

            var order = DxsNodeViewModel.Create(dataSource.SchemaObject.AsDXS()).Single();
            Assert.Equal("Order", order.Caption);
            Assert.Equal(new[] { "@id", "Line/Qty" }, new[] { order.Children[0].GetPath(), order.Children[1].Children.Single().GetPath() });
        }

        [Fact]
        public void ATypeRestrictedFromABaseKeepsTheBasesAttributes()
        {
            var set = new System.Xml.Schema.XmlSchemaSet();
            set.Add(null, System.Xml.XmlReader.Create(new StringReader(@"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'>
<xs:complexType name='Base'><xs:sequence><xs:element name='Note' type='xs:string' minOccurs='0'/></xs:sequence><xs:attribute name='id' type='xs:string'/></xs:complexType>
<xs:complexType name='Order'><xs:complexContent><xs:restriction base='Base'><xs:sequence/></xs:restriction></xs:complexContent></xs:complexType>
<xs:element name='Order' type='Order'/></xs:schema>")));
            set.Compile();

            var order = new XsdToDxsConverter().Convert(set).Single();
            Assert.Equal("id", order.Attributes.Single().Name);
        }

        [Fact]
        public void ADotNetTypeDataSourceDescribesTheTypesMembers()
        {
            var template = NewTemplate();
            var assembly = AssemblyInfoLoader.LoadFrom(typeof(Customer).Assembly.Location);
            var dataSource = template.DefaultDataSource;
            dataSource.Schema = Model.Data.DotNetObject.Schema.CreateFromAssemblyType(dataSource, assembly.Types.Single(t => t.Name == "Customer"), assembly);

            var orders = dataSource.SchemaObject.AsDotNetType().GetMember("Orders");
            Assert.True(orders.Type.IsCollection);
            Assert.Equal("Total", orders.Type.CollectionItemType.Members.Single().Name);
        }

        [Fact]
        public void ADtsDataSourceComesFromADotNetTypeAndRoundTripsAsDds()
        {
            var template = NewTemplate();
            var dataSource = new DataSource(template, false) { Name = "dts", DataKind = DataKind.DtsObject };
            var type = ClrToDtsConverter.MapFromClrTypeInfo(AssemblyInfoLoader.LoadFrom(typeof(Customer).Assembly.Location).Types.Single(t => t.Name == "Customer"));
            var schema = Model.Data.CyledexObject.Schema.CreateFromDotNetAssemblyType(dataSource, type);
            dataSource.Schema = Model.Data.CyledexObject.Schema.CreateFromDdsFormat(dataSource, schema.SaveToDdsFormat());

            var root = new DtsSchemaObjectViewModel(dataSource.SchemaObject).DtsTypeMemberViewModel;
            root.IsExpanded = true;
            var orders = root.Children.Cast<DtsTypeMemberViewModel>().Single(c => c.Caption == "Orders");
            Assert.Equal((DtsTypeMemberViewModelKind.List, "Orders"), (orders.Kind, orders.GetPath()));
        }

        [Fact]
        public void AnAxPackageGivesDataSectionsAndLabelsKeptInTheTemplate()
        {
            var template = NewTemplate();
            const string dsp = "http://schemas.cyledex.com/dynamics-ax/data-source-packages";
            const string xs = "http://www.w3.org/2001/XMLSchema";
            var package = XDocument.Parse($@"<dsp:dataSourcePackage xmlns:dsp='{dsp}' xmlns='{dsp}'><design><languages><language dsp:value='en-US'/></languages></design>
<systemInfo dsp:language='en-US'/><labels><label dsp:code='@SYS1' dsp:name='Customer'><text dsp:language='en-US' dsp:value='Customer account'/></label></labels>
<dataSections><dataSection dsp:type='MainData'><schema><xs:schema xmlns:xs='{xs}'><xs:element name='Cust' type='xs:string'/></xs:schema></schema><data><Cust xmlns=''>x</Cust></data></dataSection></dataSections></dsp:dataSourcePackage>");
            string error;
            Assert.True(template.AxDataSourcePackageManager.Load(package, new Uri(Write("p.xml", package.ToString())), out error), error);
            Assert.NotNull(template.AxDataSourcePackageManager.MainDataSource);
            template.OnWordDocumentBeforeSave();
            template.WordDocument.SaveAs2(Path.Combine(_folder, "ax.docx"));

            var reopened = new AddInDocument(_word.Documents.Open(Path.Combine(_folder, "ax.docx"))).AxDataSourcePackageManager;
            AxLabel label;
            AxLabelText text;
            Assert.True(reopened.TryGetLabel("@SYS1", out label));
            Assert.True(reopened.TryGetLabelText(label, out text));
            Assert.Equal("Customer account", text.Value);
        }

        private const string AxMainSection = "<dataSection dsp:type='MainData'><schema><xs:schema><xs:element name='Cust' type='xs:string'/></xs:schema></schema><data/></dataSection>";

        private static XDocument AxPackage(string dataSections) => XDocument.Parse("<dsp:dataSourcePackage xmlns:dsp='http://schemas.cyledex.com/dynamics-ax/data-source-packages' xmlns='http://schemas.cyledex.com/dynamics-ax/data-source-packages' "
            + $"xmlns:xs='http://www.w3.org/2001/XMLSchema'><dataSections>{dataSections}</dataSections></dsp:dataSourcePackage>");

        [Fact]
        public void AnAxDataSectionWithoutDataLoadsWithoutSampleXml()
        {
            var manager = NewTemplate().AxDataSourcePackageManager;
            string error;
            Assert.True(manager.Load(AxPackage(AxMainSection.Replace("<data/>", "")), new Uri("http://ax.example/p.xml"), out error), error);
            Assert.Null(((PreviewData)manager.MainDataSource.PreviewData).SampleXml);
        }

        [Fact]
        public void AnAxParametersSectionWithoutSchemaIsLeftOut()
        {
            var manager = NewTemplate().AxDataSourcePackageManager;
            string error;
            Assert.True(manager.Load(AxPackage(AxMainSection + "<dataSection dsp:type='Parameters'/>"), new Uri("http://ax.example/p.xml"), out error), error);
            Assert.Null(manager.ParametersDataSource);
        }

        [Fact]
        public void AnAxPackagesWebUriIsKeptWholeInTheTemplate()
        {
            var template = NewTemplate();
            var uri = new Uri("http://ax.example/packages/p.xml");
            string error;
            Assert.True(template.AxDataSourcePackageManager.Load(AxPackage(AxMainSection), uri, out error), error);
            template.OnWordDocumentBeforeSave();

            Assert.Equal(uri, new AddInDocument(template.WordDocument).AxDataSourcePackageManager.PackageUri);
        }

        [Fact]
        public void DrsQueriesBecomeDataSourcesAndTemplatesAreListed()
        {
            using (var server = new Stubs.DrsServer(new Dictionary<string, string> { { "ann", "secret" } }))
            {
                var types = new TypeManager();
                types.AddComplexType("Invoice", "drs").AddField("Number", types.SimpleTypeText);
                server.RootQueryFolder = XElement.Parse("<QueryFolderInfo><Name>Root</Name><SubQueryFolders/><Queries><QueryInfo><Id>7</Id><Name>Invoices</Name></QueryInfo></Queries></QueryFolderInfo>");
                server.QueryMetadata[7] = new XElement("QueryMetadata", new XElement("QueryId", 7), new XElement("Types", types.SerializeToXml().ToString()), new XElement("ResultTypeFullName", "drs.Invoice"),
                    new XElement("Parameters", new XElement("QueryParameterInfo", new XElement("Name", "From"), new XElement("TypeFullName", types.SimpleTypeDateTime.FullName))));
                string error;
                Assert.False(new DrsConnectionInfo { HostName = server.HostName, AuthenticationType = DrsAuthenticationType.UsernamePassword, Username = "ann", Password = "wrong" }.ConnectToDrs(out error));
                Assert.True(new DrsConnectionInfo { HostName = server.HostName, AuthenticationType = DrsAuthenticationType.UsernamePassword, Username = "ann", Password = "secret" }.ConnectToDrs(out error), error);

                var root = new QueryItemViewModel(DrsWebServiceProxy.Create().GetRootQueryFolder().Entity);
                var query = root.Children.Single().Query;
                var schema = Model.Data.CyledexObject.Schema.CreateFromDrsQueryInfo(new DataSource(NewTemplate(), false), DrsWebServiceProxy.Create().GetQueryMetadata(query.Id).Entity);

                Assert.Equal("Number", ((ComplexTypeBase)schema.DtsType).Fields.Single().Name);
                Assert.Equal("From", schema.DrsQueryInfo.Parameters.Single().Name);
                Assert.False(DrsWebServiceProxy.Create().GetQueryMetadata(8).Successful);

                server.RootTemplateFolder = XElement.Parse("<TemplateFolderInfo><Id>1</Id><Name>Root</Name><SubTemplateFolders/><Templates><TemplateInfo><Id>3</Id><Name>Invoice</Name></TemplateInfo></Templates></TemplateFolderInfo>");
                var template = new TemplateItemViewModel(DrsWebServiceProxy.Create().GetRootTemplateFolder().Entity).Children.Single().Template;
                Assert.True(DrsWebServiceProxy.Create().GetTemplateFullInfo(template.Id).Successful);
            }
        }

        [Fact]
        public void CloudoxFoldersAndFilesComeFromTheStorageService()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "Invoices"));
            Write("Invoices/a.docx", "content");
            using (var server = new Stubs.CloudoxServer(_folder))
            {
                Properties.Settings.Default.CloudoxServiceUrl = server.ServiceUrl;
                var root = new WelmebexStorageItemViewModel(CloudoxWebServiceProxy.Create().GetStorageTree().Entity);
                var file = root.Children.Single(c => c.IsFolder).Children.Single().File;
                var content = CloudoxWebServiceProxy.Create().GetFile(new StorageIdentifier { Id = file.Identifier.Id }).Entity.Content;

                Assert.Equal("a.docx", file.Name);
                Assert.Equal("content", System.Text.Encoding.UTF8.GetString(content));
            }
        }

        [Fact]
        public void APreviewHandsTheTemplateToTheGeneratorWhichStopsAtAHiddenString()
        {
            var exception = Record.Exception(() => NewTemplate().GenerateDocument(Cyledex.Documents.ObjectModel.SaveOptions.Pdf));

            Assert.Contains("ResourceStrings2.GetString", exception.StackTrace);
        }

        [Fact]
        public void ChartSeriesTextSkipsSeriesWithoutBinding()
        {
            var chart = new ChartElement();
            foreach (var name in new[] { "A", "B", "C" })
                chart.SeriesList.Add(new ChartElementSeries { Name = name });
            chart.SeriesList[0].Binding.Path = "x";
            chart.SeriesList[1].Binding = null;
            chart.SeriesList[2].Binding.Path = "y";

            Assert.Equal("A (x), C (y)", chart.SeriesText);
        }
    }
}
