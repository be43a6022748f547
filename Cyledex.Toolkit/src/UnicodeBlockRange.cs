/// <summary>
/// Maps code point values to named Unicode blocks using a fixed table of inclusive ranges. Start,
/// end and block are set once through private setters in the constructor, so instances cannot be
/// changed from outside. The static table lists ranges in ascending order with gaps between some of
/// them, and TryFind relies on that order to stop early. GetRanges exposes the table itself, and
/// ToString formats one range's bounds and block.
/// </summary>
internal sealed class UnicodeBlockRange
{
	private UnicodeBlock _alphabetName;

	private int _firstValue;

	private int _lastValue;

	/// <summary>
	/// Both bounds are inclusive, since TryFind skips a range only when its end is below the value
	/// and accepts a start equal to it.
	/// </summary>
	public UnicodeBlockRange(int firstValue, int lastValue, UnicodeBlock alNam)
	{
		SetStart(firstValue);
		SetEnd(lastValue);
		SetBlock(alNam);
	}

	/// <summary>
	/// Ranges are sorted by start and do not overlap; gaps such as 128–159 or 976–1023 belong to no
	/// block, and values above 195103 find nothing. An entry added out of order would make TryFind
	/// return false for values inside it.
	/// </summary>
	private readonly static UnicodeBlockRange[] Subranges = new UnicodeBlockRange[]
	{
		new UnicodeBlockRange(0, 127, UnicodeBlock.BasicLatin),
		new UnicodeBlockRange(160, 255, UnicodeBlock.Latin1Supplement),
		new UnicodeBlockRange(256, 383, UnicodeBlock.LatinExtendedA),
		new UnicodeBlockRange(384, 591, UnicodeBlock.LatinExtendedB),
		new UnicodeBlockRange(592, 687, UnicodeBlock.IPAExtensions),
		new UnicodeBlockRange(688, 767, UnicodeBlock.SpacingModifierLetters),
		new UnicodeBlockRange(768, 879, UnicodeBlock.CombiningDiacriticalMarks),
		new UnicodeBlockRange(880, 975, UnicodeBlock.Greek),
		new UnicodeBlockRange(1024, 1279, UnicodeBlock.Cyrillic),
		new UnicodeBlockRange(1424, 1535, UnicodeBlock.Hebrew),
		new UnicodeBlockRange(1536, 1791, UnicodeBlock.Arabic),
		new UnicodeBlockRange(1792, 1871, UnicodeBlock.Syriac),
		new UnicodeBlockRange(1872, 1919, UnicodeBlock.ArabicSupplement),
		new UnicodeBlockRange(1920, 1983, UnicodeBlock.Thaana),
		new UnicodeBlockRange(4352, 4607, UnicodeBlock.HangulJamo),
		new UnicodeBlockRange(7680, 7935, UnicodeBlock.LatinExtendedAdditional),
		new UnicodeBlockRange(8192, 8303, UnicodeBlock.GeneralPunctuation),
		new UnicodeBlockRange(8304, 8351, UnicodeBlock.SuperscriptsAndSubscripts),
		new UnicodeBlockRange(8352, 8399, UnicodeBlock.CurrencySymbols),
		new UnicodeBlockRange(8400, 8447, UnicodeBlock.CombiningDiacriticalMarksForSymbols),
		new UnicodeBlockRange(8448, 8527, UnicodeBlock.LetterLikeSymbols),
		new UnicodeBlockRange(8528, 8591, UnicodeBlock.NumberForms),
		new UnicodeBlockRange(8592, 8703, UnicodeBlock.Arrows),
		new UnicodeBlockRange(8704, 8959, UnicodeBlock.MathematicalOperators),
		new UnicodeBlockRange(8960, 9215, UnicodeBlock.MiscellaneousTechnical),
		new UnicodeBlockRange(9216, 9279, UnicodeBlock.ControlPictures),
		new UnicodeBlockRange(9280, 9311, UnicodeBlock.OpticalCharacterRecognition),
		new UnicodeBlockRange(9312, 9471, UnicodeBlock.EnclosedAlphanumerics),
		new UnicodeBlockRange(9472, 9599, UnicodeBlock.BoxDrawing),
		new UnicodeBlockRange(9600, 9631, UnicodeBlock.BlockElements),
		new UnicodeBlockRange(9632, 9727, UnicodeBlock.GeometricShapes),
		new UnicodeBlockRange(9728, 9983, UnicodeBlock.MiscellaneousSymbols),
		new UnicodeBlockRange(9984, 10175, UnicodeBlock.Dingbats),
		new UnicodeBlockRange(11904, 12031, UnicodeBlock.CJKRadicalsSupplement),
		new UnicodeBlockRange(12032, 12255, UnicodeBlock.KangxiRadicals),
		new UnicodeBlockRange(12272, 12287, UnicodeBlock.IdeographicDescriptionCharacters),
		new UnicodeBlockRange(12288, 12351, UnicodeBlock.CJKSymbolsAndPunctuation),
		new UnicodeBlockRange(12352, 12447, UnicodeBlock.Hiragana),
		new UnicodeBlockRange(12448, 12543, UnicodeBlock.Katakana),
		new UnicodeBlockRange(12544, 12591, UnicodeBlock.Bopomofo),
		new UnicodeBlockRange(12592, 12687, UnicodeBlock.HangulCompatibilityJamo),
		new UnicodeBlockRange(12688, 12703, UnicodeBlock.Kanbun),
		new UnicodeBlockRange(12800, 13055, UnicodeBlock.EnclosedCJKLettersAndMonths),
		new UnicodeBlockRange(13056, 13311, UnicodeBlock.CJKCompatibility),
		new UnicodeBlockRange(13312, 19903, UnicodeBlock.CJKUnifiedIdeographsExtensionA),
		new UnicodeBlockRange(19968, 40879, UnicodeBlock.CJKUnifiedIdeographs),
		new UnicodeBlockRange(40960, 42127, UnicodeBlock.YiSyllables),
		new UnicodeBlockRange(42128, 42191, UnicodeBlock.YiRadicals),
		new UnicodeBlockRange(44032, 55215, UnicodeBlock.HangulSyllables),
		new UnicodeBlockRange(55296, 56191, UnicodeBlock.HighSurrogates),
		new UnicodeBlockRange(56192, 56319, UnicodeBlock.HighPrivateUseSurrogates),
		new UnicodeBlockRange(56320, 57343, UnicodeBlock.LowSurrogates),
		new UnicodeBlockRange(57344, 63743, UnicodeBlock.PrivateUseArea),
		new UnicodeBlockRange(63744, 64255, UnicodeBlock.CJKCompatibilityIdeographs),
		new UnicodeBlockRange(64256, 64335, UnicodeBlock.AlphabeticPresentationForms),
		new UnicodeBlockRange(64336, 65023, UnicodeBlock.ArabicPresentationFormsA),
		new UnicodeBlockRange(65072, 65103, UnicodeBlock.CJKCompatibilityForms),
		new UnicodeBlockRange(65104, 65135, UnicodeBlock.SmallFormVariants),
		new UnicodeBlockRange(65136, 65278, UnicodeBlock.ArabicPresentationFormsB),
		new UnicodeBlockRange(65280, 65519, UnicodeBlock.HalfWidthAndFullWidthForms),
		new UnicodeBlockRange(131072, 173791, UnicodeBlock.CJKUnifiedIdeographsExtensionB),
		new UnicodeBlockRange(173824, 177983, UnicodeBlock.CJKUnifiedIdeographsExtensionC),
		new UnicodeBlockRange(177984, 178207, UnicodeBlock.CJKUnifiedIdeographsExtensionD),
		new UnicodeBlockRange(178208, 183983, UnicodeBlock.CJKUnifiedIdeographsExtensionE),
		new UnicodeBlockRange(194560, 195103, UnicodeBlock.CJKCompatibilityIdeographsSupplement)
	};

