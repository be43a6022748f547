/*
 * Keeps a registry of type descriptors keyed by full name and writes it to or reads it from a
 * metadata XML tree. Registration runs through AddType, GetSimpleType,
 * GetGroupTypeForKeyTypeAndItemType and the add/get helpers, all of which share the one
 * typeCacheMap dictionary. SerializeToXml walks that map and emits one element per complex, list
 * or group type. DeserializeFromXml rebuilds the entries from such elements and attaches the
 * fields of complex types. The element names it matches come from FieldsInfo, so both directions
 * stay in step.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Utilities;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    public class TypeManager
    {

        public static readonly XNamespace MetadataXmlNamespace = "http://schemas.cyledex.com/metadata/2015/system-metadata";
        public static readonly XNamespace DataXmlNamespace = "http://schemas.cyledex.com/model-data/2015/system-data";

        /// <summary>
        /// Registers the five simple kinds up front, so the SimpleType properties below return
        /// cached instances from the start.
        /// </summary>
        public TypeManager()
        {
            GetSimpleType(SimpleTypeKind.Number);
            GetSimpleType(SimpleTypeKind.Text);
            GetSimpleType(SimpleTypeKind.Boolean);
            GetSimpleType(SimpleTypeKind.DateTime);
            GetSimpleType(SimpleTypeKind.Binary);
        }

        public SimpleType SimpleTypeNumber
        {
            get { return GetSimpleType(SimpleTypeKind.Number); }
        }

        public SimpleType SimpleTypeText
        {
            get { return GetSimpleType(SimpleTypeKind.Text); }
        }

        public SimpleType SimpleTypeBoolean
        {
            get { return GetSimpleType(SimpleTypeKind.Boolean); }
        }

        public SimpleType SimpleTypeDateTime
        {
            get { return GetSimpleType(SimpleTypeKind.DateTime); }
        }

        public SimpleType SimpleTypeBinary
        {
            get { return GetSimpleType(SimpleTypeKind.Binary); }
        }

#region FieldsInfo for serialization

        /// <summary>
        /// Element names are qualified with the metadata namespace, while attribute names are
        /// unqualified, which matches how attributes are normally written in XML.
        /// </summary>
        private static class FieldsInfo
        {
            private static readonly XNamespace ns = MetadataXmlNamespace;

            public static readonly XName Types = ns + "types";

            internal static class Type
            {
                public static readonly XName Simple = ns + "simple-type";

                public static readonly XName Complex = ns + "complex-type";

                public static readonly XName List = ns + "list-type";

                public static readonly XName Group = ns + "group-type";

                public static readonly XName Name = (XName)"name";

                public static readonly XName Namespace = (XName)"namespace";

                public static readonly XName OriginKey = (XName)"origin-key";

                public static readonly XName Kind = (XName)"kind";

                public static readonly XName BaseItemType = (XName)"itemTypeFullName";

                public static readonly XName KeyTypeFullName = (XName)"keyTypeFullName";

                internal static class ComplexInfo
                {
                    public static readonly XName Fields = ns + "fields-info";

                    internal static class FieldInfoElement
                    {
                        public static readonly XName Field = ns + "field";

                        public static readonly XName Name = Type.Name;

                        public static readonly XName Namespace = Type.Namespace;

                        /// <summary>
                        /// A field's type is written under the same attribute name as a group's key
                        /// type, so both read "keyTypeFullName" in the XML.
                        /// </summary>
                        public static readonly XName TypeFullName = Type.KeyTypeFullName;

                        public static readonly XName OriginKey = Type.OriginKey;
                    }
                }
            }
        }
#endregion

        public IEnumerable<TypeBase> Types
        {
            // This is a live view of the dictionary's values in unspecified order; adding a type
            // while enumerating it makes the enumerator throw.
            get { return typeCacheMap.Values; }
        }

        
        /// <summary>
        /// First registration wins: a second type with the same FullName is silently dropped, and
        /// the caller's instance is not stored.
        /// </summary>
        internal void AddType(TypeBase type)
        {
            if (!typeCacheMap.ContainsKey(type.FullName))
            {
                typeCacheMap.Add(type.FullName, type);
            }

        }


        public ComplexType AddComplexType(string name, string ns, string originKey = null)
        {
            ComplexType type = new ComplexType(this, name, ns, originKey);
            // Unlike AddType, a duplicate name here is an error rather than being ignored.
            if (typeCacheMap.ContainsKey(type.FullName))
            {
                throw new Exception(string.Format("The document field '{0}' is used more than once. Only one field can have a given name", type.FullName));
            }

            AddType(type);

            return type;
        }


        public ListType GetOrAddListType(TypeBase type)
        {
            // The cache key is derived from the element type, but the constructor receives only
            // the element type's full name string.
            String listTypeFname = ListType.GetFullName(type);

            TypeBase listType = null;
            if (!typeCacheMap.TryGetValue(listTypeFname, out listType))
            {
                listType = new ListType(this, type.FullName);
                AddType(listType);
            }

            return (ListType)listType;
        }


        public SimpleType GetSimpleType(SimpleTypeKind kind)
        {
            string fullName = SimpleType.GetFullName(kind);

            // Simple types are added straight to the map, bypassing AddType, but they follow the
            // same first-wins rule through the ContainsKey check.
            if (!typeCacheMap.ContainsKey(fullName))
            {
                typeCacheMap.Add(fullName, new SimpleType(this, kind));
            }

            return (SimpleType)typeCacheMap[fullName];
        }


        public GroupType GetGroupTypeForKeyTypeAndItemType(TypeBase keyType, TypeBase itemType)
        {
            string fullName = GroupType.GetFullName(keyType, itemType);

            // One group type exists per (key type, item type) pair, keyed by GroupType.GetFullName
            // of both.
            if (!typeCacheMap.ContainsKey(fullName))
            {
                GroupType gType = new GroupType(this, keyType.FullName, itemType.FullName);
                typeCacheMap.Add(fullName, gType);
            }

            return (GroupType)typeCacheMap[fullName];

        }

        public TypeBase GetTypeByFullName(string fullName)
        {
            // Returns null rather than throwing when the name is unknown, so callers must check
            // the result.
            if (!typeCacheMap.ContainsKey(fullName))
            {
                return null;
            }

            return typeCacheMap[fullName];
        }


        public XElement SerializeToXml()
        {
            XElement fi;

            // Example output for one complex type with one field: types > complex-type(name,
            // namespace, origin-key) > fields-info > field(name, namespace, keyTypeFullName,
            // origin-key).
            XElement types = new XElement(FieldsInfo.Types);
            foreach (TypeBase tb in Types)
            {
                XElement e;
                switch (tb.Kind)
                {
                    case TypeKind.Complex:
                        e = XmlExtensions.AddElement(types, FieldsInfo.Type.Complex);
                        e.AddAttribute(FieldsInfo.Type.Name, tb.Name);
                        e.AddAttribute(FieldsInfo.Type.Namespace, ((ComplexType)tb).Namespace);
                        e.AddAttribute(FieldsInfo.Type.OriginKey, ((ComplexType)tb).OriginKey);
                        break;
                    case TypeKind.List:
                        e = XmlExtensions.AddElement(types, FieldsInfo.Type.List);
                        e.AddAttribute(FieldsInfo.Type.BaseItemType, ((ListType)tb).ElementType.FullName);
                        break;
                    case TypeKind.Group:
                        e = XmlExtensions.AddElement(types, FieldsInfo.Type.Group);
                        e.AddAttribute(FieldsInfo.Type.KeyTypeFullName, ((GroupType)tb).KeyField.FieldType.FullName);
                        e.AddAttribute(FieldsInfo.Type.BaseItemType, ((GroupType)tb).ElementType.FullName);
                        break;
                    // Any kind other than the four listed throws, so a new TypeKind must be
                    // handled here before it can be serialized.
                    default:
                        throw new Exception(string.Format("Unsupported type kind '{0}'", tb.Kind));
                    case TypeKind.Simple:
                        // Here continue skips to the next type in the foreach, so simple types are
                        // never written; the constructor recreates them instead.
                        continue;
                }

                ComplexType cType = tb as ComplexType;
                // Fields are written only for ComplexType instances whose Kind is not Group. A
                // group's key and item type attributes already describe it.
                if (cType != null && tb.Kind != TypeKind.Group)
                {
                    XElement fields = e.AddElement(FieldsInfo.Type.ComplexInfo.Fields);
                    foreach (FieldInfo fiType in cType.Fields)
                    {
                        fi = XmlExtensions.AddElement(fields, FieldsInfo.Type.ComplexInfo.FieldInfoElement.Field);
                        fi.AddAttribute(FieldsInfo.Type.ComplexInfo.FieldInfoElement.Name, fiType.Name);
                        fi.AddAttribute(FieldsInfo.Type.ComplexInfo.FieldInfoElement.Namespace, fiType.Namespace);
                        fi.AddAttribute(FieldsInfo.Type.ComplexInfo.FieldInfoElement.TypeFullName, fiType.FieldType.FullName);
                        fi.AddAttribute(FieldsInfo.Type.ComplexInfo.FieldInfoElement.OriginKey, fiType.OriginKey);
                    }
                }
            }

            return types;
        }

        public void DeserializeFromXml(XElement typesXElement)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            // The XPath below needs a prefix bound to the metadata namespace, because field
            // elements are namespace-qualified and an unprefixed XPath name would only match
            // no-namespace elements.
            manager.AddNamespace("metadata", MetadataXmlNamespace.NamespaceName);

            TypeBase t;
            foreach (XElement el in typesXElement.Elements())
            {
                if (el.Name == FieldsInfo.Type.Simple)
                {
                    // The kind attribute must hold an exact SimpleTypeKind member name; Enum.Parse
                    // throws on anything else, including a missing value.
                    SimpleTypeKind kind = (SimpleTypeKind)Enum.Parse(typeof(SimpleTypeKind), XmlExtensions.GetAttributeString(el, FieldsInfo.Type.Kind));
                    t = new SimpleType(this, kind);
                }
                else if (el.Name == FieldsInfo.Type.Complex)
                {
                    t = new ComplexType(this, XmlExtensions.GetAttributeString(el, FieldsInfo.Type.Name), XmlExtensions.GetAttributeString(el, FieldsInfo.Type.Namespace), XmlExtensions.GetAttributeString(el, FieldsInfo.Type.OriginKey));
                }
                else if (el.Name == FieldsInfo.Type.List)
                {
                    t = new ListType(this, XmlExtensions.GetAttributeString(el, FieldsInfo.Type.BaseItemType));
                }
                else if (el.Name == FieldsInfo.Type.Group)
                {
                    t = new GroupType(this, XmlExtensions.GetAttributeString(el, FieldsInfo.Type.KeyTypeFullName), XmlExtensions.GetAttributeString(el, FieldsInfo.Type.BaseItemType));
                }
                else
                {
                    throw new Exception(string.Format("Unexpected type name '{0}'", el.Name));
                }

                // Types are registered in document order, and references to other types are passed
                // on only as full-name strings.
                AddType(t);
                ComplexType ct = t as ComplexType;

                // Mirrors the serializer's test, so only non-group complex types read back
                // fields-info children.
                if (ct != null && t.Kind != TypeKind.Group)
                {
                    // Selects only field elements that are direct children of a fields-info
                    // element directly under this type element.
                    var fiEls = el.XPathSelectElements("metadata:" + FieldsInfo.Type.ComplexInfo.Fields.LocalName + "/metadata:" + FieldsInfo.Type.ComplexInfo.FieldInfoElement.Field.LocalName, manager);
                    foreach (XElement fiEl in fiEls)
                    {
                        ct.AddField(XmlExtensions.GetAttributeString(fiEl, FieldsInfo.Type.ComplexInfo.FieldInfoElement.Name), XmlExtensions.GetAttributeString(fiEl, FieldsInfo.Type.ComplexInfo.FieldInfoElement.TypeFullName), XmlExtensions.GetAttributeString(fiEl, FieldsInfo.Type.ComplexInfo.FieldInfoElement.Namespace), XmlExtensions.GetAttributeString(fiEl, FieldsInfo.Type.ComplexInfo.FieldInfoElement.OriginKey));
                    }  
                }
            }
        }

        /// <summary>
        /// The single store shared by every method here, keyed by each type's FullName.
        /// </summary>
        private Dictionary<string, TypeBase> typeCacheMap = new Dictionary<string, TypeBase>();
        
    }
}
