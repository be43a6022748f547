/*
 * Describes Data Matrix symbol formats, using ZXing's shape hints: their data and error codeword
 * counts, their region layout, and how codewords split into interleaved blocks. Module sizes are
 * derived from the size of one region times the region count per axis, plus two modules per
 * region. Find walks the active table in order and returns the first format that fits.
 * SetSymbolSizes replaces that table for every later lookup.
 */
using System;
using System.Text;
using ZXing.Datamatrix.Encoder;

internal class SymbolSize
{
	private readonly bool rectangular;
	internal readonly int dataCodewords;
	internal readonly int errorCodewords;
	public readonly int horizontalDataRegions;
	public readonly int verticalDataRegions;
	private readonly int dataRegions;
	private readonly int blockDataCodewords;
	private readonly int blockErrorCodewords;

	/// <summary>
	/// Without explicit block sizes, the whole symbol forms a single block.
	/// </summary>
	public SymbolSize(bool rectangular, int dataCodewords, int errorCodewords, int horizontalDataRegions, int verticalDataRegions, int dataRegions)
		: this(rectangular, dataCodewords, errorCodewords, horizontalDataRegions, verticalDataRegions, dataRegions, dataCodewords, errorCodewords)
	{
	}

	internal SymbolSize(bool rectangular, int dataCodewords, int errorCodewords, int horizontalDataRegions, int verticalDataRegions, int dataRegions, int blockDataCodewords, int blockErrorCodewords)
	{
		this.rectangular = rectangular;
		this.dataCodewords = dataCodewords;
		this.errorCodewords = errorCodewords;
		this.horizontalDataRegions = horizontalDataRegions;
		this.verticalDataRegions = verticalDataRegions;
		this.dataRegions = dataRegions;
		this.blockDataCodewords = blockDataCodewords;
		this.blockErrorCodewords = blockErrorCodewords;
	}

	/// <summary>
	/// Ordered by ascending data capacity, so the first fit is also the smallest. For example, the
	/// 62-codeword entry has 2×2 regions of 14, giving 28×28 data modules and 32×32 overall.
	/// </summary>
	internal static readonly SymbolSize[] SymbolSizes = new SymbolSize[]
	{
		new SymbolSize(false, 3, 5, 8, 8, 1),
		new SymbolSize(false, 5, 7, 10, 10, 1),
		new SymbolSize(true, 5, 7, 16, 6, 1),
		new SymbolSize(false, 8, 10, 12, 12, 1),
		new SymbolSize(true, 10, 11, 14, 6, 2),
		new SymbolSize(false, 12, 12, 14, 14, 1),
		new SymbolSize(true, 16, 14, 24, 10, 1),
		new SymbolSize(false, 18, 14, 16, 16, 1),
		new SymbolSize(false, 22, 18, 18, 18, 1),
		new SymbolSize(true, 22, 18, 16, 10, 2),
		new SymbolSize(false, 30, 20, 20, 20, 1),
		new SymbolSize(true, 32, 24, 16, 14, 2),
		new SymbolSize(false, 36, 24, 22, 22, 1),
		new SymbolSize(false, 44, 28, 24, 24, 1),
		new SymbolSize(true, 49, 28, 22, 14, 2),
		new SymbolSize(false, 62, 36, 14, 14, 4),
		new SymbolSize(false, 86, 42, 16, 16, 4),
		new SymbolSize(false, 114, 48, 18, 18, 4),
		new SymbolSize(false, 144, 56, 20, 20, 4),
		new SymbolSize(false, 174, 68, 22, 22, 4),
		new SymbolSize(false, 204, 84, 24, 24, 4, 102, 42),
		new SymbolSize(false, 280, 112, 14, 14, 16, 140, 56),
		new SymbolSize(false, 368, 144, 16, 16, 16, 92, 36),
		new SymbolSize(false, 456, 192, 18, 18, 16, 114, 48),
		new SymbolSize(false, 576, 224, 20, 20, 16, 144, 56),
		new SymbolSize(false, 696, 272, 22, 22, 16, 174, 68),
		new SymbolSize(false, 816, 336, 24, 24, 16, 136, 56),
		new SymbolSize(false, 1050, 408, 18, 18, 36, 175, 68),
		new SymbolSize(false, 1304, 496, 20, 20, 36, 163, 62),
		new SymbolSizeFallback()
	};

	/// <summary>
	/// Static and shared by every caller in the process.
	/// </summary>
	private static SymbolSize[] currentSymbols = SymbolSizes;

	public static void SetSymbolSizes(SymbolSize[] symbols)
	{
		currentSymbols = symbols;
	}

	public static SymbolSize Find(int dataCodewordCount)
	{
		return Find(dataCodewordCount, SymbolShapeHint.FORCE_NONE, true);
	}

	public static SymbolSize Find(int dataCodewordCount, SymbolShapeHint shape)
	{
		return Find(dataCodewordCount, shape, true);
	}

