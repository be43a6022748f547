using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Cyledex.CyledexTypeSystem.Metadata;
using Cyledex.Utilities;

namespace Cyledex.CyledexTypeSystem.Data
{
	/// <summary>
	/// Serializes and deserializes values to/from XML.
	/// 
	/// A note regarding values of complex type fields:
	/// Complex type field values can be null. 
	/// This means:
	///		1. Serialization: In this case the XML will not contain
	///			a node representing the field value.
	///		2. Deserialization: In this case the field is not assigned a value.
	/// </summary>
    public class XmlSerializer
    {
		/// <summary>
		/// Encapsulates all XML namespace related information.
		/// </summary>
		private static class XmlConstants
		{
			/// <summary>
			/// Every element name below is qualified with this namespace, so the deserializer's
			/// name comparisons and XPath lookups only match nodes written in it.
			/// </summary>
			internal static readonly XNamespace DataNamespace = TypeManager.DataXmlNamespace;
			
			internal static readonly XName ValuesNodeName = DataNamespace + "Values";
			/// <summary>
			/// The root and per-value index attributes are unqualified, unlike the element names.
			/// </summary>
			internal static readonly XName ValuesRootIndexAttributeName = "RootIndex";
		
			//attributes
			internal static class Value
			{
				internal static readonly XName TypeName = DataNamespace + "SimpleType";
				internal static readonly XName ObjectTypeName = DataNamespace + "ObjectType";
				internal static readonly XName ListTypeName = DataNamespace + "ListType";
				internal static readonly XName GroupTypeName = DataNamespace + "GroupType";
				internal static readonly XName IndexAttributeName = "Index";
				internal static readonly XName KindAttributeName = "Kind";
				internal static readonly XName TypeAttributeName = "Type";
                
				//complex
				internal static class Field
				{
					internal static readonly XName FieldsCollectionName = DataNamespace + "Fields";
					internal static readonly XName FieldName = DataNamespace + "Field";
					internal static readonly XName FieldNameAttributeName = "FieldName";
					internal static readonly XName ValueIndexAttributeName = "ValueIndex";
				}

				//list
				internal static class Item
				{
					internal static readonly XName ItemsCollectionName = DataNamespace + "Items";
					internal static readonly XName ItemName = DataNamespace + "i";
					internal static readonly XName ValueIndexAttributeName = "ValueIndex";
				}
			}
		}
	
		/// <summary>
		/// Serialized XML root element.
		/// </summary>
		private XElement _serializationRoot;
		
		/// <summary>
		/// Collection that contains serializing DTS objects and the index of each one that uniquely identifies it in the XML.
		/// </summary>
		private Dictionary<DtsValueBase, int> _serializedObjects;

		/// <summary>
		/// Collection that contains deserialized DTS objects and the indexes by which are referenced in the XML.
		/// </summary>
		private Dictionary<int, DtsValueBase> _deserializedObjects;

		/// <summary>
		/// Collection that contains the XML representation for all objects being deserialized, indicated by their index in the XML.
		/// </summary>
		private Dictionary<int, XElement> _indexValuePairs;

		/// <summary>
		/// Namespace mapper needed for deserialization using XPath.
		/// </summary>
		private XmlNamespaceManager _namespaceManager;

		/// <summary>
		/// The <see cref="TypeManager"/> object being serialized/deserialized.
		/// </summary>
		private TypeManager _typeManager;

		/// <summary>
		/// Serializes the value to an XML string.
		/// </summary>
		/// <param name="value">The value to serialize.</param>
		/// <returns>An XML string containing the serialized value.</returns>
		public static string SerializeToXmlString(DtsValueBase value)
		{
			if (value == null)
				return null;

			// XElement.ToString produces indented text; the index attributes, not element order,
			// tie values together.
			return SerializeToXml(value).ToString();
		}

		/// <summary>
		/// Serializes the value to an XML.
		/// </summary>
		/// <param name="value">The value to serialize.</param>
		/// <returns>An XML containing the serialized value.</returns>
		public static XElement SerializeToXml(DtsValueBase value)
		{
			if (value == null)
				return null;

			var serializer = new XmlSerializer();
			serializer._serializationRoot = new XElement(XmlConstants.ValuesNodeName);
			serializer._serializedObjects = new Dictionary<DtsValueBase, int>();
			
			// The root value is given index 1 because it is registered before any of its fields or
			// items are visited.
			int rootIndex = serializer.SerializeValue(value);
			
			serializer._serializationRoot.AddAttribute(XmlConstants.ValuesRootIndexAttributeName, rootIndex.ToString());

			return serializer._serializationRoot;
		}

