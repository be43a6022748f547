using System;

/// <summary>
/// Holds one bound value together with its position, label, kind, scope, parameter type and
/// accessor delegates; all are fixed at construction.
/// </summary>
internal sealed class BoundValue<TValue> : FormatOverride
{
	private int position;

	private string label;

	private PropertyKind kind;

	private Type valueType;

	private PropertyOptions scope;

	private Type parameterType;

	private TValue value;

	private Delegate getter;

	private Delegate setter;

	public int GetPosition() => position;

	public string GetLabel() => label;

	internal BoundValue(int line, string cell, PropertyKind kind, PropertyOptions scope, Type paramType, TValue value, Delegate getter, Delegate setter)
	{
		position = line;
		label = cell;
		// The stored value type is always the generic argument, not the runtime type of the value
		// passed in.
		valueType = typeof(TValue);
		this.kind = kind;
		this.scope = scope;
		parameterType = paramType;
		this.value = value;
		this.getter = getter;
		this.setter = setter;
	}

	Type FormatOverride.__n96e146d03d5cbafa2d959601()
	{
		return valueType;
	}

	Type FormatOverride.__n1c88d787e5111888baf0eebd()
	{
		return parameterType;
	}

	public PropertyKind __nacc80ae6579ca0592ed2fb83() => kind;

	public PropertyOptions GetScope() => scope;

	public TValue GetValue()
	{
		return value;
	}

	object FormatOverride.__nde0d49a6cb02a518afe282c1()
	{
		return value;
	}

	public Delegate GetGetter() => getter;

	public Delegate GetSetter() => setter;

	public override string ToString()
	{
		// Requires a non-null parameter type; the text is its type name, a decoded separator, then
		// the label.
		return parameterType.Name + ResourceStrings2.DecodeString(1197406604) + label;
	}
}
