/*
 * Plugs into ModelDataDeserializer through its overrides to produce WordReportTemplate instances.
 * It creates the template from the deserialized header values, normalizes element ids, and reads
 * the attributes specific to this template kind: repeater modes, visual format override targets
 * and story identifiers. Missing required attributes and codes without a match raise exceptions,
 * while optional ones fall back to a default or are left unset.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Word.Model;
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using AttachedProperties = Cyledex.Toolkit.Reporting.Word.Model.AttachedProperties;

internal sealed class TemplateModelDeserializer : ModelDataDeserializer
{
    protected override ReportTemplate CreateTemplate(string templateIdentifier, bool isTemplateConvertible,
        ScriptingLanguage scriptingLanguage, ProductType productType,
        Version productVersion, Version minOutputDocumentProductVersion, DataSourcePackage dataSourcePackage,
        UISettings templateUISettings)
    {
        return new WordReportTemplate(templateIdentifier, isTemplateConvertible, scriptingLanguage, productType,
            productVersion, minOutputDocumentProductVersion, dataSourcePackage, templateUISettings);
    }

    protected override void OnElementIdDeserialized(ref string elementId)
    {
        // The id must parse as an unsigned 32-bit integer and is rewritten in invariant form, so
        // "007" becomes "7", while "-1" or "abc" throws.
        uint id;
        if (!uint.TryParse(elementId, out id))
            throw new Exception("Invalid element id: " + elementId + ".");
        elementId = id.ToString(CultureInfo.InvariantCulture);
    }

    protected override void DeserializeModelObjectAttachedProperties(ModelDataObject modelDataObject, XElement xElement)
    {
        // Only repeater models receive attached properties here, and all other model objects pass
        // through untouched.
        if (modelDataObject is RepeaterElementModel)
        {
            // The repeat mode attribute must be present, and its code must map to a RepeatMode, or
            // an exception is raised.
            RepeatModeCode repeatModeCode = xElement.GetAttributeEnumOrThrow<RepeatModeCode, RepeatModeCodeConverter>(SerializationV2Names.ModelDataNames.elm.word._RepeaterElementRepeatMode);
            RepeatMode repeatMode;

            if (!RepeatMode.TryGetByCode(repeatModeCode, out repeatMode))
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197391809), typeof(RepeatModeCode), repeatModeCode));

            modelDataObject.SetAttachedPropertyValue(AttachedProperties.RepeatMode, repeatMode);

            // The section repeat mode is optional and falls back to ExitSection when the attribute
            // is absent.
            SectionRepeatMode sectionRepeatMode = xElement.GetAttributeEnum<SectionRepeatMode, SectionRepeatModeConverter>(SerializationV2Names.ModelDataNames.elm.word._RepeaterElementSectionRepeatMode) ?? SectionRepeatMode.ExitSection;
            modelDataObject.SetAttachedPropertyValue(AttachedProperties.SectionRepeatMode, sectionRepeatMode);
        }
    }

    protected override void DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride2 visualFormatOverride, XElement xVisualFormatOverride)
    {
        WordDocumentObjectCode documentObjectCode;
        // Target object and target property are read independently, and an absent attribute leaves
        // that member as it was.
        if (xVisualFormatOverride.TryGetAttributeEnum<WordDocumentObjectCode, WordDocumentObjectCodeConverter>(SerializationV2Names.ModelDataNames.elm.word._VisualFormatOverrideTargetObject, out documentObjectCode))
            visualFormatOverride.TargetObject = WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(documentObjectCode);

        WordDocumentObjectPropertyCode targetDocumentObjectPropertyCode;
        if (xVisualFormatOverride.TryGetAttributeEnum<WordDocumentObjectPropertyCode, WordPropertyCodeSerializer>(SerializationV2Names.ModelDataNames.elm.word._VisualFormatOverrideFormatProperty, out targetDocumentObjectPropertyCode))
            visualFormatOverride.TargetProperty = WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectPropertyByCode(targetDocumentObjectPropertyCode);
    }

    protected override IStoryIdentifier DeserializeStoryIdentifier(XElement xStoryIdentifier, int version)
    {
        // The story type attribute is required. Body maps to BodyStoryIdentifier.Instance, and any
        // other type maps to a new SideStoryIdentifier carrying that type and the serialization
        // version.
        var wordStoryType = xStoryIdentifier.GetAttributeEnumOrThrow<StoryType, StoryTypeConverter>(SerializationV2Names.ModelDataNames.elm.word._StoryIdentifier);

        return wordStoryType == StoryType.Body ?
                    (IStoryIdentifier) BodyStoryIdentifier.Instance :
                    new SideStoryIdentifier(wordStoryType, version);
    }
}