		/// <summary>
		/// Writes one flat sibling element per distinct value and returns its index; a value met
		/// again returns its existing index, so shared objects and cycles are written once.
		/// </summary>
		private int SerializeValue(DtsValueBase value)
		{
			int serializableObjectIndex;
			// The identity check comes first so a repeated reference yields an index instead of a
			// second element.
			if (_serializedObjects.TryGetValue(value, out serializableObjectIndex))
				return serializableObjectIndex;

			XElement valueNode;
			DtsSimpleValue simpleValue;

			// The element is appended to the root before the index is assigned, so elements keep
			// the order in which values were first met.
			switch (value.Type.Kind)
			{
				case TypeKind.Simple:
					simpleValue = (DtsSimpleValue)value;
					valueNode = _serializationRoot.AddElement(XmlConstants.Value.TypeName);
					valueNode.AddAttribute(XmlConstants.Value.KindAttributeName, ((int)((SimpleType)value.Type).SimpleKind).ToString());
					
					switch (((SimpleType)value.Type).SimpleKind)
					{
						case SimpleTypeKind.Text:
							// A null text value leaves the element empty, which reads back as an
							// empty string rather than null.
							if (simpleValue.ClrValue != null)
								valueNode.Value = (string)simpleValue.ClrValue;
							break;
						case SimpleTypeKind.Number:
							// Null number, boolean, date and binary values leave the element empty;
							// the reader reads such an element back as no value.
							if (simpleValue.ClrValue != null)
								valueNode.Value = ((decimal)simpleValue.ClrValue).ToString(CultureInfo.InvariantCulture);
							break;
						case SimpleTypeKind.Boolean:
							if (simpleValue.ClrValue != null)
								valueNode.Value = ((bool)simpleValue.ClrValue).ToString(CultureInfo.InvariantCulture);
							break;
						case SimpleTypeKind.DateTime:
							if (simpleValue.ClrValue != null)
								valueNode.Value = ((DateTime)simpleValue.ClrValue).ToString("o", CultureInfo.InvariantCulture);
							break;
						case SimpleTypeKind.Binary:
							if (simpleValue.ClrValue != null)
								valueNode.Value = Convert.ToBase64String((byte[])simpleValue.ClrValue);
							break;
						default:
							throw new Exception(string.Format(Strings.TypeIsNotSupportedByThisStandardDefinition, ((SimpleType)value.Type).SimpleKind));
					}
					break;
				case TypeKind.Complex:
					valueNode = _serializationRoot.AddElement(XmlConstants.Value.ObjectTypeName);
					valueNode.AddAttribute(XmlConstants.Value.TypeAttributeName, value.Type.FullName);
					
					break;
				case TypeKind.List:
					valueNode = _serializationRoot.AddElement(XmlConstants.Value.ListTypeName);
					valueNode.AddAttribute(XmlConstants.Value.TypeAttributeName, value.Type.FullName);

					break;
				case TypeKind.Group:
					valueNode = _serializationRoot.AddElement(XmlConstants.Value.GroupTypeName);
					valueNode.AddAttribute(XmlConstants.Value.TypeAttributeName, value.Type.FullName);

					break;
				default:
					throw new Exception(string.Format(Strings.UnknownTypeKind, value.Type.Kind));
			}

			// Indexes run 1, 2, 3 in registration order, so Count + 1 is always unused.
			serializableObjectIndex = _serializedObjects.Count + 1;
			// Registration must happen before recursing into fields and items; otherwise a cycle
			// back to this value would recurse without end.
			_serializedObjects.Add(value, serializableObjectIndex);
			valueNode.AddAttribute(XmlConstants.Value.IndexAttributeName, serializableObjectIndex.ToString());

			var complexType = value.Type as ComplexType;
			if (complexType != null)
			{
				var complexObject = (DtsObjectBase)value;

				//Fields are serialized as items in the _fields collection.
				var fieldsNode = valueNode.AddElement(XmlConstants.Value.Field.FieldsCollectionName);
				foreach (FieldInfo fi in complexType.Fields)
				{
					FieldValue fv = complexObject.GetFieldValue(fi.Name);
					// Null fields get no Field node, so deserialization leaves them unassigned.
					if (fv.Value != null)
					{
						var fieldNode = fieldsNode.AddElement(XmlConstants.Value.Field.FieldName);
						fieldNode.AddAttribute(XmlConstants.Value.Field.FieldNameAttributeName, fi.Name);
						int fieldValueIndex = SerializeValue(fv.Value);
						// The field node is added before recursing, so child value elements are
						// appended after this value's element.
						fieldNode.AddAttribute(XmlConstants.Value.Field.ValueIndexAttributeName, fieldValueIndex);
					}
				}
			}

			var cvalue= value as DtsListBase;
			if (cvalue != null)
			{
				var itemsNode = valueNode.AddElement(XmlConstants.Value.Item.ItemsCollectionName);
				// Each item gets its own node even when several items are the same value; they
				// then share one index.
				foreach (DtsValueBase item in cvalue)
				{
					var itemNode = itemsNode.AddElement(XmlConstants.Value.Item.ItemName);
					int itemValueIndex = SerializeValue(item);
					// The field constant is reused here; both constants hold "ValueIndex", so the
					// attribute name is identical.
					itemNode.AddAttribute(XmlConstants.Value.Field.ValueIndexAttributeName, itemValueIndex);
				}
			}

			return serializableObjectIndex;
		}
        