	/// <summary>
	/// Returns the shared static array itself, so a caller that writes into it changes the table
	/// TryFind searches.
	/// </summary>
	public static UnicodeBlockRange[] GetRanges()
	{
		return Subranges;
	}

	public UnicodeBlock GetBlock()
	{
		return _alphabetName;
	}

	private void SetBlock(UnicodeBlock value)
	{
		_alphabetName = value;
	}

	public int GetStart()
	{
		return _firstValue;
	}

	private void SetStart(int value)
	{
		_firstValue = value;
	}

	public int GetEnd()
	{
		return _lastValue;
	}

	private void SetEnd(int value)
	{
		_lastValue = value;
	}

	/// <summary>
	/// Linear scan: ranges ending below the value are skipped, and the first range ending at or
	/// above it decides. E.g. 200 skips BasicLatin (end 127) and lands in Latin1Supplement
	/// (160–255); 140 reaches Latin1Supplement first but lies below its start 160, so the search
	/// ends with false.
	/// </summary>
	public static bool TryFind(int value, out UnicodeBlockRange res)
	{
		UnicodeBlockRange[] subranges = Subranges;
		foreach (UnicodeBlockRange unicodeSubrange in subranges)
		{
			if (unicodeSubrange.GetEnd() < value)
			{
				continue;
			}
			// Negative values fail at the first range, because BasicLatin starts at 0.
			if (unicodeSubrange.GetStart() <= value)
			{
				res = unicodeSubrange;
				return true;
			}
			// Every later range starts higher still, so none of them could contain the value.
			res = null;
			return false;
		}
		// Reached only when the value is above the last range's end, 195103, e.g. 200000.
		res = null;
		return false;
	}

	public override string ToString()
	{
		// Start and end share one format string; the block is the third argument.
		string x = string.Format(ResourceStrings2.DecodeString(1197439851), this.GetStart().ToString(ResourceStrings2.DecodeString(1197405994)), this.GetEnd().ToString(ResourceStrings2.DecodeString(1197405994)), this.GetBlock());
		return x;
	}
}
