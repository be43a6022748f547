/*
 * Presents a TemplateExecutionContext's variables to Power Fx as a record, looking each field up
 * in the context at the moment it is read.
 */
using System;
using Microsoft.PowerFx.Types;

sealed class BindingRecordValue : RecordValue
{
	readonly TemplateExecutionContext executionContext;
	public BindingRecordValue(TemplateExecutionContext executionContext)
		: base(new BoundRecordType(executionContext))
	{
		this.executionContext = executionContext;
	}

	protected override bool TryGetField(FormulaType type, string name, out FormulaValue result)
	{
		object value;
		// Never returns false: a missing name, a null value or a value that is not already a
		// FormulaValue all throw, so no conversion happens here.
		if (!executionContext.TryGetVariable(name, out value))
		{
			throw new Exception(string.Concat(ResourceStrings2.DecodeString(1197410749), name, ResourceStrings2.DecodeString(1197410797)));
		}

		if (value == null)
		{
			throw new Exception(ResourceStrings2.DecodeString(1197411983));
		}

		if (!(value is FormulaValue))
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197412073), value, ResourceStrings2.DecodeString(1197408516)));
		}

		result = (FormulaValue)value;
		return true;
	}
}
