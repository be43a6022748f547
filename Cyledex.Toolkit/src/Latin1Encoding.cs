/*
 * Single-byte encoding in which counts always equal input counts. Encoding keeps the low eight
 * bits of each char by a cast, and decoding widens each byte to the char with the same value.
 */
using System.Text;

internal sealed class Latin1Encoding : Encoding
{
	public Latin1Encoding()
	{
	}

	public override int GetByteCount(char[] chars, int index, int count)
	{
		return count;
	}

	public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
	{
		for (int remaining = charCount; remaining > 0; remaining--)
		{
			// The cast drops the high byte, e.g. U+20AC becomes 0xAC; a short target array makes
			// the indexer throw IndexOutOfRangeException.
			bytes[byteIndex] = (byte)chars[charIndex];
			charIndex++;
			byteIndex++;
		}
		return charCount;
	}

	public override int GetCharCount(byte[] bytes, int index, int count)
	{
		return count;
	}

	public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
	{
		for (int remaining = byteCount; remaining > 0; remaining--)
		{
			// Every byte 0 to 255 maps to the char of the same number, so decoding never fails on
			// content.
			chars[charIndex] = (char)bytes[byteIndex];
			byteIndex++;
			charIndex++;
		}
		return byteCount;
	}

	public override int GetMaxByteCount(int charCount)
	{
		return charCount;
	}

	public override int GetMaxCharCount(int byteCount)
	{
		return byteCount;
	}
}
