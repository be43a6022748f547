namespace Cyledex.Documents.Reporting.Model.Data
{
	/// <summary>
	/// The kind of data a data source provides.
	/// </summary>
	public enum DataKind
	{
		/// <summary>
		/// Same members and values as the metadata DataKind enum.
		/// </summary>
		DotNetObject = 1,
		Xml = 2,
		DtsObject = 3,
	}
}
