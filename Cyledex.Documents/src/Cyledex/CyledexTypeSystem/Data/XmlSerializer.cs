/*
 * Turns a graph of typed values into a flat XML list and back. Each value becomes one child
 * element of a root element and carries a numeric id. Struct fields and list items point to other
 * values by id instead of nesting them. The static entry points build a fresh instance per call,
 * so the dictionaries hold state for one operation only: serializing uses valueIds, and
 * deserializing uses typeManager, idValues, idXElements and nsMgr. Reading takes two passes. The
 * first creates an empty value for every element. The second wires fields and list items by id, so
 * references may point forward, and a shared value resolves to a single instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.Xml;

using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
	/// <summary>
	/// The XML serializer of type system based values.
	/// </summary>
	[ComVisible(true)]
	public class XmlSerializer
	{
		/// <summary>
		/// Root element that collects every value element. It is built when writing and is the
		/// parsed input when reading.
		/// </summary>
		private XElement valuesXElement;
		/// <summary>
		/// Maps each value already written to its id. This lets a value reached twice be written
		/// once, and lets a cycle end.
		/// </summary>
		private Dictionary<DtsValueBase, int> valueIds;
		/// <summary>
		/// Maps each id read to the value created for it in the first pass. The second pass and the
		/// root lookup both read from it.
		/// </summary>
		private Dictionary<int, DtsValueBase> idValues;
		private Dictionary<int, XElement> idXElements;
		private XmlNamespaceManager nsMgr;
		private TypeManager typeManager;

		/// <summary>
		/// Initializes an instance of the <see cref="XmlSerializer"/> class.
		/// </summary>
		public XmlSerializer()
		{
		}

		/// <summary>
		/// Serializes a value based on a type to its XML string representation.
		/// </summary>
		/// <param name="value">The root value to be serialized.</param>
		/// <returns>XML string that represents the serialized value.</returns>
		public static string SerializeToXmlString(DtsValueBase value)
		{
			// A null root yields a null string rather than an empty document.
			if (value == null)
				return null;

			return SerializeToXml(value).ToString();
		}

		/// <summary>
		/// Serializes a value based on a type to its XML representation.
		/// </summary>
		/// <param name="value">The root value to be serialized.</param>
		/// <returns>An XML tree that represents the serialized value.</returns>
		public static XElement SerializeToXml(DtsValueBase value)
		{
			if (value == null)
				return null;

			// Only the fields needed for writing are set; the reading-side dictionaries stay null.
			XmlSerializer xmlSerializer = new XmlSerializer
			{
				valuesXElement = new XElement(SerializationNames.RootName),
				valueIds = new Dictionary<DtsValueBase, int>()
			};
			int rootValueId = xmlSerializer.SerializeValue(value);
			// The root id is added after the whole graph is written, so it always names an element
			// that already exists.
			xmlSerializer.valuesXElement.AddAttribute(SerializationNames.RootId, rootValueId.ToString());

			return xmlSerializer.valuesXElement;
		}

		private int SerializeValue(DtsValueBase val)
		{
			XElement newValXElem;

			// Search the dictionary for the value; if it has been serialized already, return its id
			int valId;
			// A value already registered is not written again, and the caller only receives its
			// existing id as a reference.
			if (this.valueIds.TryGetValue(val, out valId))
				return valId;

			switch (val.Type.Kind)
			{
				case TypeKind.Simple:
					DtsSimpleValue simpleValue = (DtsSimpleValue)val;

					newValXElem = this.valuesXElement.AddElement(SerializationNames.ValueNames.SimpleElement);
					// The simple kind is stored as the integer value of the enum.
					newValXElem.AddAttribute(SerializationNames.ValueNames.SimpleKindAttribute, ((int)((SimpleType)val.Type).SimpleKind).ToString());
				switch (((SimpleType)val.Type).SimpleKind)
				{
					case SimpleTypeKind.Text:
						// A null CLR value leaves the element empty. On reading, an empty Number,
						// Boolean, DateTime or Binary element becomes a null value, while a Text
						// element is passed to CreateInstance with its element value.
						if (simpleValue.ClrValue != null)
							newValXElem.Value = (string)simpleValue.ClrValue;
						break;
					case SimpleTypeKind.Number:
						if (simpleValue.ClrValue != null)
							newValXElem.Value = ((decimal)simpleValue.ClrValue).ToString(CultureInfo.InvariantCulture);
						break;
					case SimpleTypeKind.Boolean:
						if (simpleValue.ClrValue != null)
							newValXElem.Value = ((bool)simpleValue.ClrValue).ToString(CultureInfo.InvariantCulture);
						break;
					case SimpleTypeKind.DateTime:
						if (simpleValue.ClrValue != null)
							newValXElem.Value = ((DateTime)simpleValue.ClrValue).ToString("o", CultureInfo.InvariantCulture);
						break;
					case SimpleTypeKind.Binary:
						if (simpleValue.ClrValue != null)
							newValXElem.Value = Convert.ToBase64String((byte[])simpleValue.ClrValue);
						break;
					default:
						throw new Exception(string.Format(ResourceStrings.SerializeSimpleValue_Undefined_SimpleKind, ((SimpleType)val.Type).SimpleKind));
				}
					break;
				case TypeKind.Complex:
					newValXElem = this.valuesXElement.AddElement(SerializationNames.ValueNames.ComplexElement);
					newValXElem.AddAttribute(SerializationNames.ValueNames.TypeNameAttribute, val.Type.FullName);
					break;
				case TypeKind.List:
					newValXElem = this.valuesXElement.AddElement(SerializationNames.ValueNames.ListElement);
					newValXElem.AddAttribute(SerializationNames.ValueNames.TypeNameAttribute, val.Type.FullName);
					break;
				case TypeKind.Group:
					newValXElem = this.valuesXElement.AddElement(SerializationNames.ValueNames.GroupElement);
					newValXElem.AddAttribute(SerializationNames.ValueNames.TypeNameAttribute, val.Type.FullName);
					break;
				default:
					throw new Exception(string.Format(ResourceStrings.SerializeValue_Undefined_TypeKind, val.Type.Kind));
			}

			// Ids start at 1 and rise by one, because each new value is added to valueIds once.
			// For example, a root with two distinct field values gets id 1, and the fields get 2
			// and 3.
			int newValId = this.valueIds.Count + 1;
			// The value is registered before its fields or items are visited. A cycle back to it
			// then stops at the lookup above instead of recursing without end.
			this.valueIds.Add(val, newValId);
			newValXElem.AddAttribute(SerializationNames.ValueNames.ValueIdAttribute, newValId.ToString());

			// Field elements are written only when the type is a ComplexType. The cast below
			// relies on such values being DtsObjectBase instances.
			ComplexType complexType = val.Type as ComplexType;
			if (complexType != null)
			{
				DtsObjectBase structValue = (DtsObjectBase)val;

				XElement fieldValuesXElem = newValXElem.AddElement(SerializationNames.ValueNames.FieldsNames.FieldsElement);
				foreach (FieldInfo fd in complexType.Fields)
				{
					FieldValue fv = structValue.GetFieldValue(fd.Name);

					// Do not store empty fields
					if (fv.Value != null)
					{
						// Each stored field records its name and a reference. The referenced value
						// is written as a separate sibling element under the root.
						XElement fieldValueXElem = fieldValuesXElem.AddElement(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldElement);
						fieldValueXElem.AddAttribute(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldNameAttribute, fd.Name);

						// The recursion returns the existing id when the field's value was written
						// before.
						int refValueId = SerializeValue(fv.Value);
						fieldValueXElem.AddAttribute(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldRefAttribute, refValueId);
					}
				}
			}

			DtsListBase arrayValue = val as DtsListBase;
			if (arrayValue != null)
			{
				XElement itemsXElem = newValXElem.AddElement(SerializationNames.ValueNames.ListNames.ItemsElement);
				// Items are written in enumeration order, and reading appends them in document
				// order, so list order survives a round trip.
				foreach (DtsValueBase arrayItem in arrayValue)
				{
					XElement arrayItemXElem = itemsXElem.AddElement(SerializationNames.ValueNames.ListNames.ListItemNames.ItemElement);

					int arrayItemValueId = SerializeValue(arrayItem);
					arrayItemXElem.AddAttribute(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldRefAttribute, arrayItemValueId);
				}
			}

			return newValId;
		}

		/// <summary>
		/// Deserializes a value based on a type from its XML string representation.
		/// </summary>
		/// <param name="typeManager">The type manager within whose context to attempt the deserialization.</param>
		/// <param name="xmlString">XML string that represents the serialized DtsValue.</param>
		/// <returns>The deserialized value.</returns>
		public static DtsValueBase DeserializeFromXmlString(TypeManager typeManager, string xmlString)
		{
			// A null or empty string yields null. Malformed XML makes XElement.Parse throw.
			if (string.IsNullOrEmpty(xmlString))
				return null;

			return DeserializeFromXml(typeManager, XElement.Parse(xmlString));
		}

		/// <summary>
		/// Deserializes a value based on a type from its XML representation.
		/// </summary>
		/// <param name="typeManager">The type manager within whose context to attempt the deserialization.</param>
		/// <param name="valuesXElement">XML tree that represents the serialized DtsValue.</param>
		/// <returns>The deserialized value.</returns>
		public static DtsValueBase DeserializeFromXml(TypeManager typeManager, XElement valuesXElement)
		{
			// Only the reading-side state is initialised; valueIds stays null.
			XmlSerializer serializer = new XmlSerializer
			{
				typeManager = typeManager,
				valuesXElement = valuesXElement,
				idValues = new Dictionary<int, DtsValueBase>(),
				idXElements = new Dictionary<int, XElement>(),
				nsMgr = new XmlNamespaceManager(new NameTable())
			};
			// XPath needs a prefix bound to the data namespace to match the namespaced child
			// elements. The "dataNS" prefix is what MergeValuesRecursive builds its paths with.
			serializer.nsMgr.AddNamespace("dataNS", TypeManager.DataXmlNamespace.NamespaceName);

			// Every value must exist before any reference is resolved, because a field or item may
			// refer to an element later in the document.
			serializer.CreateValuesRecursive();
			serializer.MergeValuesRecursive();

			// The root's valueId attribute selects which created value is returned. An id with no
			// matching element throws from the dictionary lookup.
			int rootValueId = int.Parse(serializer.valuesXElement.GetAttributeString(SerializationNames.RootId));
			return serializer.idValues[rootValueId];
		}

		private void CreateValuesRecursive()
		{
			// Only direct children of the root are visited, once each.
			foreach (XElement valueElem in this.valuesXElement.Elements())
			{
				DtsValueBase newValue;
				if (valueElem.Name == SerializationNames.ValueNames.SimpleElement)
				{
					SimpleTypeKind simpleKind = valueElem.GetAttributeEnum<SimpleTypeKind>(SerializationNames.ValueNames.SimpleKindAttribute).Value;
					switch (simpleKind)
					{
						case SimpleTypeKind.Text:
							newValue = typeManager.SimpleTypeText.CreateInstance(valueElem.Value);
							break;
						case SimpleTypeKind.Number:
							// An empty element is stored under its id as a null value. A field
							// that refers to that id is then set to null during merging.
							if (string.IsNullOrEmpty(valueElem.Value))
							{
								newValue = null;
								break;
							}

							newValue = typeManager.SimpleTypeNumber.CreateInstance(decimal.Parse(valueElem.Value, CultureInfo.InvariantCulture));
							break;
						case SimpleTypeKind.Boolean:
							if (string.IsNullOrEmpty(valueElem.Value))
							{
								newValue = null;
								break;
							}

							newValue = typeManager.SimpleTypeBoolean.CreateInstance(bool.Parse(valueElem.Value));
							break;
						case SimpleTypeKind.DateTime:
							if (string.IsNullOrEmpty(valueElem.Value))
							{
								newValue = null;
								break;
							}

							newValue = typeManager.SimpleTypeDateTime.CreateInstance(DateTime.Parse(valueElem.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
							break;
						case SimpleTypeKind.Binary:
							if (string.IsNullOrEmpty(valueElem.Value))
							{
								newValue = null;
								break;
							}

							newValue = typeManager.SimpleTypeBinary.CreateInstance(Convert.FromBase64String(valueElem.Value));
							break;
						default:
							throw new Exception(string.Format(ResourceStrings.SerializeSimpleValue_Undefined_SimpleKind, simpleKind));
					}
				}
				else if (valueElem.Name == SerializationNames.ValueNames.ComplexElement)
				{
					string typeName = valueElem.GetAttributeString(SerializationNames.ValueNames.TypeNameAttribute);
					// The cast throws if the named type is not of the kind this element declares.
					newValue = new DtsObject((ComplexType)typeManager.GetTypeByFullName(typeName));
				}
				else if (valueElem.Name == SerializationNames.ValueNames.ListElement)
				{
					string typeName = valueElem.GetAttributeString(SerializationNames.ValueNames.TypeNameAttribute);
					newValue = new DtsList((ListType)typeManager.GetTypeByFullName(typeName));
				}
				else if (valueElem.Name == SerializationNames.ValueNames.GroupElement)
				{
					string typeName = valueElem.GetAttributeString(SerializationNames.ValueNames.TypeNameAttribute);
					newValue = new DtsGroup((GroupType)typeManager.GetTypeByFullName(typeName));
				}
				else
					throw new Exception(string.Format(ResourceStrings.CreateValues_UnknownElement, valueElem.Name));

				// A repeated id makes Dictionary.Add throw, so ids in the input must be unique.
				int newId = int.Parse(valueElem.GetAttributeString(SerializationNames.ValueNames.ValueIdAttribute));
				this.idValues.Add(newId, newValue);
				this.idXElements.Add(newId, valueElem);
			}
		}

		private void MergeValuesRecursive()
		{
			// The loop visits the same children as the first pass. Each element's id is parsed
			// again to find the value created for it.
			foreach (XElement valueXElem in this.valuesXElement.Elements())
			{
				int xId = int.Parse(valueXElem.GetAttributeString(SerializationNames.ValueNames.ValueIdAttribute));
				DtsValueBase val = this.idValues[xId];

				DtsObjectBase structValue = val as DtsObjectBase;
				if (structValue != null)
				{
					// This selects the fieldValue children of this element's fieldValues child.
					// The local names are combined with the prefix registered in nsMgr.
					foreach (XElement el in valueXElem.XPathSelectElements(
								"dataNS:" + SerializationNames.ValueNames.FieldsNames.FieldsElement.LocalName + "/dataNS:"
								+ SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldElement.LocalName, this.nsMgr))
					{
						// Field elements without a reference are skipped and keep the value the
						// new object started with.
						if (!string.IsNullOrEmpty(el.GetAttributeString(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldRefAttribute)))
						{
							int fieldValueId = int.Parse(el.GetAttributeString(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldRefAttribute));
							string fieldName = el.GetAttributeString(SerializationNames.ValueNames.FieldsNames.FieldItemNames.FieldNameAttribute);
							// The field receives the instance registered under the id, so fields
							// that refer to the same id share one object.
							structValue.GetFieldValue(fieldName).Value = this.idValues[fieldValueId];
						}
					}
				}

				DtsListBase arrayValue = val as DtsListBase;
				if (arrayValue != null)
				{
					foreach (XElement el in valueXElem.XPathSelectElements(
								"dataNS:" + SerializationNames.ValueNames.ListNames.ItemsElement.LocalName + "/dataNS:" + SerializationNames.ValueNames.ListNames.ListItemNames.ItemElement.LocalName, this.nsMgr))
					{
						if (!string.IsNullOrEmpty(el.GetAttributeString(SerializationNames.ValueNames.ListNames.ListItemNames.ItemRefAttribute)))
						{
							int arrayItemValueId = int.Parse(el.GetAttributeString(SerializationNames.ValueNames.ListNames.ListItemNames.ItemRefAttribute));
							// Items are appended in the order the item elements appear.
							arrayValue.AddItem(idValues[arrayItemValueId]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Element and attribute names of the XML format. Elements are in the data namespace of
		/// TypeManager; attributes have no namespace.
		/// </summary>
		private static class SerializationNames
		{
			private static readonly XNamespace DataNamespace = TypeManager.DataXmlNamespace;

			internal static readonly XName RootName = DataNamespace + "dataRoot";
			/// <summary>
			/// This uses the same local name as ValueIdAttribute. On the root element it holds the
			/// id of the root value, not an id of its own.
			/// </summary>
			internal static readonly XName RootId = (XName)"valueId";

			internal static class ValueNames
			{
				internal static readonly XName SimpleElement = DataNamespace + "scalarValue";
				internal static readonly XName ComplexElement = DataNamespace + "structValue";
				internal static readonly XName ListElement = DataNamespace + "arrayValue";
				internal static readonly XName GroupElement = DataNamespace + "groupValue";
				internal static readonly XName ValueIdAttribute = (XName)"valueId";
				internal static readonly XName SimpleKindAttribute = (XName)"simpleKind";
				internal static readonly XName TypeNameAttribute = (XName)"typeName";

				internal static class ListNames
				{
					internal static readonly XName ItemsElement = DataNamespace + "items";

					internal static class ListItemNames
					{
						internal static readonly XName ItemElement = DataNamespace + "item";
						/// <summary>
						/// This has the same name as FieldRefAttribute, so item references written
						/// with that attribute are found here when reading.
						/// </summary>
						internal static readonly XName ItemRefAttribute = (XName)"ref";
					}
				}

				internal static class FieldsNames
				{
					internal static readonly XName FieldsElement = DataNamespace + "fieldValues";

					internal static class FieldItemNames
					{
						internal static readonly XName FieldElement = DataNamespace + "fieldValue";
						internal static readonly XName FieldNameAttribute = (XName)"name";
						internal static readonly XName FieldRefAttribute = (XName)"ref";
					}
				}
			}
		}
	}
}
