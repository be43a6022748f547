/*
 * Turns a data source package into one XML element tree. The root carries two namespace
 * declarations, then settings with preview cultures, application properties, labels with their
 * translations, and data sources with their XML data and schemas, in that order. Each writer takes
 * a parent element and adds its own child through AddElement, whose result becomes the parent for
 * the next level. Element and attribute names all come from LegacyNames.
 */
using Cyledex.Xml;

internal static class LegacyPackageWriter
{
    public static System.Xml.Linq.XElement BuildPackageXml(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage package)
    {
        System.Xml.Linq.XElement xElement = new System.Xml.Linq.XElement(LegacyNames.PackageElementNames.PackageRoot);
        xElement.AddNamespaceDeclarationAttribute(ResourceStrings2.GetString(1197426706), LegacyNames.TypeNames.TypesNamespace);
        xElement.AddNamespaceDeclarationAttribute(ResourceStrings2.GetString(1197426792), LegacyNames.PackageElementNames.PackageNamespace);
        WriteSettings(package, xElement);
        WriteApplicationProperties(package, xElement);
        WriteLabels(package.Labels, xElement);
        WriteDataSources(package.DataSources, xElement);
        return (xElement);
    }
    private static void WriteSettings(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage package, System.Xml.Linq.XElement parent)
    {
        System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.Settings);
        WritePreviewCultures(package.PreviewCultures, xElement);
    }
    private static void WritePreviewCultures(System.Collections.Generic.List<System.Globalization.CultureInfo> cultures, System.Xml.Linq.XElement parent)
    {
        // The PreviewCultures element is written even with no cultures, and each culture becomes a
        // child carrying its Name.
        System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.PreviewCultures);
        foreach (System.Globalization.CultureInfo item in cultures)
        {
            System.Xml.Linq.XElement xElement2 = xElement.AddElement(LegacyNames.PackageElementNames.PreviewCulture);
            xElement2.AddAttribute(LegacyNames.PackageElementNames.PreviewCultureName, item.Name);
        }
    }
    private static void WriteApplicationProperties(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage package, System.Xml.Linq.XElement parent)
    {
        // Properties is always written. Each mapping whose property the package has becomes an
        // attribute named by Key() and valued from the property looked up by Value(). Absent
        // properties are left out.
        System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.Properties);
        foreach (ApplicationPropertyMapping item in ApplicationPropertyMappings.GetAll())
        {
            if (package.ApplicationProperties.TryGetPropertyValue(item.Value(), out var value))
                xElement.AddAttribute(item.Key(), value);
        }
        // InvalidationOptions and ExtendedProperties are built detached and attached only once
        // they gained an attribute, so empty ones never appear.
        System.Xml.Linq.XElement xElement2 = new System.Xml.Linq.XElement(LegacyNames.PackageElementNames.InvalidationOptions);
        foreach (ApplicationPropertyMapping item2 in ApplicationPropertyMappings.GetInvalidationMappings())
        {
            if (package.ApplicationProperties.TryGetPropertyValue(item2.Value(), out var value2))
                xElement2.AddAttribute(item2.Key(), value2);
        }
        if (xElement2.HasElements || xElement2.HasAttributes)
            xElement.Add(xElement2);
        System.Xml.Linq.XElement xElement3 = new System.Xml.Linq.XElement(LegacyNames.PackageElementNames.ExtendedProperties);
        foreach (ApplicationPropertyMapping item3 in ApplicationPropertyMappings.GetExtendedMappings())
        {
            if (package.ApplicationProperties.TryGetPropertyValue(item3.Value(), out var value3))
                xElement3.AddAttribute(item3.Key(), value3);
        }
        if (xElement3.HasElements || xElement3.HasAttributes)
            xElement.Add(xElement3);
    }
    private static void WriteLabels(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.LabelCollection labels, System.Xml.Linq.XElement parent)
    {
        System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.Labels);
        foreach (Cyledex.Toolkit.Reporting.Data.DataSourcePackage.Label item in labels)
        {
            System.Xml.Linq.XElement xElement2 = xElement.AddElement(LegacyNames.PackageElementNames.Label);
            // Code, Name and Section map to the value, default text and English text attributes.
            // Section is skipped when null or empty.
            xElement2.AddAttribute(LegacyNames.PackageElementNames.LabelValue, item.Code);
            xElement2.AddAttribute(LegacyNames.PackageElementNames.LabelDefaultText, item.Name);
            if (!string.IsNullOrEmpty(item.Section))
                xElement2.AddAttribute(LegacyNames.PackageElementNames.LabelEnglishText, item.Section);
            // Translations go directly under the label element, one per entry, with no wrapping
            // element.
            WriteTranslations(item.Translations, xElement2);
        }
    }
    private static void WriteTranslations(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.LabelTranslationCollection translations, System.Xml.Linq.XElement parent)
    {
        foreach (Cyledex.Toolkit.Reporting.Data.DataSourcePackage.LabelTranslation item in translations)
        {
            System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.Translation);
            xElement.AddAttribute(LegacyNames.PackageElementNames.TranslationCulture, item.Culture.Name);
            xElement.AddAttribute(LegacyNames.PackageElementNames.TranslationValue, item.Text);
        }
    }
    private static void WriteDataSources(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourceCollection dataSources, System.Xml.Linq.XElement parent)
    {
        System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.DataSources);
        // An empty collection still writes an empty DataSources element.
        foreach (Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource item in dataSources)
            WriteDataSource(item, xElement);
    }
    private static void WriteDataSource(Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSource dataSource, System.Xml.Linq.XElement parent)
    {
        System.Xml.Linq.XElement xElement = parent.AddElement(LegacyNames.PackageElementNames.DataSource);
        xElement.AddAttribute(LegacyNames.PackageElementNames.DataSourceName, dataSource.Tag);
        // The data element is always written (the reader requires it); only XmlDataSourceData
        // is written into it, so a source with other data reads back with none.
        System.Xml.Linq.XElement dataElement = xElement.AddElement(LegacyNames.PackageElementNames.XmlData);
        if (dataSource.Data is Cyledex.Toolkit.Reporting.Data.DataSourcePackage.XmlDataSourceData xmlDataSourceData)
            dataElement.Add(xmlDataSourceData.XElement);
        // Only an XmlDataSourceSchema is written. Any other schema leaves no SchemaSet element.
        if (dataSource.Schema is Cyledex.Toolkit.Reporting.Data.DataSourcePackage.XmlDataSourceSchema xmlDataSourceSchema)
        {
            System.Xml.Linq.XElement xElement2 = xElement.AddElement(LegacyNames.PackageElementNames.SchemaSet);
            // The converter's top-level children are added straight under SchemaSet, so its own
            // root element isn't written. LINQ to XML adds a copy of an element that already has a
            // parent.
            System.Xml.Linq.XElement xElement3 = new SchemaXmlConverter().BuildSchemaElement(xmlDataSourceSchema.XmlSchemaSet);
            foreach (System.Xml.Linq.XElement item in xElement3.Elements())
                xElement2.Add(item);
        }
    }
}
