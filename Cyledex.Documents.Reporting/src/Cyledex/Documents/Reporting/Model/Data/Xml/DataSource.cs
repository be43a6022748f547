/*
 * Configures an XML data source: a document assigned as the value is replaced by its root element,
 * and LoadNamespaces builds the prefix table that XML bindings use when evaluating their XPath
 * paths.
 */
using System.Xml.Linq;
using System.Xml;
using System.Xml.XPath;

namespace Cyledex.Documents.Reporting.Model.Data.Xml
{
    public class DataSource : DataSourceBase
    {
        private XmlNamespaceManager xmlNamespaceManager;

        internal DataSource()
        {

        }

        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }

        public XmlNamespaceManager XmlNamespaceManager
        {
            get
            {
                return this.xmlNamespaceManager;
            }
        }


        protected internal override void OnSetValue(ref object value)
        {
            if (value is XDocument)
            {
                // Any other value, including an XElement or null, passes through unchanged.
                value = ((XDocument)value).Root;
            }

            return;
        }

        internal override void LoadNamespaces(XmlNode configXmlElement)
        {
            base.LoadNamespaces(configXmlElement);

            XmlNode xDocumentNamespaceDeclarationList = configXmlElement.SelectSingleNode("xmlDocumentNamespaceList");

            // A new manager is built on every call, so earlier prefixes are discarded; the xs
            // prefix for the XML Schema namespace is always registered, and until this runs the
            // property is null and bindings evaluate paths without a prefix resolver.
            xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
            xmlNamespaceManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");

            if (xDocumentNamespaceDeclarationList != null)
            {
                XmlNodeList documentNamespaceDeclarations = xDocumentNamespaceDeclarationList.SelectNodes("namespace");
                foreach (XmlElement nsDeclaration in documentNamespaceDeclarations)
                {
                    // Each namespace element under xmlDocumentNamespaceList maps its prefix
                    // attribute to its name attribute.
                    xmlNamespaceManager.AddNamespace(XmlAttributes.GetAttributeValue(nsDeclaration, "prefix"), XmlAttributes.GetAttributeValue(nsDeclaration, "name"));
                }
            }
        }
    }
}
