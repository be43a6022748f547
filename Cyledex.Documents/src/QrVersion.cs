/// <summary>
/// Describes a fixed set of 30 symbol sizes, each with row and column counts, error dimensions and
/// a block layout, and looks them up by size. The constructor derives the codeword total from the
/// BlockGroupSet, the table is built once into a static array, and FindVersion searches it by exact
/// row and column match. Versions 1 to 24 are square, while 25 to 30 have more columns than rows.
/// </summary>
internal sealed class QrVersion
{
    private readonly int _versionNumber;
    private readonly int _rows;
    private readonly int _columns;
    private readonly int _errorWidth;
    private readonly int _errorHeight;
    private readonly BlockGroupSet _blockLayout;
    private readonly int _codewordCount;

    internal QrVersion(int versionNumber, int rows, int columns, int errorWidth, int errorHeight, BlockGroupSet blockLayout)
    {
        _versionNumber = versionNumber;
        _rows = rows;
        _columns = columns;
        _errorWidth = errorWidth;
        _errorHeight = errorHeight;
        _blockLayout = blockLayout;

        int totalSize = 0;
        // The set-wide total block value is added to each group's per-block codeword count.
        int perBlock = blockLayout.GetTotalBlocks();
        foreach (BlockGroup group in blockLayout.GetGroups())
        {
            // Per group: count * (codewordsPerBlock + totalBlocks). Version 1: 1 * (3 + 5) = 8.
            // Version 24: 8 * (156 + 62) + 2 * (155 + 62) = 1744 + 434 = 2178.
            totalSize += (group.GetCount() * (group.GetCodewordsPerBlock() + perBlock));
        }

        _codewordCount = totalSize;
    }

    /// <summary>
    /// Built once when the class is initialised; FindVersion reads only this array.
    /// </summary>
    private static readonly QrVersion[] _versions = Build();

    public int GetVersionNumber()
    {
        return _versionNumber;
    }

    public int GetRows()
    {
        return _rows;
    }

    public int GetColumns()
    {
        return _columns;
    }

    public int GetErrorWidth()
    {
        return _errorWidth;
    }

    public int GetErrorHeight()
    {
        return _errorHeight;
    }

    public int GetCodewordCount()
    {
        return _codewordCount;
    }

    internal BlockGroupSet GetBlockLayout()
    {
        return _blockLayout;
    }

    public static QrVersion FindVersion(int rows, int columns)
    {
        // Any odd dimension returns null at once, and every entry in the table has even rows and
        // columns; (9, 9) returns null without a search.
        if (((rows & 1) != 0) || ((columns & 1) != 0))
        {
            return null;
        }

        // Linear search over the 30 entries; the first exact match wins, so (8, 18) gives version
        // 25 while (18, 8) gives null because rows and columns are not swapped.
        foreach (QrVersion entry in _versions)
        {
            if (entry._rows == rows && entry._columns == columns)
            {
                return entry;
            }
        }

        return null;
    }

    public override string ToString()
    {
        return _versionNumber.ToString();
    }

