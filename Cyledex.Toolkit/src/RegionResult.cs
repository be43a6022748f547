/// <summary>
/// Detection result that adds a mirrored flag, a dimension, a penalty and an offset to the base's
/// bits and points. All four are fixed at construction, and the five-argument constructor sets
/// offset to 0.
/// </summary>
internal sealed class RegionResult : DetectionResult
{
	private bool mirrored;
	private int dimension;
	private int penalty;
	private int offset;

	public RegionResult(TextStyle bits, GridPoint[] points, bool mirrored, int dimension, int penalty)
		: this(bits, points, mirrored, dimension, penalty, 0)
	{
	}

	public RegionResult(TextStyle bits, GridPoint[] points, bool mirrored, int dimension, int penalty, int offset)
		: base(bits, points)
	{
		SetMirrored(mirrored);
		SetDimension(dimension);
		SetPenalty(penalty);
		SetOffset(offset);
	}

	public bool IsMirrored()
	{
		return mirrored;
	}

	private void SetMirrored(bool value)
	{
		mirrored = value;
	}

	public int Dimension()
	{
		return dimension;
	}

	private void SetDimension(int value)
	{
		dimension = value;
	}

	public int Penalty()
	{
		return penalty;
	}

	private void SetPenalty(int value)
	{
		penalty = value;
	}

	public int Offset()
	{
		return offset;
	}

	private void SetOffset(int value)
	{
		offset = value;
	}
}
