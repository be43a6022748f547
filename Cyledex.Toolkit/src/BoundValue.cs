/*
 * Describes a typed property key with a default value, kind, merge mode and optional accessor
 * delegates. The short constructors chain into a private one that leaves position at -1 and the
 * declaring type null, and that derives the kind from TValue. Register later fills in both and,
 * when no label was given, takes one from the field name.
 */
using System;

/// <summary>
/// Holds one bound value together with its position, label, kind, scope, parameter type and
/// accessor delegates. A key made by a field initializer without them takes its position and
/// declaring type when DocumentObject first sizes that type; its kind follows the value type:
/// styles, lists and list levels are references, other document objects owned children.
/// </summary>
internal sealed class PropertyKey<TValue> : FormatOverride, IRegistrableKey
{
	/// <summary>
	/// Stays -1 from the short constructors until Register assigns the field's position.
	/// </summary>
	private int position;

	private string label;

	private PropertyKind kind;

	private Type valueType;

	private PropertyOptions scope;

	/// <summary>
	/// Holds the declaring type, not a parameter type: Register writes it and GetDeclaringType
	/// reads it.
	/// </summary>
	private Type parameterType;

	private TValue value;

	private Delegate getter;

	private Delegate setter;

	public int GetPosition() => position;

	public string GetLabel() => label;

	internal PropertyKey(int line, string cell, PropertyKind kind, PropertyOptions scope, Type paramType, TValue value, Delegate getter, Delegate setter)
	{
		position = line;
		label = cell;
		valueType = typeof(TValue);
		this.kind = kind;
		this.scope = scope;
		parameterType = paramType;
		this.value = value;
		this.getter = getter;
		this.setter = setter;
	}

	internal PropertyKey()
		: this(null, default(TValue), null)
	{
	}

	internal PropertyKey(string label)
		: this(label, default(TValue), null)
	{
	}

	internal PropertyKey(string label, TValue value)
		: this(label, value, null)
	{
	}

	internal PropertyKey(Func<Cyledex.Toolkit.Documents.DocumentObject, TValue> getter)
		: this(null, default(TValue), getter)
	{
	}

	internal PropertyKey(string label, Func<Cyledex.Toolkit.Documents.DocumentObject, TValue> getter)
		: this(label, default(TValue), getter)
	{
	}

	internal PropertyKey(FormatOverride compositeKey, string label, Func<TValue, bool> validate)
		: this(label, default(TValue), null)
	{
	}

	private PropertyKey(string label, TValue value, Delegate getter)
		: this(-1, label, KindOf(typeof(TValue)), PropertyOptions.FirstOccurrence, null, value, getter, null)
	{
	}

	/// <summary>
	/// The tests run in order, so a Style, List or ListLevel counts as a Reference even if it also
	/// passes a later test; int, for example, falls through to Normal.
	/// </summary>
	private static PropertyKind KindOf(Type type)
	{
		if (typeof(Cyledex.Toolkit.Documents.Style).IsAssignableFrom(type) || typeof(Cyledex.Toolkit.Documents.List).IsAssignableFrom(type) || typeof(Cyledex.Toolkit.Documents.ListLevel).IsAssignableFrom(type))
			return PropertyKind.Reference;
		if (typeof(Cyledex.Toolkit.Documents.CompositeFormatPropertyObject).IsAssignableFrom(type))
			return PropertyKind.CompositeFormatProperty;
		return typeof(Cyledex.Toolkit.Documents.DocumentObject).IsAssignableFrom(type) ? PropertyKind.TreeNode : PropertyKind.Normal;
	}

	public void Register(Type declaringType, int position, string fieldName)
	{
		parameterType = declaringType;
		this.position = position;
		// An explicit label is kept; otherwise a trailing "Property" (8 chars) is cut, so
		// "FontSizeProperty" becomes "FontSize" and "Bold" stays "Bold".
		if (label == null)
			label = fieldName.EndsWith("Property") ? fieldName.Substring(0, fieldName.Length - 8) : fieldName;
	}

	public Type GetPropertyType()
	{
		return valueType;
	}

	public Type GetDeclaringType()
	{
		return parameterType;
	}

	public PropertyKind GetKind() => kind;

	public PropertyOptions GetMergeMode() => scope;

	public TValue GetValue()
	{
		return value;
	}

	public object GetDefaultValue()
	{
		return value;
	}

	public Delegate GetGetter() => getter;

	public Delegate GetSetter() => setter;

	public override string ToString()
	{
		// Needs the declaring type set by the full constructor or by Register; while it is null,
		// reading Name throws.
		return parameterType.Name + ResourceStrings2.DecodeString(1197406604) + label;
	}
}

/// <summary>
/// Being non-generic, it lets one caller register keys of any TValue.
/// </summary>
internal interface IRegistrableKey
{
	void Register(Type declaringType, int position, string fieldName);
}
