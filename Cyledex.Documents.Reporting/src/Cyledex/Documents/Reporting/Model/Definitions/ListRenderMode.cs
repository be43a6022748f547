namespace Cyledex.Documents.Reporting.Model.Definitions
{
	/// <summary>
	/// Specifies how a list is rendered.
	/// </summary>
	public enum ListRenderMode
	{
		/// <summary>
		/// Unknown is the zero value.
		/// </summary>
		Unknown = 0,
		ArbitraryContent = 1,
		TableRow = 2,
		TableCell = 3,
	}
}