		/// <summary>
		/// Deserializes the XML into a value.
		/// </summary>
		/// <param name="typeManager">The <see cref="TypeManager"/> that will manage types of the deserialized value.</param>
		/// <param name="xmlString">String containing value serialized as XML.</param>
		/// <returns>Deserialized value.</returns>
		public static DtsValueBase DeserializeFromXmlString(TypeManager typeManager, string xmlString)
		{
			if (string.IsNullOrEmpty(xmlString))
				return null;
			// XElement.Parse throws XmlException on malformed text.
			return DeserializeFromXml(typeManager, XElement.Parse(xmlString));
		}

		/// <summary>
		/// Deserializes the XML into a value.
		/// </summary>
		/// <param name="typeManager">The <see cref="TypeManager"/> that will manage types of the deserialized value.</param>
		/// <param name="valuesXElement">Object containing the value serialized as XML.</param>
		/// <returns>Deserialized value.</returns>
		public static DtsValueBase DeserializeFromXml(TypeManager typeManager, XElement valuesXElement)
		{
			var serializer = new XmlSerializer();
			serializer._typeManager = typeManager;
			serializer._serializationRoot = valuesXElement;
			serializer._deserializedObjects = new Dictionary<int, DtsValueBase>();
			serializer._indexValuePairs = new Dictionary<int, XElement>();

			//XPath requires namespace mapper
			serializer._namespaceManager = new XmlNamespaceManager(new NameTable());
			serializer._namespaceManager.AddNamespace("x", TypeManager.DataXmlNamespace.NamespaceName);

			// All values must exist before any links are set, because a field or item may point to
			// an index that appears later in the document.
			serializer.CreateValueInstances();

			serializer.FillFieldValues();

			// A missing RootIndex attribute makes int.Parse fail.
			int rootIndex = int.Parse(valuesXElement.GetAttributeString(XmlConstants.ValuesRootIndexAttributeName));

			// Throws KeyNotFoundException when no element carries the root index.
			return serializer._deserializedObjects[rootIndex];
		}

