/*
 * Encodes text into codewords on the stream, one step per Encode call. A step either packs a digit
 * pair and advances two positions, or emits a codeword for a non-zero mode from the helper,
 * records the mode and returns without advancing. Otherwise it emits one character's codewords and
 * advances one position.
 */
using System;

internal sealed class CharEncoder : EncoderBase
{
	public CharEncoder()
	{
	}

	public int ResultCode()
	{
		return 0;
	}

	public void Encode(CodewordStream stream)
	{
		if (BitHelper.abqm(stream.aamo(), stream.aamj()) >= 2)
		{
			char first = stream.aamo()[stream.aamj()];
			char second = stream.aamo()[stream.aamj() + 1];
			// E.g. '4' and '7' give 47 + 130 = 177.
			stream.aama(CombineDigits(first, second));
			stream.aamk(stream.aamj() + 2);
			return;
		}
		char current = stream.aalx();
		int mode = BitHelper.abpz(stream.aamo(), stream.aamj(), ResultCode());
		// ResultCode is always 0, so any other mode takes this branch.
		if (mode != ResultCode())
		{
			switch (mode)
			{
			case 1:
				stream.aama('æ');
				break;
			case 2:
				stream.aama('ï');
				break;
			case 3:
				stream.aama('î');
				break;
			case 4:
				stream.aama('ð');
				break;
			case 5:
				stream.aama('ç');
				break;
			default:
				throw new InvalidOperationException(ResourceStrings2.DecodeString(1197401276) + mode.ToString());
			}
			stream.aamc(mode);
			return;
		}
		if (BitHelper.abqf(current))
		{
			stream.aama('ë');
			// E.g. code 200 gives 'ë' followed by 73.
			stream.aama((char)(current - 128 + 1));
		}
		else if (current == 29 && !stream.aamp())
		{
			// Only the first 29 gets this codeword; once the flag is set, later ones fall to the
			// plain branch and are written as 30.
			stream.aama('è');
			stream.aamq(true);
		}
		else
		{
			stream.aama((char)(current + 1));
		}
		stream.aamk(stream.aamj() + 1);
	}

	private static char CombineDigits(char ch1, char ch2)
	{
		if (BitHelper.abqe(ch1) && BitHelper.abqe(ch2))
		{
			return (char)((ch1 - 48) * 10 + (ch2 - 48) + 130);
		}
		throw new ArgumentException(ResourceStrings2.DecodeString(1197401217) + ch1.ToString() + ch2.ToString());
	}
}
