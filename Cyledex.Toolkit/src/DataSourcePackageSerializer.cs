/*
 * Turns a data source package into a single XML element tree. SerializePackage creates the root
 * element and appends children in a fixed order: an optional culture, the scripting language, the
 * data sources container, then labels, application properties and preview cultures. Each helper
 * receives a parent element and appends to it, so the call order in SerializePackage is the
 * element order in the output. Each data source is routed by its schema's runtime type. HDM schema
 * and data share one serialization context, while XML schema and data both go through one schema
 * converter.
 */
using Cyledex.Toolkit.Reporting.Data.Hdm.Serialization;
using Cyledex.Xml;
using System;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;

internal static class DataSourcePackageSerializer
{
    public static XElement SerializePackage(DataSourcePackage value)
    {
        var element = new XElement(ModernNames.PackageNames.RootElement);

        // Culture is optional. When it is null no culture element is written; otherwise its name,
        // such as "en-US", is stored as the element value.
        if (value.Culture != null)
            element.AddElementWithValue(ModernNames.PackageNames.CultureElement, value.Culture.Name);

        element.AddElementWithValue<ScriptingLanguage, ScriptingLanguageFormatter>(ModernNames.PackageNames.ScriptingLanguageElement, value.ScriptingLanguage);

        //datasources element
        SerializeDataSources(value.DataSources, element);

        //labels element
        SerializeLabels(value.Labels, element);

        //application-properties element
        SerializeAppProperties(value.ApplicationProperties, element);

        SerializePreviewCultures(value.PreviewCultures, element);
        return element;
    }

    private static void SerializeDataSources(DataSourceCollection dataSources, XElement element)
    {
        // The data sources container is always written, even for an empty collection. Labels,
        // application properties and preview cultures instead skip their container when empty.
        var datasourcesElement = element.AddElement(ModernNames.PackageNames.DataSourcesElement);
        foreach (var dataSource in dataSources)
        {
            SerializeDataSource(dataSource, datasourcesElement);
        }
    }

