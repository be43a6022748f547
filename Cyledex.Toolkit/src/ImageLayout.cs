/// <summary>
/// A fixed table of 48 layouts, each with a block size, a sub size and a coefficient set from which
/// one cost is derived at construction. Find picks a layout by exact block width and height, and
/// the accessors only return stored values. A CoefficientSet holds a base cost and one or two
/// CoefficientGroup entries. A layout's cost sums each group's multiplier times its offset plus the
/// base cost.
/// </summary>
internal sealed class ImageLayout
{
    /// <summary>
    /// Equals the entry's position in the table plus one, 1 to 48, and is what ToString returns.
    /// </summary>
    private readonly int index;
    private readonly int blockWidth;
    private readonly int blockHeight;
    /// <summary>
    /// Stored as given and never checked against the block size; in the first nine square entries
    /// it is the block size minus 2, while larger blocks use smaller values such as 14 for 32 by
    /// 32.
    /// </summary>
    private readonly int subWidth;
    private readonly int subHeight;
    private readonly ImageLayout.CoefficientSet coefficients;
    /// <summary>
    /// Computed once in the constructor, so GetCost does no arithmetic.
    /// </summary>
    private readonly int cost;

    /// <summary>
    /// The cost loop dereferences coefficients, so it must not be null.
    /// </summary>
    internal ImageLayout(int index, int blockWidth, int blockHeight, int subWidth, int subHeight, ImageLayout.CoefficientSet coefficients)
    {
        this.index = index;
        this.blockWidth = blockWidth;
        this.blockHeight = blockHeight;
        this.subWidth = subWidth;
        this.subHeight = subHeight;
        this.coefficients = coefficients;
        int total = 0;
        int baseCost = coefficients.GetBaseCost();
        // Example: layout 1 has base 5 and group (1, 3), giving 1 × (3 + 5) = 8; layout 24 has
        // base 62 and groups (8, 156) and (2, 155), giving 8 × 218 + 2 × 217 = 2178.
        foreach (ImageLayout.CoefficientGroup group in coefficients.GetGroups())
        {
            total += group.GetMultiplier() * (group.GetOffset() + baseCost);
        }

        this.cost = total;
    }

    /// <summary>
    /// Built once, before the class is first used; its entries have only readonly fields, so every
    /// caller of Find shares the same instances.
    /// </summary>
    private static readonly ImageLayout[] layouts = CreateLayouts();

    public int GetIndex()
    {
        return this.index;
    }

    public int GetBlockWidth()
    {
        return this.blockWidth;
    }

    public int GetBlockHeight()
    {
        return this.blockHeight;
    }

    public int GetSubWidth()
    {
        return this.subWidth;
    }

    public int GetSubHeight()
    {
        return this.subHeight;
    }

    public int GetCost()
    {
        return this.cost;
    }

    internal ImageLayout.CoefficientSet GetCoefficients()
    {
        return this.coefficients;
    }

    public static ImageLayout Find(int width, int height)
    {
        // Every block size in the table is even, so an odd width or height could never match and
        // returns null without a search.
        if ((width & 1) != 0 || (height & 1) != 0)
        {
            return null;
        }

        // Linear search; each width and height pair appears once, so the first match is the only
        // one. Sizes are not swapped, so 18 by 8 finds nothing although 8 by 18 exists.
        foreach (ImageLayout layout in ImageLayout.layouts)
        {
            if (layout.blockWidth == width && layout.blockHeight == height)
            {
                return layout;
            }
        }

        return null;
    }

    public override string ToString()
    {
        return this.index.ToString();
    }

