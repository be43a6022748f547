using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace Cyledex.Documents.Reporting
{
    /// <summary>
    /// Evaluates the XPath of an XML binding against a node of the data, with the namespaces the
    /// template's XML data sources declare. A node set comes back as a list of nodes, other results
    /// (boolean, number, string) as they are.
    /// </summary>
    internal sealed class XmlObjectModel
    {
        private readonly DocumentGenerator generator;

        internal XmlObjectModel(DocumentGenerator generator)
        {
            this.generator = generator;
        }

        internal object XPathEvaluate(XmlNode node, XmlNode currentNode, string path)
        {
            XPathExpression expression = XPathExpression.Compile(path);
            XmlNamespaceManager namespaces = new[] { generator.DefaultDataSource }.Concat(generator.NamedDataSources.Values)
                .OfType<Model.Data.Xml.DataSource>().Select(d => d.XmlNamespaceManager).FirstOrDefault(m => m != null);
            if (namespaces != null)
                expression.SetContext(namespaces);
            object result = node.CreateNavigator().Evaluate(expression);
            XPathNodeIterator iterator = result as XPathNodeIterator;
            if (iterator == null)
                return result;
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XPathNavigator item in iterator)
                nodes.Add((XmlNode)item.UnderlyingObject);
            return nodes;
        }
    }
}
