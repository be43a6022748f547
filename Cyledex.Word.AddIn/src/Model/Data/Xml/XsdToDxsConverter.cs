/*
 * Turns a compiled XML schema set into a tree of DxsElement nodes that carry attributes, data
 * types, content kinds and occurrence bounds. Convert first rebuilds the shared namespace manager:
 * it registers three fixed prefixes, then each schema's declared namespaces and target namespace.
 * It then walks every global element of the first schema. The walk is a recursive visitor:
 * VisitXmlSchemaObject dispatches on the object's kind, elements create or reuse nodes, complex
 * types add attributes and content, and particle groups visit their items into the same node. A
 * per-call registry lets elements with equal name, namespace and named type share one node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Word.AddIn.Model.Data;
using Cyledex.Word.AddIn.Model.Data.Xml;

namespace Cyledex.Word.AddIn.Model.Data.Xml
{
    public class XsdToDxsConverter
    {
        /// <summary>The namespace of the type-system attributes (prefix cyledexdt).</summary>
        internal const string _docdtNamespace = Cyledex.Word.Shared.Constants.NAMESPACE_URI_CYLEDEX_DATATYPES;

        /// <summary>
        /// Every node created during the current Convert call. VisitXmlSchemaElement searches it
        /// before creating a node, and each Convert call replaces it with a fresh list, so nodes
        /// are never shared between calls.
        /// </summary>
        private List<DxsElement> _registeredDxsElements;
        /// <summary>
        /// Compiled global types keyed by qualified name. Named element types and complex content
        /// base types are looked up here, so the visitor sees their compiled form, including
        /// AttributeUses and ContentTypeParticle.
        /// </summary>
        private XmlSchemaObjectTable _compiledSchemaTypes;
        private XmlNamespaceManager _xmlNamespaceManager;

        /// <summary>
        /// Null until the first Convert call and rebuilt by each one. GetUniqueNamespacePrefix and
        /// RegisterInNamespaceLibrary read and change this same instance.
        /// </summary>
        public XmlNamespaceManager XmlNamespaceManager
        {
            get { return _xmlNamespaceManager; }
        }

        public IEnumerable<DxsElement> Convert(XmlSchemaSet compiledXmlSchemaSet)
        {
            _xmlNamespaceManager = new XmlNamespaceManager(compiledXmlSchemaSet.NameTable);
            // The fixed prefixes are added before any schema is scanned. When a schema declares
            // the same URIs under other prefixes, RegisterInNamespaceLibrary finds a prefix
            // already mapped and keeps these ones.
            _xmlNamespaceManager.AddNamespace("cyledexdg", "www.cyledex.com/datagrouping");
            _xmlNamespaceManager.AddNamespace("cyledexdt", "http://www.cyledex.com/datatypes");
            _xmlNamespaceManager.AddNamespace("cyledexst", "http://www.cyledex.com/schematypes");
            _compiledSchemaTypes = compiledXmlSchemaSet.GlobalTypes; // gives compiled global XmlSchemaType ('s)
            // various schemas can declare namespaces to be used in them - we need to keep them
            foreach (XmlSchema schema in compiledXmlSchemaSet.Schemas())
            {
                RegisterInNamespaceLibrary(schema);
            }

            _registeredDxsElements = new List<DxsElement>();
            var result = new List<DxsElement>();
            // Only the first schema returned by Schemas() supplies root elements, one root per
            // global element. First throws InvalidOperationException when the set holds no
            // schemas. A root whose name, namespace and named type match a node already created
            // under an earlier root comes back as that same node.
            foreach (XmlSchemaElement xmlSchemaElement in compiledXmlSchemaSet.Schemas().Cast<XmlSchema>().First().Elements.Values)
            {
                // add root element to result       
                result.Add(VisitXmlSchemaElement(xmlSchemaElement, null));
            }
            return result;
        }

        private void VisitXmlSchemaObject(XmlSchemaObject xmlSchemaObject, DxsElement currentDxsElement)
        {
            // Dispatches on the runtime kind of the schema object. Anything else, such as a
            // wildcard or a null reference, fails every test and adds nothing to the node.
            if (xmlSchemaObject is XmlSchemaComplexType)
            {
                VisitXmlSchemaComplexType(xmlSchemaObject as XmlSchemaComplexType, currentDxsElement);
            }
            else if (xmlSchemaObject is XmlSchemaSimpleType)
            {
                VisitXmlSchemaSimpleType(xmlSchemaObject as XmlSchemaSimpleType, currentDxsElement);
            }
            else if (xmlSchemaObject is XmlSchemaElement)
            {
                VisitXmlSchemaElement(xmlSchemaObject as XmlSchemaElement, currentDxsElement);
            }
            // particles
            else if (xmlSchemaObject is XmlSchemaAll)
            {
                VisitXmlSchemaAll(xmlSchemaObject as XmlSchemaAll, currentDxsElement);
            }
            else if (xmlSchemaObject is XmlSchemaChoice)
            {
                VisitXmlSchemaChoice(xmlSchemaObject as XmlSchemaChoice, currentDxsElement);
            }
            else if (xmlSchemaObject is XmlSchemaSequence)
            {
                VisitXmlSchemaSequence(xmlSchemaObject as XmlSchemaSequence, currentDxsElement);
            }
        }

        private void VisitXmlSchemaComplexType(XmlSchemaComplexType complexType, DxsElement currentDxsElement)
        {
            // AttributeUses of a compiled type holds the attributes in effect for that type,
            // including those from its base types. Inherited attributes therefore arrive here
            // before the base-type merge below.
            foreach (XmlSchemaAttribute xmlSchemaAttribute in from XmlSchemaObject value in (complexType.AttributeUses.Values) select value as XmlSchemaAttribute)
            {
                XmlSchemaSimpleType attributeType = xmlSchemaAttribute.AttributeSchemaType;
                string defaultString = xmlSchemaAttribute.DefaultValue;
                // A fixed value takes precedence over a default, so the node records the value the
                // attribute is bound to whenever one is fixed.
                if (!string.IsNullOrEmpty(xmlSchemaAttribute.FixedValue))
                    defaultString = xmlSchemaAttribute.FixedValue;

                currentDxsElement.Attributes.Add(new DxsAttribute()
                {
                    Name = xmlSchemaAttribute.QualifiedName.Name,
                    Namespace = xmlSchemaAttribute.QualifiedName.Namespace,
                    NamespacePrefix = _xmlNamespaceManager.LookupPrefix(xmlSchemaAttribute.QualifiedName.Namespace),
                    DataType = attributeType.Datatype.ValueType,
                    DefaultValue = defaultString,
                    Parent = currentDxsElement
                });
            }

            // Maps the compiled content type one to one, and any remaining value counts as Empty.
            // Mixed content also forces DataType to string, because text can sit between child
            // elements.
            if (complexType.ContentType == XmlSchemaContentType.ElementOnly)
                currentDxsElement.ElementContentType = DxsElementContentType.ElementOnly;
            else if (complexType.ContentType == XmlSchemaContentType.TextOnly)
                currentDxsElement.ElementContentType = DxsElementContentType.TextOnly;
            else if (complexType.ContentType == XmlSchemaContentType.Mixed)
            {
                currentDxsElement.ElementContentType = DxsElementContentType.Mixed;
                currentDxsElement.DataType = typeof(string);
            }
            else // XmlSchemaContentType.Empty
                currentDxsElement.ElementContentType = DxsElementContentType.Empty;

            // A type derived through complexContent or simpleContent carries its content in
            // ContentModel. Otherwise its compiled ContentTypeParticle is visited directly, unless
            // the content is empty.
            if (complexType.ContentModel != null)
            {
                if (complexType.ContentModel.Content is XmlSchemaComplexContentExtension || complexType.ContentModel.Content is XmlSchemaComplexContentRestriction)
                {
                    XmlSchemaComplexContentExtension xmlSchemaComplexContentExtension = complexType.ContentModel.Content as XmlSchemaComplexContentExtension;
                    XmlSchemaComplexContentRestriction xmlSchemaComplexContentRestriction = complexType.ContentModel.Content as XmlSchemaComplexContentRestriction;
                    XmlQualifiedName baseTypeQualifiedName = xmlSchemaComplexContentExtension != null ? xmlSchemaComplexContentExtension.BaseTypeName : xmlSchemaComplexContentRestriction.BaseTypeName;
                    XmlSchemaParticle particle = xmlSchemaComplexContentExtension != null ? xmlSchemaComplexContentExtension.Particle : xmlSchemaComplexContentRestriction.Particle;
                    string baseTypeName = baseTypeQualifiedName.Name;
                    // The base type is visited into a throwaway node, so its children and
                    // attributes can be compared with the current node before being merged or
                    // removed. Elements visited this way are still registered and can be reused
                    // elsewhere.
                    var baseTypeDxsElement = new DxsElement() { Name = baseTypeName };
                    // The table's indexer yields null for a name it does not hold, and the
                    // dispatcher ignores null, so the throwaway node then stays empty.
                    VisitXmlSchemaObject(_compiledSchemaTypes[baseTypeQualifiedName], baseTypeDxsElement);

                    if (complexType.ContentModel.Content is XmlSchemaComplexContentExtension)
                    {
                        // Extension: base children and attributes are added only where no entry
                        // with the same local name exists yet. Names are compared without
                        // namespace, and the first entry wins. For example, an id attribute
                        // already added from AttributeUses is not added a second time from the
                        // base.
                        foreach (DxsElement node in baseTypeDxsElement.Children)
                        {
                            if (currentDxsElement.Children.Any(child => child.Name == node.Name) == false)
                                currentDxsElement.Children.Add(node);
                        }
                        foreach (DxsAttribute attr in baseTypeDxsElement.Attributes)
                        {
                            if (currentDxsElement.Attributes.Any(attribute=>attribute.Name == attr.Name) == false)
                                currentDxsElement.Attributes.Add(attr);
                        }
                    }
                    else
                    {
                        // Restriction: each child that shares a name with a base child is taken
                        // off the current node, and the particle visited below re-adds the
                        // children the restriction keeps. List.Remove ignores a null lookup
                        // result, but SingleOrDefault throws if two children share the name.
                        foreach (DxsElement node in baseTypeDxsElement.Children)
                        {
                            DxsElement childNode = currentDxsElement.Children.SingleOrDefault(n => n.Name == node.Name);
                            currentDxsElement.Children.Remove(childNode);
                        }
                        foreach (DxsAttribute attr in baseTypeDxsElement.Attributes)
                        {
                            // Attributes the restricted type still declares in AttributeUses are kept.
                            if (complexType.AttributeUses.Contains(new XmlQualifiedName(attr.Name, attr.Namespace)))
                                continue;
                            // An attribute of the base that is not listed for the restricted type
                            // is removed by local name only. A missing match gives null, which
                            // List.Remove ignores.
                            DxsAttribute childAttribute = currentDxsElement.Attributes.SingleOrDefault(a => a.Name == attr.Name);
                            currentDxsElement.Attributes.Remove(childAttribute);
                        }
                    }

                    // The derived type's own particle is visited last, so its elements follow
                    // those merged from the base. When the derivation declares no particle, the
                    // dispatcher ignores the null.
                    VisitXmlSchemaObject(particle, currentDxsElement);
                }
                else if (complexType.ContentModel.Content is XmlSchemaSimpleContentExtension)
                {
                    var xmlSchemaSimpleContentExtension =
                        (XmlSchemaSimpleContentExtension)(complexType.ContentModel.Content);
                    // GetBuiltInSimpleType returns null for a base type that is not built in. The
                    // dispatcher ignores that null, and DataType keeps its previous value.
                    VisitXmlSchemaObject(XmlSchemaType.GetBuiltInSimpleType(xmlSchemaSimpleContentExtension.BaseTypeName), currentDxsElement);
                }
            }
            else if (complexType.ContentType != XmlSchemaContentType.Empty)
                VisitXmlSchemaObject(complexType.ContentTypeParticle, currentDxsElement);
        }

        private void VisitXmlSchemaSimpleType(XmlSchemaSimpleType simpleType, DxsElement currentDxsElement)
        {
            // Datatype.ValueType is the CLR type of the simple type's values; for example, a
            // schema int gives System.Int32.
            currentDxsElement.DataType = simpleType.Datatype.ValueType;
        }


        private DxsElement VisitXmlSchemaElement(XmlSchemaElement xmlSchemaElement, DxsElement parentDxsElement)
        {
            // does dxs element with the same name already exist?
            var previouslyRegisteredDxsElement = _registeredDxsElements.SingleOrDefault((e =>
                {
                    // A match needs the same local name and namespace, with null and empty
                    // namespaces counted as equal, plus a named schema type equal to the stored
                    // type name. An element with an anonymous type never matches, so it always
                    // gets a fresh node. A node is registered only when no match exists, so at
                    // most one entry can match and SingleOrDefault does not throw.
                    if (e.Name == xmlSchemaElement.QualifiedName.Name && (e.Namespace == xmlSchemaElement.QualifiedName.Namespace ||
                        string.IsNullOrEmpty(e.Namespace) && string.IsNullOrEmpty(xmlSchemaElement.QualifiedName.Namespace)))
                    {
                        // special case for anonymous types
                        if (!string.IsNullOrEmpty(xmlSchemaElement.ElementSchemaType.Name))
                            return xmlSchemaElement.ElementSchemaType.Name == e.XmlSchemaTypeName;
                    }
                    return false;
                }));
            if (previouslyRegisteredDxsElement != null)
            {
                // A reused node is attached to this parent as well, so one instance can appear
                // under several parents. Its Parent still points at the parent it was created
                // under.
                if (parentDxsElement != null)
                    parentDxsElement.Children.Add(previouslyRegisteredDxsElement);
                return previouslyRegisteredDxsElement;
            }

            // TextOnly and a null DataType are starting values. Visiting the element's type below
            // overwrites them for complex and simple types.
            DxsElement currentDxsElement = new DxsElement()
            {
                Name = xmlSchemaElement.QualifiedName.Name,
                Namespace = xmlSchemaElement.QualifiedName.Namespace,
                NamespacePrefix = _xmlNamespaceManager.LookupPrefix(xmlSchemaElement.QualifiedName.Namespace),
                ElementContentType = DxsElementContentType.TextOnly,
                DataType = null,
                XmlSchemaTypeName = xmlSchemaElement.ElementSchemaType.Name,
                MinOccurs = xmlSchemaElement.MinOccurs,
                MaxOccurs = xmlSchemaElement.MaxOccurs
            };
            // The node is registered before its type is visited. A descendant element with the
            // same name, namespace and named type then resolves to this node instead of recursing
            // without end.
            _registeredDxsElements.Add(currentDxsElement);

            currentDxsElement.Parent = parentDxsElement;
            if (parentDxsElement != null)
                parentDxsElement.Children.Add(currentDxsElement);

            if (xmlSchemaElement.ElementSchemaType is XmlSchemaSimpleType ||
                xmlSchemaElement.ElementSchemaType is XmlSchemaComplexType)
            {
                // An anonymous type has no name and no entry in the global type table, so its own
                // object is visited. A named type is looked up by qualified name to use the
                // compiled instance.
                if (string.IsNullOrEmpty(xmlSchemaElement.ElementSchemaType.Name))
                {
                    // schema is anonimous type, it's not in the complex types collection
                    VisitXmlSchemaObject(xmlSchemaElement.ElementSchemaType, currentDxsElement);
                }
                else
                {
                    // use compiled version from GlobalTypeIndex
                    VisitXmlSchemaObject(_compiledSchemaTypes[xmlSchemaElement.ElementSchemaType.QualifiedName], currentDxsElement);
                }
            }

            return currentDxsElement;
        }
        private void VisitXmlSchemaSequence(XmlSchemaSequence sequence, DxsElement currentDxsElement)
        {
            VisitXmlSchemaObjectCollection(sequence.Items, currentDxsElement);
        }
        private void VisitXmlSchemaChoice(XmlSchemaChoice choice, DxsElement currentDxsElement)
        {
            VisitXmlSchemaObjectCollection(choice.Items, currentDxsElement);
        }
        private void VisitXmlSchemaAll(XmlSchemaAll all, DxsElement currentDxsElement)
        {
            VisitXmlSchemaObjectCollection(all.Items, currentDxsElement);
        }
        private void VisitXmlSchemaObjectCollection(XmlSchemaObjectCollection items, DxsElement currentDxsElement)
        {
            foreach (XmlSchemaObject item in items)
            {
                VisitXmlSchemaObject(item, currentDxsElement);
            }
        }

        public string GetUniqueNamespacePrefix(string stringNamespace)
        {
            // Takes the text after the last slash, or the whole string when there is none, since
            // LastIndexOf returns -1. A trailing slash gives an empty candidate. At most four
            // characters are kept, lowercased; for example, a namespace ending in /Orders gives
            // orde.
            string preferredNamespacePrefix = stringNamespace.Substring(stringNamespace.LastIndexOf("/") + 1);
            preferredNamespacePrefix = preferredNamespacePrefix.Substring(0, preferredNamespacePrefix.Length < 4 ? preferredNamespacePrefix.Length : 4).ToLowerInvariant();
            int seed = 10;

            // While the candidate is taken, a number below 100 from a Random seeded with 10, then
            // 11, 12 and so on, is appended. Each suffix is added to the previous candidate. The
            // fixed seeds give the same result for the same manager contents.
            while (_xmlNamespaceManager.HasNamespace(preferredNamespacePrefix))
            {
                preferredNamespacePrefix = preferredNamespacePrefix + (new Random(seed)).Next(100);
                seed++;
            }

            return preferredNamespacePrefix;
        }

        public void RegisterInNamespaceLibrary(XmlSchema xmlSchema)
        {
            //Bug in .Net 4.0 experienced - http://stackoverflow.com/questions/3366761/xmlschema-compile-fail-to-resolve-namespaces-when-an-xsinclude-is-involved.
            // It does not resolve all namespace declaration contained in included schemas in the schemaset.
            // However, such schemas are compiled correctly if saved/loaded to/from memory stream. The reason is that
            // when saved, the .Net will add namespace declarations used in the schema (not just those declared)
            // at the schema root, and thus those become available to all included schemas.
            // The code below is just a workaround for the bug mentioned above.
            var memoryStream = new MemoryStream();
            // Writing and reloading the schema yields a root element carrying the namespace
            // declarations the writer emits. The stream must be rewound first, or XElement.Load
            // would start reading at its end.
            xmlSchema.Write(memoryStream);
            memoryStream.Position = 0;
            var rootNode = XElement.Load(memoryStream);
            // Only the root element's attributes are read. An xmlns:p declaration has a
            // namespace-qualified attribute name, while a default xmlns declaration does not, so
            // the check below skips the default one.
            foreach (var attribute in rootNode.Attributes())
            {
                if (attribute.IsNamespaceDeclaration)
                {
                    XName name = attribute.Name;
                    string uri = attribute.Value;
                    if (!String.IsNullOrEmpty(name.NamespaceName))
                    {
                        var prefix = name.LocalName;
                        // A URI that is already mapped keeps its first prefix, whether that came
                        // from Convert's fixed prefixes or from an earlier schema. Later prefixes
                        // for the same URI are ignored.
                        if (String.IsNullOrEmpty(this._xmlNamespaceManager.LookupPrefix(uri)))
                        {
                            this._xmlNamespaceManager.AddNamespace(prefix, uri);
                        }
                    }
                }
            }

            // if this schema has a target namespace with no corresponding prefix in the library,
            // find a proper or create new prefix and register the namespace in the library
            if (!string.IsNullOrEmpty(xmlSchema.TargetNamespace) &&
                string.IsNullOrEmpty(_xmlNamespaceManager.LookupPrefix(xmlSchema.TargetNamespace)))
            {
                _xmlNamespaceManager.AddNamespace(GetDefaultNamespacePreffix(), xmlSchema.TargetNamespace);
            }
        }

        private string GetDefaultNamespacePreffix()
        {
            // Yields d, then d2, d3 and so on. For example, with d and d2 already mapped, the loop
            // tests d and d2 and returns d3.
            const string defPrefix = "d";
            string localPreferedDefaultPrefix = defPrefix;
            int addition = 2;
            while (_xmlNamespaceManager.HasNamespace(localPreferedDefaultPrefix))
            {
                localPreferedDefaultPrefix = defPrefix + addition;
                addition++;
            }

            return localPreferedDefaultPrefix;
        }
    }
}
