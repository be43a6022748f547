using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Toolkit.Reporting.Data.Hdm;
using Cyledex.Toolkit.Reporting.Data.Hdm.Serialization;
using Cyledex.Xml;

/// <summary>XML names of the data source package format written by DataSourcePackageSerializer.</summary>
internal static class ModernNames
{
    internal static class PackageNames
    {
        public static readonly XNamespace NS = "http://schemas.cyledex.com/toolkit/data-source-package";
        public static readonly XName RootElement = NS + "DataSourcePackage";
        public static readonly XName CultureElement = NS + "Culture";
        public static readonly XName ScriptingLanguageElement = NS + "ScriptingLanguage";
        public static readonly XName DataSourcesElement = NS + "DataSources";
        public static readonly XName DataSourceElement = NS + "DataSource";
        public static readonly XName DataSourceNameAttribute = "name";
        public static readonly XName DataSourceIsPrimaryAttribute = "isPrimary";
        public static readonly XName DataSourceTagAttribute = "tag";
        public static readonly XName DataSourceIconColorAttribute = "iconColor";
        public static readonly XName DataSourceSchemaElement = NS + "Schema";
        public static readonly XName DataSourceDataElement = NS + "Data";
        public static readonly XName LabelsElement = NS + "Labels";
        public static readonly XName LabelElement = NS + "Label";
        public static readonly XName LabelCodeAttribute = "code";
        public static readonly XName LabelNameAttribute = "name";
        public static readonly XName LabelSectionAttribute = "section";
        public static readonly XName LabelTranslationElement = NS + "Translation";
        public static readonly XName LabelTranslationCulture = "culture";
        public static readonly XName ApplicationPropertyRootElement = NS + "ApplicationProperties";
        public static readonly XName ApplicationPropertyElement = NS + "ApplicationProperty";
        public static readonly XName ApplicationPropertyNameAttribute = "name";
        public static readonly XName ApplicationPropertyValueAttribute = "value";
        public static readonly XName ApplicationPropertyVisibleAttribute = "visible";
        public static readonly XName PreviewCulturesRootElement = NS + "PreviewCultures";
        public static readonly XName PreviewCultureElement = NS + "PreviewCulture";
    }
}

/// <summary>XML names of the older data source package format (DataSourcePackageReader, LegacyPackageWriter).</summary>
internal static class LegacyNames
{
    internal static class TypeNames
    {
        public static readonly XNamespace TypesNamespace = "http://schemas.cyledex.com/reporting/data-source-package/types";
    }

    internal static class PackageElementNames
    {
        public static readonly XNamespace PackageNamespace = "http://schemas.cyledex.com/reporting/data-source-package";
        public static readonly XName PackageRoot = PackageNamespace + "DataSourcePackage";
        public static readonly XName Settings = PackageNamespace + "Settings";
        public static readonly XName PreviewCultures = PackageNamespace + "PreviewCultures";
        public static readonly XName PreviewCulture = PackageNamespace + "PreviewCulture";
        public static readonly XName PreviewCultureName = "name";
        public static readonly XName Properties = PackageNamespace + "Properties";
        public static readonly XName InputCulture = "inputCulture";
        public static readonly XName InvalidationOptions = PackageNamespace + "InvalidationOptions";
        public static readonly XName ExtendedProperties = PackageNamespace + "ExtendedProperties";
        public static readonly XName Labels = PackageNamespace + "Labels";
        public static readonly XName Label = PackageNamespace + "Label";
        public static readonly XName LabelValue = "value";
        public static readonly XName LabelDefaultText = "defaultText";
        public static readonly XName LabelEnglishText = "englishText";
        public static readonly XName Translation = PackageNamespace + "Translation";
        public static readonly XName TranslationCulture = "culture";
        public static readonly XName TranslationValue = "value";
        public static readonly XName DataSources = PackageNamespace + "DataSources";
        public static readonly XName DataSource = PackageNamespace + "DataSource";
        public static readonly XName DataSourceName = "name";
        public static readonly XName XmlData = PackageNamespace + "XmlData";
        public static readonly XName SchemaSet = PackageNamespace + "SchemaSet";
    }
}

/// <summary>An application property and the attribute it is stored in by the older package format.</summary>
internal sealed class ApplicationPropertyMapping
{
    private readonly XName _attributeName;
    private readonly string _propertyName;

