using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Encodes Code 93 barcodes with full ASCII support.
/// </summary>
internal sealed class Code93Encoder : ContentBase
{
	static private readonly IList<BarcodeFormat> symbologies = new List<BarcodeFormat> { BarcodeFormat.CODE_93 };

	/// <summary> Retrieves the supported barcode formats
	/// </summary>
	protected override IList<BarcodeFormat> Symbologies()
	{
		return symbologies;
	}

	/// <summary>
	/// Encodes the text to barcode values, including both check characters and the termination bar
	/// </summary>
	/// <param name="text">the text to be encoded</param>
	/// <returns>barcode values for the given text</returns>
	public override bool[] __n888c3d7406168c2fafe8e732(string text)
	{
		// Expansion runs before the length check, so the 80 limit applies to the expanded text,
		// where each shifted character counts as two.
		text = EncodeFullAscii(text);
		int length = text.Length;
		if (length > 80)
		{
			throw new ArgumentException(ResourceStrings2.GetString(1197396495) + length);
		}

		// Nine modules per symbol for the data, two check characters, start and stop, plus one
		// termination bar; five characters give (5+4)*9+1 = 82.
		bool[] modules = new bool[((text.Length + 2 + 2) * 9) + 1];
		int position = 0;
		position += WritePattern(modules, position, Code93Tables.vug);

		for (int index = 0; index < length; index++)
		{
			char character = text[index];
			int characterIndex = ResourceStrings2.GetString(1197396686).IndexOf(character);
			position += WritePattern(modules, position, Code93Tables.vuf[characterIndex]);
		}

		// Check C weights characters from the right with 1 to 20, repeating.
		int checkC = ComputeChecksum(text, 20);
		position += WritePattern(modules, position, Code93Tables.vuf[checkC]);

		// C must be appended first, because check K covers the data plus C, weighted 1 to 15.
		text += ResourceStrings2.GetString(1197396686)[checkC];
		int checkK = ComputeChecksum(text, 15);
		position += WritePattern(modules, position, Code93Tables.vuf[checkK]);
		position += WritePattern(modules, position, Code93Tables.vug);

		// The single termination bar after the stop pattern fills the extra module reserved in the
		// array size.
		modules[position] = true;
		return modules;
	}

	/// <summary>
	/// Writes the given module values to the output array starting at the given offset
	/// </summary>
	/// <param name="target">the output array</param>
	/// <param name="offset">initial offset in <paramref name="target" /></param>
	/// <param name="pattern">the module values to write</param>
	/// <param name="startColor">not used</param>
	/// <returns>nine</returns>
	static protected int WritePattern(bool[] target, int offset, int[] pattern, bool startColor)
	{
		foreach (int n in pattern)
		{
			target[offset++] = n != 0;
		}

		return 9;
	}

	/// <summary>
	/// Writes the nine modules encoded in the bits of <paramref name="pattern" />, most significant bit first, to the output array
	/// starting at the given offset
	/// </summary>
	/// <param name="target">the output array</param>
	/// <param name="offset">initial offset in <paramref name="target" /></param>
	/// <param name="pattern">the bit pattern to write</param>
	/// <returns>nine</returns>
	static private int WritePattern(bool[] target, int offset, int pattern)
	{
		int n = 9;
		for (int bit = 0; bit < n; bit++)
		{
			// Most significant bit first: bit 8 of the pattern goes to offset, bit 0 to offset+8.
			int mask = pattern & (1 << ((n - 1) - bit));
			target[offset + bit] = mask != 0;
		}

		return n;
	}

	/// <summary>
	/// Maps each character 0..127 to one base character or a shift letter (a, b, c or d) plus one
	/// base character; anything above 127 throws. The builder capacity covers the worst case of two
	/// output characters per input.
	/// </summary>
	static internal string EncodeFullAscii(string text)
	{
		int length = text.Length;
		StringBuilder result = new StringBuilder(length * 2);
		for (int index = 0; index < length; index++)
		{
			char character = text[index];
			switch (character)
			{
				case (char)0:
					result.Append(ResourceStrings2.GetString(1197396923));
					continue;
				case ' ':
				case '$':
				case '%':
				case '+':
					result.Append(character);
					continue;
			}

			if (character > 0 && character <= 26)
			{
				result.Append('a');
				// Character 1 becomes "aA" and 26 becomes "aZ".
				result.Append((char)('A' + character - 1));
			}
			else if (character > 26 && character <= 31)
			{
				result.Append('b');
				result.Append((char)('A' + (character - 27)));
			}
			else if (character > 31 && character <= ',')
			{
				result.Append('c');
				// Space, $, % and + never reach this branch because the switch already passed them
				// through; '!' (33) becomes "cA", ',' (44) becomes "cL".
				result.Append((char)('A' + (character - 33)));
			}
			else if (character > ',' && character <= '9')
			{
				// '-', '.', '/' and digits pass through uncoded
				result.Append(character);
			}
			else if (character == ':')
			{
				result.Append(ResourceStrings2.GetString(1197396912));
			}
			else if (character > ':' && character <= '?')
			{
				// punctuation between 9 and A-Z
				result.Append('b');
				// ';' (59) becomes "bF", '?' (63) becomes "bJ".
				result.Append((char)('F' + (character - 59)));
			}
			else if (character == '@')
			{
				result.Append(ResourceStrings2.GetString(1197396873));
			}
			else if (character > '@' && character <= 'Z')
			{
				// A-Z pass through uncoded
				result.Append(character);
			}
			else if (character > 'Z' && character < '`')
			{
				// punctuation between Z and a-z
				result.Append('b');
				// '[' becomes "bK".
				result.Append((char)('K' + (character - '[')));
			}
			else if (character == '`')
			{
				result.Append(ResourceStrings2.GetString(1197396870));
			}
			else if (character > '`' && character <= 'z')
			{
				result.Append('d');
				result.Append((char)('A' + (character - 'a')));
			}
			else if (character > 'z' && character <= 127)
			{
				result.Append('b');
				// '{' becomes "bP" and 127 becomes "bT".
				result.Append((char)('P' + (character - '{')));
			}
			else
			{
				throw new ArgumentException(ResourceStrings2.GetString(1197403459) + character + ResourceStrings2.GetString(1197405337));
			}
		}

		return result.ToString();
	}

	static private int ComputeChecksum(string text, int maxWeight)
	{
		// The weight wraps to 1 after maxWeight; with 15, the 16th character from the right again
		// gets weight 1.
		int weight = 1;
		int sum = 0;
		for (int index = text.Length - 1; index >= 0; index--)
		{
			int value = ResourceStrings2.GetString(1197396686).IndexOf(text[index]);
			sum += (value * weight);

			weight = weight + 1;
			if (weight > maxWeight)
			{
				weight = 1;
			}
		}

		// The result is always in 0..46, an index into the character set.
		return sum % 47;
	}
}