    private static void SerializeDataSource(DataSource dataSource, XElement element)
    {
        var dataSourceElement = element.AddElement(ModernNames.PackageNames.DataSourceElement);
        dataSourceElement.AddAttribute(ModernNames.PackageNames.DataSourceNameAttribute, dataSource.Name);
        // IsPrimary is written only when true, so a missing attribute stands for false. Tag and
        // IconColor likewise appear only when they are set.
        if (dataSource.IsPrimary) dataSourceElement.AddAttribute(ModernNames.PackageNames.DataSourceIsPrimaryAttribute, dataSource.IsPrimary);
        if (dataSource.Tag != null) dataSourceElement.AddAttribute(ModernNames.PackageNames.DataSourceTagAttribute, dataSource.Tag);
        if (dataSource.IconColor != null) dataSourceElement.AddAttribute<DataSourceIconColor, DataSourceIconColorSerializer>(ModernNames.PackageNames.DataSourceIconColorAttribute, dataSource.IconColor.Value);

        // The schema and data elements are both added before the schema type is examined. A data
        // source with a null schema still gets two empty children.
        var schemaElement = dataSourceElement.AddElement(ModernNames.PackageNames.DataSourceSchemaElement);
        var dataElement = dataSourceElement.AddElement(ModernNames.PackageNames.DataSourceDataElement);


        // The schema's runtime type picks the serializer. A null schema writes nothing further,
        // and any other schema type throws with that type in the message.
        switch (dataSource.Schema)
        {
            case HdmDataSourceSchema hdmSchema: //HDM
                SerializeHdmDataSource(dataSource, hdmSchema, schemaElement, dataElement);
                break;
            case XmlDataSourceSchema xmlSchema: //XSD
                SerializeXmlDataSource(dataSource, xmlSchema, schemaElement, dataElement);
                break;
            case null:
                break;
            default:
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197420562),
                    dataSource.Schema.GetType()
                ));
        }
    }

    private static void SerializeHdmDataSource(DataSource dataSource, HdmDataSourceSchema schema, XElement schemaElement, XElement dataElement)
    {
        // The same context instance is passed first to the schema serializer and then to the data
        // serializer.
        var context = new HdmSerializationContext();

        //convert the schema
        XElement element = HdmSchemaSerializer.Serialize(schema.RootValueType, context);
        schemaElement.Add(element);

        //convert the data
        if (dataSource.Data != null)
        {
            // Data is optional, but when present it must be HDM data to match the schema. A
            // mismatch throws, naming both the actual type and the expected type.
            if (!(dataSource.Data is HdmDataSourceData data))
            {
                throw new Exception(string.Format(
                    ResourceStrings2.DecodeString(1197420610),
                    dataSource.Data.GetType(), typeof(HdmDataSourceData)
                ));
            }

            element = HdmDataSerializer.Serialize(data.Value, context);
            dataElement.Add(element);
        }
    }

    private static void SerializeXmlDataSource(DataSource dataSource, XmlDataSourceSchema schema, XElement schemaElement, XElement dataElement)
    {
        var xsd = new SchemaXmlConverter();

        //convert the schema
        XElement element = xsd.BuildSchemaElement(schema.XmlSchemaSet);
        schemaElement.Add(element);

        //serialize the data
        if (dataSource.Data != null)
        {
            // Data that is not XML data throws. The message is joined from two formatted parts,
            // and the second lists the XElement, XDocument, XmlElement and XmlDocument types.
            if (!(dataSource.Data is XmlDataSourceData data))
            {
                throw new Exception(string.Format(
                    ResourceStrings2.DecodeString(1197420944),
                    dataSource.Data.GetType()
                ) + string.Format(ResourceStrings2.DecodeString(1197421011),
                    typeof(XElement),
                    typeof(XDocument),
                    typeof(System.Xml.XmlElement),
                    typeof(System.Xml.XmlDocument)
                ));
            }

            element = xsd.WrapElement(data.XElement);
            // If the converter's WrapElement returns null, the data element stays empty instead of
            // receiving a child.
            if (element != null)
            {
                dataElement.Add(element);
            }
        }
    }

    private static void SerializeLabels(LabelCollection labels, XElement element)
    {
        // With no labels, no labels element is written at all.
        if (labels.Count == 0) return;

        XElement labelsElement = element.AddElement(ModernNames.PackageNames.LabelsElement);
        foreach (Label label in labels)
        {
            SerializeLabel(label, labelsElement);
        }
    }

    private static void SerializeLabel(Label label, XElement element)
    {
        XElement labelElement = element.AddElement(ModernNames.PackageNames.LabelElement);

        labelElement.AddAttribute(ModernNames.PackageNames.LabelCodeAttribute, label.Code);
        labelElement.AddAttribute(ModernNames.PackageNames.LabelNameAttribute, label.Name);

        // Section is optional, and both null and the empty string leave out the attribute.
        if (!string.IsNullOrEmpty(label.Section))
            labelElement.AddAttribute(ModernNames.PackageNames.LabelSectionAttribute, label.Section);

        foreach (LabelTranslation translation in label.Translations)
        {
            SerializeLabelTranslation(translation, labelElement);
        }
    }

    private static void SerializeLabelTranslation(LabelTranslation translation, XElement element)
    {
        XElement translationElement = element.AddElement(ModernNames.PackageNames.LabelTranslationElement);

        // Each translation becomes a child element of its label. The culture's ToString result
        // goes in an attribute, and the translated text is the element's content.
        translationElement.AddAttribute(ModernNames.PackageNames.LabelTranslationCulture, translation.Culture.ToString());
        translationElement.Value = translation.Text;
    }

    private static void SerializeAppProperties(ApplicationPropertyCollection appProperties, XElement element)
    {
        if (appProperties.Count == 0)
            return;

        var appPropertiesElement = element.AddElement(ModernNames.PackageNames.ApplicationPropertyRootElement);

        foreach (var appProperty in appProperties)
        {
            var appPropertyElement = appPropertiesElement.AddElement(ModernNames.PackageNames.ApplicationPropertyElement);
            appPropertyElement.AddAttribute(ModernNames.PackageNames.ApplicationPropertyNameAttribute, appProperty.Name);
            appPropertyElement.AddAttribute(ModernNames.PackageNames.ApplicationPropertyValueAttribute, appProperty.Value);
            // Visible follows the same rule as IsPrimary: it is written only when true, so its
            // absence means false.
            if (appProperty.Visible)
                appPropertyElement.AddAttribute(ModernNames.PackageNames.ApplicationPropertyVisibleAttribute, appProperty.Visible);
        }
    }

    private static void SerializePreviewCultures(System.Collections.Generic.List<System.Globalization.CultureInfo> previewCultures, XElement element)
    {
        if (previewCultures.Count == 0) return;

        var previewCulturesElement = element.AddElement(ModernNames.PackageNames.PreviewCulturesRootElement);
        foreach (var previewCulture in previewCultures)
        {
            var previewCultureElement = previewCulturesElement.AddElement(ModernNames.PackageNames.PreviewCultureElement);
            // Each preview culture is stored by name as element text, not as an attribute.
            previewCultureElement.Value = previewCulture.Name;
        }
    }
}