		/// <summary>
		/// Creates instances of all <see cref="DtsValueBase"/> objects based on their XML representation.
		/// Field values are not filled since this would require that all values are created first (a 'back and forth' process).
		/// This method is the first step in the process of deserialization. The second step is <see cref="FillFieldValues"/>.
		/// </summary>
		private void CreateValueInstances()
		{
			//first step
			foreach (var valueXElement in _serializationRoot.Elements())
			{
				DtsValueBase value;
				if (valueXElement.Name == XmlConstants.Value.TypeName)
				{
					// The Kind attribute holds the enum's integer value as written by
					// SerializeValue.
					var simpleTypeKind = valueXElement.GetAttributeEnum<SimpleTypeKind>(XmlConstants.Value.KindAttributeName).Value;
					DtsSimpleValue svalue;
					switch (simpleTypeKind)
					{
						case SimpleTypeKind.Text:
							svalue = _typeManager.SimpleTypeText.CreateInstance(valueXElement.Value);
							break;
						case SimpleTypeKind.Number:
							// An empty value is read back as no value.
							if (string.IsNullOrEmpty(valueXElement.Value))
							{
								svalue = null;
								break;
							}
							svalue = _typeManager.SimpleTypeNumber.CreateInstance(decimal.Parse(valueXElement.Value, CultureInfo.InvariantCulture));
							break;
						case SimpleTypeKind.Boolean:
							// An empty value is read back as no value.
							if (string.IsNullOrEmpty(valueXElement.Value))
							{
								svalue = null;
								break;
							}
							svalue = _typeManager.SimpleTypeBoolean.CreateInstance(bool.Parse(valueXElement.Value));
							break;
						case SimpleTypeKind.DateTime:
							// An empty value is read back as no value.
							if (string.IsNullOrEmpty(valueXElement.Value))
							{
								svalue = null;
								break;
							}
							svalue = _typeManager.SimpleTypeDateTime.CreateInstance(DateTime.Parse(valueXElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
							break;
						case SimpleTypeKind.Binary:
							// An empty value is read back as no value.
							if (string.IsNullOrEmpty(valueXElement.Value))
							{
								svalue = null;
								break;
							}
							svalue = _typeManager.SimpleTypeBinary.CreateInstance(Convert.FromBase64String(valueXElement.Value));
							break;
						default:
							throw new Exception(string.Format(Strings.TypeIsNotSupportedByThisStandardDefinition, simpleTypeKind));
					}
					value = svalue;
				}
				else if (valueXElement.Name == XmlConstants.Value.ObjectTypeName)
				{
					string typeFullName = valueXElement.GetAttributeString(XmlConstants.Value.TypeAttributeName);
					ComplexType cType = (ComplexType)_typeManager.GetTypeByFullName(typeFullName);
					// Complex values are created empty; their fields are filled in the second
					// pass.
					value = new DtsObject(cType);
				}
				else if (valueXElement.Name == XmlConstants.Value.ListTypeName)
				{
					string listTypeFullName = valueXElement.GetAttributeString(XmlConstants.Value.TypeAttributeName);
					ListType listType = (ListType)_typeManager.GetTypeByFullName(listTypeFullName);
					value = new DtsList(listType);
				}
				else if (valueXElement.Name == XmlConstants.Value.GroupTypeName)
				{
					string groupTypeFullName = valueXElement.GetAttributeString(XmlConstants.Value.TypeAttributeName);
					GroupType groupType = (GroupType)_typeManager.GetTypeByFullName(groupTypeFullName);
					value = new DtsGroup(groupType);
				}
				else
					throw new Exception(string.Format(Strings.UnknownNodeName, valueXElement.Name));

				// A repeated Index makes Dictionary.Add throw ArgumentException.
				int serializableObjectIndex = int.Parse(valueXElement.GetAttributeString(XmlConstants.Value.IndexAttributeName));
			
				_deserializedObjects.Add(serializableObjectIndex, value);
				_indexValuePairs.Add(serializableObjectIndex, valueXElement);
			}
		}

		/// <summary>
		/// Fills field values of all <see cref="DtsObjectBase"/> objects and items of all lists that were created via call to to <see cref="CreateValueInstances"/>.
		/// This method is the second step in the process of deserialization.
		/// </summary>
		private void FillFieldValues()
		{
			//second step
			foreach (var valueXElement in _serializationRoot.Elements())
			{
				int serializableObjectIndex = int.Parse(valueXElement.GetAttributeString(XmlConstants.Value.IndexAttributeName));
				
				DtsValueBase value = _deserializedObjects[serializableObjectIndex];

				var fvalue = value as DtsObjectBase;
				if (fvalue != null)
				{
					// The "x" prefix maps to the data namespace the Fields/Field elements are written in.
					var fieldNodes = valueXElement.XPathSelectElements(
						"x:" + XmlConstants.Value.Field.FieldsCollectionName.LocalName
						+ "/x:" + XmlConstants.Value.Field.FieldName.LocalName
						, _namespaceManager);

					foreach (var fieldNode in fieldNodes)
					{
						// Nodes without a ValueIndex are skipped, leaving that field or item
						// unset.
						if (!string.IsNullOrEmpty(fieldNode.GetAttributeString(XmlConstants.Value.Field.ValueIndexAttributeName)))
						{
							int fieldValueIndex = int.Parse(fieldNode.GetAttributeString(XmlConstants.Value.Field.ValueIndexAttributeName));
							string fieldName = fieldNode.GetAttributeString(XmlConstants.Value.Field.FieldNameAttributeName);
							FieldValue fv = fvalue.GetFieldValue(fieldName);
							// The target may be any value, including this one, since all instances
							// already exist.
							fv.Value = _deserializedObjects[fieldValueIndex];
						}
					}
				}

				var cvalue = value as DtsListBase;
				if (cvalue != null)
				{
					var itemNodes = valueXElement.XPathSelectElements(
						"x:" + XmlConstants.Value.Item.ItemsCollectionName.LocalName
						+ "/x:" + XmlConstants.Value.Item.ItemName.LocalName
						, _namespaceManager);

					foreach (var itemNode in itemNodes)
					{
						if (!string.IsNullOrEmpty(itemNode.GetAttributeString(XmlConstants.Value.Item.ValueIndexAttributeName)))
						{
							int itemValueIndex = int.Parse(itemNode.GetAttributeString(XmlConstants.Value.Item.ValueIndexAttributeName));
							// Items are added in document order, which keeps the list order
							// written by the serializer.
							cvalue.AddItem(_deserializedObjects[itemValueIndex]);
						}
					}
				}
			}
		}
	}
}
