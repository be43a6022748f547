/*
 * Holds two value-like records used by the reporting code. ChangeTrackedStyle stores six style
 * properties, each with a flag that its setter raises, so callers can ask which properties were
 * ever assigned and whether any were. Its equality, hash and text form cover the object id, every
 * value and every flag. Pen2 is an immutable triple of an owner handle, a length element and a
 * dash style code, with equality based on the identity of the owner.
 */
using Cyledex.Toolkit.Reporting.Execution;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Each property has a paired boolean flag. Only that property's public setter raises it, and
/// nothing in this class clears it again, so a flag means "assigned at least once since
/// construction or since the copied source was".
/// </summary>
internal sealed class ChangeTrackedStyle : IEquatable<ChangeTrackedStyle>
{
	private readonly uint objectId;

	private Color fillColor;

	private bool fillColorChanged;

	private bool visible;

	private bool visibleChanged;

	private bool italic;

	private bool italicChanged;

	private bool underlined;

	private bool underlinedChanged;

	private double width;

	private bool widthChanged;

	private Color borderColor;

	private bool borderColorChanged;

	/// <summary>
	/// A new instance has default values and every flag false, so HasChanges returns false until
	/// some setter runs.
	/// </summary>
	public ChangeTrackedStyle(uint objectId)
	{
		this.objectId = objectId;
	}

	/// <summary>
	/// Copies the flags as well as the values, so a clone reports the same pending changes as its
	/// source.
	/// </summary>
	protected ChangeTrackedStyle(ChangeTrackedStyle other)
	{
		objectId = other.objectId;
		fillColor = other.fillColor;
		fillColorChanged = other.fillColorChanged;
		visible = other.visible;
		visibleChanged = other.visibleChanged;
		italic = other.italic;
		italicChanged = other.italicChanged;
		underlined = other.underlined;
		underlinedChanged = other.underlinedChanged;
		width = other.width;
		widthChanged = other.widthChanged;
		borderColor = other.borderColor;
		borderColorChanged = other.borderColorChanged;
	}

	/// <summary>
	/// Since the class is sealed and this always returns the same type, the type comparison in
	/// Equals only passes for two ChangeTrackedStyle instances.
	/// </summary>
	protected Type GetClassType()
	{
		return typeof(ChangeTrackedStyle);
	}

	public uint GetObjectId()
	{
		return objectId;
	}

	public Color GetFillColor()
	{
		return fillColor;
	}

	/// <summary>
	/// The flag is raised even when the new colour equals the current one. Setting Red over Red
	/// still makes IsFillColorChanged and HasChanges return true.
	/// </summary>
	public void SetFillColor(Color value)
	{
		fillColor = value;
		SetFillColorChanged(true);
	}

	public bool IsFillColorChanged()
	{
		return fillColorChanged;
	}

	/// <summary>
	/// Private, so the only way to raise the flag from outside is the public setter. No caller in
	/// this class ever passes false.
	/// </summary>
	private void SetFillColorChanged(bool value)
	{
		fillColorChanged = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
		SetVisibleChanged(true);
	}

	public bool IsVisibleChanged()
	{
		return visibleChanged;
	}

	private void SetVisibleChanged(bool value)
	{
		visibleChanged = value;
	}

	public bool GetItalic()
	{
		return italic;
	}

	public void SetItalic(bool value)
	{
		italic = value;
		SetItalicChanged(true);
	}

	public bool IsItalicChanged()
	{
		return italicChanged;
	}

	private void SetItalicChanged(bool value)
	{
		italicChanged = value;
	}

	public bool GetUnderlined()
	{
		return underlined;
	}

	public void SetUnderlined(bool value)
	{
		underlined = value;
		SetUnderlinedChanged(true);
	}

	public bool IsUnderlinedChanged()
	{
		return underlinedChanged;
	}

	private void SetUnderlinedChanged(bool value)
	{
		underlinedChanged = value;
	}

	public double GetWidth()
	{
		return width;
	}

	public void SetWidth(double value)
	{
		width = value;
		SetWidthChanged(true);
	}

	public bool IsWidthChanged()
	{
		return widthChanged;
	}

	private void SetWidthChanged(bool value)
	{
		widthChanged = value;
	}

	public Color GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(Color value)
	{
		borderColor = value;
		SetBorderColorChanged(true);
	}

