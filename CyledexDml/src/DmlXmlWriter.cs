/*
 * Turns a tree of DML nodes back into XML. Write starts at the root node, and WriteDmlNodeXml
 * dispatches on node type: object nodes become elements, and member nodes become an attribute or a
 * child element depending on their value node. Namespace declarations from the shared context are
 * emitted once, on the root element only. Every element name is built from the namespace declared
 * for its CLR type. Unsupported node kinds throw instead of being logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Cyledex.Dml
{
	/// <summary>
	/// Provides basic functionality for writing object definitions in DML as XML.
	/// </summary>
	internal class DmlXmlWriter
    {
        /// <summary>
        /// Source of the namespace declarations used for element names and for the root's xmlns
        /// attributes.
        /// </summary>
        private SerializationContext _serializationContext;

        internal DmlXmlWriter(SerializationContext serializationContext)
        {
            _serializationContext = serializationContext;
        }

        internal XElement Write(DmlNode dmlNode)
        {
            // The cast requires the given node to produce an element, as an object node does.
            return (XElement)WriteDmlNodeXml(dmlNode);
        }

        private XObject WriteDmlNodeXml(DmlNode dmlNode)
        {
            switch (dmlNode.NodeType)
            {
                case DmlNodeType.Object:
                    return WriteDmlObjectNodeXml((DmlObjectNode)dmlNode);
                case DmlNodeType.Member:
                    return WriteDmlMemberNodeXml((DmlMemberNode)dmlNode);
                // Collection nodes, like any other kind not listed, throw here; collections are
                // written only inside WriteDmlMemberNodeXml.
                case DmlNodeType.Collection:
                default:
                    throw new Exception(string.Format("Unknown type of node '{0}'", dmlNode.NodeType));
            }
        }

        private XElement WriteDmlObjectNodeXml(DmlObjectNode newObjectDmlNode)
        {
            IEnumerable<XAttribute> namespaceDeclarationAttributes = null;
            // Only the node without a parent carries xmlns attributes; nested elements pick up
            // those namespaces through XML scoping.
            if (newObjectDmlNode.ParentNode == null) //it's a root DML node:
            {
                namespaceDeclarationAttributes = GetXmlNamespaceDeclarationAttributes();
            }

            XName newObjectXmlName = GetObjectXmlElementName(newObjectDmlNode);
            // A null attribute list adds nothing to the new element.
            XElement newObjectXmlElement = new XElement(newObjectXmlName, namespaceDeclarationAttributes);

            // The name comes from the node's own Name and is written as an unqualified attribute.
            if (newObjectDmlNode.Name != null)
                newObjectXmlElement.Add(new XAttribute("Name", newObjectDmlNode.Name));

            // XElement.Add places attributes among the attributes and elements among the children,
            // so members of both kinds can be added in any order.
            foreach (DmlMemberNode memberDmlNode in newObjectDmlNode.Members)
            {
                var memberXObject = WriteDmlNodeXml(memberDmlNode);
                newObjectXmlElement.Add(memberXObject);
            }

            return newObjectXmlElement;
        }

        private XObject WriteDmlMemberNodeXml(DmlMemberNode dmlNode)
        {
            // String values become attributes named after the member.
            if (dmlNode.ValueNode is DmlStringValueNode)//member is simple string attribute
            {
                string memberValueString = ((DmlStringValueNode)dmlNode.ValueNode).Value;
                return new XAttribute(dmlNode.Name, memberValueString);
            }

            if (dmlNode.ValueNode is DmlObjectNode)//member is a value-type complex object (e.g. Thickness as XAML)
            {
                XElement memberValueXml = (XElement)WriteDmlNodeXml(dmlNode.ValueNode);
                // A content-property object is written straight into the parent element with no
                // wrapper.
                if (dmlNode.IsContentProperty)
                {
                    return memberValueXml;
                }

                // Adding a string to an XName uses its expanded '{namespace}local' text, which
                // converts back to an XName. For example, '{urn:a}Panel' plus '.Child' gives an
                // element Panel.Child in namespace urn:a.
                XName memberXmlElementName = GetObjectXmlElementName(dmlNode.ParentNode) + "." + dmlNode.Name;
                XElement memberXmlElement = new XElement(memberXmlElementName);
                memberXmlElement.Add(memberValueXml);
                return memberXmlElement;
            }

            if (dmlNode.ValueNode is DmlCollectionNode)
            {
                // Collections always get a 'Parent.Member' wrapper element, even when the member
                // is the content property.
                XName memberXmlElementName = GetObjectXmlElementName(dmlNode.ParentNode) + "." + dmlNode.Name;
                XElement memberXmlElement = new XElement(memberXmlElementName);
                foreach (DmlObjectNode item in ((DmlCollectionNode)dmlNode.ValueNode).Items)
                {
                    XElement itemXElement = (XElement)WriteDmlNodeXml(item);
                    memberXmlElement.Add(itemXElement);
                }
                return memberXmlElement;
            }

            if (dmlNode.ValueNode is DmlMarkupExtensionNode)
            {
                string dmlMarkupExtensionNodeString = WriteMarkupExtensionExpression((DmlMarkupExtensionNode)dmlNode.ValueNode);
                // The braces make the reader see the value as a markup extension rather than a
                // plain string.
                string dmlStringValueString = "{" + dmlMarkupExtensionNodeString + "}";
                return new XAttribute(dmlNode.Name, dmlStringValueString);
            }

            throw new Exception("Invalid type of member's Value node");
        }

        /// <summary>
        /// Builds the text inside the braces, e.g. name Foo, constructor values a and b, and member
        /// B with value c give 'Foo a, b, B=c'.
        /// </summary>
        private string WriteMarkupExtensionExpression(DmlMarkupExtensionNode dmlMarkupExtensionNode)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(dmlMarkupExtensionNode.MarkupExtensionName);
            // The space after the name is written only when something follows, so an extension
            // with no parameters is just its name.
            if (dmlMarkupExtensionNode.ConstructorParameterValueStrings.Length > 0 || dmlMarkupExtensionNode.Members.Count() > 0)
                sb.Append(" ");

            for (int i = 0; i < dmlMarkupExtensionNode.ConstructorParameterValueStrings.Length; i++)
            {
                if (i > 0)
                    sb.Append(", ");

                sb.Append(dmlMarkupExtensionNode.ConstructorParameterValueStrings[i]);
            }

            int mi = 0;
            foreach (DmlMemberNode m in dmlMarkupExtensionNode.Members)
            {
                string valueString;
                if (m.ValueNode is DmlStringValueNode)
                {
                    valueString = ((DmlStringValueNode)m.ValueNode).Value;
                }
                else if (m.ValueNode is DmlMarkupExtensionNode)
                {
                    // A nested markup extension member value is written by recursion into its
                    // expression text.
                    valueString = WriteMarkupExtensionExpression((DmlMarkupExtensionNode)m.ValueNode);
                }
                else
                {
                    throw new Exception(string.Format("DML node type '{0}' is invalid as a markup extension member's value DML node.", m.ValueNode.NodeType));
                }

                // A comma goes before every member except the first, and before that one too when
                // constructor values were written.
                if ((mi > 0 || dmlMarkupExtensionNode.ConstructorParameterValueStrings.Length > 0))
                    sb.Append(", ");

                sb.Append(m.Name).Append("=").Append(valueString);
                mi++;
            }

            return sb.ToString();
        }

        private IEnumerable<XAttribute> GetXmlNamespaceDeclarationAttributes()
        {
            List<XAttribute> xmlNamespaceDeclarationAttributes = new List<XAttribute>();
            foreach (NamespaceDeclaration namespaceDeclaration in this._serializationContext.NamespaceDeclarationManager.NamespaceDeclarations)
            {
                // The empty prefix becomes a default 'xmlns' attribute; any other prefix becomes
                // 'xmlns:prefix' through the xmlns namespace.
                if (namespaceDeclaration.Prefix == "")
                {
                    XAttribute attr = new XAttribute("xmlns", namespaceDeclaration.DmlNamespaceName);
                    xmlNamespaceDeclarationAttributes.Add(attr);
                }
                else
                {
                    XName xmlnamespaceDeclarationName = XNamespace.Xmlns+namespaceDeclaration.Prefix;
                    XAttribute attr = new XAttribute(xmlnamespaceDeclarationName, namespaceDeclaration.DmlNamespaceName);
                    xmlNamespaceDeclarationAttributes.Add(attr);
                }
            }

            return xmlNamespaceDeclarationAttributes;
        }

        private XName GetObjectXmlElementName(DmlObjectNodeBase dmlObjectNode)
        {
            NamespaceDeclaration nd = _serializationContext.NamespaceDeclarationManager.GetDeclarationForType(dmlObjectNode.InstanceType.Type);
            XNamespace newObjectXmlNamespace = XNamespace.Get(nd.DmlNamespaceName);
            // The CLR type name is used as is, so an extension type keeps its 'Extension' suffix,
            // which the reader resolves directly.
            return newObjectXmlNamespace + dmlObjectNode.InstanceType.Type.Name;
        }
    }


}
