/*
 * Parses strings into enum values without throwing on bad input: blank text or anything Enum.Parse
 * rejects yields false with result set to default.
 */
using System;

internal static class EnumParser
{
	public static bool TryParseEnum<TEnum>(string value, out TEnum result) where TEnum : struct
	{
		// Matching is case-sensitive in this overload.
		return TryParseEnum<TEnum>(value, false, out result);
	}

	public static bool TryParseEnum<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
	{
		return TryParseCore<TEnum>(value, ignoreCase, out result);
	}

	private static bool TryParseCore<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
	{
		Type enumType = typeof(TEnum);
		// A type argument that is not an enum is the only case that throws.
		if (!enumType.IsEnum)
		{
			throw new ArgumentException(string.Format(ResourceStrings2.GetString(1197390328), enumType.FullName));
		}
		if (StringChecks.IsNullOrBlank(value))
		{
			result = default(TEnum);
			return false;
		}
		try
		{
			// Enum.Parse also accepts numeric text, so "5" succeeds even when no member has that
			// value.
			result = (TEnum)Enum.Parse(enumType, value, ignoreCase);
			return true;
		}
		catch (Exception)
		{
			result = default(TEnum);
			return false;
		}
	}
}
