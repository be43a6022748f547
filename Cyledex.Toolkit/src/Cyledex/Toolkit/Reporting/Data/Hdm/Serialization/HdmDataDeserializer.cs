/*
 * Rebuilds an IValue tree from HDM data XML, steered by the expected IType rather than by element
 * names. Each Deserialize call makes a fresh instance, picks the root element and hands it to
 * DeserializeValue. DeserializeValue dispatches on the type: primitives and enums are parsed from
 * attribute or element text, records from their attributes and child elements, and collections
 * from child elements with a fixed name. A record or collection that carries a value-id attribute
 * is put in an id map before its contents are read, so a later element with a reference-id
 * attribute, including one nested inside that value, resolves to the same instance. The context
 * supplies XML-name overrides for types and fields.
 */
using Cyledex.Xml;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Cyledex.Toolkit.Reporting.Data.Hdm.Serialization
{
    internal class HdmDataDeserializer
    {
        private readonly HdmSerializationContext _context;
        /// <summary>
        /// Maps ids read from value-id attributes to the values built for them. The map lives for
        /// one whole deserialization, so each Deserialize call builds a new instance that starts
        /// with an empty map.
        /// </summary>
        private readonly Dictionary<int, IValue> _IdToValueMappings = new Dictionary<int, IValue>();

        private HdmDataDeserializer(HdmSerializationContext context)
        {
            _context = context;
        }

        public static IValue Deserialize(XElement hdmDataXElement, IType rootValueType, HdmSerializationContext context)
        {
            // The public entry assumes the passed element is a container whose first child element
            // is the root value.
            return new HdmDataDeserializer(context).DeserializeData(hdmDataXElement, rootValueType, xmlStartsWithContainerElement: true);
        }

        internal static IValue Deserialize(XElement hdmDataXElement,
            IType rootValueType,
            HdmSerializationContext context,
            bool xmlStartsWithContainerElement)
        {
            return new HdmDataDeserializer(context).DeserializeData(hdmDataXElement, rootValueType, xmlStartsWithContainerElement);
        }

        private IValue DeserializeData(XElement hdmDataXElement, IType rootValueType, bool xmlStartsWithContainerElement)
        {
            // The first element is the root value.
            XElement rootSerializationElement = xmlStartsWithContainerElement ?
                hdmDataXElement.Elements().FirstOrDefault() : hdmDataXElement;

            // An empty container yields null rather than an error.
            if (rootSerializationElement == null)
            {
                return null;
            }

            return DeserializeValue(rootValueType, rootSerializationElement);
        }


        private IValue DeserializeValue(IType type, XObject valueXObject)
        {
            PrimitiveType primitiveType = type as PrimitiveType;
            if (primitiveType != null)
            {
                // Primitive values can arrive as an attribute (record fields) or as element text
                // (hdm Value elements in collections or at the root). Any other XObject, such as a
                // text node, is rejected.
                XAttribute attribute = valueXObject as XAttribute;
                var xElement = valueXObject as XElement;
                string serializationString =
                      attribute != null ? attribute.Value
                    : xElement != null ? xElement.Value
                    : throw new Exception(string.Format(ResourceStrings2.DecodeString(1197421940), valueXObject.GetType()));

                return DeserializePrimitiveValue(primitiveType, serializationString);
            }

            EnumType enumType = type as EnumType;
            if (enumType != null)
            {
                // Enums are read the same way as primitives, as attribute or element text.
                XAttribute attribute = valueXObject as XAttribute;
                var xElement = valueXObject as XElement;
                string serializationString =
                      attribute != null ? attribute.Value
                    : xElement != null ? xElement.Value
                    : throw new Exception(string.Format(ResourceStrings2.DecodeString(1197421940), valueXObject.GetType()));

                return DeserializeEnumValue(enumType, serializationString);
            }

            XElement valueXElement = valueXObject as XElement;
            // Records and collections need an element, so an attribute whose field is typed as a
            // record or collection throws here.
            if (valueXElement == null)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197423265));
            }

            IValue referencedValue;
            // The reference check runs before the null check and before anything is built. An
            // element that holds only a reference id therefore returns the earlier instance
            // instead of a new, empty one.
            if (TryGetReferencedValue(valueXElement, out referencedValue))
            {
                return referencedValue;
            }

            if (GetIsValueNull(valueXElement))
            {
                return null;
            }

            RecordType recordType = type as RecordType;
            if (recordType != null)
            {
                return DeserializeRecord(recordType, valueXElement);
            }

            CollectionType collectionType = type as CollectionType;
            if (collectionType != null)
            {
                return DeserializeCollection(collectionType, valueXElement);
            }

            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197423355), valueXElement.Name));
        }


        /// <summary>
        /// String text is kept as is, so an empty attribute gives a StringValue with empty text.
        /// For decimal, boolean, date-time and duration an empty string means null. The others are
        /// parsed with XmlConvert, so the text must be in XML Schema form, such as "true" or "1"
        /// for a boolean or "PT1H" for a one-hour duration; bad text throws from XmlConvert.
        /// </summary>
        private IPrimitiveValue DeserializePrimitiveValue(PrimitiveType type, string serializationString)
        {
            if (type is StringType)
            {
                return new StringValue(serializationString);
            }

            if (type is DecimalType)
            {
                if (serializationString.Equals(string.Empty))
                {
                    return null;
                }

                return new DecimalValue(XmlConvert.ToDecimal(serializationString));
            }

            if (type is BooleanType)
            {
                if (serializationString.Equals(string.Empty))
                {
                    return null;
                }

                return new BooleanValue(XmlConvert.ToBoolean(serializationString));
            }

            if (type is DateTimeType)
            {
                if (serializationString.Equals(string.Empty))
                {
                    return null;
                }

                // RoundtripKind keeps the date-time kind (UTC, local or unspecified) that the
                // serializer wrote with the same mode.
                return new DateTimeValue(XmlConvert.ToDateTime(serializationString,
                    XmlDateTimeSerializationMode.RoundtripKind));
            }

            if (type is DurationType)
            {
                if (serializationString.Equals(string.Empty))
                {
                    return null;
                }

                return new DurationValue(XmlConvert.ToTimeSpan(serializationString));
            }

            // Binary text is Base64, so an empty string decodes to an empty array rather than
            // null. A FormatException is rethrown as a general exception with its message
            // appended.
            if (type is BinaryType)
            {
                byte[] serializationByteArray;
                try
                {
                    serializationByteArray = Convert.FromBase64String(serializationString);
                }
                catch (FormatException e)
                {
                    throw new Exception(ResourceStrings2.DecodeString(1197423313) + e.Message);
                }

                return new BinaryValue(serializationByteArray);
            }

            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197423211), type));
        }


        private EnumValue DeserializeEnumValue(EnumType type, string serializationString)
        {
            EnumValue enumValue;
            // An unknown enum name gives null instead of throwing.
            if (type.TryGetEnumValue(serializationString, out enumValue))
            {
                return enumValue;
            }
            return null;
        }


        private Record DeserializeRecord(RecordType recordType, XElement recordXElement)
        {
            Record record = new Record(recordType);
            // The record is registered by id before its fields are read, so a field that refers
            // back to this record, as in a cycle, resolves to it.
            ProcessValueIdXmlAttribute(recordXElement, record);

            XName recordFieldSerializationXName;
            // Attributes and elements are processed in the same way 
            foreach (XObject recordFieldSerializationXObject in recordXElement.Elements().Cast<XObject>().Concat(recordXElement.Attributes()))
            {
                //skip namespace declarations
                XAttribute attribute = recordFieldSerializationXObject as XAttribute;
                // xmlns attributes are not fields.
                if (attribute != null && attribute.IsNamespaceDeclaration)
                {
                    continue;
                }

                recordFieldSerializationXName = (recordFieldSerializationXObject as XAttribute)?.Name ??
                                                (recordFieldSerializationXObject as XElement)?.Name ??
                                                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197421940), recordFieldSerializationXObject.GetType()));

                // Anything in the hdm namespace, such as the value-id, reference-id or null
                // markers, is metadata and not a field.
                if (recordFieldSerializationXName.Namespace == XN.hdm.NS)
                {
                    continue; //It should be an attribute indicating the reference ID of the record. 
                }

                Field field;
                // A context-provided XML name is tried first, then the field's own name. A name
                // that matches neither throws, so unexpected extra content in a record is an
                // error.
                if (!_context.TryGetFieldForXmlName(recordType, recordFieldSerializationXName.LocalName, out field) && !recordType.TryGetField(recordFieldSerializationXName.LocalName, out field))
                {
                    throw new Exception(ResourceStrings2.DecodeString(1197426648) + recordFieldSerializationXName.LocalName +
                        ResourceStrings2.DecodeString(1197423221) + recordType.Name +
                        ResourceStrings2.DecodeString(1197359088));
                }

                IValue value = DeserializeValue(field.Type, recordFieldSerializationXObject);
                record[field] = value;
            }

            return record;
        }

        private Collection DeserializeCollection(CollectionType collectionType, XElement collectionXElement)
        {
            Collection collection = new Collection(collectionType);
            // Registered before its items are read, for the same reason as records.
            ProcessValueIdXmlAttribute(collectionXElement, collection);

            XName collectionItemXmlName;

            var collectionItemType = collectionType.CollectionItemType;
            // The expected child name depends on the item type and matches the serializer: hdm
            // Value for primitives and enums, the provided record name for records, and hdm
            // Collection for nested collections.
            switch (collectionItemType)
            {
                case PrimitiveType _:
                    collectionItemXmlName = XN.hdm.Value;
                    break;
                case EnumType _:
                    collectionItemXmlName = XN.hdm.Value;
                    break;
                case RecordType recordType:
                    collectionItemXmlName = GetProvidedRecordTypeXmlName(recordType);
                    break;
                case CollectionType _:
                    collectionItemXmlName = XN.hdm.Collection;
                    break;
                default:
                    throw new Exception(string.Format(ResourceStrings2.DecodeString(1197423533), collection.Type.CollectionItemType));
            }

            // Only children with that name are read, in document order. Children with other names
            // are skipped without error.
            foreach (XElement collectionItemXElement in collectionXElement.Elements(collectionItemXmlName))
            {
                IValue value = DeserializeValue(collectionType.CollectionItemType, collectionItemXElement);
                collection.Add(value);
            }
            return collection;
        }


        public string GetProvidedRecordTypeXmlName(RecordType recordType)
        {
            // Without a context override, the record type's own name is used.
            if (_context.TryGetXmlNameForType(recordType, out string recordXmlName))
            {
                return recordXmlName;
            }
            return recordType.Name;
        }

        private IValue GetValueFromRegisterById(int id)
        {
            IValue value;
            // An id must be registered before it is referenced. A reference to an id not yet seen
            // in document order throws.
            if (!_IdToValueMappings.TryGetValue(id, out value))
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197423488), id));
            }
            return value;
        }

        private bool TryGetReferencedValue(XElement valueXElement, [NotNullWhen(returnValue: true)] out IValue referencedValue)
        {
            // A present reference-id attribute always wins, whatever else the element contains.
            int? refValueId = valueXElement.GetAttributeInteger(XN.hdm._RefValueId);
            if (refValueId != null)
            {
                referencedValue = GetValueFromRegisterById((int)refValueId);
                return true;
            }
            referencedValue = null;
            return false;
        }

        private bool GetIsValueNull(XElement valueXElement)
        {
            bool? isNull = valueXElement.GetAttributeBoolean(XN.hdm._IsNull);
            // A missing attribute and an explicit false both mean the value is not null.
            return isNull != null && (bool)isNull;
        }


        private void ProcessValueIdXmlAttribute(XElement valueXElement, IValue value)
        {
            int? idAttrInt = valueXElement.GetAttributeInteger(XN.hdm._ValueId);

            // Dictionary.Add throws on a duplicate id, so each id can be declared only once per
            // document.
            if (idAttrInt != null && value != null)
            {
                _IdToValueMappings.Add((int)idAttrInt, value);
            }
        }
    }
}
