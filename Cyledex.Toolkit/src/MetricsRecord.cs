internal sealed partial class MetricsRecord
{
	internal ajg kind;

	internal uint id;

	internal uint count;

	/// <summary>
	/// Statistics are stored as decimal, so sums and averages avoid binary rounding.
	/// </summary>
	internal decimal minimum;

	internal decimal maximum;

	internal decimal average;

	internal decimal total;

	internal decimal low;

	internal decimal high;

	internal uint rank;
}
