namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// The aggregate function applied to a set of values.
	/// </summary>
	public enum AggregateFunction
	{
		/// <summary>
		/// An integer value is fixed for each function.
		/// </summary>
		Sum = 1,
		Average = 2,
		Min = 3,
		Max = 4,
		StdDev = 5,
		Count = 6,
		First = 7,
		Last = 8,
	}
}
