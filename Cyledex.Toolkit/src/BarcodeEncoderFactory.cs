/*
 * Maps an encoder name to one of four lazily created, shared BarcodeEncoder instances, and wraps
 * each encoding call around that lookup. GetEncoder is the single lookup that every wrapper goes
 * through. It strips an optional leading marker, returns a cached encoder, returns null for a set
 * of names that need no encoding, and throws for any other name. The wrappers return null when the
 * lookup gives null, and the ContentItem overload chains encoders across a container's children.
 */
using System;

internal static class BarcodeEncoderFactory
{
	/// <summary>
	/// These cache fields are filled on first use by both GetEncoder and the GetEncoderA–D
	/// accessors, so either path returns the same instance. There is no locking, so concurrent
	/// first calls can each create an instance, and the last assignment wins.
	/// </summary>
	private static PassThroughEncoder passThroughEncoder;
	private static TextEncoder textEncoder;
	private static UnicodeEncoder unicodeEncoder;
	private static AsciiEncoder asciiEncoder;

	public static BarcodeEncoder GetEncoder(string name)
	{
		// A null name throws here. When the marker matches, Substring(1) drops exactly one leading
		// character, so the marked and unmarked forms reach the same comparisons below.
		if (name.StartsWith(ResourceStrings2.DecodeString(1197406596)))
		{
			name = name.Substring(1);
		}

		if (name == ResourceStrings2.DecodeString(1197366209) || name == ResourceStrings2.DecodeString(1197366079))
		{
			return passThroughEncoder ?? (passThroughEncoder = new PassThroughEncoder());
		}
		if (name == ResourceStrings2.DecodeString(1197366041) || name == ResourceStrings2.DecodeString(1197366069))
		{
			return textEncoder ?? (textEncoder = new TextEncoder());
		}
		if (name == ResourceStrings2.DecodeString(1197366019) || name == ResourceStrings2.DecodeString(1197366125))
		{
			return unicodeEncoder ?? (unicodeEncoder = new UnicodeEncoder());
		}
		if (name == ResourceStrings2.DecodeString(1197365425) || name == ResourceStrings2.DecodeString(1197366109))
		{
			return asciiEncoder ?? (asciiEncoder = new AsciiEncoder());
		}
		// These six names are accepted but map to no encoder. The null result makes every wrapper
		// below return null instead of encoding.
		if (name == ResourceStrings2.DecodeString(1197366058)
			|| name == ResourceStrings2.DecodeString(1197365390)
			|| name == ResourceStrings2.DecodeString(1197365392)
			|| name == ResourceStrings2.DecodeString(1197366141)
			|| name == ResourceStrings2.DecodeString(1197366093)
			|| name == ResourceStrings2.DecodeString(1197365411))
		{
			return null;
		}
		throw new NotImplementedException(ResourceStrings2.DecodeString(1197365484) + name);
	}

	public static PassThroughEncoder GetEncoderA()
	{
		return passThroughEncoder ?? (passThroughEncoder = new PassThroughEncoder());
	}

	public static TextEncoder GetEncoderB()
	{
		return textEncoder ?? (textEncoder = new TextEncoder());
	}

	public static UnicodeEncoder GetEncoderC()
	{
		return unicodeEncoder ?? (unicodeEncoder = new UnicodeEncoder());
	}

	public static AsciiEncoder GetEncoderD()
	{
		return asciiEncoder ?? (asciiEncoder = new AsciiEncoder());
	}

	public static byte[] EncodeBytes(byte[] data, string encoderName)
	{
		BarcodeEncoder encoder = GetEncoder(encoderName);
		if (encoder != null)
		{
			return encoder.GetBytes(data);
		}
		return null;
	}

	public static byte[] EncodeBytes(string text, string encoderName)
	{
		BarcodeEncoder encoder = GetEncoder(encoderName);
		if (encoder != null)
		{
			return encoder.GetBytes(text);
		}
		return null;
	}

	public static byte[] Encode(byte[] data, string encoderName, PlaceholderType placeholderType)
	{
		BarcodeEncoder encoder = GetEncoder(encoderName);
		if (encoder != null)
		{
			return encoder.Encode(data, placeholderType);
		}
		return null;
	}

	public static byte[] Encode(byte[] data, string encoderName)
	{
		BarcodeEncoder encoder = GetEncoder(encoderName);
		if (encoder != null)
		{
			return encoder.Encode(data, null);
		}
		return null;
	}

	/// <summary>
	/// A NumericValue2's text is used as the encoder name. A SectionContainer threads data through
	/// its children in order, so children [A, B] give B(A(data)). An empty container returns data
	/// unchanged, and a null from one child becomes the input of the next. Any other item type
	/// yields null.
	/// </summary>
	public static byte[] Encode(byte[] data, ContentItem item)
	{
		byte[] result = null;
		if (item is NumericValue2)
		{
			BarcodeEncoder encoder = GetEncoder(item.ToString());
			if (encoder != null)
			{
				result = encoder.Encode(data);
			}
		}
		else if (item is SectionContainer container)
		{
			foreach (ContentItem child in container)
			{
				data = Encode(data, child);
			}
			result = data;
		}
		return result;
	}

	public static string EncodeToText(byte[] data, string encoderName, PlaceholderType placeholderType)
	{
		BarcodeEncoder encoder = GetEncoder(encoderName);
		if (encoder != null)
		{
			return encoder.EncodeToText(data, placeholderType);
		}
		return null;
	}

	public static string EncodeToText(byte[] data, string encoderName)
	{
		BarcodeEncoder encoder = GetEncoder(encoderName);
		if (encoder != null)
		{
			return encoder.EncodeToText(data, null);
		}
		return null;
	}
}
