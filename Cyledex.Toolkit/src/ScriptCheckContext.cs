/*
 * Supplies the record type seen when checking Power Fx formulas. Three reserved field names
 * resolve to the wrapped value type, a BoundRecordType or a DataSourcesRecordType over the shared
 * context, shadowing any same-named field. Any other name is looked up in the value type's fields
 * when that type is a record.
 */
using Microsoft.PowerFx;

internal sealed class ScriptCheckContext : Microsoft.PowerFx.Types.RecordType
{
    private readonly Microsoft.PowerFx.Types.FormulaType valueType;
    private readonly TemplateExecutionContext context;

    public ScriptCheckContext(Microsoft.PowerFx.Types.FormulaType valueType, TemplateExecutionContext context)
    {
        this.valueType = valueType;
        this.context = context;
    }

    public override bool TryGetFieldType(string name, out Microsoft.PowerFx.Types.FormulaType type)
    {
        if (name == ResourceStrings2.DecodeString(1197411143))
        {
            type = valueType;
            return true;
        }
        if (name == ResourceStrings2.DecodeString(1197411152))
        {
            type = new BoundRecordType(context);
            return true;
        }
        if (name == ResourceStrings2.DecodeString(1197422226))
        {
            type = new Cyledex.Toolkit.Reporting.Execution.PowerFx.DataSourcesRecordType(context);
            return true;
        }

        if (!(valueType is Microsoft.PowerFx.Types.RecordType recordType))
        {
            type = Microsoft.PowerFx.Types.FormulaType.Blank;
            return false;
        }
        if (!recordType.TryGetFieldType(name, out type)) return false;
        return true;
    }

    public override bool Equals(object other)
    {
        // Any two instances of this exact class compare equal whatever their value type and
        // context, and GetHashCode hashes only the type to match.
        return this.GetType().Equals(other?.GetType());
    }

    public override int GetHashCode()
    {
        return this.GetType().GetHashCode();
    }

}
