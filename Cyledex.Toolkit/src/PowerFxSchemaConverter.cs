/*
 * Turns a report data source schema into a Power Fx formula type and wraps both in a
 * PowerFxEngineDataSourceSchema. A data source object is first turned into a DataSourceSchema. A
 * switch on its runtime type then picks one of three typed overloads. HDM and XML schemas go
 * through the HDM converter, which also gives option sets. .NET object schemas go through
 * FormulaTypeConverter and get no option sets. The class keeps no fields, so its one shared
 * instance can serve every caller.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.DataSources.DotNetObject;
using Cyledex.Toolkit.Reporting.Model.XPath;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;
using System;

internal sealed class PowerFxSchemaConverter : DataValueMarshaller
{
    /// <summary>
    /// The private constructor leaves the static Instance as the only object of this class.
    /// </summary>
    private PowerFxSchemaConverter()
    {
    }

    private static readonly PowerFxSchemaConverter Instance = new PowerFxSchemaConverter();

    public static PowerFxSchemaConverter GetInstance()
    {
        return Instance;
    }

    public PowerFxEngineDataSourceSchema ToPowerFxSchema(DataSourceBase dataSource)
    {
        var dataSourceSchema = DataSourceSchema.FromSchemaObject(dataSource);
        // The cast assumes the generic overload always returns a PowerFxEngineDataSourceSchema,
        // which it does for a non-null schema.
        return (PowerFxEngineDataSourceSchema) ToPowerFxSchema(dataSourceSchema);
    }

    /// <summary>
    /// Callers that only hold a DataValueMarshaller reach the same conversion as direct callers of
    /// ToPowerFxSchema.
    /// </summary>
    public override ScriptingEngineDataSourceSchema CreateSchema(DataSourceSchema schema) => ToPowerFxSchema(schema);

    public ScriptingEngineDataSourceSchema ToPowerFxSchema(DataSourceSchema schema)
    {
        // A null schema gives null rather than throwing.
        if (schema == null)
            return null;

        // The out array is filled by whichever typed overload the switch picks; the original
        // schema is kept next to the formula type.
        var formulaType = CreateFormulaTypeFromSchemaRoot(schema, out var optionSetImmutableArray);
        var scriptingEngineDataSourceSchema = new PowerFxEngineDataSourceSchema(schema, formulaType, optionSetImmutableArray);

        return scriptingEngineDataSourceSchema;
    }

    private Microsoft.PowerFx.Types.FormulaType CreateFormulaTypeFromSchemaRoot(DataSourceSchema schema,
        out System.Collections.Immutable.ImmutableArray<Microsoft.PowerFx.OptionSet> optionSetImmutableArray)
    {
        // Only the three concrete schema kinds convert; any other throws, including subclasses not
        // matched by an earlier case.
        switch (schema)
        {
            case HdmDataSourceSchema hdmDataSourceSchema:
                // The argument's static type is now HdmDataSourceSchema, so C# picks the typed
                // overload and does not re-enter this switch.
                return CreateFormulaTypeFromSchemaRoot(hdmDataSourceSchema, out optionSetImmutableArray);
            case XmlDataSourceSchema xmlDataSourceSchema:
                return CreateFormulaTypeFromSchemaRoot(xmlDataSourceSchema, out optionSetImmutableArray);
            case DotNetObjectDataSourceSchema dotNetObjectDataSourceSchema:
                return CreateFormulaTypeFromSchemaRoot(dotNetObjectDataSourceSchema, out optionSetImmutableArray);
            default:
                // The message names the unsupported runtime type taken from schema.GetType().
                throw new Exception(string.Format(Strings.DataSourceSchemaTypeNotSupported, schema.GetType()) +
                                    " Scripting libraries support one of the concrete HDM report source implementations." +
                                    ".");
        }
    }

    private Microsoft.PowerFx.Types.FormulaType CreateFormulaTypeFromSchemaRoot(HdmDataSourceSchema schema, out System.Collections.Immutable.ImmutableArray<Microsoft.PowerFx.OptionSet> optionSetImmutableArray)
    {
        // Only the root value type is converted; the converter fills in the option sets.
        return Cyledex.Toolkit.PowerFx.HdmToPowerFxTypeConverter.Convert(schema.RootValueType, out optionSetImmutableArray);
    }

    private Microsoft.PowerFx.Types.FormulaType CreateFormulaTypeFromSchemaRoot(XmlDataSourceSchema schema, out System.Collections.Immutable.ImmutableArray<Microsoft.PowerFx.OptionSet> optionSetImmutableArray)
    {
        // XML schemas are first converted to an HDM schema, then share the HDM conversion path.
        return Cyledex.Toolkit.PowerFx.HdmToPowerFxTypeConverter.Convert(
            XmlSchemaHelper.CreateFromSchemaSet(schema.XmlSchemaSet)
                .GetConvertedHdmDataSourceSchema(), out optionSetImmutableArray);
    }

    private Microsoft.PowerFx.Types.FormulaType CreateFormulaTypeFromSchemaRoot(DotNetObjectDataSourceSchema schema, out System.Collections.Immutable.ImmutableArray<Microsoft.PowerFx.OptionSet> optionSetImmutableArray)
    {
        // .NET object schemas yield no option sets, so an empty array is returned.
        optionSetImmutableArray = System.Collections.Immutable.ImmutableArray<Microsoft.PowerFx.OptionSet>.Empty;
        // A new converter is made on each call, so no state carries over between schemas.
        var powerFxTypeConverter = new FormulaTypeConverter();
        // The root member schema and the collection flag are passed on together to get the formula
        // type.
        return powerFxTypeConverter.ResolveFormulaType(schema.GetMemberSchema(), schema.IsCollection);
    }
}
