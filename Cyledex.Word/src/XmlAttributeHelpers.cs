using System;
using System.Globalization;
using System.Xml;

/// <summary>
/// Contains helper methods for XML attributes and numeric values.
/// </summary>
internal static class XmlAttributeHelpers
{
	/// <summary>
	/// Gets the trimmed value of the named attribute of the specified node.
	/// </summary>
	/// <param name="node">An <see cref="XmlNode"/> object.</param>
	/// <param name="name">The name of the attribute.</param>
	/// <returns>The trimmed attribute value or <see langword="null"/> if the attribute does not exist.</returns>
	public static string GetAttribute(this XmlNode node, string name)
	{
		return GetAttributeValue(node, name, true);
	}

	/// <summary>
	/// Gets the value of the named attribute of the specified node.
	/// </summary>
	/// <param name="node">An <see cref="XmlNode"/> object.</param>
	/// <param name="name">The name of the attribute.</param>
	/// <param name="trim">Whether the value is trimmed.</param>
	/// <returns>The attribute value or <see langword="null"/> if the attribute does not exist.</returns>
	public static string GetAttributeValue(this XmlNode node, string name, bool trim)
	{
		// Attributes is null for nodes that are not elements, so node must be an element. A
		// missing attribute gives null here, and an attribute that is present but empty gives an
		// empty string.
		XmlAttribute attribute = (XmlAttribute)node.Attributes.GetNamedItem(name);
		if (attribute == null)
		{
			return null;
		}

		// Untrimmed text keeps leading and trailing whitespace for callers that need it as
		// written.
		if (!trim)
		{
			return attribute.InnerText;
		}

		// Trim removes whitespace at both ends, so an attribute of only spaces gives an empty
		// string, not null.
		return attribute.InnerText.Trim();
	}

	public static bool IsEqualToLookupValue(string value)
	{
		// The comparison is ordinal and case-sensitive, and a null value always gives false.
		return value != null && value == StringDecoder.DecodeString(1680059545);
	}

	/// <summary>
	/// Determines whether the specified value is of a numeric type.
	/// </summary>
	public static bool IsNumericValue(object value)
	{
		// A boxed nullable that has a value boxes as its underlying type, and a null one is a null
		// reference. So the nullable checks match the same objects as the plain ones, and null
		// always gives false. Types not listed, such as char, give false.
		return value is byte || value is byte?
			|| value is short || value is short?
			|| value is ushort || value is ushort?
			|| value is int || value is int?
			|| value is uint || value is uint?
			|| value is long || value is long?
			|| value is ulong || value is ulong?
			|| value is float || value is float?
			|| value is double || value is double?
			|| value is decimal || value is decimal?;
	}

	/// <summary>
	/// Converts a numeric value to its decimal string representation in the invariant culture.
	/// </summary>
	/// <returns>The string, or <see langword="null"/> if the value is null or not numeric.</returns>
	public static string ToInvariantDecimalString(object value)
	{
		if (value == null)
		{
			return null;
		}

		// Non-numeric objects give null instead of being passed to Convert, so text such as "12"
		// is not parsed.
		if (!IsNumericValue(value))
		{
			return null;
		}

		// Every numeric type is widened to decimal first, so output never uses exponent notation
		// and always uses "." as the separator. For example, the float 0.1f gives "0.1" and the
		// int 42 gives "42". A float or double that is NaN, infinite or beyond the decimal range
		// makes Convert.ToDecimal throw OverflowException.
		return Convert.ToDecimal(value).ToString(CultureInfo.InvariantCulture);
	}
}