	public bool IsBorderColorChanged()
	{
		return borderColorChanged;
	}

	private void SetBorderColorChanged(bool value)
	{
		borderColorChanged = value;
	}

	/// <summary>
	/// Returns true if any of the six flags is set. Values are never compared with their defaults,
	/// so SetVisible(false) on a new instance still counts as a change.
	/// </summary>
	public bool HasChanges()
	{
		return IsFillColorChanged() || IsVisibleChanged() || IsItalicChanged() || IsUnderlinedChanged() || IsWidthChanged() || IsBorderColorChanged();
	}

	/// <summary>
	/// Builds an opening text, appends all state through AppendState, and closes with a brace.
	/// AppendState returns true, so a space always comes before the '}'.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(ResourceStrings2.GetString(1197417328));
		stringBuilder.Append(ResourceStrings2.GetString(1197425651));
		if (AppendState(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes each labelled value and flag in a fixed order: id, fill colour, visibility, italic,
	/// underline, width, border colour, and finally the HasChanges result. The return value tells
	/// ToString that content was written.
	/// </summary>
	protected bool AppendState(StringBuilder builder)
	{
		// Throws InsufficientExecutionStackException when too little stack is left, instead of
		// risking a stack overflow while formatting.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append(ResourceStrings2.GetString(1197417305));
		builder.Append(GetObjectId().ToString());
		builder.Append(ResourceStrings2.GetString(1197416632));
		builder.Append(GetFillColor().ToString());
		builder.Append(ResourceStrings2.GetString(1197416589));
		builder.Append(IsFillColorChanged().ToString());
		builder.Append(ResourceStrings2.GetString(1197416683));
		builder.Append(GetVisible().ToString());
		builder.Append(ResourceStrings2.GetString(1197416699));
		builder.Append(IsVisibleChanged().ToString());
		builder.Append(ResourceStrings2.GetString(1197416652));
		builder.Append(GetItalic().ToString());
		builder.Append(ResourceStrings2.GetString(1197416658));
		builder.Append(IsItalicChanged().ToString());
		builder.Append(ResourceStrings2.GetString(1197416485));
		builder.Append(GetUnderlined().ToString());
		builder.Append(ResourceStrings2.GetString(1197416462));
		builder.Append(IsUnderlinedChanged().ToString());
		builder.Append(ResourceStrings2.GetString(1197416468));
		builder.Append(GetWidth().ToString());
		builder.Append(ResourceStrings2.GetString(1197416568));
		builder.Append(IsWidthChanged().ToString());
		builder.Append(ResourceStrings2.GetString(1197416513));
		builder.Append(GetBorderColor().ToString());
		builder.Append(ResourceStrings2.GetString(1197416864));
		builder.Append(IsBorderColorChanged().ToString());
		builder.Append(ResourceStrings2.GetString(1197416836));
		builder.Append(HasChanges().ToString());
		return true;
	}

	public static bool operator !=(ChangeTrackedStyle left, ChangeTrackedStyle right)
	{
		return !(left == right);
	}

	/// <summary>
	/// Two references to the same object, or two nulls, are equal. A null on the left alone gives
	/// false. Otherwise the call goes to Equals(ChangeTrackedStyle), which handles a null on the
	/// right.
	/// </summary>
	public static bool operator ==(ChangeTrackedStyle left, ChangeTrackedStyle right)
	{
		if ((object)left != right)
		{
			if ((object)left != null)
			{
				return left.Equals(right);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Mixes the type, the id and all twelve value and flag fields with the same multiplier at each
	/// step. These are exactly the fields Equals compares, so equal instances always get equal
	/// hashes.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = EqualityComparer<Type>.Default.GetHashCode(GetClassType());
		hash = hash * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(objectId);
		hash = hash * -1521134295 + EqualityComparer<Color>.Default.GetHashCode(fillColor);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(fillColorChanged);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(visible);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(visibleChanged);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(italic);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(italicChanged);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(underlined);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(underlinedChanged);
		// EqualityComparer<double>.Default follows double.Equals, so NaN widths hash alike and
		// also compare equal in Equals.
		hash = hash * -1521134295 + EqualityComparer<double>.Default.GetHashCode(width);
		hash = hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(widthChanged);
		hash = hash * -1521134295 + EqualityComparer<Color>.Default.GetHashCode(borderColor);
		return hash * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(borderColorChanged);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ChangeTrackedStyle);
	}

	/// <summary>
	/// Flags take part in equality. Two styles with identical values are unequal if one had a
	/// setter called and the other did not, for example after a copy followed by one SetWidth call.
	/// </summary>
	public bool Equals(ChangeTrackedStyle other)
	{
		if ((object)this != other)
		{
			if ((object)other != null && GetClassType() == other.GetClassType() && EqualityComparer<uint>.Default.Equals(objectId, other.objectId) && EqualityComparer<Color>.Default.Equals(fillColor, other.fillColor) && EqualityComparer<bool>.Default.Equals(fillColorChanged, other.fillColorChanged) && EqualityComparer<bool>.Default.Equals(visible, other.visible) && EqualityComparer<bool>.Default.Equals(visibleChanged, other.visibleChanged) && EqualityComparer<bool>.Default.Equals(italic, other.italic) && EqualityComparer<bool>.Default.Equals(italicChanged, other.italicChanged) && EqualityComparer<bool>.Default.Equals(underlined, other.underlined) && EqualityComparer<bool>.Default.Equals(underlinedChanged, other.underlinedChanged) && EqualityComparer<double>.Default.Equals(width, other.width) && EqualityComparer<bool>.Default.Equals(widthChanged, other.widthChanged) && EqualityComparer<Color>.Default.Equals(borderColor, other.borderColor))
			{
				return EqualityComparer<bool>.Default.Equals(borderColorChanged, other.borderColorChanged);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns an independent instance with the same id, values and flags. Later setters on either
	/// instance do not affect the other.
	/// </summary>
	public ChangeTrackedStyle Clone()
	{
		return new ChangeTrackedStyle(this);
	}
}
/// <summary>
/// Fields are set only through private setters called from the constructor, so an instance does not
/// change after it is built.
/// </summary>
internal sealed class Pen2 : RecordBase
{
	private BrushHandle owner;

	private Length2 element;

	private DashStyleCode kind;

	/// <summary>
	/// When the kind argument is omitted, it takes the default value of DashStyleCode.
	/// </summary>
	internal Pen2(BrushHandle owner, Length2 element, DashStyleCode kind = default(DashStyleCode))
	{
		SetOwner(owner);
		SetElement(element);
		SetKind(kind);
	}

	public BrushHandle GetOwner()
	{
		return owner;
	}

	private void SetOwner(BrushHandle value)
	{
		owner = value;
	}

	public Length2 GetElement()
	{
		return element;
	}

	private void SetElement(Length2 value)
	{
		element = value;
	}

	public DashStyleCode GetKind()
	{
		return kind;
	}

	private void SetKind(DashStyleCode value)
	{
		kind = value;
	}

	/// <summary>
	/// The owner is compared by reference and not by value. Element and kind are compared with
	/// their own equality operators.
	/// </summary>
	public override bool Equals(object obj)
	{
		Pen2 other = obj as Pen2;
		if (other == null)
		{
			return false;
		}
		if (ReferenceEquals(GetOwner(), other.GetOwner()) && GetElement() == other.GetElement())
		{
			return GetKind() == other.GetKind();
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Uses the identity hash of the owner to match the reference comparison in Equals. Element
		// is left out, so pens that differ only in element share a hash but are still unequal.
		return RuntimeHelpers.GetHashCode(GetOwner()) * -1521134295 + EqualityComparer<DashStyleCode>.Default.GetHashCode(GetKind());
	}

	public override string ToString()
	{
		// Formats the element first and the owner second into a format string loaded from
		// resources.
		return string.Format(ResourceStrings2.GetString(1197391769), GetElement(), GetOwner());
	}

	/// <summary>
	/// Two nulls are equal, and a single null is never equal to a pen. Any other case is decided by
	/// Equals.
	/// </summary>
	public static bool operator ==(Pen2 left, Pen2 right)
	{
		if ((object)left == null && (object)right == null)
		{
			return true;
		}
		if ((object)left == null || (object)right == null)
		{
			return false;
		}
		return left.Equals(right);
	}

	public static bool operator !=(Pen2 left, Pen2 right)
	{
		return !(left == right);
	}
}
