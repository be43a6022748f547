using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.ClrTypeSystem.Metadata;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Word.AddIn.Model.Data.Xml;

namespace Cyledex.Word.AddIn.Model.Data
{
    /// <summary>
    /// What a data source, a binding or a data context yields at design time: nothing (Null), an error, or a valid
    /// result with the schema it describes: a .NET type (<see cref="TypeInfo"/>), XML schema nodes
    /// (<see cref="DxsObject"/>s) or a type-system type (<see cref="TypeBase"/>); an empty result has no schema yet.
    /// </summary>
    internal struct SchemaObject
    {
        private readonly object _value;

        private SchemaObject(DataSource originDataSource, object value, bool isValid, string errorMessage)
        {
            OriginDataSource = originDataSource;
            _value = value;
            IsNull = !isValid && errorMessage == null;
            ErrorMessage = errorMessage;
        }

        public static SchemaObject Null => new SchemaObject(null, null, false, null);

        public static SchemaObject Valid(DataSource originDataSource, object value = null) => new SchemaObject(originDataSource, value, true, null);

        public static SchemaObject Erroneous(DataSource originDataSource, string errorMessage) => new SchemaObject(originDataSource, null, false, errorMessage ?? "");

        public DataSource OriginDataSource { get; }

        public bool IsNull { get; }

        public bool IsErroneous => ErrorMessage != null;

        public string ErrorMessage { get; }

        /// <summary>True when there is no schema to look into (null, erroneous, or valid without a schema).</summary>
        public bool IsEmpty => _value == null;

        public DataKind DataKind
        {
            get
            {
                if (_value is TypeInfo) return DataKind.DotNetObject;
                if (_value is IEnumerable<DxsObject>) return DataKind.Xml;
                if (_value is TypeBase) return DataKind.DtsObject;
                return OriginDataSource?.DataKind ?? DataKind.DotNetObject;
            }
        }

        public TypeInfo AsDotNetType() => _value as TypeInfo;

        public IEnumerable<DxsObject> AsDXS() => _value as IEnumerable<DxsObject>;

        public TypeBase AsDtsType() => _value as TypeBase;
    }
}

namespace Cyledex.Word.AddIn.Model.Data.Xml
{
    /// <summary>
    /// A node of the tree an XML schema is read into (DXS). DxsObject and DxsValue are Cyledex.Toolkit's (CyledexXmlSchema); the
    /// add-in's schema reader (XsdToDxsConverter) and its callers need nodes, elements and attributes of their own:
    /// the content types of Enums.cs, default values, occurrences, and element lists they can add to and take from.
    /// </summary>
    public abstract class DxsNode : DxsObject
    {
        public string Name { get; set; }

        public string Namespace { get; set; }

        public string NamespacePrefix { get; set; }

        public DxsElement Parent { get; set; }

        /// <summary>The code of the label the schema names for this node (AX data source packages), if any.</summary>
        public string LabelReference { get; set; }

        public string QualifiedName => string.IsNullOrEmpty(NamespacePrefix) ? Name : NamespacePrefix + ":" + Name;
    }

    public class DxsAttribute : DxsNode
    {
        public string DefaultValue { get; set; }
    }

    public class DxsElement : DxsNode
    {
        public DxsElementContentType ElementContentType { get; set; }

        public string XmlSchemaTypeName { get; set; }

        public decimal MinOccurs { get; set; }

        public decimal MaxOccurs { get; set; }

        public List<DxsAttribute> Attributes { get; } = new List<DxsAttribute>();

        public List<DxsElement> Children { get; } = new List<DxsElement>();

        /// <summary>The path from this element to a node below it ("a/b/@c").</summary>
        public string GetXPath(DxsObject target)
        {
            var steps = new List<string>();
            for (var node = target as DxsNode; node != null && node != this; node = node.Parent)
                steps.Insert(0, (node is DxsAttribute ? "@" : "") + node.QualifiedName);
            return string.Join("/", steps);
        }
    }

    /// <summary>Reads a schema set into DXS trees and the prefixes of its namespaces.</summary>
    internal class DxsManager
    {
        private readonly XsdToDxsConverter _converter = new XsdToDxsConverter();
        private readonly IEnumerable<DxsElement> _roots;

        public DxsManager(XmlSchemaSet xmlSchemaSet)
        {
            if (!xmlSchemaSet.IsCompiled)
                xmlSchemaSet.Compile();
            _roots = _converter.Convert(xmlSchemaSet);
        }

        public XmlNamespaceManager XmlNamespaceManager => _converter.XmlNamespaceManager;

        public IEnumerable<DxsElement> GeRootDxsElements() => _roots;
    }
}

