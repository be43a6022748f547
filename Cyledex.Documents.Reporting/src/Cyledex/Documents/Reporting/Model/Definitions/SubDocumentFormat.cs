namespace Cyledex.Documents.Reporting.Model.Definitions
{
	/// <summary>
	/// The format of a sub-document.
	/// </summary>
	public enum SubDocumentFormat
	{
		/// <summary>
		/// The values are not consecutive; there is no member with value 2.
		/// </summary>
		DocX = 1,
		Html = 3,
	}
}
