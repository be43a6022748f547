/*
 * Supplies the version-1 specifics of reading a template model: the Word template type to create,
 * the body story identifier, element ID normalization, and how repeater and visual-format-override
 * attributes are read from XML. Each member overrides a hook of the base ModelDataDeserializer.
 */
using System;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Toolkit.Reporting.Word.Model;
using Cyledex.Xml;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using AttachedProperties = Cyledex.Toolkit.Reporting.Word.Model.AttachedProperties;

internal sealed class ModelDataDeserializerV1 :
    ModelDataDeserializer
{
    ///<summary>
    ///Initializes a new instance of <c>ModelDataDeserializerV1</c> class.
    ///</summary>
    public ModelDataDeserializerV1() : base()
    {
    }

    protected override ReportTemplate CreateTemplate(
        string templateToken,
        bool isDocumentTemplate,
        ScriptingLanguage scriptingLanguage,
        ProductType productType,
        Version rdlcpVersion,
        Version modelVersion,
        Cyledex.Toolkit.Reporting.Data.DataSourcePackage.DataSourcePackage dataSourcePackage,
        UISettings ui)
    { 
        // Every argument is passed through unchanged to a new WordReportTemplate.
        return new WordReportTemplate(
            templateToken,
            isDocumentTemplate,
            scriptingLanguage,
            productType,
            rdlcpVersion,
            modelVersion,
            dataSourcePackage,
            ui);
    }

    protected override IStoryIdentifier GetBodyStoryIdentifier()
    {
        // Returns the shared BodyStoryIdentifier instance rather than creating one.
        return BodyStoryIdentifier.Instance;
    }

    /// <summary>
    /// Normalizes a deserialized element ID to its invariant unsigned integer form.
    /// </summary>
    /// <param name="elementId">
    /// The deserialized element ID. Upon return, it will contain the normalized ID.
    /// </param>
    /// <exception cref="Exception">
    /// Thrown if the element ID is not an unsigned integer.
    /// </exception>
    protected override void OnElementIdDeserialized(ref string elementId)
    {
        // Element IDs must parse as UInt32. Parsing uses the current culture and formatting the
        // invariant one, so "007" becomes "7". Inputs such as "-1" or values above 4294967295
        // throw.
        if (!UInt32.TryParse(elementId, out UInt32 bn))
        {
            throw new Exception("Unable to convert element to b38 - " + elementId + ".");
        }

        elementId = bn.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    protected override void DeserializeModelObjectAttachedProperties(Cyledex.Toolkit.Reporting.Model.DataObjects.ModelDataObject dataObject, XElement element)
    {
        // Repeater
        if ((object)dataObject is RepeaterElementModel)
        {
            // When the RepeatMode attribute is not obtained, the code falls back to
            // RepeatModeCode.Auto.
            if (!element.TryGetAttributeEnum<RepeatModeCode>(TemplateXmlNames._ELM_Repeater_RepeatMode, out RepeatModeCode code))
            {
                code = RepeatModeCode.Auto;
            }

            // A code with no matching RepeatMode stops deserialization with an exception.
            if (!RepeatMode.TryGetByCode(code, out var mode))
            {
                throw new Exception(string.Format("Unable to get RepeatMode for Code {0} and Type {1}", typeof(RepeatModeCode), code));
            }

            // Both attached properties are set on every repeater, whether they were read from XML
            // or defaulted.
            dataObject.SetAttachedPropertyValue<RepeaterElement, RepeatMode>(AttachedProperties.RepeatMode, mode);

            // Section repeat mode is read through SectionRepeatModeV1Converter and falls back to
            // EntrySection when not obtained.
            if (!element.TryGetAttributeEnum<SectionRepeatMode, SectionRepeatModeV1Converter>(TemplateXmlNames._ELM_Repeater_SectionRepeatMode, out var outEnumValue))
            {
                outEnumValue = SectionRepeatMode.EntrySection;
            }
            dataObject.SetAttachedPropertyValue<RepeaterElement, SectionRepeatMode>(AttachedProperties.SectionRepeatMode, outEnumValue);
        }
    }

    protected override void DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(DocumentObjectPropertyOverride2 visualStyleOverride, XElement element)
    {
        // Target object and target property are resolved independently; each is assigned only when
        // its attribute is read, otherwise the override keeps its current value.
        if (element.TryGetAttributeEnum<WordDocumentObjectCode>(TemplateXmlNames._ELM_VisualFormatOverride_TargetWordObjectType, out var outEnumValue))
        {
            visualStyleOverride.TargetObject = WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(outEnumValue);
        }

        if (element.TryGetAttributeEnum<WordDocumentObjectPropertyCode>(TemplateXmlNames._ELM_VisualFormatOverride_FormatProperty, out var outEnumValue2))
        {
            visualStyleOverride.TargetProperty = WordDocumentObjectPropertyProvider.Instance.GetDocumentObjectPropertyByCode(outEnumValue2);
        }
    }
}