	public static SymbolSize Find(int dataCodewordCount, bool allowRectangular, bool throwIfNotFound)
	{
		SymbolShapeHint shape = allowRectangular ? SymbolShapeHint.FORCE_NONE : SymbolShapeHint.FORCE_SQUARE;
		return Find(dataCodewordCount, shape, throwIfNotFound);
	}

	private static SymbolSize Find(int dataCodewordCount, SymbolShapeHint shape, bool throwIfNotFound)
	{
		return Find(dataCodewordCount, shape, null, null, throwIfNotFound);
	}

	/// <summary>
	/// Filters by shape, then by inclusive size bounds, which take GetStart as the width limit and
	/// GetLength as the height limit. With no shape hint, 20 codewords pick the square 22-codeword
	/// entry, which comes before the rectangular one of equal capacity. When nothing fits, the
	/// method either throws with the count in the message or returns null.
	/// </summary>
	public static SymbolSize Find(int dataCodewordCount, SymbolShapeHint shape, SizeRange2 minSize, SizeRange2 maxSize, bool throwIfNotFound)
	{
		foreach (SymbolSize symbol in currentSymbols)
		{
			if (shape == SymbolShapeHint.FORCE_SQUARE && symbol.rectangular)
			{
				continue;
			}
			if (shape == SymbolShapeHint.FORCE_RECTANGLE && !symbol.rectangular)
			{
				continue;
			}
			if (minSize != null && (symbol.GetTotalWidth() < minSize.GetStart() || symbol.GetTotalHeight() < minSize.GetLength()))
			{
				continue;
			}
			if (maxSize != null && (symbol.GetTotalWidth() > maxSize.GetStart() || symbol.GetTotalHeight() > maxSize.GetLength()))
			{
				continue;
			}
			if (dataCodewordCount <= symbol.dataCodewords)
			{
				return symbol;
			}
		}
		if (throwIfNotFound)
		{
			throw new ArgumentException(ResourceStrings2.DecodeString(1197401422) + dataCodewordCount.ToString());
		}
		return null;
	}

	/// <summary>
	/// Maps the region count to regions per axis: 2 regions are laid out 2×1, and 4, 16 and 36 are
	/// square grids. Any other count throws.
	/// </summary>
	private int GetHorizontalRegionCount()
	{
		switch (dataRegions)
		{
			case 1:
				return 1;
			case 2:
			case 4:
				return 2;
			case 16:
				return 4;
			case 36:
				return 6;
			default:
				throw new InvalidOperationException(ResourceStrings2.DecodeString(1197402783));
		}
	}

	private int GetVerticalRegionCount()
	{
		switch (dataRegions)
		{
			case 1:
			case 2:
				return 1;
			case 4:
				return 2;
			case 16:
				return 4;
			case 36:
				return 6;
			default:
				throw new InvalidOperationException(ResourceStrings2.DecodeString(1197402783));
		}
	}

	public int GetDataWidth()
	{
		return GetHorizontalRegionCount() * horizontalDataRegions;
	}

	public int GetDataHeight()
	{
		return GetVerticalRegionCount() * verticalDataRegions;
	}

	/// <summary>
	/// The rectangular 10-codeword entry has 2×1 regions of 14×6, giving 28×6 data modules and a
	/// 32×8 symbol.
	/// </summary>
	public int GetTotalWidth()
	{
		return GetDataWidth() + GetHorizontalRegionCount() * 2;
	}

	public int GetTotalHeight()
	{
		return GetDataHeight() + GetVerticalRegionCount() * 2;
	}

	public int GetTotalCodewords()
	{
		return dataCodewords + errorCodewords;
	}

	/// <summary>
	/// With block sizes given, 1304 data codewords in blocks of 163 give 8 blocks.
	/// </summary>
	public virtual int GetInterleavedBlockCount()
	{
		return dataCodewords / blockDataCodewords;
	}

	/// <summary>
	/// The index is ignored here; it matters only to subclasses that override this method.
	/// </summary>
	public virtual int GetBlockCount(int index)
	{
		return blockDataCodewords;
	}

	public int GetErrorCodewordsPerBlock(int index)
	{
		return blockErrorCodewords;
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		// Lists the shape, region size, total size, data size and codeword counts.
		builder.Append(rectangular ? ResourceStrings2.DecodeString(1197402832) : ResourceStrings2.DecodeString(1197402831));
		builder.Append(ResourceStrings2.DecodeString(1197402686)).Append(horizontalDataRegions).Append('x').Append(verticalDataRegions);
		builder.Append(ResourceStrings2.DecodeString(1197402626)).Append(GetTotalWidth()).Append('x').Append(GetTotalHeight());
		builder.Append(ResourceStrings2.DecodeString(1197402647)).Append(GetDataWidth()).Append('x').Append(GetDataHeight());
		builder.Append(ResourceStrings2.DecodeString(1197402749)).Append(dataCodewords).Append('+').Append(errorCodewords);
		return builder.ToString();
	}
}
