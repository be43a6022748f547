/// <summary>
/// Holds a single on/off text option value.
/// </summary>
internal sealed class TextOptions : ValueBase
{
	private bool m_value;

	internal TextOptions(bool value)
	{
		m_value = value;
	}

	public bool Value()
	{
		return m_value;
	}

	/// <summary>
	/// Two instances are equal when their flags match; null or any object that is not a TextOptions
	/// compares unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		TextOptions other = obj as TextOptions;

		if (other == null)
			return false;

		return Value() == other.Value();
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings.GetString(1626338052), Value());
	}

	/// <summary>
	/// The casts to object keep the null checks from re-entering this operator; two nulls are
	/// equal, one null is not, otherwise Equals decides.
	/// </summary>
	public static bool operator ==(TextOptions left, TextOptions right)
	{
		if ((object)left == null && (object)right == null)
			return true;

		if ((object)left == null || (object)right == null)
			return false;

		return left.Equals(right);
	}

	public static bool operator !=(TextOptions left, TextOptions right)
	{
		return !(left == right);
	}
}
