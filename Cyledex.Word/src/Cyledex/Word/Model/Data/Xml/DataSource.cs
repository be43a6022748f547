/*
 * Holds XML data for bindings and the namespace prefixes their XPath expressions may use. A
 * document value is reduced to its root element before it is stored. LoadFromXml builds the
 * namespace manager from the definition node, and XmlNamespaceManager stays null until it has run.
 */
using System.Xml;
using System.Xml.Linq;
using Cyledex.Word.Model.Definitions;

namespace Cyledex.Word.Model.Data.Xml
{
    public class DataSource : DataSourceBase
    {
        #region data
        private XmlNamespaceManager mNamespaces;
        #endregion

        #region public and protected

        internal DataSource() : base() { }

        /// <summary>
        /// The <see cref="DataKind"/> of the data source.
        /// </summary>
        public override DataKind DataKind
        {
            get { return DataKind.Xml; }
        }

        public XmlNamespaceManager XmlNamespaceManager
        {
            get { return mNamespaces; }
        }
        #endregion
        #region base overrides
        /// <summary>
        /// Storing the root instead of the XDocument means relative paths start at the root
        /// element, so "item" finds the root's item children.
        /// </summary>
        protected internal override void OnSetValue(ref object value)
        {
            if (value is XDocument)
                value = ((XDocument)value).Root;
        }

        internal override void LoadFromXml(XmlNode dataSourceNode)
        {
            base.LoadFromXml(dataSourceNode);

            XmlNode namespacesDef = dataSourceNode.SelectSingleNode("Namespaces");
            // The xs prefix is always registered first; each Namespace entry then adds its prefix
            // and uri attributes.
            mNamespaces = new XmlNamespaceManager(new NameTable());
            mNamespaces.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            
            if (namespacesDef != null)
            {
                XmlNodeList namespaces = namespacesDef.SelectNodes("Namespace");
                foreach(XmlElement ns in namespaces)
                {
                    mNamespaces.AddNamespace(XmlAttributeHelpers.GetAttribute(ns, "prefix"), XmlAttributeHelpers.GetAttribute(ns, "uri"));
                }
            }
        }
        #endregion
    }
}
