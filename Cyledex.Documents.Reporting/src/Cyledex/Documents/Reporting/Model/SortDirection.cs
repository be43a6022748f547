namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// The direction in which values are sorted.
	/// </summary>
	public enum SortDirection
	{
		/// <summary>
		/// Ascending is 1 and Descending is 2.
		/// </summary>
		Ascending = 1,
		Descending = 2,
	}
}
