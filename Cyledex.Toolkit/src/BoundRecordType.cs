/*
 * Exposes a template execution context's variables to Power Fx as a record type. Field names come
 * from the context's raw variable map, and each field's type is read from the variable's current
 * FormulaValue when it is looked up. Equality ignores the context, so any two instances compare
 * equal.
 */
using System;
using System.Collections.Generic;
using Microsoft.PowerFx.Types;

internal sealed class BoundRecordType : RecordType
{
    private readonly TemplateExecutionContext context;

    public BoundRecordType(TemplateExecutionContext grp)
    {
        context = grp;
    }

    public override string UserVisibleTypeName => ResourceStrings2.DecodeString(1197411152);

    public override IEnumerable<string> FieldNames => context.VariablesMappingRaw.Keys;

    public override bool TryGetFieldType(string fieldName, out FormulaType type)
    {
        // An unknown name logs a warning and reports Blank instead of throwing.
        if (!context.TryGetVariable(fieldName, out var value))
        {
            context.LogWarning(ResourceStrings2.DecodeString(1197410749) + fieldName + ResourceStrings2.DecodeString(1197410797));
            type = FormulaType.Blank;

            return false;
        }

        if (value == null)
        {
            throw new Exception(ResourceStrings2.DecodeString(1197410621));
        }

        // A null or non-FormulaValue variable throws, because no Power Fx type can be taken from
        // it.
        if (!(value is FormulaValue v))
        {
            throw new Exception(
                string.Format(ResourceStrings2.DecodeString(1197410672), value, ResourceStrings2.DecodeString(1197408516)));
        }

        type = v.Type;

        return true;
    }

    public override bool Equals(object other)
    {
        return GetType() == other?.GetType();
    }

    public override int GetHashCode()
    {
        return GetType().GetHashCode();
    }
}
