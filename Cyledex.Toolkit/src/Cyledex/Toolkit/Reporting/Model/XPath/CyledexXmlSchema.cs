using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Cyledex.Toolkit.Reporting.Model.XPath
{
    internal static class XPathResultExtensions
    {
        public static XPathResult AsXPath(this Result result) => (XPathResult)result;
    }
}

namespace Cyledex.Toolkit.Xml
{
    internal static class XmlNamespaces
    {
        /// <summary>Namespace of sample elements that stand for schema nodes themselves.</summary>
        public const string Xds = "http://schemas.cyledex.com/reporting/xds";
    }
}

namespace Cyledex.Toolkit.Reporting.Model.XPath.CyledexXmlSchema
{
    /// <summary>
    /// A node of the tree the XML schema of a data source is read into, used to check XPath
    /// bindings while a template is edited.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class DxsObject
    {
        public Type DataType { get; set; }

        public string DataTypeName => DataType?.Name ?? "null";

        public string DataTypeFullName => DataType?.FullName ?? "null";
    }

    /// <summary>A value of a simple type.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DxsValue : DxsObject
    {
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class DxsNode : DxsObject
    {
        public string Name { get; set; }

        public string Namespace { get; set; } = string.Empty;

        public string NamespacePrefix { get; set; }

        public DxsElement Parent { get; set; }

        public string QualifiedName => string.IsNullOrEmpty(NamespacePrefix) ? Name : NamespacePrefix + ":" + Name;

        /// <summary>The code of the label the schema gives this node (AX data source packages), if any.</summary>
        public string LabelReference { get; set; }

        /// <summary>The text of that label as the schema carries it, if any.</summary>
        public string LabelText { get; set; }

        public DxsElement GetRootElement()
        {
            DxsElement root = this as DxsElement ?? Parent;
            while (root.Parent != null)
                root = root.Parent;
            return root;
        }
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public enum DxsElementContentType
    {
        Simple,
        ElementOnly,
        Complex,
        Group,
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public class DxsAttribute : DxsNode
    {
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    public class DxsElement : DxsNode
    {
        private XmlElement _sampleNode;

        internal DxsElement(XmlSchemaElement schemaElement)
        {
            SchemaElement = schemaElement;
        }

        internal XmlSchemaElement SchemaElement { get; }

        public DxsElementContentType ElementContentType { get; set; }

        /// <summary>The name of the element's schema type (AX: "Enum", "LedgerDimension", …).</summary>
        public string XmlSchemaTypeName { get; set; }

        /// <summary>Whether the schema marks the element as an AX array extended data type.</summary>
        public bool IsArrayEdt { get; set; }

        public IList<DxsAttribute> Attributes { get; } = new List<DxsAttribute>();

        public IList<DxsElement> Children { get; } = new List<DxsElement>();

        /// <summary>The attributes, then the child elements.</summary>
        public IEnumerable<DxsNode> Nodes => Attributes.Cast<DxsNode>().Concat(Children);

        /// <summary>
        /// For the record of a group element's result (its key attributes, then the grouped
        /// items): the group-by keys; null for other elements.
        /// </summary>
        public GroupRecordInfo GroupRecordInfo { get; internal set; }

        /// <summary>The path from the root element, with the prefixes of the schema's namespaces.</summary>
        public string GetXPath() => (Parent == null ? "/" : Parent.GetXPath() + "/") + QualifiedName;

        /// <summary>The path from this element to <paramref name="target"/> below it ("a/b/@c"); empty for the element itself.</summary>
        public string GetXPath(DxsNode target)
        {
            var steps = new List<string>();
            for (DxsNode node = target; node != null && node != this; node = node.Parent)
                steps.Insert(0, (node is DxsAttribute ? "@" : string.Empty) + node.QualifiedName);
            return string.Join("/", steps);
        }

        /// <summary>The element standing for this schema element in its root's sample document.</summary>
        internal XmlElement GetNode()
        {
            if (_sampleNode == null)
            {
                if (Parent != null)
                    Parent.GetNode();
                else
                    _sampleNode = SampleXmlGenerator.CreateSampleElement(new XmlDocument(), this);
            }
            return _sampleNode;
        }

        internal void SetNode(XmlElement node) => _sampleNode = node;
    }

    /// <summary>The group-by keys of a group record, in the order of the group element's keys.</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class GroupRecordInfo
    {
        private readonly List<string> _groupByKeyFieldNames;

        public GroupRecordInfo(IEnumerable<string> groupByKeyFieldNames)
        {
            _groupByKeyFieldNames = groupByKeyFieldNames.ToList();
        }

        public IReadOnlyList<string> GroupByKeyFieldNames => _groupByKeyFieldNames;

        /// <summary>The position of the key named <paramref name="name"/> among the keys (from 0).</summary>
        public bool TryGetGroupByKeyFieldIndex(string name, out int index)
        {
            index = _groupByKeyFieldNames.IndexOf(name);
            return index >= 0;
        }

        /// <summary>The position of the key named <paramref name="name"/> among the keys (from 0), or -1.</summary>
        public int GetGroupByKeyFieldIndex(string name) => _groupByKeyFieldNames.IndexOf(name);
    }

    /// <summary>Builds sample XML documents in the shape of schema trees.</summary>
    internal sealed class SampleXmlGenerator
    {
        public XmlNode[] Generate(IEnumerable<DxsNode> nodes)
        {
            return nodes.Select(node => node is DxsElement element
                ? element.GetNode()
                : (XmlNode)node.Parent.GetNode().GetAttributeNode(node.Name, node.Namespace)).ToArray();
        }

        internal static XmlElement CreateSampleElement(XmlNode parent, DxsElement element)
        {
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement sample = document.CreateElement(element.NamespacePrefix ?? string.Empty, element.Name, element.Namespace);
            parent.AppendChild(sample);
            element.SetNode(sample);
            foreach (DxsAttribute attribute in element.Attributes)
                sample.SetAttribute(attribute.Name, attribute.Namespace, SampleText(attribute.DataType));
            if (element.Children.Count == 0)
                sample.InnerText = SampleText(element.DataType);
            foreach (DxsElement child in element.Children)
                CreateSampleElement(sample, child);
            return sample;
        }

        private static string SampleText(Type type) => type == null ? string.Empty : XPathValue.ToXPathString(XPathValue.GetSampleValue(type));
    }

    /// <summary>Reads the global elements of an XML schema set into schema trees.</summary>
    internal sealed class DxsManager
    {
        private readonly XmlSchemaSet _schemaSet;

        public DxsManager(XmlSchemaSet schemaSet)
        {
            _schemaSet = schemaSet;
            if (!schemaSet.IsCompiled)
                schemaSet.Compile();
            XmlNamespaceManager = new XmlNamespaceManager(new NameTable());
            foreach (XmlSchema schema in schemaSet.Schemas())
            {
                foreach (XmlQualifiedName name in schema.Namespaces.ToArray())
                {
                    if (!string.IsNullOrEmpty(name.Name) && !XmlNamespaceManager.HasNamespace(name.Name))
                        XmlNamespaceManager.AddNamespace(name.Name, name.Namespace);
                }
            }
        }

        public XmlNamespaceManager XmlNamespaceManager { get; }

        public IList<DxsElement> GeRootDxsElements()
        {
            return _schemaSet.GlobalElements.Values.Cast<XmlSchemaElement>().Select(e => CreateElement(e, null, new HashSet<XmlSchemaType>())).ToList();
        }

        private DxsElement CreateElement(XmlSchemaElement schemaElement, DxsElement parent, HashSet<XmlSchemaType> typesOnPath)
        {
            var element = new DxsElement(schemaElement)
            {
                Name = schemaElement.QualifiedName.Name,
                Namespace = schemaElement.QualifiedName.Namespace,
                NamespacePrefix = XmlNamespaceManager.LookupPrefix(schemaElement.QualifiedName.Namespace),
                Parent = parent,
                DataType = schemaElement.ElementSchemaType?.Datatype?.ValueType,
                ElementContentType = schemaElement.ElementSchemaType is XmlSchemaComplexType ? DxsElementContentType.Complex : DxsElementContentType.Simple,
                XmlSchemaTypeName = schemaElement.ElementSchemaType?.Name,
                IsArrayEdt = HasSchemaExtension(schemaElement, XPathNames.SchemaExtensionNames.arrayEdt),
            };
            ReadLabel(schemaElement, element);
            // A complex type already open on this path is not expanded again, so recursive schemas end.
            if (schemaElement.ElementSchemaType is XmlSchemaComplexType complexType && typesOnPath.Add(complexType))
            {
                foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
                {
                    element.Attributes.Add(new DxsAttribute
                    {
                        Name = attribute.QualifiedName.Name,
                        Namespace = attribute.QualifiedName.Namespace,
                        NamespacePrefix = XmlNamespaceManager.LookupPrefix(attribute.QualifiedName.Namespace),
                        Parent = element,
                        DataType = attribute.AttributeSchemaType?.Datatype?.ValueType,
                    });
                    ReadLabel(attribute, element.Attributes[element.Attributes.Count - 1]);
                }
                foreach (XmlSchemaElement child in GetChildElements(complexType.ContentTypeParticle))
                    element.Children.Add(CreateElement(child, element, typesOnPath));
                typesOnPath.Remove(complexType);
            }
            return element;
        }

        /// <summary>
        /// The schema extensions (XPathNames.SchemaExtensionNames) of a schema element or
        /// attribute: the elements in the annotation's appinfo and the extension attributes.
        /// </summary>
        private static IEnumerable<XmlElement> GetExtensionElements(XmlSchemaAnnotated annotated)
        {
            return (annotated.Annotation?.Items.OfType<XmlSchemaAppInfo>() ?? Enumerable.Empty<XmlSchemaAppInfo>())
                .SelectMany(appInfo => appInfo.Markup?.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
                .Where(e => e.NamespaceURI == XPathNames.SchemaExtensionNames.NS);
        }

        private static bool HasSchemaExtension(XmlSchemaAnnotated annotated, System.Xml.Linq.XName name)
        {
            if (GetExtensionElements(annotated).Any(e => e.LocalName == name.LocalName))
                return true;
            XmlAttribute attribute = annotated.UnhandledAttributes?.FirstOrDefault(a => a.LocalName == name.LocalName && a.NamespaceURI == name.NamespaceName);
            return attribute != null && (attribute.Value == "true" || attribute.Value == "1");
        }

        /// <summary>A label extension ("label" with "refCode" and "text") gives the node its label.</summary>
        private static void ReadLabel(XmlSchemaAnnotated annotated, DxsNode node)
        {
            XmlElement label = GetExtensionElements(annotated).FirstOrDefault(e => e.LocalName == XPathNames.SchemaExtensionNames.label.LocalName);
            if (label == null)
                return;
            string refCode = label.GetAttribute(XPathNames.SchemaExtensionNames._refCode.LocalName, XPathNames.SchemaExtensionNames._refCode.NamespaceName);
            string text = label.GetAttribute(XPathNames.SchemaExtensionNames._text.LocalName, XPathNames.SchemaExtensionNames._text.NamespaceName);
            node.LabelReference = string.IsNullOrEmpty(refCode) ? null : refCode;
            node.LabelText = string.IsNullOrEmpty(text) ? null : text;
        }

        private static IEnumerable<XmlSchemaElement> GetChildElements(XmlSchemaParticle particle)
        {
            return particle switch
            {
                XmlSchemaElement element => new[] { element },
                XmlSchemaGroupBase group => group.Items.OfType<XmlSchemaParticle>().SelectMany(GetChildElements),
                _ => Enumerable.Empty<XmlSchemaElement>(),
            };
        }
    }
}
