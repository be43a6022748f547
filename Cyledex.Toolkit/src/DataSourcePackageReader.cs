/*
 * Builds a DataSourcePackage from an XML element. It checks the root name first, then fills the
 * package in a fixed order: preview cultures from the optional settings block, application
 * properties and input culture, labels with their translations, and last the data sources.
 * Required children and attributes are read through the OrThrow helpers, so a missing one aborts
 * the whole read. Optional blocks that are absent are skipped, and culture names the runtime does
 * not know are dropped. Each helper returns nothing and writes into the one package created at the
 * start, or into objects it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using Cyledex.Xml;
using PackageElementNames = LegacyNames.PackageElementNames;

static class DataSourcePackageReader
{
    /// <summary>
    /// Throws before building anything if the root name does not match. Otherwise the package
    /// starts with XPath scripting and a Product application property, and the mapped properties
    /// are added to it later.
    /// </summary>
    public static DataSourcePackage ReadDataSourcePackage(XElement element)
    {
        if (element.Name != PackageElementNames.PackageRoot)
        {
            throw new Exception($"Invalid root element '{element.Name}'" +
                                $"Expected element '{PackageElementNames.PackageRoot}'");
        }

        var dsp = new DataSourcePackage(false)
        {
            ScriptingLanguage = ScriptingLanguage.XPath,
            ApplicationProperties =
            {
                {BuiltInApplicationProperties.Product, ".NET Report Designer"},
            }
        };

        ApplyProductAdditions(dsp, element);

        ApplyProperties(dsp, element);
        ApplyLabels(dsp.Labels, element);
        ApplyDataSources(dsp.DataSources, element);

        return dsp;
    }

    private static void ApplyProductAdditions(DataSourcePackage sp, XElement source)
    {
        // The settings block is optional; without it PreviewCultures stays as the constructor left
        // it.
        var optionsRoot = source.Element(PackageElementNames.Settings);
        if (optionsRoot == null)
        {
            return;
        }
        ApplyPreviewCultures(sp, optionsRoot);
    }

    private static void ApplyPreviewCultures(DataSourcePackage sp, XElement source)
    {
        var culturesXml = source.Element(PackageElementNames.PreviewCultures);
        if (culturesXml == null)
        {
            return;
        }
        foreach (var cultureXml in culturesXml.Elements(PackageElementNames.PreviewCulture))
        {
            // A preview culture with no name attribute throws, but a name the runtime does not
            // know is skipped, so three entries with one unknown name yield two cultures.
            string cult = cultureXml.GetAttributeStringOrThrow(PackageElementNames.PreviewCultureName);
            System.Globalization.CultureInfo ci;
            try
            {
                ci = System.Globalization.CultureInfo.GetCultureInfo(cult);
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                continue;
            }
            sp.PreviewCultures.Add(ci);
        }
    }

    private static void ApplyProperties(DataSourcePackage sp, XElement source)
    {
        // Unlike the settings, label and option blocks, the properties element is required.
        var props = source.GetElementOrThrow(PackageElementNames.Properties);

        //Write user specified props:
        foreach (var documentProp in ApplicationPropertyMappings.GetAll())
        {
            // Only attributes present on the element are added; an absent attribute leaves the
            // property unset rather than empty.
            var val = props.GetAttributeString(documentProp.Key());
            if (val != null)
            {
                sp.ApplicationProperties.Add(documentProp.Value(), val);
                // The match ignores case because both sides are lowercased, so "EN-us" resolves to
                // the en-US culture; when no culture name matches, Culture is set to null.
                if (documentProp.Key() == PackageElementNames.InputCulture)
                {
                    //Set default culture normalizing the value:
                    sp.Culture = System.Globalization.CultureInfo
                        .GetCultures(System.Globalization.CultureTypes.AllCultures)
                        .FirstOrDefault(x => x.Name.ToLower() == val.ToLower());
                }
            }
        }

        //Applicatin properties are not serialized when not specified.
        var invalidationOptions = props.Element(PackageElementNames.InvalidationOptions);
        // Either option block may be absent, and ApplyOptionalProperties returns at once for a
        // null element.
        ApplyOptionalProperties(sp, invalidationOptions, ApplicationPropertyMappings.GetInvalidationMappings());

        var extendedProperties = props.Element(PackageElementNames.ExtendedProperties);
        ApplyOptionalProperties(sp, extendedProperties, ApplicationPropertyMappings.GetExtendedMappings());
    }

    private static void ApplyOptionalProperties(DataSourcePackage sp,
                                                XElement source,
                                                IEnumerable<ApplicationPropertyMapping> mappings)
    {
        if (source == null)
        {
            return;
        }
        foreach (var documentProp in mappings)
        {
            var val = source.GetAttributeString(documentProp.Key());
            if (val != null)
            {
                sp.ApplicationProperties.Add(documentProp.Value(), val);
            }
        }
    }

    private static void ApplyLabels(LabelCollection labels, XElement source)
    {
        var labelsXML = source.Element(PackageElementNames.Labels);
        if (labelsXML == null)
        {
            return;
        }
        var labelsXml = labelsXML.Elements(PackageElementNames.Label);
        foreach (var lblXml in labelsXml)
        {
            var lbl = lblXml.GetAttributeStringOrThrow(PackageElementNames.LabelValue);
            // Default text falls back to an empty string, while English text stays null when its
            // attribute is absent.
            var lblDefautlText = lblXml.GetAttributeString(PackageElementNames.LabelDefaultText) ?? string.Empty;
            var lblEnglishText = lblXml.GetAttributeString(PackageElementNames.LabelEnglishText);
            // A repeated label value is skipped, so the first occurrence and its translations win.
            if (labels.Contains(lbl))
            {
                continue;
            }
            var label = labels.Add(lbl, lblDefautlText, lblEnglishText);
            ApplyTranslations(label, lblXml);
        }
    }

    private static void ApplyTranslations(Label label, XElement source)
    {
        var transXml = source.Elements(PackageElementNames.Translation);
        foreach (var transl in transXml)
        {
            string cult = transl.GetAttributeStringOrThrow(PackageElementNames.TranslationCulture);
            System.Globalization.CultureInfo ci;
            try
            {
                ci = System.Globalization.CultureInfo.GetCultureInfo(cult);
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                continue;
            }
            // The value is read only after the culture resolves, so a translation with an unknown
            // culture is dropped even if it has no value attribute.
            string value = transl.GetAttributeStringOrThrow(PackageElementNames.TranslationValue);
            label.Translations.Add(ci, value);
        }
    }

    private static void ApplyDataSources(DataSourceCollection dataSources, XElement source)
    {
        var root = source.GetElementOrThrow(PackageElementNames.DataSources);

        var all = new List<DataSource>();
        foreach (var dsXml in root.Elements(PackageElementNames.DataSource))
        {
            //Data source:
            var dsName = dsXml.GetAttributeStringOrThrow(PackageElementNames.DataSourceName);
            // Compares against the same decoded name used further down to pick the source that
            // gets the blue icon.
            var isDefault = dsName.Equals(ResourceStrings2.DecodeString(1197426835));
            XmlSchemaSet xsdSchemaSet = null;
            var schemaXml = dsXml.Element(PackageElementNames.SchemaSet);
            if (schemaXml != null)
            {
                xsdSchemaSet = XmlSchemaBuilder.CreateSchemaSet(schemaXml.Elements());
            }
            // The XmlData element is required, but only its first child element is used as data;
            // with no child the source gets null data.
            var data = dsXml.GetElementOrThrow(PackageElementNames.XmlData).Elements().FirstOrDefault();

            DataSource ds = new DataSource(dsName,
                                           dsName,
                                           xsdSchemaSet == null ?
                                            null : XmlDataSourceSchema.From(xsdSchemaSet),
                                           data == null ? null : XmlDataSourceData.From(data),
                                           null, isDefault);
            // Sources are collected first so they can be added below in a fixed order, whatever
            // their order in the document.
            all.Add(ds);
        }

        // Only three names reach the collection, added as green, then blue, then orange; for each
        // name the first matching source wins, and sources with any other name are read but not
        // added.
        var main = all.FirstOrDefault(a => a.Name.Equals(ResourceStrings2.DecodeString(1197426818)));
        if (main != null)
        {
            main.IconColor = DataSourceIconColor.Green;
            dataSources.Add(main);
        }
        var def = all.FirstOrDefault(a => a.Name.Equals(ResourceStrings2.DecodeString(1197426835)));
        if (def != null)
        {
            def.IconColor = DataSourceIconColor.Blue;
            dataSources.Add(def);
        }
        var tot = all.FirstOrDefault(a => a.Name.Equals(ResourceStrings2.DecodeString(1197426914)));
        if (tot != null)
        {
            tot.IconColor = DataSourceIconColor.Orange;
            dataSources.Add(tot);
        }
    }
}
