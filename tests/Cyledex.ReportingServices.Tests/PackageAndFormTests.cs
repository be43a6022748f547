using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Dml;
using Cyledex.ReportingServices.Forms;
using Cyledex.ReportingServices.Packaging;
using Cyledex.ReportingServices.Programming.Commands;
using Cyledex.ReportingServices.Queries;
using Xunit;

namespace Cyledex.ReportingServices.Tests
{
    public class PackageAndFormTests
    {
        private static string FormPackage(string gridContent)
        {
            return "<package><parts><part type='query' /><part type='form' id='parameters'>" +
                "<Form xmlns='http://www.cyledex.com/forms' Width='300'>" +
                "<Form.Metadata><XmlData>" + new TypeManager().SerializeToXml() + "</XmlData></Form.Metadata>" +
                "<Form.Program><DotNetMethodCallCommand AssemblyFileName='" + typeof(Greeter).Assembly.Location + "' ClrTypeFullName='" + typeof(Greeter).FullName + "' MethodName='Greet'>" +
                "<DotNetMethodCallCommand.Parameters><Parameter Name='name' Value='Ann' /></DotNetMethodCallCommand.Parameters>" +
                "<DotNetMethodCallCommand.Result><Result /></DotNetMethodCallCommand.Result></DotNetMethodCallCommand></Form.Program>" +
                "<Grid><Grid.RowDefinitions><RowDefinition Height='Auto' /><RowDefinition /></Grid.RowDefinitions>" +
                "<Grid.ColumnDefinitions><ColumnDefinition Width='120' /><ColumnDefinition Width='2*' /></Grid.ColumnDefinitions>" +
                gridContent + "</Grid></Form></part></parts></package>";
        }

        [Fact]
        public void PackageKeepsQueryAndFormPartsThroughAStream()
        {
            var package = QueryDefinitionPackage.New();
            Assert.Null(package.QueryDefinitionPartXElement);
            Assert.Null(package.FormDefinitionPartXElement);
            package.QueryDefinitionPartXElement = new XElement(XName.Get("Query", QueryDeserializer.DEFAULT_XML_NAMESPACE));
            package.FormDefinitionPartXElement = new XElement(XName.Get("Form", FormDeserializer.DEFAULT_XML_NAMESPACE));
            package.GetPartByType(Package.PartTypes.Form).SetAttributeValue("id", "parameters");

            var copy = QueryDefinitionPackage.FromStream(new MemoryStream(Encoding.UTF8.GetBytes(package.PackageXElement.ToString())));
            Assert.Equal("Query", copy.QueryDefinitionPartXElement.Name.LocalName);
            Assert.Equal("Form", copy.GetPartById("parameters").Name.LocalName);
            Assert.Throws<Exception>(() => copy.GetPartById("missing"));
            Assert.Throws<Exception>(() => copy.AddPart(Package.PartTypes.Form));
            Assert.Throws<Exception>(() => copy.QueryDefinitionPartXElement = new XElement(XName.Get("Form", FormDeserializer.DEFAULT_XML_NAMESPACE)));
            Assert.Throws<Exception>(() => copy.FormDefinitionPartXElement = new XElement(XName.Get("Query", QueryDeserializer.DEFAULT_XML_NAMESPACE)));
            Assert.Equal("Query", copy.QueryDefinitionPartXElement.Name.LocalName);
            Assert.Equal("Form", copy.FormDefinitionPartXElement.Name.LocalName);
        }

        [Fact]
        public void FormFromPackageBuildsItsControlsAndRunsItsProgramOnInitialize()
        {
            var package = QueryDefinitionPackage.FromXmlString(FormPackage(
                "<Label Text='Customer' /><TextBox Grid.Column='1' Text='Ann' /><DateTimePicker Grid.Row='1' />" +
                "<ComboBox Grid.Row='1' Grid.Column='1' /><Button Grid.Row='1' Text='OK' Action='Ok' />"));
            var result = new FormDeserializer().Deserialize(package.GetPartById("parameters"));
            Assert.Empty(result.Errors);
            var form = (Form)result.Instance;
            var grid = (Grid)form.Content;

            Assert.Equal(300, form.Width);
            Assert.Equal(GridLength.Auto, grid.RowDefinitions[0].Height);
            Assert.Equal(new GridLength(1, GridUnitType.Star), grid.RowDefinitions[1].Height);
            Assert.Equal(new GridLength(120), grid.ColumnDefinitions[0].Width);
            Assert.Equal("2*", grid.ColumnDefinitions[1].Width.ToString());
            Assert.Equal(new[] { 0, 0, 1, 1, 1 }, grid.Children.Select(Grid.GetRow));
            Assert.Equal(new[] { 0, 1, 0, 1, 0 }, grid.Children.Select(Grid.GetColumn));
            Assert.Equal(ButtonAction.Ok, ((Button)grid.Children[4]).Action);

            var greeting = ((DotNetMethodCallCommand)form.Program[0]).Result;
            Assert.Null(greeting.Value);
            form.Initialize();
            Assert.Equal("Hello Ann", greeting.Value.ConvertToClrValue());
        }

        [Fact]
        public void MarkupErrorsAreReportedInTheResult()
        {
            var form = new FormDeserializer().Deserialize(QueryDefinitionPackage.FromXmlString(FormPackage(
                "<Label Text='Customer' /><Slider /><TextBox Grid.Row='wide' />")).GetPartById("parameters"));
            Assert.Equal(2, form.Errors.Count);
            Assert.Contains("Slider", form.Errors[0].Message);
            Assert.Contains("wide", form.Errors[1].Message);

            var query = QueryTests.Read("<SqlQueryCommand><SqlQueryCommand.Results><SqlResult RecordType='Shop.Nope' /></SqlQueryCommand.Results></SqlQueryCommand>");
            Assert.Contains("Shop.Nope", Assert.Single(query.Errors).Message);
        }
    }
}
