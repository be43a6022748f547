namespace Cyledex.Documents.Reporting.TemplateManagement.Metadata
{
	/// <summary>
	/// The kind of data a <see cref="DataSource"/> provides.
	/// </summary>
	public enum DataKind
	{
		/// <summary>
		/// These integers are persisted in template metadata, so existing values must not change.
		/// </summary>
		DotNetObject = 1,
		Xml = 2,
		DtsObject = 3,
	}
}
