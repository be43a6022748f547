/*
 * Power Fx record that boxes a single formula value: every field name known to its record type
 * reads the same stored value. A lookup first requires the name to exist in the record type and
 * throws otherwise. It then succeeds only after SetBoxingFieldValue has stored a non-null value.
 */
using Cyledex.Toolkit.PowerFx;
using Microsoft.PowerFx.Types;
using System;
using System.Diagnostics.CodeAnalysis;

internal sealed class BoxingRecordValue :
    RecordValue
{
    private FormulaValue value;

    public BoxingRecordValue(BoxingRecordType boxingRecordType) : base(boxingRecordType)
    {
    }

    /// <summary>
    /// The requested field type is ignored; only the name decides the lookup.
    /// </summary>
    protected override Boolean TryGetField(FormulaType type, String name, [NotNullWhen(true)] out FormulaValue result)
    {
        return this.TryGetFieldValue(name, out result);
    }

    public bool TryGetFieldValue(String name, [NotNullWhen(true)] out FormulaValue result)
    {
        this.EnsureFieldExists(name);
        if (this.value != null)
        {
            result = this.value ?? FormulaValue.NewBlank();
            return true;
        }

        result = null;
        return false;
    }

    private void EnsureFieldExists(String name)
    {
        if (((Microsoft.PowerFx.Types.AggregateType)this.Type).TryGetFieldType(name, out var fieldType))
            return;
        throw new Exception((("Unknown field '" + this.Type.GetName()) + "'.") + name + "'.");
    }

    public void SetBoxingFieldValue(FormulaValue boxed)
    {
        this.value = boxed;
    }
}
