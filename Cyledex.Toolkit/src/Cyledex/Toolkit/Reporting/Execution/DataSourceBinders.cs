using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.XPath.ScriptingEngineData;
using Microsoft.PowerFx.Types;

namespace Cyledex.Toolkit.Reporting.Execution.PowerFx
{
    /// <summary>
    /// Turns the value given for a data source into a Power Fx value of its schema's type: an HDM
    /// value, or a .NET object mapped to one.
    /// </summary>
    internal sealed class PowerFxDataSourceBinder : IDataSourceBinder
    {
        public DataSourceDefinition Bind(DataSourceModel model, ScriptingEngineDataSourceSchema schema, object data, List<Diagnostic> diagnostics)
        {
            var powerFxSchema = (PowerFxEngineDataSourceSchema)schema;
            FormulaValue value;
            switch (data)
            {
                case null:
                    value = FormulaValue.NewBlank();
                    break;
                case FormulaValue formulaValue:
                    value = formulaValue;
                    break;
                case HdmDataSourceData hdmData:
                    value = Convert(model, powerFxSchema, hdmData.Value, diagnostics);
                    break;
                case IValue hdmValue:
                    value = Convert(model, powerFxSchema, hdmValue, diagnostics);
                    break;
                case XElement or XmlNode:
                    diagnostics.Add(Diagnostic.CreateError($"The data source '{model.GetName()}' is given XML, which Power Fx templates cannot read.", model));
                    value = FormulaValue.NewBlank();
                    break;
                default:
                    value = Convert(model, powerFxSchema, new ObjectMapper().NewValue(data), diagnostics);
                    break;
            }
            return new RecordSourceDataSource(model, powerFxSchema, value);
        }

        private static FormulaValue Convert(DataSourceModel model, PowerFxEngineDataSourceSchema schema, IValue value, List<Diagnostic> diagnostics)
        {
            if (schema == null)
            {
                diagnostics.Add(Diagnostic.CreateError($"The data source '{model.GetName()}' has no schema.", model));
                return FormulaValue.NewBlank();
            }
            FormulaValue result = Toolkit.PowerFx.HdmToPowerFxValueConverter.Convert(value, schema.RootValueType, out var conversionDiagnostics);
            foreach (Toolkit.PowerFx.Diagnostic diagnostic in conversionDiagnostics)
                diagnostics.Add(Diagnostic.CreateError($"Data source '{model.GetName()}': {diagnostic.Message}", model));
            return result;
        }
    }
}

namespace Cyledex.Toolkit.Reporting.Execution.XPath
{
    /// <summary>Turns the XML given for a data source into the node set the XPath bindings start from.</summary>
    internal sealed class XPathDataSourceBinder : IDataSourceBinder
    {
        public DataSourceDefinition Bind(DataSourceModel model, ScriptingEngineDataSourceSchema schema, object data, List<Diagnostic> diagnostics)
        {
            XPathValue value;
            switch (data)
            {
                case null:
                    value = XPathValue.GetNull();
                    break;
                case XPathValue xpathValue:
                    value = xpathValue;
                    break;
                case XmlDataSourceData xmlData:
                    value = XPathValue.Create(ToXmlDocument(xmlData.XElement).DocumentElement);
                    break;
                case XElement xElement:
                    value = XPathValue.Create(ToXmlDocument(xElement).DocumentElement);
                    break;
                case XDocument xDocument:
                    value = XPathValue.Create(ToXmlDocument(xDocument.Root).DocumentElement);
                    break;
                case XmlDocument xmlDocument:
                    value = XPathValue.Create(xmlDocument.DocumentElement);
                    break;
                case XmlNode xmlNode:
                    value = XPathValue.Create(xmlNode);
                    break;
                default:
                    diagnostics.Add(Diagnostic.CreateError($"The data source '{model.GetName()}' is given a value of type {data.GetType()}; XPath templates read XML.", model));
                    value = XPathValue.GetNull();
                    break;
            }
            return new XPathSchemaAdapter(model, (XPathEngineDataSourceSchema)schema, value);
        }

        private static XmlDocument ToXmlDocument(XElement element)
        {
            var document = new XmlDocument();
            using (XmlReader reader = element.CreateReader())
                document.Load(reader);
            return document;
        }
    }
}
