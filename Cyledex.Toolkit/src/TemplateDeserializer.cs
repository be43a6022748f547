/*
 * Excel flavour of ModelDataDeserializer: it builds an ExcelReportTemplate and reads the
 * Excel-only XML attributes of model objects. Elements get a tagging shape or a named range as an
 * attached property, and repeaters also get repeat direction and mode. Visual format overrides get
 * an optional target object and property, and story identifiers become SheetStoryIdentifier
 * values. Serialized codes are turned into objects through RepeatDirection, RepeatMode and
 * ExcelDocumentObjectPropertyProvider.
 */
using Cyledex.Toolkit.Reporting.Data.DataSourcePackage;
using ScriptingLanguage = Cyledex.Toolkit.Reporting.Model.ScriptingLanguage;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.TemplateManagement;
using Cyledex.Xml;
using System;
using System.Xml.Linq;
using AttachedProperties = Cyledex.Toolkit.Reporting.Excel.Model.AttachedProperties;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData.Serialization.V2;

internal sealed class TemplateDeserializer : ModelDataDeserializer
{
  protected override ReportTemplate CreateTemplate(
    string path,
    bool isEncrypted,
    ScriptingLanguage scriptingLanguage,
    ProductType producType,
    Version formatVersion,
    Version productVersion,
    DataSourcePackage dataSourcePackage,
    UISettings uiSettings)
  {
    // All arguments pass through unchanged.
    return new ExcelReportTemplate(path, isEncrypted, scriptingLanguage, producType, formatVersion, productVersion, dataSourcePackage, uiSettings);
  }

  protected override void DeserializeModelObjectAttachedProperties(
    ModelDataObject mdo,
    XElement serializedModelDataObject)
  {
    // Model objects that are not Element get no Excel attached properties here.
    if (mdo is Cyledex.Toolkit.Reporting.Model.DataObjects.Element obj)
    {
      // Exactly one of the two tagging attributes is read, chosen by whether the element is
      // shape-based.
      if (TaggingElementShape.IsShapeBasedTaggingElement(obj))
      {
        TaggingElementShape result;
        // Text that TryParse rejects throws, with the element Id and the attribute name in the
        // message.
        if (!TaggingElementShape.TryParse(serializedModelDataObject.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames.elm.excel._ElementTaggingElementShape), out result))
          throw new Exception(string.Format(ResourceStrings2.DecodeString(1197413672), (object) obj.Id, (object) SerializationV2Names.ModelDataNames.elm.excel._ElementTaggingElementShape) + ResourceStrings2.DecodeString(1197413638));
        // Stored as the TaggingElementShape attached property of the element.
        mdo.SetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.Element, TaggingElementShape>(AttachedProperties.TaggingElementShape, result);
      }
      else
      {
        TaggingElementNamedRange result;
        // Same check as the shape branch, for the named-range attribute.
        if (!TaggingElementNamedRange.TryParse(serializedModelDataObject.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames.elm.excel._ElementTaggingElementNamedRange), out result))
          throw new Exception(string.Format(ResourceStrings2.DecodeString(1197413672), (object) obj.Id, (object) SerializationV2Names.ModelDataNames.elm.excel._ElementTaggingElementNamedRange) + ResourceStrings2.DecodeString(1197413638));
        mdo.SetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.Element, TaggingElementNamedRange>(AttachedProperties.TaggingElementNamedRange, result);
      }
      // Only RepeaterElementModel objects also read repeat direction and mode.
      if (mdo is RepeaterElementModel)
      {
        // The attribute is read as a RepeatDirectionCode via OoxmlRepeatDirectionCode, then mapped
        // to a RepeatDirection; a code without a match throws, naming the enum type and the value.
        RepeatDirectionCode attributeEnumOrThrow1 = serializedModelDataObject.GetAttributeEnumOrThrow<RepeatDirectionCode, OoxmlRepeatDirectionCode>(SerializationV2Names.ModelDataNames.elm.excel._ElementRepeatDirection);
        RepeatDirection result;
        if (!RepeatDirection.TryGetByCode(attributeEnumOrThrow1, out result))
          throw new Exception(string.Format(ResourceStrings2.DecodeString(1197391809), (object) typeof (RepeatDirectionCode), (object) attributeEnumOrThrow1));
        mdo.SetAttachedPropertyValue<RepeaterElement, RepeatDirection>(AttachedProperties.RepeatDirection, result);
        // Repeat mode follows the same read, map and throw steps as direction.
        RepeatModeCode attributeEnumOrThrow2 = serializedModelDataObject.GetAttributeEnumOrThrow<RepeatModeCode, OoxmlRepeatModeCode>(SerializationV2Names.ModelDataNames.elm.excel._ElementRepeatMode);
        RepeatMode result1;
        if (!RepeatMode.TryGetByCode(attributeEnumOrThrow2, out result1))
          throw new Exception(string.Format(ResourceStrings2.DecodeString(1197391809), (object) typeof (RepeatModeCode), (object) attributeEnumOrThrow2));
        mdo.SetAttachedPropertyValue<RepeaterElement, RepeatMode>(AttachedProperties.RepeatMode, result1);
      }
    }
  }

  protected override void DeserializeVisualFormatOverrideTargetDocumentObjectAndProperty(
    DocumentObjectPropertyOverride2 vfo,
    XElement serializedVFO)
  {
    // Both attributes are optional and independent: when TryGetAttributeEnum returns false, that
    // member of vfo is left as it was.
    if (serializedVFO.TryGetAttributeEnum<ExcelDocumentObjectCode, ExcelDocumentObjectCodeValue>(SerializationV2Names.ModelDataNames.elm.excel._VisualFormatOverrideTargetObject, out ExcelDocumentObjectCode objectCode))
      vfo.TargetObject = (ExcelDocumentObjectPropertyProvider.Instance.GetDocumentObjectByCode(objectCode));
    if (!serializedVFO.TryGetAttributeEnum<ExcelDocumentObjectPropertyCode, ExcelPropertyCodeSerializer>(SerializationV2Names.ModelDataNames.elm.excel._VisualFormatOverrideFormatProperty, out ExcelDocumentObjectPropertyCode propertyCode))
      return;
    vfo.TargetProperty = (ExcelDocumentObjectPropertyProvider.Instance.GetDocumentObjectPropertyByCode(propertyCode));
  }

  /// <summary>
  /// The sheet story identifier takes its string and its integer order index from two attributes of
  /// src.
  /// </summary>
  protected override IStoryIdentifier DeserializeStoryIdentifier(XElement src, int i) => new SheetStoryIdentifier(src.GetAttributeStringOrThrow(SerializationV2Names.ModelDataNames.elm.excel._StoryIdentifier), src.GetAttributeIntegerOrThrow(SerializationV2Names.ModelDataNames.elm.excel._StoryOrderIndex));
}
