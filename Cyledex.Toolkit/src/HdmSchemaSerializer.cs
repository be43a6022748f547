/*
 * Serializes a type graph rooted at one IType into an hdm Schema XML element. Serialize makes a
 * fresh serializer for each call, so ids start at zero every time. SerializeSchema creates the
 * root element, writes the root type and records its id as the root reference. WriteType returns a
 * primitive type's name as its id, reuses the id of an enum, record or collection type already
 * written, and otherwise appends a new element. Record fields and collection item types recurse
 * through WriteType, so each non-primitive type gets one element and one numeric id, in order of
 * first visit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Data.Hdm.Serialization;
using Cyledex.Xml;


internal sealed class HdmSchemaSerializer
{
	private int nextTypeId;
	private XElement schemaElement;
	/// <summary>
	/// Maps each non-primitive type already written to its id, so later references reuse it instead
	/// of adding a second element.
	/// </summary>
	private readonly Dictionary<IType, string> typeIds = new Dictionary<IType, string>();
	private readonly XmlNameProvider xmlNameProvider;

	private HdmSchemaSerializer(HdmSerializationContext context)
	{
		xmlNameProvider = new XmlNameProvider(context);
	}

	public static XElement Serialize(IType rootType, HdmSerializationContext context)
	{
		HdmSchemaSerializer serializer = new HdmSchemaSerializer(context);
		return serializer.SerializeSchema(rootType);
	}

	private XElement SerializeSchema(IType rootType)
	{
		schemaElement = new XElement(XN.hdm.Schema);
		schemaElement.AddDefaultNamespaceDeclarationAttribute(XN.hdm.NS);

		// Ids count up from "0", so a non-primitive root gets "0" and a primitive root is
		// referenced by its name.
		nextTypeId = 0;
		string rootTypeId;
		WriteType(rootType, out rootTypeId);
		schemaElement.AddAttribute(XN.hdm._RootValueTypeRefId, rootTypeId);
		return schemaElement;
	}

	private void WriteType(IType type, out string typeId)
	{
		if (type is PrimitiveType primitiveType)
		{
			typeId = GetPrimitiveTypeId(primitiveType);
			return;
		}

		// TryGetTypeId throws for a kind it does not know, so such a type fails here before the
		// switch default is reached.
		if (TryGetTypeId(type, out string existingTypeId))
		{
			typeId = existingTypeId;
			return;
		}

		switch (type)
		{
			case EnumType enumType:
				WriteEnumType(enumType, out typeId);
				break;
			case RecordType recordType:
				WriteRecordType(recordType, out typeId);
				break;
			case CollectionType collectionType:
				WriteCollectionType(collectionType, out typeId);
				break;
			default:
				throw new Exception(ResourceStrings2.GetString(1197422815));
		}
	}

	private void WriteEnumType(EnumType enumType, out string typeId)
	{
		// These writers append to the element that SerializeSchema creates, so they can only run
		// inside that call.
		if (schemaElement == null)
		{
			throw new Exception(ResourceStrings2.GetString(1197422655));
		}

		var typeElement = schemaElement.AddElement(XN.hdm.EnumType);

		typeId = CreateTypeId(enumType);
		typeElement.AddAttribute(XN.hdm._Id, typeId);
		typeElement.AddAttribute(XN.hdm._Name, enumType.Name);
		// The XmlName attribute is written only when the provider reports a name.
		var xmlName = xmlNameProvider.GetTypeXmlName(enumType, out var hasXmlName);
		if (hasXmlName)
		{
			typeElement.AddAttribute(XN.hdm._XmlName, xmlName);
		}
		if (enumType.Options?.LabelCode != null)
		{
			typeElement.AddAttribute(XN.hdm._LabelCode, enumType.Options.LabelCode);
		}

		foreach (var values in enumType.Values)
		{
			WriteEnumValue(typeElement, values);
		}
	}

	private void WriteEnumValue(XElement typeElement, EnumValue value)
	{
		var valueElement = typeElement.AddElement(XN.hdm.EnumValue);
		valueElement.AddAttribute(XN.hdm._Name, value.Name);
		if (value.Options?.LabelCode != null)
		{
			valueElement.AddAttribute(XN.hdm._LabelCode, value.Options.LabelCode);
		}
	}

	private void WriteRecordType(RecordType recordType, out string typeId)
	{
		if (schemaElement == null)
		{
			throw new Exception(ResourceStrings2.GetString(1197422655));
		}

		var typeElement = schemaElement.AddElement(XN.hdm.RecordType);

		// The id is registered before the fields are written, so a record that refers to itself,
		// directly or through a collection, finds its id in typeIds and the recursion stops.
		typeId = CreateTypeId(recordType);
		typeElement.AddAttribute(XN.hdm._Id, typeId);
		typeElement.AddAttribute(XN.hdm._Name, recordType.Name);
		var xmlName = xmlNameProvider.GetTypeXmlName(recordType, out var hasXmlName);
		if (hasXmlName)
		{
			typeElement.AddAttribute(XN.hdm._XmlName, xmlName);
		}
		if (recordType.Options?.LabelCode != null)
		{
			typeElement.AddAttribute(XN.hdm._LabelCode, recordType.Options.LabelCode);
		}

		foreach (var field in recordType.Fields)
		{
			WriteField(typeElement, field, recordType);
		}
	}

	private void WriteField(XElement typeElement, Field field, RecordType recordType)
	{
		var fieldElement = typeElement.AddElement(XN.hdm.Field);
		fieldElement.AddAttribute(XN.hdm._Name, field.Name);
		var xmlName = xmlNameProvider.GetFieldXmlName(recordType, field, out var hasXmlName);
		if (hasXmlName)
		{
			fieldElement.AddAttribute(XN.hdm._XmlName, xmlName);
		}

		// The field's type may append new elements to the schema root as siblings, never inside
		// this field element.
		WriteType(field.Type, out var fieldTypeId);
		fieldElement.AddAttribute(XN.hdm._TypeId, fieldTypeId);
		WriteFieldMetadata(fieldElement, field);
	}

	/// <summary>
	/// Null metadata leaves only name, XmlName and type id; otherwise label and display name go in
	/// when present, plus one attribute chosen by metadata subtype.
	/// </summary>
	private void WriteFieldMetadata(XElement fieldElement, Field field)
	{
		var metadata = field.Metadata;
		if (metadata == null)
		{
			return;
		}

		if (metadata.LabelCode != null)
		{
			fieldElement.AddAttribute(XN.hdm._LabelCode, metadata.LabelCode);
		}

		if (metadata.DisplayName != null)
		{
			fieldElement.AddAttribute(XN.hdm._DisplayName, metadata.DisplayName);
		}

		switch (metadata)
		{
			case DecimalFieldMetadata decimalMetadata:
				if (decimalMetadata.Precision != null)
				{
					fieldElement.AddAttribute(XN.hdm._DecimalPrecision, decimalMetadata.Precision.Value);
				}
				break;
			case StringFieldMetadata stringMetadata:
				// Each subtype attribute is written only when it differs from its None value, so
				// defaults never appear in the XML.
				if (stringMetadata.ContentType != StringContentType.None)
				{
					fieldElement.AddAttribute<StringContentType, StringContentTypeSerializer>(XN.hdm._StringContentType, stringMetadata.ContentType);
				}
				break;
			case DateTimeFieldMetadata dateTimeMetadata:
				if (dateTimeMetadata.DateTimeComponents != DateTimeComponents._None)
				{
					fieldElement.AddAttribute<DateTimeComponents, DateTimeComponentsSerializer>(XN.hdm._DateTimeComponents, dateTimeMetadata.DateTimeComponents);
				}
				break;
			case BinaryFieldMetadata binaryMetadata:
				if (binaryMetadata.ContentType != BinaryContentType.None)
				{
					fieldElement.AddAttribute<BinaryContentType, BinaryContentType2>(XN.hdm._BinaryContentType, binaryMetadata.ContentType);
				}
				break;
		}
	}

	private void WriteCollectionType(CollectionType collectionType, out string typeId)
	{
		if (schemaElement == null)
		{
			throw new Exception(ResourceStrings2.GetString(1197422655));
		}

		var typeElement = schemaElement.AddElement(XN.hdm.CollectionType);

		// The collection takes its id before its item type is written, e.g. a root record with a
		// field that is a collection of records gives record "0", collection "1" and item record
		// "2", in that document order.
		typeId = CreateTypeId(collectionType);
		typeElement.AddAttribute(XN.hdm._Id, typeId);
		WriteType(collectionType.CollectionItemType, out var itemTypeId);
		typeElement.AddAttribute(XN.hdm._ItemTypeRefId, itemTypeId);
	}

	private string CreateTypeId(IType type)
	{
		if (type is PrimitiveType)
		{
			throw new Exception(String.Format(ResourceStrings2.GetString(1197422621), type));
		}

		// For example, with the counter at 2 the type gets "2" and the next type gets "3".
		var typeId = nextTypeId.ToString();
		nextTypeId++;
		// Dictionary.Add throws if the type already has an id, so callers must check TryGetTypeId
		// first, as WriteType does.
		typeIds.Add(type, typeId);
		return typeId;
	}

	private bool TryGetTypeId(IType type, [NotNullWhen(true)] out string typeId)
	{
		switch (type)
		{
			case PrimitiveType primitiveType:
				{
					typeId = GetPrimitiveTypeId(primitiveType);
					return true;
				}
			case EnumType _:
			case RecordType _:
			case CollectionType _:
				// Returns false for a supported kind not yet written; any other kind throws rather
				// than returning false.
				return typeIds.TryGetValue(type, out typeId);
			default:
				throw new Exception(String.Format(ResourceStrings2.GetString(1197423211), type));
		}
	}

	private string GetPrimitiveTypeId(PrimitiveType type)
	{
		return type.Name;
	}
}