namespace Cyledex.Word.AddIn
{
    using AxTemplateNames = Cyledex.Toolkit.Reporting.Model.XPath.XPathNames.AxTemplateNames;

    /// <summary>XML names of the AX data source packages (dsp, attributes in the package's namespace too), the XML Schema (xs)
    /// and the package copy kept in a template (axt, elements and attributes in the AX template namespace).</summary>
    internal static class XN
    {
        internal static class dsp
        {
            private static readonly XNamespace _ = "http://schemas.cyledex.com/dynamics-ax/data-source-packages";
            public static readonly XName dataSourcePackage = _ + "dataSourcePackage";
            public static readonly XName design = _ + "design";
            public static readonly XName languages = _ + "languages";
            public static readonly XName language = _ + "language";
            public static readonly XName systemInfo = _ + "systemInfo";
            public static readonly XName reporting = _ + "reporting";
            public static readonly XName dataSections = _ + "dataSections";
            public static readonly XName dataSection = _ + "dataSection";
            public static readonly XName schema = _ + "schema";
            public static readonly XName data = _ + "data";
            public static readonly XName labels = _ + "labels";
            public static readonly XName label = _ + "label";
            public static readonly XName text = _ + "text";
            public static readonly XName _value = _ + "value";
            public static readonly XName _language = _ + "language";
            public static readonly XName _type = _ + "type";
            public static readonly XName _code = _ + "code";
            public static readonly XName _name = _ + "name";
            public static readonly XName _section = _ + "section";
            public static readonly XName _flavour = _ + "flavour";
            public static readonly XName _reportId = _ + "reportId";
            public static readonly XName _reportGroupId = _ + "reportGroupId";
            public static readonly XName _dataSourceType = _ + "dataSourceType";
            public static readonly XName _dsProviderClassName = _ + "dsProviderClassName";
            public static readonly XName _erModelMappingGuid = _ + "erModelMappingGuid";
            public static readonly XName _erModelMappingName = _ + "erModelMappingName";
            public static readonly XName _erDataModelGuid = _ + "erDataModelGuid";
            public static readonly XName _erDataModelName = _ + "erDataModelName";
            public static readonly XName _erSolutionGuid = _ + "erSolutionGuid";
            public static readonly XName _erSolutionName = _ + "erSolutionName";
        }

        internal static class xs
        {
            public static readonly XName schema = XNamespace.Get("http://www.w3.org/2001/XMLSchema") + "schema";
        }

        /// <summary>The package copy in a template: Cyledex.Toolkit's names (XPathNames.AxTemplateNames), as Cyledex.Documents' reader of it
        /// (AxDataSourcePackageInfo) names them too.</summary>
        internal static class axt
        {
            public const string NS = AxTemplateNames.TemplateNamespace;
            public static readonly XName dataSourcePackage = AxTemplateNames.dataSourcePackage;
            public static readonly XName ssrsReportInfo = AxTemplateNames.ssrsReportInfo;
            public static readonly XName languages = AxTemplateNames.languages;
            public static readonly XName language = AxTemplateNames.language;
            public static readonly XName labels = AxTemplateNames.labels;
            public static readonly XName label = AxTemplateNames.label;
            public static readonly XName text = AxTemplateNames.text;
            public static readonly XName _uri = AxTemplateNames._uri;
            public static readonly XName _defaultLanguage = AxTemplateNames._defaultLanguage;
            public static readonly XName _value = AxTemplateNames._value;
            public static readonly XName _language = AxTemplateNames._language;
            public static readonly XName _name = AxTemplateNames._name;
            public static readonly XName _code = AxTemplateNames._code;
            public static readonly XName _section = AxTemplateNames._section;
            public static readonly XName _reportId = AxTemplateNames._reportId;
            public static readonly XName _reportGroupId = AxTemplateNames._reportGroupId;
            public static readonly XName _dataSourceType = AxTemplateNames._dataSourceType;
            public static readonly XName _dataSourceProviderClassName = AxTemplateNames._dataSourceProviderClassName;
            public static readonly XName _dataSectionType = AxTemplateNames._dataSectionType;
            public static readonly XName _erModelMappingGuid = AxTemplateNames._erModelMappingGuid;
            public static readonly XName _erModelMappingName = AxTemplateNames._erModelMappingName;
            public static readonly XName _erDataModelGuid = AxTemplateNames._erDataModelGuid;
            public static readonly XName _erDataModelName = AxTemplateNames._erDataModelName;
            public static readonly XName _erSolutionGuid = AxTemplateNames._erSolutionGuid;
            public static readonly XName _erSolutionName = AxTemplateNames._erSolutionName;
        }
    }
}
