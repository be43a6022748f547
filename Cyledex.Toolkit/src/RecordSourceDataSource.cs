/*
 * Immutable holder that pairs a data source model with its Power Fx schema and formula value.
 * Consumers using DataSourceDefinition reach the stored schema, and the stored value as the data
 * object, through explicit interface members.
 */
using Microsoft.PowerFx.Types;

using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.PowerFx.ScriptingEngineData;

internal sealed class RecordSourceDataSource : DataSourceDefinition
{
    private readonly DataSourceModel _source;
    private readonly PowerFxEngineDataSourceSchema _schema;
    private readonly FormulaValue _value;

    public RecordSourceDataSource(DataSourceModel source, PowerFxEngineDataSourceSchema schema, FormulaValue value)
    {
        _source = source;
        _schema = schema;
        _value = value;
    }

    public DataSourceModel GetSource()
    {
        return _source;
    }

    public PowerFxEngineDataSourceSchema GetSchema2()
    {
        return _schema;
    }

    public FormulaValue GetValue()
    {
        return _value;
    }

    /// <summary>
    /// The interface form returns the same schema object as GetSchema2, typed as the general
    /// scripting engine schema.
    /// </summary>
    ScriptingEngineDataSourceSchema DataSourceDefinition.GetSchema()
    {
        return GetSchema2();
    }

    object DataSourceDefinition.Data
    {
        get { return GetValue(); }
    }
}
