/*
 * Wraps template model data read from a custom XML part or an XDocument and picks the matching
 * codec by format. V2 maps to the Excel template deserializer and the Excel serializer, V1 throws
 * a not-supported exception, and any other format value throws InvalidValueException.
 */
using System;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData.Serialization.V2;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;

namespace Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData;

/// <summary>
/// Represents the information from the TemplateModelData.xml file.
/// </summary>
internal class ExcelModelData : ModelData
{
    public ExcelModelData(CustomXmlPart customXmlPart, ModelDataFormat format)
        : base(customXmlPart, format)
    {
    }

    public ExcelModelData(XDocument modelDataXDocument)
        : base(modelDataXDocument)
    {
    }
        
    /// <summary>
    /// Chooses by the Format held in the base data. V1 has no deserializer, so asking for one
    /// throws instead of returning null.
    /// </summary>
    protected override IModelDataDeserializer CreateDeserializer()
    {
        return Format switch
        {
            ModelDataFormat.V1 => throw new Exception("V1 of TemplateModelData.xml deserialization is not supported yet."),
            ModelDataFormat.V2 => new TemplateDeserializer(),
            _ => throw new InvalidValueException<ModelDataFormat>(Format),
        };
    }
        
    /// <summary>
    /// Static and tied to no loaded instance: the caller passes the format, and for V2 the
    /// serializer is bound to the given template.
    /// </summary>
    static public IModelDataSerializer CreateSerializer(ExcelTemplate template, ModelDataFormat format)
    {
        return format switch
        {
            ModelDataFormat.V1 => throw new Exception("V1 of TemplateModelData.xml deserialization is not supported yet."),
            ModelDataFormat.V2 => new ExcelModelDataSerializer(template),
            _ => throw new InvalidValueException<ModelDataFormat>(format),
        };
    }
}