    private static ImageLayout[] CreateLayouts()
    {
        // Entries 1 to 24 are square and entries 25 to 48 are all narrower than tall; only entry
        // 24 has two coefficient groups.
        return new ImageLayout[]
        {
            new ImageLayout(1, 10, 10, 8, 8, new ImageLayout.CoefficientSet(5, new ImageLayout.CoefficientGroup(1, 3))),
            new ImageLayout(2, 12, 12, 10, 10, new ImageLayout.CoefficientSet(7, new ImageLayout.CoefficientGroup(1, 5))),
            new ImageLayout(3, 14, 14, 12, 12, new ImageLayout.CoefficientSet(10, new ImageLayout.CoefficientGroup(1, 8))),
            new ImageLayout(4, 16, 16, 14, 14, new ImageLayout.CoefficientSet(12, new ImageLayout.CoefficientGroup(1, 12))),
            new ImageLayout(5, 18, 18, 16, 16, new ImageLayout.CoefficientSet(14, new ImageLayout.CoefficientGroup(1, 18))),
            new ImageLayout(6, 20, 20, 18, 18, new ImageLayout.CoefficientSet(18, new ImageLayout.CoefficientGroup(1, 22))),
            new ImageLayout(7, 22, 22, 20, 20, new ImageLayout.CoefficientSet(20, new ImageLayout.CoefficientGroup(1, 30))),
            new ImageLayout(8, 24, 24, 22, 22, new ImageLayout.CoefficientSet(24, new ImageLayout.CoefficientGroup(1, 36))),
            new ImageLayout(9, 26, 26, 24, 24, new ImageLayout.CoefficientSet(28, new ImageLayout.CoefficientGroup(1, 44))),
            new ImageLayout(10, 32, 32, 14, 14, new ImageLayout.CoefficientSet(36, new ImageLayout.CoefficientGroup(1, 62))),
            new ImageLayout(11, 36, 36, 16, 16, new ImageLayout.CoefficientSet(42, new ImageLayout.CoefficientGroup(1, 86))),
            new ImageLayout(12, 40, 40, 18, 18, new ImageLayout.CoefficientSet(48, new ImageLayout.CoefficientGroup(1, 114))),
            new ImageLayout(13, 44, 44, 20, 20, new ImageLayout.CoefficientSet(56, new ImageLayout.CoefficientGroup(1, 144))),
            new ImageLayout(14, 48, 48, 22, 22, new ImageLayout.CoefficientSet(68, new ImageLayout.CoefficientGroup(1, 174))),
            new ImageLayout(15, 52, 52, 24, 24, new ImageLayout.CoefficientSet(42, new ImageLayout.CoefficientGroup(2, 102))),
            new ImageLayout(16, 64, 64, 14, 14, new ImageLayout.CoefficientSet(56, new ImageLayout.CoefficientGroup(2, 140))),
            new ImageLayout(17, 72, 72, 16, 16, new ImageLayout.CoefficientSet(36, new ImageLayout.CoefficientGroup(4, 92))),
            new ImageLayout(18, 80, 80, 18, 18, new ImageLayout.CoefficientSet(48, new ImageLayout.CoefficientGroup(4, 114))),
            new ImageLayout(19, 88, 88, 20, 20, new ImageLayout.CoefficientSet(56, new ImageLayout.CoefficientGroup(4, 144))),
            new ImageLayout(20, 96, 96, 22, 22, new ImageLayout.CoefficientSet(68, new ImageLayout.CoefficientGroup(4, 174))),
            new ImageLayout(21, 104, 104, 24, 24, new ImageLayout.CoefficientSet(56, new ImageLayout.CoefficientGroup(6, 136))),
            new ImageLayout(22, 120, 120, 18, 18, new ImageLayout.CoefficientSet(68, new ImageLayout.CoefficientGroup(6, 175))),
            new ImageLayout(23, 132, 132, 20, 20, new ImageLayout.CoefficientSet(62, new ImageLayout.CoefficientGroup(8, 163))),
            new ImageLayout(24, 144, 144, 22, 22, new ImageLayout.CoefficientSet(62, new ImageLayout.CoefficientGroup(8, 156), new ImageLayout.CoefficientGroup(2, 155))),
            new ImageLayout(25, 8, 18, 6, 16, new ImageLayout.CoefficientSet(7, new ImageLayout.CoefficientGroup(1, 5))),
            new ImageLayout(26, 8, 32, 6, 14, new ImageLayout.CoefficientSet(11, new ImageLayout.CoefficientGroup(1, 10))),
            new ImageLayout(27, 12, 26, 10, 24, new ImageLayout.CoefficientSet(14, new ImageLayout.CoefficientGroup(1, 16))),
            new ImageLayout(28, 12, 36, 10, 16, new ImageLayout.CoefficientSet(18, new ImageLayout.CoefficientGroup(1, 22))),
            new ImageLayout(29, 16, 36, 14, 16, new ImageLayout.CoefficientSet(24, new ImageLayout.CoefficientGroup(1, 32))),
            new ImageLayout(30, 16, 48, 14, 22, new ImageLayout.CoefficientSet(28, new ImageLayout.CoefficientGroup(1, 49))),
            new ImageLayout(31, 8, 48, 6, 22, new ImageLayout.CoefficientSet(15, new ImageLayout.CoefficientGroup(1, 18))),
            new ImageLayout(32, 8, 64, 6, 14, new ImageLayout.CoefficientSet(18, new ImageLayout.CoefficientGroup(1, 24))),
            new ImageLayout(33, 8, 80, 6, 18, new ImageLayout.CoefficientSet(22, new ImageLayout.CoefficientGroup(1, 32))),
            new ImageLayout(34, 8, 96, 6, 22, new ImageLayout.CoefficientSet(28, new ImageLayout.CoefficientGroup(1, 38))),
            new ImageLayout(35, 8, 120, 6, 18, new ImageLayout.CoefficientSet(32, new ImageLayout.CoefficientGroup(1, 49))),
            new ImageLayout(36, 8, 144, 6, 22, new ImageLayout.CoefficientSet(36, new ImageLayout.CoefficientGroup(1, 63))),
            new ImageLayout(37, 12, 64, 10, 14, new ImageLayout.CoefficientSet(27, new ImageLayout.CoefficientGroup(1, 43))),
            new ImageLayout(38, 12, 88, 10, 20, new ImageLayout.CoefficientSet(36, new ImageLayout.CoefficientGroup(1, 64))),
            new ImageLayout(39, 16, 64, 14, 14, new ImageLayout.CoefficientSet(36, new ImageLayout.CoefficientGroup(1, 62))),
            new ImageLayout(40, 20, 36, 18, 16, new ImageLayout.CoefficientSet(28, new ImageLayout.CoefficientGroup(1, 44))),
            new ImageLayout(41, 20, 44, 18, 20, new ImageLayout.CoefficientSet(34, new ImageLayout.CoefficientGroup(1, 56))),
            new ImageLayout(42, 20, 64, 18, 14, new ImageLayout.CoefficientSet(42, new ImageLayout.CoefficientGroup(1, 84))),
            new ImageLayout(43, 22, 48, 20, 22, new ImageLayout.CoefficientSet(38, new ImageLayout.CoefficientGroup(1, 72))),
            new ImageLayout(44, 24, 48, 22, 22, new ImageLayout.CoefficientSet(41, new ImageLayout.CoefficientGroup(1, 80))),
            new ImageLayout(45, 24, 64, 22, 14, new ImageLayout.CoefficientSet(46, new ImageLayout.CoefficientGroup(1, 108))),
            new ImageLayout(46, 26, 40, 24, 18, new ImageLayout.CoefficientSet(38, new ImageLayout.CoefficientGroup(1, 70))),
            new ImageLayout(47, 26, 48, 24, 22, new ImageLayout.CoefficientSet(42, new ImageLayout.CoefficientGroup(1, 90))),
            new ImageLayout(48, 26, 64, 24, 14, new ImageLayout.CoefficientSet(50, new ImageLayout.CoefficientGroup(1, 118)))
        };
    }