    public ApplicationPropertyMapping(XName attributeName, string propertyName)
    {
        _attributeName = attributeName;
        _propertyName = propertyName;
    }

    public XName Key() => _attributeName;

    public string Value() => _propertyName;
}

/// <summary>The application properties the older package format stores, by the element holding them.</summary>
internal static class ApplicationPropertyMappings
{
    public static IEnumerable<ApplicationPropertyMapping> GetAll()
    {
        yield return new ApplicationPropertyMapping(LegacyNames.PackageElementNames.InputCulture, "InputCulture");
    }

    public static IEnumerable<ApplicationPropertyMapping> GetInvalidationMappings()
    {
        yield break;
    }

    public static IEnumerable<ApplicationPropertyMapping> GetExtendedMappings()
    {
        yield return new ApplicationPropertyMapping("reportId", Cyledex.Toolkit.Reporting.Resources.Strings.DataSourcePackage_AppProp_ReportIdName);
        yield return new ApplicationPropertyMapping("reportGroupId", Cyledex.Toolkit.Reporting.Resources.Strings.DataSourcePackage_AppProp_ReportGroupIdName);
    }
}

internal sealed class ScriptingLanguageFormatter : EnumSerialization<ScriptingLanguageFormatter, ScriptingLanguage>
{
    protected override string Map(ScriptingLanguage value) => value.ToString();
}

/// <summary>Builds an XML schema set from xs:schema elements.</summary>
internal static class XmlSchemaBuilder
{
    public static XmlSchemaSet CreateSchemaSet(IEnumerable<XElement> schemaElements)
    {
        var schemaSet = new XmlSchemaSet { XmlResolver = null };
        foreach (XElement schemaElement in schemaElements)
        {
            using XmlReader reader = schemaElement.CreateReader();
            schemaSet.Add(XmlSchema.Read(reader, null));
        }
        schemaSet.Compile();
        return schemaSet;
    }
}

/// <summary>Reads a data source package written by DataSourcePackageSerializer.</summary>
internal static class DataSourcePackageReader2
{
    public static DataSourcePackage Read(XElement element)
    {
        if (element.Name != ModernNames.PackageNames.RootElement)
            throw new Exception($"Invalid root element '{element.Name}'. Expected element '{ModernNames.PackageNames.RootElement}'.");

        var package = new DataSourcePackage(false);
        string culture = element.GetElementString(ModernNames.PackageNames.CultureElement);
        if (culture != null)
            package.Culture = CultureInfo.GetCultureInfo(culture);
        package.ScriptingLanguage = element.GetElementEnumOrThrow<ScriptingLanguage, ScriptingLanguageFormatter>(ModernNames.PackageNames.ScriptingLanguageElement);

        foreach (XElement dataSourceElement in element.GetElementOrThrow(ModernNames.PackageNames.DataSourcesElement).Elements(ModernNames.PackageNames.DataSourceElement))
            package.DataSources.Add(ReadDataSource(dataSourceElement));

        foreach (XElement labelElement in element.Elements(ModernNames.PackageNames.LabelsElement).Elements(ModernNames.PackageNames.LabelElement))
        {
            Label label = package.Labels.Add(
                labelElement.GetAttributeStringOrThrow(ModernNames.PackageNames.LabelCodeAttribute),
                labelElement.GetAttributeString(ModernNames.PackageNames.LabelNameAttribute),
                labelElement.GetAttributeString(ModernNames.PackageNames.LabelSectionAttribute));
            foreach (XElement translationElement in labelElement.Elements(ModernNames.PackageNames.LabelTranslationElement))
                label.Translations.Add(CultureInfo.GetCultureInfo(translationElement.GetAttributeStringOrThrow(ModernNames.PackageNames.LabelTranslationCulture)), translationElement.Value);
        }

        foreach (XElement propertyElement in element.Elements(ModernNames.PackageNames.ApplicationPropertyRootElement).Elements(ModernNames.PackageNames.ApplicationPropertyElement))
        {
            package.ApplicationProperties.Add(
                propertyElement.GetAttributeStringOrThrow(ModernNames.PackageNames.ApplicationPropertyNameAttribute),
                propertyElement.GetAttributeStringOrThrow(ModernNames.PackageNames.ApplicationPropertyValueAttribute),
                propertyElement.GetAttributeBoolean(ModernNames.PackageNames.ApplicationPropertyVisibleAttribute) ?? false);
        }

        foreach (XElement cultureElement in element.Elements(ModernNames.PackageNames.PreviewCulturesRootElement).Elements(ModernNames.PackageNames.PreviewCultureElement))
            package.PreviewCultures.Add(CultureInfo.GetCultureInfo(cultureElement.Value));

        return package;
    }

