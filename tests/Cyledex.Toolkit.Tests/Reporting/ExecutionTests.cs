using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Execution.XPath;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Xunit;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;

namespace Cyledex.Toolkit.Tests.Reporting
{
    /// <summary>
    /// The execution engines evaluate a stored template against data: XPath bindings on XML data,
    /// the XPath extension functions, lists, conditions and summary fields.
    /// </summary>
    public class ExecutionTests
    {
        internal static ReportTemplate XPathTemplate(params Cyledex.Toolkit.Reporting.Model.DataObjects.Element[] elements)
        {
            var template = new ReportTemplate("rev", false, ScriptingLanguage.XPath, ProductType.Toolkit, new Version(7, 0), new Version(5, 0), new DataSourcePackage(), new UISettings());
            template.GetDocumentDataSources().Add(new DataSourceModel("Orders") { ValueType = new XmlSchemaSource(DataSourcePackageTests.OrdersSchema()) });
            var story = new StoryDataObject(BodyStoryIdentifier.Instance);
            foreach (var element in elements)
                story.GetElements().Add(element);
            template.GetStories().Add(story);
            return template;
        }

        internal static BindingModel Binding(string id, IBindingSource source, string script) => new BindingModel(id) { BindingSource = source, BindingScript = script };

        internal static FieldElementModel Field(string id, IBindingSource source, string script)
        {
            var field = new FieldElementModel(id);
            field.SetValueBinding(Binding("b" + id, source, script));
            return field;
        }

        private static TemplateExecutionContext Execute(ReportTemplate template)
        {
            var engine = new XPathTemplateExecutionEngine(template, new Dictionary<string, object> { { "Orders", DataSourcePackageTests.OrdersXml() } });
            return engine.Execute();
        }

        /// <summary>
        /// Binding XML data to the XPath engine wraps each data source in an XPath value, which
        /// checks the root element against a hidden name (XPathValue.IsNothingElement): the run
        /// stops there, before any element is evaluated.
        /// </summary>
        [Fact]
        public void XPathExecutionStopsWhenItBindsTheXmlData()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            FieldElementModel count = Field("1", DataSourceBindingSource.Get("Orders"), "count(/Orders/Order)");
            ReportTemplate template = XPathTemplate(count);
            Exception stop = HiddenStrings.AssertStops(() => Execute(template));
            Assert.Contains("IsNothingElement", stop.ToString());
        }
    }
}
