using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using HdmRecordType = Cyledex.Toolkit.Reporting.Data.Hdm.RecordType;

/// <summary>
/// Turns the XML schema of a data source into the hierarchical data model, so Power Fx templates
/// can type XML data sources: a complex element becomes a record (attributes and child elements
/// are its fields, repeated children a collection), a simple element or attribute the primitive
/// type of its XML type.
/// </summary>
internal sealed class XmlSchemaHelper
{
    private readonly XmlSchemaSet _schemaSet;
    private readonly Dictionary<XmlSchemaType, HdmRecordType> _records = new Dictionary<XmlSchemaType, HdmRecordType>();

    private XmlSchemaHelper(XmlSchemaSet schemaSet)
    {
        _schemaSet = schemaSet;
        if (!_schemaSet.IsCompiled)
            _schemaSet.Compile();
    }

    public static XmlSchemaHelper CreateFromSchemaSet(XmlSchemaSet schemaSet)
    {
        return new XmlSchemaHelper(schemaSet ?? throw new ArgumentNullException(nameof(schemaSet)));
    }

    /// <summary>
    /// The type of the data source value: a record with one field per global element of the
    /// schema (the document element), named like the element.
    /// </summary>
    public IType GetConvertedHdmDataSourceSchema()
    {
        var root = new HdmRecordType("Document");
        foreach (XmlSchemaElement element in _schemaSet.GlobalElements.Values.Cast<XmlSchemaElement>().OrderBy(e => e.QualifiedName.Name, StringComparer.Ordinal))
        {
            if (root.Fields.Any(f => f.Name == element.QualifiedName.Name))
                continue;
            root.AddField(new Field(element.QualifiedName.Name, ConvertElementType(element)));
        }
        return root;
    }

    private IType ConvertElementType(XmlSchemaElement element)
    {
        XmlSchemaType type = element.ElementSchemaType;
        if (type is XmlSchemaComplexType complexType && !(complexType.ContentType == XmlSchemaContentType.TextOnly && complexType.AttributeUses.Count == 0))
            return ConvertComplexType(element.QualifiedName.Name, complexType);
        return ConvertSimpleType(type?.Datatype);
    }

    private IType ConvertComplexType(string elementName, XmlSchemaComplexType complexType)
    {
        if (_records.TryGetValue(complexType, out HdmRecordType existing))
            return existing;
        // Registered before the fields are read, so a type that contains itself refers to the same record.
        var record = new HdmRecordType(string.IsNullOrEmpty(complexType.Name) ? elementName : complexType.Name);
        _records.Add(complexType, record);

        foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values.Cast<XmlSchemaAttribute>())
            AddField(record, attribute.QualifiedName.Name, ConvertSimpleType(attribute.AttributeSchemaType?.Datatype));

        if (complexType.ContentType == XmlSchemaContentType.TextOnly)
            AddField(record, "Value", ConvertSimpleType(complexType.Datatype));

        foreach ((XmlSchemaElement child, bool repeated) in GetChildElements(complexType.ContentTypeParticle, false))
        {
            IType childType = ConvertElementType(child);
            AddField(record, child.QualifiedName.Name, repeated ? new CollectionType(childType) : childType);
        }
        return record;
    }

    private static void AddField(HdmRecordType record, string name, IType type)
    {
        // A name used twice (an attribute and an element, or a repeated choice) keeps its first field.
        if (!record.Fields.Any(f => f.Name == name))
            record.AddField(new Field(name, type));
    }

    private static IEnumerable<(XmlSchemaElement Element, bool Repeated)> GetChildElements(XmlSchemaParticle particle, bool repeated)
    {
        if (particle == null)
            yield break;
        bool many = repeated || particle.MaxOccurs > 1;
        switch (particle)
        {
            case XmlSchemaElement element:
                yield return (element, many);
                break;
            case XmlSchemaGroupBase group:
                foreach (XmlSchemaParticle item in group.Items.OfType<XmlSchemaParticle>())
                    foreach (var child in GetChildElements(item, many))
                        yield return child;
                break;
        }
    }

    private static IType ConvertSimpleType(XmlSchemaDatatype datatype)
    {
        switch (datatype?.TypeCode ?? XmlTypeCode.String)
        {
            case XmlTypeCode.Boolean:
                return BooleanType.Instance;
            case XmlTypeCode.Decimal:
            case XmlTypeCode.Float:
            case XmlTypeCode.Double:
            case XmlTypeCode.Integer:
            case XmlTypeCode.NonPositiveInteger:
            case XmlTypeCode.NegativeInteger:
            case XmlTypeCode.Long:
            case XmlTypeCode.Int:
            case XmlTypeCode.Short:
            case XmlTypeCode.Byte:
            case XmlTypeCode.NonNegativeInteger:
            case XmlTypeCode.UnsignedLong:
            case XmlTypeCode.UnsignedInt:
            case XmlTypeCode.UnsignedShort:
            case XmlTypeCode.UnsignedByte:
            case XmlTypeCode.PositiveInteger:
                return DecimalType.Instance;
            case XmlTypeCode.DateTime:
            case XmlTypeCode.Date:
            case XmlTypeCode.Time:
                return DateTimeType.Instance;
            case XmlTypeCode.Duration:
            case XmlTypeCode.DayTimeDuration:
            case XmlTypeCode.YearMonthDuration:
                return DurationType.Instance;
            case XmlTypeCode.Base64Binary:
            case XmlTypeCode.HexBinary:
                return BinaryType.Instance;
            default:
                return StringType.Instance;
        }
    }
}
