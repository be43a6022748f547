using System.Xml.Linq;
using Cyledex;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Xml;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
    /// <summary>Reads one format of template model data into a <see cref="ReportTemplate"/>.</summary>
    internal interface IModelDataDeserializer
    {
        /// <summary>
        /// With <paramref name="loadHeaderOnly"/> only the header (revision id, versions) is read
        /// and the result carries no template.
        /// </summary>
        ModelDataDeserializationResult Deserialize(XDocument modelDataXDocument, bool loadHeaderOnly);
    }

    /// <summary>Writes a template's model data in one format.</summary>
    internal interface IModelDataSerializer
    {
        XDocument Serialize();
    }
}

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization
{
    // Text forms of the model enums in version 2 model data. The original text tables are not in
    // the sources; these write the enum member names (a stand-in, named in the README).

    /// <summary>Scripting language as "XPath" or "PowerFx".</summary>
    internal sealed class ScriptingLanguage2 : EnumSerialization<ScriptingLanguage2, ScriptingLanguage>
    {
        protected override string Map(ScriptingLanguage value) => value switch
        {
            ScriptingLanguage.XPath => "XPath",
            ScriptingLanguage.PowerFx => "PowerFx",
            _ => throw new InvalidValueException<ScriptingLanguage>(value),
        };
    }

    /// <summary>Summary field aggregate function by member name ("Sum", "Average", ...).</summary>
    internal sealed class AggregateFunction2 : EnumSerialization<AggregateFunction2, AggregateFunction>
    {
        protected override string Map(AggregateFunction value) => value switch
        {
            AggregateFunction.Sum => "Sum",
            AggregateFunction.Average => "Average",
            AggregateFunction.Min => "Min",
            AggregateFunction.Max => "Max",
            AggregateFunction.StdDev => "StdDev",
            AggregateFunction.Count => "Count",
            AggregateFunction.First => "First",
            AggregateFunction.Last => "Last",
            _ => throw new InvalidValueException<AggregateFunction>(value),
        };
    }

    /// <summary>Sub-document format as "DocX" or "Html".</summary>
    internal sealed class SubDocumentFormat2 : EnumSerialization<SubDocumentFormat2, SubDocumentFormat>
    {
        protected override string Map(SubDocumentFormat value) => value switch
        {
            SubDocumentFormat.DocX => "DocX",
            SubDocumentFormat.Html => "Html",
            _ => throw new InvalidValueException<SubDocumentFormat>(value),
        };
    }
}

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData.Serialization.V1
{
    /// <summary>Schema format of a version 1 data source.</summary>
    internal enum DataFormat
    {
        None,
        Json,
        Xml,
    }
}
