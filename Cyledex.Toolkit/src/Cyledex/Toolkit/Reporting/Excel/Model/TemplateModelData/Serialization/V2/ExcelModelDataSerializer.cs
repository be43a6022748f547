/*
 * Writes the Excel-specific parts of V2 model data XML on top of the shared Office serializer,
 * whose overridden hooks these methods are. It declares the "excel" namespace and adds each
 * element's location as a shape or named range. For repeaters it also adds direction and mode. It
 * writes the Excel object and property targets of visual format overrides, and each story's sheet
 * identifier and order index.
 */
using System;
using System.Xml.Linq;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData.Serialization.V2;
using Cyledex.Xml;

namespace Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData.Serialization.V2;

/// <summary>
/// Represents a serializer of <see cref="ExcelModelData"/> instances to XDocument.
/// </summary>
internal class ExcelModelDataSerializer : Office.Model.TemplateModelData.Serialization.V2.ModelDataSerializer
{
    public ExcelModelDataSerializer(ExcelTemplate template)
        : base(template)
    {
    }

    /// <summary>
    /// See <see cref="ModelDataSerializer.OnAddNamespaceDeclarations"/> for more details.
    /// </summary>
    protected override void OnAddNamespaceDeclarations(XElement templateXElement)
    {
        // Calling base allows adding namespaces of family-specific types like "Table" that are defined in reusable assemblies
        base.OnAddNamespaceDeclarations(templateXElement);

        // Adding built-in family-specific namespace declarations
        templateXElement.AddNamespaceDeclarationAttribute("excel", SerializationV2Names.ModelDataNames.elm.excel.NS);
    }

    /// <summary>
    /// See <see cref="ModelDataSerializer.SerializeElementAttachedProperties"/> for more details.
    /// </summary>
    protected override void SerializeElementAttachedProperties(Reporting.Model.Element element, XElement elementXElement)
    {
        // Family/use-case-specific serialization options

        if (TaggingElementShape.IsShapeBasedTaggingElement(element))
        {
            // Images and barcodes are located by drawing shape and stored as text. For example,
            // sheet Sheet1 with shape 5 becomes 'Sheet1'!5, the form TaggingElementShape.TryParse
            // reads back.
            var taggingElementShape = element.GetAttachedPropertyValue<Reporting.Model.Element, TaggingElementShape>(AttachedProperties.TaggingElementShape);
            elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm.excel._ElementTaggingElementShape, taggingElementShape.ToString());
        }
        else
        {
            // Every other element is tagged by named range. Sheet Sheet1 with range Total is
            // written as 'Sheet1'!'Total', and the quotes around both parts are required by
            // TaggingElementNamedRange.TryParse.
            var taggingElementNamedRange = element.GetAttachedPropertyValue<Reporting.Model.Element, TaggingElementNamedRange>(AttachedProperties.TaggingElementNamedRange);
            elementXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm.excel._ElementTaggingElementNamedRange, taggingElementNamedRange.ToString());
        }

        // This check is separate from the location branch above, so a repeater gets its named
        // range or shape attribute as well as the two repeat attributes.
        if (element is Reporting.Model.RepeaterElement)
        {
            var repeatDirection = element.GetAttachedPropertyValue<Reporting.Model.RepeaterElement, RepeatDirection>(AttachedProperties.RepeatDirection);
            // The second type argument names the type used to turn the direction code into
            // attribute text. Mode below follows the same pattern.
            elementXElement.AddAttribute<RepeatDirectionCode, OoxmlRepeatDirectionCode>(SerializationV2Names.ModelDataNames.elm.excel._ElementRepeatDirection, repeatDirection.Code);

            var repeatMode = element.GetAttachedPropertyValue<Reporting.Model.RepeaterElement, RepeatMode>(AttachedProperties.RepeatMode);
            elementXElement.AddAttribute<RepeatModeCode, OoxmlRepeatModeCode>(SerializationV2Names.ModelDataNames.elm.excel._ElementRepeatMode, repeatMode.Code);
        }
    }

    /// <summary>
    /// See <see cref="ModelDataSerializer.SerializeVisualFormatOverrideTargetDocumentObjectAndProperty"/> for more details.
    /// </summary>
    protected override void SerializeVisualFormatOverrideTargetDocumentObjectAndProperty(Reporting.Model.DocumentObjectPropertyOverride documentObjectPropertyOverride, XElement visualFormatOverrideXElement)
    {
        // Family/use-case specific serialization options

        if (documentObjectPropertyOverride.TargetObject is ExcelDocumentObject targetExcelObject)
        {
            // The object and property checks are independent: an override may target an Excel
            // object, an Excel property, both or neither. Only the Excel-typed parts produce
            // attributes here.
            visualFormatOverrideXElement.AddAttribute<ExcelDocumentObjectCode, ExcelDocumentObjectCodeValue>(SerializationV2Names.ModelDataNames.elm.excel._VisualFormatOverrideTargetObject, targetExcelObject.Code);
        }

        if (documentObjectPropertyOverride.TargetProperty is ExcelDocumentObjectProperty targetExcelProperty)
        {
            visualFormatOverrideXElement.AddAttribute<ExcelDocumentObjectPropertyCode, ExcelPropertyCodeSerializer>(SerializationV2Names.ModelDataNames.elm.excel._VisualFormatOverrideFormatProperty, targetExcelProperty.Code);
        }
    }

    /// <summary>
    /// See <see cref="ModelDataSerializer.SerializeStoryIdentifier"/> for more details.
    /// </summary>
    protected override void SerializeStoryIdentifier(Reporting.Model.Story story, XElement storyXElement)
    {
        // Excel stories must use a sheet identifier. Any other identifier type stops serialization
        // with an exception instead of writing a story without its sheet attributes.
        if (story.Identifier is not SheetStoryIdentifier sheetIdentifier)
        {
            throw new Exception($"The identifier of the story ({story.Identifier}) should be derived from {nameof(SheetStoryIdentifier)}.");
        }

        // Family/use-case specific serialization options

        storyXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm.excel._StoryIdentifier, sheetIdentifier.Identifier);
        // The order index is written next to the identifier, and both come from the same
        // SheetStoryIdentifier on the story.
        storyXElement.AddAttribute(SerializationV2Names.ModelDataNames.elm.excel._StoryOrderIndex, sheetIdentifier.OrderIndex);
    }
}