    /// <summary>
    /// One term of a layout's cost: multiplier times the sum of offset and the set's base cost.
    /// </summary>
    internal sealed class CoefficientGroup
    {
        private readonly int multiplier;

        private readonly int offset;

        internal CoefficientGroup(int multiplier, int offset)
        {
            this.multiplier = multiplier;
            this.offset = offset;
        }

        internal int GetMultiplier()
        {
            return this.multiplier;
        }

        internal int GetOffset()
        {
            return this.offset;
        }
    }

    /// <summary>
    /// The two constructors allow only one or two groups, and the set never changes afterwards.
    /// </summary>
    internal sealed class CoefficientSet
    {
        private readonly int baseCost;

        private readonly ImageLayout.CoefficientGroup[] groups;

        internal CoefficientSet(int baseCost, ImageLayout.CoefficientGroup first)
        {
            this.baseCost = baseCost;
            this.groups = new ImageLayout.CoefficientGroup[]
            {
                first
            };
        }

        internal CoefficientSet(int baseCost, ImageLayout.CoefficientGroup first, ImageLayout.CoefficientGroup second)
        {
            this.baseCost = baseCost;
            this.groups = new ImageLayout.CoefficientGroup[]
            {
                first,
                second
            };
        }

        /// <summary>
        /// Added to every group's offset before multiplying, not counted once on its own.
        /// </summary>
        internal int GetBaseCost()
        {
            return this.baseCost;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so callers share it with the layout and
        /// must not change it.
        /// </summary>
        internal ImageLayout.CoefficientGroup[] GetGroups()
        {
            return this.groups;
        }
    }
}