    private static DataSource ReadDataSource(XElement element)
    {
        string name = element.GetAttributeStringOrThrow(ModernNames.PackageNames.DataSourceNameAttribute);
        XElement schemaElement = element.GetElementOrThrow(ModernNames.PackageNames.DataSourceSchemaElement).Elements().FirstOrDefault();
        XElement dataElement = element.GetElementOrThrow(ModernNames.PackageNames.DataSourceDataElement).Elements().FirstOrDefault();
        IDataSourceSchema schema = null;
        IDataSourceData data = null;
        if (schemaElement?.Name == XN.hdm.Schema)
        {
            var context = new HdmSerializationContext();
            IType rootType = HdmSchemaDeserializer.Deserialize(schemaElement, context);
            schema = HdmDataSourceSchema.From(rootType);
            if (dataElement != null)
                data = HdmDataSourceData.From(HdmDataDeserializer.Deserialize(dataElement, rootType, context, xmlStartsWithContainerElement: false));
        }
        else if (schemaElement?.Name == XN.Model.Types)
        {
            schema = XmlDataSourceSchema.From(XmlSchemaBuilder.CreateSchemaSet(schemaElement.Elements()));
            XElement xmlData = dataElement?.Elements().FirstOrDefault();
            if (xmlData != null)
                data = XmlDataSourceData.From(xmlData);
        }
        else if (schemaElement != null)
        {
            throw new Exception($"Unknown data source schema element '{schemaElement.Name}'.");
        }

        return new DataSource(name,
            element.GetAttributeString(ModernNames.PackageNames.DataSourceTagAttribute),
            schema,
            data,
            element.GetAttributeEnum<DataSourceIconColor, DataSourceIconColorSerializer>(ModernNames.PackageNames.DataSourceIconColorAttribute),
            element.GetAttributeBoolean(ModernNames.PackageNames.DataSourceIsPrimaryAttribute) ?? false);
    }
}

/// <summary>Reads an HDM schema written by HdmSchemaSerializer back into types.</summary>
internal sealed class HdmSchemaDeserializer
{
    private readonly Dictionary<string, XElement> _typeElements;
    private readonly Dictionary<string, IType> _types = new Dictionary<string, IType>();

    private HdmSchemaDeserializer(XElement schemaElement)
    {
        _typeElements = schemaElement.Elements().ToDictionary(e => e.GetAttributeStringOrThrow(XN.hdm._Id));
    }

    public static IType Deserialize(XElement schemaElement, HdmSerializationContext context)
    {
        return new HdmSchemaDeserializer(schemaElement).GetType(schemaElement.GetAttributeStringOrThrow(XN.hdm._RootValueTypeRefId));
    }