    private static QrVersion[] Build()
    {
        // Arguments are version, rows, columns, error width, error height, then the block layout;
        // only version 24 uses two groups.
        return new[]
        {
            new QrVersion(1,  10,  10,  8,  8,  new BlockGroupSet(5,  new BlockGroup(1, 3))),
            new QrVersion(2,  12,  12,  10, 10, new BlockGroupSet(7,  new BlockGroup(1, 5))),
            new QrVersion(3,  14,  14,  12, 12, new BlockGroupSet(10, new BlockGroup(1, 8))),
            new QrVersion(4,  16,  16,  14, 14, new BlockGroupSet(12, new BlockGroup(1, 12))),
            new QrVersion(5,  18,  18,  16, 16, new BlockGroupSet(14, new BlockGroup(1, 18))),
            new QrVersion(6,  20,  20,  18, 18, new BlockGroupSet(18, new BlockGroup(1, 22))),
            new QrVersion(7,  22,  22,  20, 20, new BlockGroupSet(20, new BlockGroup(1, 30))),
            new QrVersion(8,  24,  24,  22, 22, new BlockGroupSet(24, new BlockGroup(1, 36))),
            new QrVersion(9,  26,  26,  24, 24, new BlockGroupSet(28, new BlockGroup(1, 44))),
            new QrVersion(10, 32,  32,  14, 14, new BlockGroupSet(36, new BlockGroup(1, 62))),
            new QrVersion(11, 36,  36,  16, 16, new BlockGroupSet(42, new BlockGroup(1, 86))),
            new QrVersion(12, 40,  40,  18, 18, new BlockGroupSet(48, new BlockGroup(1, 114))),
            new QrVersion(13, 44,  44,  20, 20, new BlockGroupSet(56, new BlockGroup(1, 144))),
            new QrVersion(14, 48,  48,  22, 22, new BlockGroupSet(68, new BlockGroup(1, 174))),
            new QrVersion(15, 52,  52,  24, 24, new BlockGroupSet(42, new BlockGroup(2, 102))),
            new QrVersion(16, 64,  64,  14, 14, new BlockGroupSet(56, new BlockGroup(2, 140))),
            new QrVersion(17, 72,  72,  16, 16, new BlockGroupSet(36, new BlockGroup(4, 92))),
            new QrVersion(18, 80,  80,  18, 18, new BlockGroupSet(48, new BlockGroup(4, 114))),
            new QrVersion(19, 88,  88,  20, 20, new BlockGroupSet(56, new BlockGroup(4, 144))),
            new QrVersion(20, 96,  96,  22, 22, new BlockGroupSet(68, new BlockGroup(4, 174))),
            new QrVersion(21, 104, 104, 24, 24, new BlockGroupSet(56, new BlockGroup(6, 136))),
            new QrVersion(22, 120, 120, 18, 18, new BlockGroupSet(68, new BlockGroup(6, 175))),
            new QrVersion(23, 132, 132, 20, 20, new BlockGroupSet(62, new BlockGroup(8, 163))),
            new QrVersion(24, 144, 144, 22, 22, new BlockGroupSet(62, new BlockGroup(8, 156), new BlockGroup(2, 155))),
            new QrVersion(25, 8,   18,  6,  16, new BlockGroupSet(7,  new BlockGroup(1, 5))),
            new QrVersion(26, 8,   32,  6,  14, new BlockGroupSet(11, new BlockGroup(1, 10))),
            new QrVersion(27, 12,  26,  10, 24, new BlockGroupSet(14, new BlockGroup(1, 16))),
            new QrVersion(28, 12,  36,  10, 16, new BlockGroupSet(18, new BlockGroup(1, 22))),
            new QrVersion(29, 16,  36,  14, 16, new BlockGroupSet(24, new BlockGroup(1, 32))),
            new QrVersion(30, 16,  48,  14, 22, new BlockGroupSet(28, new BlockGroup(1, 49)))
        };
    }

    /// <summary>
    /// One group of blocks that share a codewords-per-block count.
    /// </summary>
    internal sealed class BlockGroup
    {
        private readonly int _count;
        private readonly int _codewordsPerBlock;

        internal BlockGroup(int count, int codewordsPerBlock)
        {
            _count = count;
            _codewordsPerBlock = codewordsPerBlock;
        }

        internal int GetCount()
        {
            return _count;
        }

        internal int GetCodewordsPerBlock()
        {
            return _codewordsPerBlock;
        }
    }

    /// <summary>
    /// Holds one or two groups and a total-blocks value that the QrVersion constructor adds to
    /// every group's per-block count.
    /// </summary>
    internal sealed class BlockGroupSet
    {
        private readonly int _totalBlocks;
        private readonly BlockGroup[] _groups;

        internal BlockGroupSet(int totalBlocks, BlockGroup group)
        {
            _totalBlocks = totalBlocks;
            _groups = new[] { group };
        }

        internal BlockGroupSet(int totalBlocks, BlockGroup first, BlockGroup second)
        {
            _totalBlocks = totalBlocks;
            _groups = new[] { first, second };
        }

        internal int GetTotalBlocks()
        {
            return _totalBlocks;
        }

        internal BlockGroup[] GetGroups()
        {
            // Returns the internal array itself, not a copy.
            return _groups;
        }
    }
}
