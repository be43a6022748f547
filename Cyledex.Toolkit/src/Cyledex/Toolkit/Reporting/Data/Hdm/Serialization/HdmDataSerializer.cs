/*
 * Turns an IValue tree into HDM data XML under an hdm Data root, in the form HdmDataDeserializer
 * reads back. Each Serialize call makes a fresh instance. SerializeValue dispatches on the runtime
 * value, and each Serialize method writes into a container element. In Element mode it adds a
 * child element; in Attribute mode it writes into the container itself. Records and collections
 * are remembered when first written. Meeting the same value again writes only a reference-id
 * attribute and, on the first repeat, adds a value id to the first element afterward. Shared
 * values are therefore written once, and cyclic graphs terminate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cyledex.Xml;

namespace Cyledex.Toolkit.Reporting.Data.Hdm.Serialization
{
    internal class HdmDataSerializer
    {
        private HdmSerializationContext _context;
        /// <summary>
        /// Keyed by the IValue through its own Equals and GetHashCode. Holds the element first
        /// written for each record or collection, so a value id can be added to it later.
        /// </summary>
        private readonly Dictionary<IValue, SerializationInfo> _valueToValueSerializationInfoMappings
            = new Dictionary<IValue, SerializationInfo>();
        /// <summary>
        /// Next id to hand out. Ids start at 0 and are given only to values met more than once.
        /// </summary>
        private int _valueCounter = 0;
        private XElement _hdmDataXElement;

        private HdmDataSerializer(HdmSerializationContext context)
        {
            _context = context;
        }

        public static XElement Serialize(IValue rootValue, HdmSerializationContext context)
        {
            return new HdmDataSerializer(context).SerializeData(rootValue);
        }

        private XElement SerializeData(IValue rootValue)
        {
            _hdmDataXElement = new XElement(XN.hdm.Data);
            // The empty default namespace and a prefix for the hdm namespace are declared once on
            // the root, so descendants can use the prefix.
            _hdmDataXElement.AddDefaultEmptyNamespaceDeclarationAttribute();
            _hdmDataXElement.AddNamespaceDeclarationAttribute(ResourceStrings2.DecodeString(1197423387), XN.hdm.NS);
            // The root uses Element mode, so a primitive, enum or null root becomes an hdm Value
            // child and a record becomes a child named after its type.
            SerializeValue(_hdmDataXElement, ValueContainment.Element, rootValue);
            return _hdmDataXElement;
        }


        private void SerializeValue(XElement valueContainerXElement, ValueContainment valueContainment, IValue value)
        {
            // Null has its own case and goes to SerializeNullValue. A value of any other unhandled
            // class throws.
            switch (value)
            {
                case IPrimitiveValue primitiveValue:
                    SerializePrimitiveValue(valueContainerXElement, valueContainment, primitiveValue);
                    return;
                case EnumValue enumValue:
                    SerializeEnumValue(valueContainerXElement, valueContainment, enumValue);
                    return;
                case Record record:
                    SerializeRecord(valueContainerXElement, valueContainment, record);
                    return;
                case Collection collection:
                    SerializeCollection(valueContainerXElement, valueContainment, collection);
                    return;
                case null:
                    SerializeNullValue(valueContainerXElement, valueContainment);
                    return;
            }

            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197423377), value.GetType()));
        }


        private void SerializeNullValue(XElement valueContainerXElement, ValueContainment valueContainment)
        {
            XElement valueContainmentXElement;
            // In Element mode a new hdm Value element carries the null marker. In Attribute mode
            // the marker goes on the container, such as the child element already created for a
            // record or collection field.
            switch (valueContainment)
            {
                case ValueContainment.Element:
                    valueContainmentXElement = valueContainerXElement.AddElement(XN.hdm.Value);
                    break;
                case ValueContainment.Attribute:
                    valueContainmentXElement = valueContainerXElement;
                    break;
                default:
                    throw new InvalidValueException<ValueContainment>(valueContainment);
            }
            valueContainmentXElement.AddAttribute(XN.hdm._IsNull, true);
        }

        private void SerializePrimitiveValue(XElement valueContainerXElement, ValueContainment valueContainment, IPrimitiveValue primitiveValue)
        {
            XElement valueContainmentXElement;
            switch (valueContainment)
            {
                case ValueContainment.Element:
                    valueContainmentXElement = valueContainerXElement.AddElement(XN.hdm.Value);
                    break;
                case ValueContainment.Attribute:
                    valueContainmentXElement = valueContainerXElement;
                    break;
                default:
                    throw new InvalidValueException<ValueContainment>(valueContainment);
            }

            // Setting Value replaces the element's content with the serialized text.
            valueContainmentXElement.Value = GetPrimitiveValueSerializationString(primitiveValue);
        }

        private void SerializeEnumValue(XElement valueContainerXElement, ValueContainment valueContainment, EnumValue enumValue)
        {
            XElement valueContainmentXElement;
            switch (valueContainment)
            {
                case ValueContainment.Element:
                    valueContainmentXElement = valueContainerXElement.AddElement(XN.hdm.Value);
                    break;
                case ValueContainment.Attribute:
                    valueContainmentXElement = valueContainerXElement;
                    break;
                default:
                    throw new InvalidValueException<ValueContainment>(valueContainment);
            }

            valueContainmentXElement.Value = GetEnumValueSerializationString(enumValue);
        }

        private void SerializeRecord(XElement valueContainerXElement, ValueContainment valueContainment, Record record)
        {
            // The reference check runs before any element is created, so a repeated record adds
            // only the reference attribute to its container.
            if (TryGetValueId(record, out int valueId))
            {
                valueContainerXElement.AddAttribute(XN.hdm._RefValueId, valueId);
                return; //This record was already serialized
            }

            XElement recordSerializationXElement;
            switch (valueContainment)
            {
                case ValueContainment.Element:
                    // Element mode names the child after the record type's own name, without the
                    // context override.
                    recordSerializationXElement = valueContainerXElement.AddElement(record.Type.Name);
                    break;
                case ValueContainment.Attribute:
                    recordSerializationXElement = valueContainerXElement;
                    break;
                default:
                    throw new InvalidValueException<ValueContainment>(valueContainment);
            }

            // Registering before the fields are written means a field that leads back to this
            // record finds it and writes a reference, so a cycle does not recurse forever.
            RegisterValueAsSerialized(record, recordSerializationXElement);

            // Fields are written sorted by name, so the output does not depend on the order in
            // which fields are declared.
            foreach (Field field in record.Type.Fields.OrderBy(orderedField => orderedField.Name))
            {
                SerializeFieldValue(recordSerializationXElement, field, record);
            }

        }

        private void SerializeFieldValue(XElement recordXElement, Field field, Record record)
        {
            FieldValue fieldValue = record.GetFieldValue(field.Name);
            // A non-null value whose type differs from the field's declared type throws before
            // anything is written for that field.
            if (fieldValue.Value != null && fieldValue.Value.Type != field.Type)
            {
                throw new Exception(ResourceStrings2.DecodeString(1197423432) + fieldValue.Value.Type.Name +
                                    ResourceStrings2.DecodeString(1197422760) + field.Type.Name +
                                    ResourceStrings2.DecodeString(1197405337));
            }

            // The context's XML name for the field is preferred; otherwise the field name is used
            // as is.
            if (!_context.TryGetFieldForXmlName(record.Type, field, out string fieldXmlName))
            {
                fieldXmlName = field.Name;
            }

            // Primitive and enum fields become attributes on the record element, and null is
            // written as an empty string. Record and collection fields become child elements, and
            // a null one is written as the null marker attribute on that child.
            switch (field.Type)
            {
                case PrimitiveType _:
                    string primitiveValueSerializationString = GetPrimitiveValueSerializationString((IPrimitiveValue)fieldValue.Value);
                    recordXElement.AddAttribute(fieldXmlName, primitiveValueSerializationString);
                    return;
                case EnumType _:
                    string enumValueSerializationString = GetEnumValueSerializationString((EnumValue)fieldValue.Value);
                    recordXElement.AddAttribute(fieldXmlName, enumValueSerializationString);
                    return;
                case RecordType _:
                case CollectionType _:
                    XElement serXElement = recordXElement.AddElement(fieldXmlName);
                    if (fieldValue.Value != null)
                    {
                        SerializeValue(serXElement, ValueContainment.Attribute, fieldValue.Value);
                    }
                    else
                    {
                        SerializeNullValue(serXElement, ValueContainment.Attribute);
                    }
                    return;
            }

            throw new Exception(string.Format(ResourceStrings2.DecodeString(1197422720), field.Type));
        }

        private void SerializeCollection(XElement valueContainerXElement, ValueContainment valueContainment, Collection collection)
        {
            if (TryGetValueId(collection, out int valueId))
            {
                // A repeated collection writes only a reference attribute on its container.
                valueContainerXElement.AddAttribute(XN.hdm._RefValueId, valueId);
                return; //This collection was already serialized
            }

            // The container itself is registered and receives the items directly, so no wrapping
            // element is added in either mode.
            RegisterValueAsSerialized(collection, valueContainerXElement);

            foreach (IValue item in collection)
            {
                var collectionItemType = collection.Type.CollectionItemType;

                XElement itemSerXElement;
                // Item element names match the ones the deserializer looks for. Each item is then
                // written in Attribute mode, so the item element is the value's own element: a
                // record's fields go on it and a primitive's text becomes its content.
                switch (collectionItemType)
                {
                    case PrimitiveType _:
                        itemSerXElement = valueContainerXElement.AddElement(XN.hdm.Value);
                        break;
                    case EnumType _:
                        itemSerXElement = valueContainerXElement.AddElement(XN.hdm.Value);
                        break;
                    case RecordType recordType:
                        itemSerXElement = valueContainerXElement.AddElement(GetProvidedRecordTypeXmlName(recordType));
                        break;
                    case CollectionType _:
                        itemSerXElement = valueContainerXElement.AddElement(XN.hdm.Collection);
                        break;
                    default:
                        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197423533), collection.Type.CollectionItemType));
                }

                SerializeValue(itemSerXElement, ValueContainment.Attribute, item);
            }
        }


        public string GetProvidedRecordTypeXmlName(RecordType recordType)
        {
            if (_context.TryGetXmlNameForType(recordType, out string recordXmlName))
            {
                return recordXmlName;
            }
            return recordType.Name;
        }

        private void RegisterValueAsSerialized(IValue value, XElement serializationXElement)
        {
            _valueToValueSerializationInfoMappings.Add(value, new SerializationInfo(serializationXElement));
        }


        /// <summary>
        /// Example: record R is used by two fields. The first field writes R in full and registers
        /// it. At the second field R is found without an id, so id 0 is taken, _valueCounter
        /// becomes 1, the first element gets value-id 0 and the second field's element gets
        /// reference-id 0. A third use finds the id already assigned and reuses 0.
        /// </summary>
        private bool TryGetValueId(IValue value, out int valueId)
        {
            SerializationInfo serInfo;
            if (!_valueToValueSerializationInfoMappings.TryGetValue(value, out serInfo))
            {
                valueId = 0;
                return false;
            }

            if (!serInfo.IsIdAssigned())
            {
                valueId = _valueCounter++;
                serInfo.AssignValueId(valueId);
            }
            valueId = serInfo.GetValueId();
            return true;
        }


        /// <summary>
        /// A null primitive becomes an empty string. XmlConvert produces XML Schema forms, binary
        /// values become Base64 (an empty array gives empty text), and date-times use RoundtripKind
        /// so the deserializer gets their kind back.
        /// </summary>
        private string GetPrimitiveValueSerializationString(IValue value)
        {
            return value switch
            {
                //elament empty when string empty
                StringValue stringValue => stringValue.Value,
                DecimalValue decimalValue => XmlConvert.ToString(decimalValue.Value),
                BooleanValue booleanValue => XmlConvert.ToString(booleanValue.Value),
                DateTimeValue dateTimeValue => XmlConvert.ToString(dateTimeValue.Value,
                    XmlDateTimeSerializationMode.RoundtripKind),
                DurationValue durationValue => XmlConvert.ToString(durationValue.Value),
                BinaryValue binaryValue => Convert.ToBase64String(binaryValue.Value),//EMPTY ARRAY IS AN EMPTY STRING
                null => string.Empty,
                _ => throw new Exception(ResourceStrings2.DecodeString(1197422847) + value.GetType().Name + ResourceStrings2.DecodeString(1197359088))
            };
        }

        private string GetEnumValueSerializationString(EnumValue enumValue)
        {
            // A null enum value is written as an empty string.
            return enumValue?.Name ?? string.Empty;
        }

        /// <summary>
        /// Element adds a new child element for the value. Attribute writes the value into the
        /// given container element.
        /// </summary>
        private enum ValueContainment
        {
            Element,
            Attribute,
        }

        /// <summary>
        /// Mutable per-value record of the element where a record or collection was first written,
        /// plus its lazily assigned id. Equals and GetHashCode compare element, id and flag. The
        /// serializer's map holds these objects only as values, so their equality does not affect
        /// its lookups.
        /// </summary>
        private sealed class SerializationInfo : IEquatable<SerializationInfo>
        {
            private XElement _element;
            private int _valueId;
            private bool _isIdAssigned;

            public SerializationInfo(XElement serializationXElement)
            {
                _element = serializationXElement;
            }

            private SerializationInfo(SerializationInfo original)
            {
                _element = original._element;
                _valueId = original._valueId;
                _isIdAssigned = original._isIdAssigned;
            }

            private Type GetRuntimeType()
            {
                return typeof(SerializationInfo);
            }

            public XElement GetElement()
            {
                return _element;
            }

            public void SetElement(XElement element)
            {
                _element = element;
            }

            public int GetValueId()
            {
                return _valueId;
            }

            private void SetValueId(int valueId)
            {
                _valueId = valueId;
            }

            public bool IsIdAssigned()
            {
                return _isIdAssigned;
            }

            private void SetIdAssigned(bool isIdAssigned)
            {
                _isIdAssigned = isIdAssigned;
            }

            /// <summary>
            /// The id attribute is written onto the stored element, so that element must be the one
            /// first written for the value.
            /// </summary>
            public void AssignValueId(int valueId)
            {
                SetValueId(valueId);
                GetElement().AddAttribute(XN.hdm._ValueId, valueId);
                SetIdAssigned(true);
            }

            public override string ToString()
            {
                // Builds a brace-enclosed text from resource strings, the element, the id and the
                // flag. AppendFields always returns true, so a space always comes before the
                // closing brace.
                var sb = new System.Text.StringBuilder(ResourceStrings2.DecodeString(1197423604));

                sb.Append(ResourceStrings2.DecodeString(1197425651));
                if (AppendFields(sb))
                    sb.Append(' ');
                sb.Append('}');

                return sb.ToString();
            }

            private bool AppendFields(System.Text.StringBuilder builder)
            {
                // Throws InsufficientExecutionStackException when little stack is left, rather
                // than letting the stack overflow.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                builder.Append(ResourceStrings2.DecodeString(1197423569));
                builder.Append(GetElement());
                builder.Append(ResourceStrings2.DecodeString(1197423397));
                builder.Append(GetValueId().ToString());
                builder.Append(ResourceStrings2.DecodeString(1197423415));
                builder.Append(IsIdAssigned().ToString());

                return true;
            }

            public static bool operator !=(SerializationInfo left, SerializationInfo right)
            {
                return !(left == right);
            }

            public static bool operator ==(SerializationInfo left, SerializationInfo right)
            {
                // Two nulls are equal, and a null left side is never equal to a non-null right
                // side.
                return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
            }

            public override int GetHashCode()
            {
                // Combines the same four parts that Equals compares, so equal instances get equal
                // hashes.
                int hash = EqualityComparer<Type>.Default.GetHashCode(GetRuntimeType());
                hash = hash * -1521134295 + EqualityComparer<XElement>.Default.GetHashCode(_element);
                hash = hash * -1521134295 + EqualityComparer<int>.Default.GetHashCode(_valueId);
                hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(_isIdAssigned);
                return hash;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as SerializationInfo);
            }

            public bool Equals(SerializationInfo other)
            {
                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                return !ReferenceEquals(other, null)
                    && GetRuntimeType() == other.GetRuntimeType()
                    && EqualityComparer<XElement>.Default.Equals(_element, other._element)
                    && EqualityComparer<int>.Default.Equals(_valueId, other._valueId)
                    && EqualityComparer<bool>.Default.Equals(_isIdAssigned, other._isIdAssigned);
            }

            public SerializationInfo Clone()
            {
                return new SerializationInfo(this);
            }

            public void ReadElement(out XElement element)
            {
                element = GetElement();
            }
        }
    }
}