    private IType GetType(string typeId)
    {
        switch (typeId)
        {
            case "String": return StringType.Instance;
            case "Decimal": return DecimalType.Instance;
            case "Boolean": return BooleanType.Instance;
            case "DateTime": return DateTimeType.Instance;
            case "Duration": return DurationType.Instance;
            case "Binary": return BinaryType.Instance;
        }
        if (_types.TryGetValue(typeId, out IType type))
            return type;
        if (!_typeElements.TryGetValue(typeId, out XElement typeElement))
            throw new Exception($"The HDM schema has no type with id '{typeId}'.");

        if (typeElement.Name == XN.hdm.EnumType)
        {
            string labelCode = typeElement.GetAttributeString(XN.hdm._LabelCode);
            var enumType = new EnumType(typeElement.GetAttributeString(XN.hdm._Name), labelCode == null ? null : new EnumTypeOptions { LabelCode = labelCode });
            _types.Add(typeId, enumType);
            foreach (XElement valueElement in typeElement.Elements(XN.hdm.EnumValue))
            {
                string valueLabelCode = valueElement.GetAttributeString(XN.hdm._LabelCode);
                enumType.AddValue(valueElement.GetAttributeStringOrThrow(XN.hdm._Name), valueLabelCode == null ? null : new EnumValueOptions { LabelCode = valueLabelCode });
            }
            return enumType;
        }
        if (typeElement.Name == XN.hdm.RecordType)
        {
            string labelCode = typeElement.GetAttributeString(XN.hdm._LabelCode);
            var recordType = new RecordType(typeElement.GetAttributeString(XN.hdm._Name), labelCode == null ? null : new RecordTypeOptions { LabelCode = labelCode });
            _types.Add(typeId, recordType);
            foreach (XElement fieldElement in typeElement.Elements(XN.hdm.Field))
            {
                IType fieldType = GetType(fieldElement.GetAttributeStringOrThrow(XN.hdm._TypeId));
                recordType.AddField(new Field(fieldElement.GetAttributeStringOrThrow(XN.hdm._Name), fieldType, ReadFieldMetadata(fieldElement, fieldType)));
            }
            return recordType;
        }
        if (typeElement.Name == XN.hdm.CollectionType)
        {
            // A collection is registered only after its item type is read, so an item type that
            // refers back to the collection is not supported.
            var collectionType = new CollectionType(GetType(typeElement.GetAttributeStringOrThrow(XN.hdm._ItemTypeRefId)));
            _types.Add(typeId, collectionType);
            return collectionType;
        }
        throw new Exception($"Unknown HDM type element '{typeElement.Name}'.");
    }

    /// <summary>
    /// Reads what HdmSchemaSerializer.WriteFieldMetadata wrote; a field with none of the
    /// attributes gets no metadata.
    /// </summary>
    private static FieldMetadata ReadFieldMetadata(XElement fieldElement, IType fieldType)
    {
        string labelCode = fieldElement.GetAttributeString(XN.hdm._LabelCode);
        string displayName = fieldElement.GetAttributeString(XN.hdm._DisplayName);
        FieldMetadata metadata = null;
        switch (fieldType)
        {
            case DecimalType:
                string precision = fieldElement.GetAttributeString(XN.hdm._DecimalPrecision);
                if (precision != null)
                    metadata = new DecimalFieldMetadata { Precision = int.Parse(precision, System.Globalization.CultureInfo.InvariantCulture) };
                break;
            case StringType:
                if (fieldElement.TryGetAttributeEnum<StringContentType, StringContentTypeSerializer>(XN.hdm._StringContentType, out StringContentType stringContentType))
                    metadata = new StringFieldMetadata { ContentType = stringContentType };
                break;
            case DateTimeType:
                if (fieldElement.TryGetAttributeEnum<DateTimeComponents, DateTimeComponentsSerializer>(XN.hdm._DateTimeComponents, out DateTimeComponents components))
                    metadata = new DateTimeFieldMetadata { DateTimeComponents = components };
                break;
            case BinaryType:
                if (fieldElement.TryGetAttributeEnum<BinaryContentType, BinaryContentType2>(XN.hdm._BinaryContentType, out BinaryContentType binaryContentType))
                    metadata = new BinaryFieldMetadata { ContentType = binaryContentType };
                break;
        }
        if (labelCode == null && displayName == null)
            return metadata;
        metadata ??= fieldType switch
        {
            DecimalType => new DecimalFieldMetadata(),
            StringType => new StringFieldMetadata(),
            DateTimeType => new DateTimeFieldMetadata(),
            DurationType => new DurationFieldMetadata(),
            BooleanType => new BooleanFieldMetadata(),
            BinaryType => new BinaryFieldMetadata(),
            EnumType => new EnumFieldMetadata(),
            CollectionType => new CollectionFieldMetadata(),
            _ => null,
        };
        if (metadata != null)
        {
            metadata.LabelCode = labelCode;
            metadata.DisplayName = displayName;
        }
        return metadata;
    }
}

/// <summary>
/// Text forms of <see cref="BinaryContentType"/> in HDM schemas, in the style of
/// DateTimeComponentsSerializer. The original table is not in the sources (a stand-in).
/// </summary>
internal sealed class BinaryContentType2 : EnumSerialization<BinaryContentType2, BinaryContentType>
{
    protected override string Map(BinaryContentType value) => value switch
    {
        BinaryContentType.Unknown => "unknown",
        BinaryContentType.BitmapImage => "bitmap-image",
        _ => throw new InvalidValueException<BinaryContentType>(value),
    };
}
