/*
 * Keeps a registry of the types known to a data context, keyed by full name, and converts it to
 * and from an XML element in the metadata namespace. Simple, list and group types are created on
 * first request through get-or-add methods, so asking twice returns the same instance. Complex
 * types are added explicitly and must have a new name. SerializeToXml writes complex, list and
 * group types, plus the fields of complex types, and leaves simple types out. DeserializeFromXml
 * reads those elements back in document order and registers each type before creating its fields.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Xml;

namespace Cyledex.CyledexTypeSystem.Metadata
{
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible(true)]
    public class TypeManager
	{
		/// <summary>
		/// Element names here are qualified with the metadata namespace, while attribute names are
		/// plain XNames with no namespace, so attributes are written and read unqualified.
		/// </summary>
		static class XmlNames
		{
			static readonly XNamespace Ns = MetadataXmlNamespace;

			public static readonly XName Root = Ns + @"TypeManager";

			internal static class TypeXmlNames
			{
				public static readonly XName SimpleTypeElementName = Ns + @"SimpleType";
				public static readonly XName ComplexType = Ns + @"ComplexType";
				public static readonly XName ListTypeElementName = Ns + @"ListType";
				public static readonly XName GroupTypeElementName = XmlNames.Ns + @"GroupType";

				/// <summary>
				/// Despite the attribute's name, serialization writes the complex type's Name into
				/// it, and deserialization passes it back as the name argument.
				/// </summary>
				public static readonly XName NameAttributeName = @"FullName";
				public static readonly XName AttributeNamespace = @"Namespace";
				public static readonly XName OriginKeyAttributeName = @"OriginKey";

				public static readonly XName KindAttributeName = @"Kind";

				public static readonly XName AttributeElementFullName = @"ElementFullName";

				public static readonly XName AttributeKeyTypeFullName = @"KeyTypeFullName";

				internal static class FieldListXmlNames
				{
					public static readonly XName FieldsElementName = XmlNames.Ns + @"Fields";

					internal static class FieldXmlNames
					{
						public static readonly XName FieldElementName = XmlNames.Ns + @"Field";

						/// <summary>
						/// Field attributes reuse the type-level names, so a Field element and a
						/// ComplexType element share the FullName, Namespace and OriginKey
						/// attribute names.
						/// </summary>
						public static readonly XName FieldNameAttributeName = NameAttributeName;
						public static readonly XName AttributeFieldNamespace = AttributeNamespace;
						public static readonly XName AttributeFieldDataType = @"DataType";
						public static readonly XName FieldOriginKeyAttributeName = OriginKeyAttributeName;
					}
				}
			}
		}

		/// <summary>
		/// Holds every type this manager has created or registered, keyed by full name; the first
		/// entry stored under a name is the one kept.
		/// </summary>
		Dictionary<string, TypeBase> _typeDictionary = new Dictionary<string, TypeBase>();

		/// <summary>
		/// The five simple types are created up front so they always appear in Types. A SimpleType
		/// element read later with one of these kinds is then dropped by RegisterType.
		/// </summary>
		public TypeManager()
		{
			GetSimpleType(SimpleTypeKind.Number);
			GetSimpleType(SimpleTypeKind.Text);
			GetSimpleType(SimpleTypeKind.Boolean);
			GetSimpleType(SimpleTypeKind.DateTime);
            GetSimpleType(SimpleTypeKind.Binary);
		}

		public static readonly XNamespace MetadataXmlNamespace = "urn:cyledex.com:documents:datacontext:typesystem";
		public static readonly XNamespace DataXmlNamespace = "urn:cyledex.com:documents:datacontext:data";


		public SimpleType SimpleTypeNumber { get { return GetSimpleType(SimpleTypeKind.Number); } }

		public SimpleType SimpleTypeText { get { return GetSimpleType(SimpleTypeKind.Text); } }

		public SimpleType SimpleTypeBoolean { get { return GetSimpleType(SimpleTypeKind.Boolean); } }

		public SimpleType SimpleTypeDateTime { get { return GetSimpleType(SimpleTypeKind.DateTime); } }

        public SimpleType SimpleTypeBinary { get { return GetSimpleType(SimpleTypeKind.Binary); } }   

		/// <summary>
		/// Serialization walks this view, so the XML follows whatever order the dictionary yields.
		/// </summary>
		public IEnumerable<TypeBase> Types { get { return _typeDictionary.Values; } }

		/// <summary>
		/// A duplicate full name is ignored without error, and the earlier instance stays
		/// registered.
		/// </summary>
		internal void RegisterType(TypeBase newType)
		{
			if (_typeDictionary.ContainsKey(newType.FullName))
				return;

			_typeDictionary.Add(newType.FullName, newType);
		}

		/// <summary>
		/// Unlike RegisterType, a full name that is already taken throws here, using
		/// Localizer.TypeNameExists.
		/// </summary>
		public ComplexType AddComplexType(string name, string ns, string originKey = null)
		{
			var newType = new ComplexType(this, name, ns, originKey);

			if (_typeDictionary.ContainsKey(newType.FullName))
				throw new Exception(string.Format(Localizer.TypeNameExists, newType.FullName));

			RegisterType(newType);

			return newType;
		}

		/// <summary>
		/// Get-or-create keyed by ListType.FormatFullName(type). Repeated calls for the same
		/// element type return one shared instance.
		/// </summary>
		public ListType GetOrAddListType(TypeBase type)
		{
			var fullName = ListType.FormatFullName(type);

			TypeBase listType;
			if (!_typeDictionary.TryGetValue(fullName, out listType))
			{
				listType = new ListType(this, type.FullName);
				RegisterType(listType);
			}
			return (ListType) listType;
		}

		/// <summary>
		/// Creates the simple type on first request and adds it straight to the dictionary under
		/// SimpleType.KindToString(kind).
		/// </summary>
		public SimpleType GetSimpleType(SimpleTypeKind kind)
		{
            string fullName = SimpleType.KindToString(kind);
			if (!_typeDictionary.ContainsKey(fullName))
			{
				_typeDictionary.Add(fullName, new SimpleType(this, kind));
			}
			return (SimpleType) _typeDictionary[fullName];
		}

		/// <summary>
		/// Keyed by GroupType.BuildFullName(keyType, itemType), while the constructor receives only
		/// the two full names. The same key and item pair always maps to one instance.
		/// </summary>
		public GroupType GetGroupTypeForKeyTypeAndItemType(TypeBase keyType, TypeBase itemType)
		{
			string fullName=GroupType.BuildFullName(keyType, itemType);
			if (!_typeDictionary.ContainsKey(fullName))
			{
				GroupType newGroupType=new GroupType(this, keyType.FullName, itemType.FullName);
				_typeDictionary.Add(fullName, newGroupType);
			}
			return (GroupType) _typeDictionary[fullName];
		}

		/// <summary>
		/// Returns null rather than throwing when the name is unknown.
		/// </summary>
		public TypeBase GetTypeByFullName(string fullName)
		{
			if (!_typeDictionary.ContainsKey(fullName))
				return null;

			return _typeDictionary[fullName];
		}

		public XElement SerializeToXml()
		{
			// The root element is TypeManager in the metadata namespace, and it gets one child per
			// non-simple type.
			var xTypes = new XElement(XmlNames.Root);

			foreach (var type in Types)
			{
				XElement xType;

				switch (type.Kind)
				{
					case TypeKind.Complex:
						xType=xTypes.AddElement(XmlNames.TypeXmlNames.ComplexType);
						xType.AddAttribute(XmlNames.TypeXmlNames.NameAttributeName, type.Name);
						xType.AddAttribute(XmlNames.TypeXmlNames.AttributeNamespace, ((ComplexType)type).Namespace);
						xType.AddAttribute(XmlNames.TypeXmlNames.OriginKeyAttributeName, ((ComplexType)type).OriginKey);
						break;
					case TypeKind.List:

						xType=xTypes.AddElement(XmlNames.TypeXmlNames.ListTypeElementName);
						xType.AddAttribute(XmlNames.TypeXmlNames.AttributeElementFullName, ((ListType) type).ElementType.FullName);
						break;
					case TypeKind.Group:
						xType = xTypes.AddElement(XmlNames.TypeXmlNames.GroupTypeElementName);
						xType.AddAttribute(XmlNames.TypeXmlNames.AttributeKeyTypeFullName, ((GroupType)type).KeyField.FieldType.FullName);
						xType.AddAttribute(XmlNames.TypeXmlNames.AttributeElementFullName, ((GroupType)type).ElementType.FullName);
						break;
					case TypeKind.Simple:
						// Simple types are not written, because the constructor recreates them.
						continue;
					default:
						// Any kind other than Complex, List, Group or Simple stops serialization
						// with an exception.
						throw new Exception(string.Format(Localizer.UnsupportedTypeKind, type.Kind));
				}

				var complexType = type as ComplexType;
				// Fields are written only when the type casts to ComplexType and its kind is not
				// Group.
				if (complexType != null && type.Kind!=TypeKind.Group)
				{
					var xFields = xType.AddElement(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldsElementName);

					foreach (var field in complexType.Fields)
					{
						var xField = xFields.AddElement(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.FieldElementName);
						xField.AddAttribute(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.FieldNameAttributeName, field.Name);
						xField.AddAttribute(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.AttributeFieldNamespace, field.Namespace);
						xField.AddAttribute(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.AttributeFieldDataType, field.FieldType.FullName);
						xField.AddAttribute(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.FieldOriginKeyAttributeName, field.OriginKey);
					}
				}
			}
			return xTypes;
		}

		/// <summary>
		/// Only the children of typesXElement are inspected; its own name is not checked. Each
		/// child must be one of the four type elements, or an exception is thrown.
		/// </summary>
		public void DeserializeFromXml(XElement typesXElement)
		{
			// The XPath query below needs a prefix, so tsm is bound here to the metadata
			// namespace.
			XmlNamespaceManager xnm = new XmlNamespaceManager(new System.Xml.NameTable());
			xnm.AddNamespace("tsm", Metadata.TypeManager.MetadataXmlNamespace.NamespaceName);

			foreach (var xType in typesXElement.Elements())
			{
				TypeBase type;
				if (xType.Name == Metadata.TypeManager.XmlNames.TypeXmlNames.SimpleTypeElementName)
				{
					// Enum.Parse throws if the Kind attribute does not name a SimpleTypeKind
					// member.
					var simpleTypeKind = (SimpleTypeKind) Enum.Parse(typeof (SimpleTypeKind), xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.KindAttributeName));
					type = new SimpleType(this, simpleTypeKind);
				}
				else
				if (xType.Name == Metadata.TypeManager.XmlNames.TypeXmlNames.ComplexType)
				{
					type = new ComplexType(this, xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.NameAttributeName),
					                       xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.AttributeNamespace), 
										   xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.OriginKeyAttributeName));
				}
				else
				if (xType.Name == Metadata.TypeManager.XmlNames.TypeXmlNames.ListTypeElementName)
				{
					type = new ListType(this, xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.AttributeElementFullName));
				}
				else
				if (xType.Name == Metadata.TypeManager.XmlNames.TypeXmlNames.GroupTypeElementName)
				{
					type = new GroupType(this, xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.AttributeKeyTypeFullName), xType.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.AttributeElementFullName));
				}
                else
				{
					throw new Exception(string.Format(Localizer.UnsupportedXmlElement, xType.Name));
				}

				// A type whose full name is already present is not replaced.
				RegisterType(type);

				var complexType = type as ComplexType;
				if (complexType != null && type.Kind!=TypeKind.Group)
				{
				    // Selects Field elements inside a Fields child, both in the metadata
				    // namespace. Elements in any other namespace are skipped.
				    IEnumerable<XElement> xFields = xType.XPathSelectElements(
				                                                       "./tsm:" + XmlNames.TypeXmlNames.FieldListXmlNames.FieldsElementName.LocalName + "/tsm:" +
				                                                       XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.FieldElementName.LocalName, xnm);

				    foreach (var xField in xFields)
					{
						// Arguments are passed as name, data type, namespace and origin key, which
						// is not the order in which serialization writes the attributes.
						complexType.CreateField(
										 xField.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.FieldNameAttributeName),
										 xField.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.AttributeFieldDataType),
										 xField.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.AttributeFieldNamespace),
                                         xField.GetAttributeString(Metadata.TypeManager.XmlNames.TypeXmlNames.FieldListXmlNames.FieldXmlNames.FieldOriginKeyAttributeName));
					}
				}
			}
		}
	}
}
