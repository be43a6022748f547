using System;
using System.Collections.Generic;

/// <summary>
/// Encodes EAN-13 barcodes.
/// </summary>
internal sealed class Ean13Encoder : RangeBase
{
	static private readonly IList<BarcodeFormat> symbologies = new List<BarcodeFormat> { BarcodeFormat.EAN_13 };

	/// <summary> Retrieves the supported barcode formats
	/// </summary>
	protected override IList<BarcodeFormat> Symbologies()
	{
		return symbologies;
	}

	/// <summary>
	/// Encodes the text to barcode values; a 12-digit text gets its check digit appended
	/// </summary>
	/// <param name="text">the text to be encoded</param>
	/// <returns>barcode values for the given text</returns>
	public override bool[] __n888c3d7406168c2fafe8e732(string text)
	{
		int digit;

		int length = text.Length;
		switch (length)
		{
			// A 12-digit text gets its check digit appended, making 13; a null result rejects the
			// text.
			case 12:
				int? checkDigit = BarcodeReaderBase.wlf(text);
				if (!checkDigit.HasValue)
				{
					throw new ArgumentException(ResourceStrings2.GetString(1197396895));
				}

				text = text + checkDigit;
				break;
			// A 13-digit text must already end in a valid check digit; a DecodingException from
			// the check is rethrown with the original as inner exception.
			case 13:

				try
				{
					if (!BarcodeReaderBase.wle(text))
					{
						throw new ArgumentException(ResourceStrings2.GetString(1197396978));
					}
				}
				catch (DecodingException exception)
				{
					throw new ArgumentException(ResourceStrings2.GetString(1197396950), exception);
				}

				break;
			default:
				throw new ArgumentException(ResourceStrings2.GetString(1197396793) + text.Length);
		}

		ContentBase.ywz(text);

		int firstDigit = int.Parse(text.Substring(0, 1));
		// The first digit is not drawn as bars; it only selects the parity pattern the six left
		// digits follow.
		int parity = Ean13ParityTable.aale[firstDigit];

		// 95 modules: 3 start guard, 6×7 left, 5 centre, 6×7 right, 3 end guard.
		bool[] modules = new bool[95];
		int position = 0;

		// start guard bars
		position = position + ContentBase.yxa(modules, position, BarcodeReaderBase.wkv, true);

		for (int index = 1; index <= 6; index++)
		{
			int leftDigit = int.Parse(text.Substring(index, 1));
			// Digit 1 reads parity bit 5 and digit 6 reads bit 0; a set bit selects the alternate
			// table entries at offset 10.
			if (1 == ((parity >> (6 - index)) & 1))
			{
				leftDigit = leftDigit + 10;
			}

			position = position + ContentBase.yxa(modules, position, BarcodeReaderBase.wkz[leftDigit], false);
		}

		position = position + ContentBase.yxa(modules, position, BarcodeReaderBase.wkw, false);

		for (int index = 7; index <= 12; index++)
		{
			digit = int.Parse(text.Substring(index, 1));
			position = position + ContentBase.yxa(modules, position, BarcodeReaderBase.wky[digit], true);
		}

		// end guard bars
		ContentBase.yxa(modules, position, BarcodeReaderBase.wkv, true);
		return modules;
	}
}
