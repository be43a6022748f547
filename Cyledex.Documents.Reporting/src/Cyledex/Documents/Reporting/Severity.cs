namespace Cyledex.Documents.Reporting
{
	/// <summary>
	/// The severity of a reported issue.
	/// </summary>
	public enum Severity
	{
		/// <summary>
		/// Error and Warning are the only severities.
		/// </summary>
		Error = 1,
		Warning = 2,
	}
}
