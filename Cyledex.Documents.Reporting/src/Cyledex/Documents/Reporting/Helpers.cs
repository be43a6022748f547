using System;
using System.Xml;
using System.Xml.Linq;

/// <summary>Reads attributes of the template definition XML.</summary>
internal static class XmlValueReader
{
    /// <summary>The attribute's value; null when it is missing, unless <paramref name="throwIfMissing"/>.</summary>
    internal static string GetAttribute(XmlNode node, string name, bool throwIfMissing = false)
    {
        XmlAttribute attribute = node.Attributes?[name];
        if (attribute == null && throwIfMissing)
            throw new Exception(string.Format("The element {0} has no attribute {1}.", node.Name, name));
        return attribute?.Value;
    }

    internal static string GetAttribute(XmlNode node, XName name)
    {
        return node.Attributes?[name.LocalName, name.NamespaceName]?.Value;
    }

    /// <summary>"true" or "1" (any case) is true; anything else, missing or empty included, false.</summary>
    internal static bool BooleanAttribute(string value)
    {
        return value != null && (value.Trim() == "1" || value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase));
    }
}

/// <summary>Writes the template metadata XML.</summary>
internal static class XmlBuilder
{
    internal static XElement AddElement(XContainer parent, XName name)
    {
        XElement element = new XElement(name);
        parent.Add(element);
        return element;
    }

    internal static XElement GetOrAddElement(XElement parent, XName name)
    {
        return parent.Element(name) ?? AddElement(parent, name);
    }

    internal static void SetAttribute(XElement element, XName name, object value)
    {
        element.SetAttributeValue(name, value is bool ? ToXmlString((bool)value) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }

    internal static string GetAttributeValue(XElement element, XName name)
    {
        return (string)element.Attribute(name);
    }

    internal static string ToXmlString(bool value)
    {
        return XmlConvert.ToString(value);
    }
}

namespace Cyledex.Documents.Reporting
{
    /// <summary>Names of the data XML (the same names as Cyledex.Toolkit's XPathNames).</summary>
    internal static class XN
    {
        /// <summary>Simple values as elements (Cyledex.Toolkit: SimpleTypeElementNames).</summary>
        internal static class dste
        {
            public const string NS = "http://schemas.cyledex.com/data/simple-type-elements";
            public static readonly XName str = XName.Get("str", NS);
            public static readonly XName dateTime = XName.Get("dateTime", NS);
            public static readonly XName nothing = XName.Get("nothing", NS);
            public static readonly XName _value = XName.Get("value", NS);
            public static readonly XName _isListItem = XName.Get("isListItem", NS);
        }

        /// <summary>The groups of an XML group element.</summary>
        internal static class cyledexdg
        {
            public const string NS = "www.cyledex.com/datagrouping";
            public static readonly XName Group = XName.Get("Group", NS);
            public static readonly XName _Key = XName.Get("Key", NS);
        }

        /// <summary>The Dynamics AX data-source package of a template (Cyledex.Toolkit: AxTemplateNames).</summary>
        internal static class AxXmlNames
        {
            public const string NS = "http://schemas.cyledex.com/dynamics-ax/templates";
            public static readonly XName ssrsReportInfo = XName.Get("SsrsReportInfo", NS);
            public static readonly XName _reportId = XName.Get("reportId", NS);
            public static readonly XName _reportGroupId = XName.Get("reportGroupId", NS);
            public static readonly XName _dataSourceProviderClassName = XName.Get("dataSourceProviderClassName", NS);
            public static readonly XName _erModelMappingGuid = XName.Get("erModelMappingGuid", NS);
            public static readonly XName _erModelMappingName = XName.Get("erModelMappingName", NS);
            public static readonly XName _erDataModelGuid = XName.Get("erDataModelGuid", NS);
            public static readonly XName _erDataModelName = XName.Get("erDataModelName", NS);
            public static readonly XName _erSolutionGuid = XName.Get("erSolutionGuid", NS);
            public static readonly XName _erSolutionName = XName.Get("erSolutionName", NS);
            public static readonly XName _dataSourceType = XName.Get("dataSourceType", NS);
        }
    }

    internal static class Constants
    {
        /// <summary>The texts Word's mail-merge fields give for true and false (any other text goes to bool.TryParse).</summary>
        public const string True = "1";
        public const string False = "0";
        /// <summary>The dataSourceType of an AX data source read from processing forms (else SSRS).</summary>
        public const string AxDataSourceProcessingForms = "ProcessingForms";
    }

    namespace Core
    {
        /// <summary>Prefixes and namespaces of the XML data sources.</summary>
        internal static class Consts
        {
            public const string DSTPrefix = "dste";
            public const string DSTNamespaceName = XN.dste.NS;
            /// <summary>The prefix of the namespace-mapping elements in a data source's definition (Cyledex.Word.AddIn's "cyledex" namespace).</summary>
            public const string CyledexGroupPrefix_Prax = "cyledex";
        }
    }
}

namespace Cyledex.Xml.XPath
{
    /// <summary>An XPath extension function failed.</summary>
    internal class XPathExecutionException : Exception
    {
        public XPathExecutionException(string message) : base(message) { }
    }
}
