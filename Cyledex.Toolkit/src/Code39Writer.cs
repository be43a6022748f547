/*
 * Turns a string into a Code 39 bar pattern, returned as a bool array. encode validates the text
 * and rewrites it through tryToConvertToExtendedMode when any character is outside
 * Code39.ALPHABET_STRING. It then lays out an asterisk, each character's pattern and a closing
 * asterisk, with one narrow space module after every pattern except the last. toIntArray unpacks
 * each nine-bit encoding into widths, and appendPattern writes them from the running position.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class Code39Writer : ContentBase
{
	private static readonly IList<BarcodeFormat> supportedFormats = new List<BarcodeFormat> { BarcodeFormat.CODE_39 };

	protected override IList<BarcodeFormat> GetSupportedFormats()
	{
		return supportedFormats;
	}

	public override bool[] encode(string contents)
	{
		int inputLength = contents.Length;
		// Up to 80 characters are accepted here; 81 or more throws before any conversion is tried.
		if (inputLength > 80)
		{
			throw new ArgumentException(
				"Requested contents should be less than 80 digits long, but got " + inputLength);
		}

		for (int i0 = 0; i0 < inputLength; i0++)
		{
			// The first character outside the alphabet converts the whole string once; the result
			// must again fit in 80 characters, and the loop then stops without checking further.
			if (Code39.ALPHABET_STRING.IndexOf(contents[i0]) < 0)
			{
				// Kept because contents is replaced on the next line, so the error can still name
				// the original character.
				char temp = contents[i0];
				contents = tryToConvertToExtendedMode(contents);
				if (contents == null)
				{
					throw new ArgumentException("Requested content contains a non-encodable character: '" + temp + "'");
				}

				inputLength = contents.Length;
				if (inputLength <= 80)
				{
					break;
				}
				else
				{
					throw new ArgumentException(
						"Requested contents should be less than 80 digits long, but got " + inputLength + " (extended full ASCII mode)");
				}
			}
		}

		int[] widths = new int[9];
		// Sized at 13 modules per character (a nine-element pattern with three wide elements is
		// 12, plus one gap) and 25 for the two asterisks and the gap after the first; e.g. "AB"
		// needs 25 + 26 = 51.
		bool[] result = new bool[25 + inputLength * 13];

		toIntArray(Code39.ASTERISK_ENCODING, widths);
		int pos = appendPattern(result, 0, widths, true);
		int[] narrowWhite = new int[]
		{
			1
		};
		pos += appendPattern(result, pos, narrowWhite, false);
		//append next character to byte matrix
		for (int i = 0; i < inputLength; i++)
		{
			int indexInString = Code39.ALPHABET_STRING.IndexOf(contents[i]);
			toIntArray(Code39.CHARACTER_ENCODINGS[indexInString], widths);
			pos += appendPattern(result, pos, widths, true);
			pos += appendPattern(result, pos, narrowWhite, false);
		}
		toIntArray(Code39.ASTERISK_ENCODING, widths);
		// The closing asterisk gets no trailing gap, so the pattern ends at the last module of the
		// array.
		appendPattern(result, pos, widths, true);

		return result;
	}

	/// <summary>
	/// Reads bits 8 down to 0 of a into toReturn[0..8], with 2 for a set bit and 1 for a clear one;
	/// e.g. 0b100000001 gives 2,1,1,1,1,1,1,1,2.
	/// </summary>
	private static void toIntArray(int a, int[] toReturn)
	{
		for (int i = 0; i < 9; i++)
		{
			int temp = a & (1 << (8 - i));
			toReturn[i] = temp == 0 ? 1 : 2;
		}
	}

	/// <summary>
	/// Maps each character to one or two alphabet characters and returns null as soon as one is
	/// above 127.
	/// </summary>
	private static string tryToConvertToExtendedMode(string contents)
	{
		int length = contents.Length;
		StringBuilder extendedContent = new StringBuilder();
		for (int i = 0; i < length; i++)
		{
			int character = contents[i];
			switch (character)
			{
				case 0:
					extendedContent.Append(ResourceStrings2.GetString(1197396707));
					break;
				case 32:
					extendedContent.Append(' ');
					break;
				case 45:
					extendedContent.Append('-');
					break;
				case 46:
					extendedContent.Append('.');
					break;
				case 64:
					extendedContent.Append(ResourceStrings2.GetString(1197396728));
					break;
				case 96:
					extendedContent.Append(ResourceStrings2.GetString(1197396721));
					break;
				default:
					// Reached only for 1..26, because 0 has its own case; e.g. 1 becomes $A and 26
					// becomes $Z.
					if (character <= 26)
					{
						extendedContent.Append('$');
						extendedContent.Append((char)('A' + (character - 1)));
					}
					else if (character < 32)
					{
						extendedContent.Append('%');
						extendedContent.Append((char)('A' + (character - 27)));
					}
					else if (character <= 44 || character == 47 || character == 58)
					{
						extendedContent.Append('/');
						extendedContent.Append((char)('A' + (character - 33)));
					}
					else if (character <= 57)
					{
						extendedContent.Append((char)('0' + (character - 48)));
					}
					else if (character <= 63)
					{
						extendedContent.Append('%');
						extendedContent.Append((char)('F' + (character - 59)));
					}
					else if (character <= 90)
					{
						extendedContent.Append((char)('A' + (character - 65)));
					}
					else if (character <= 95)
					{
						extendedContent.Append('%');
						extendedContent.Append((char)('K' + (character - 91)));
					}
					else if (character <= 122)
					{
						extendedContent.Append('+');
						extendedContent.Append((char)('A' + (character - 97)));
					}
					else if (character <= 127)
					{
						extendedContent.Append('%');
						extendedContent.Append((char)('P' + (character - 123)));
					}
					else
					{
						return null;
					}
					break;
			}
		}
		return extendedContent.ToString();
	}
}
