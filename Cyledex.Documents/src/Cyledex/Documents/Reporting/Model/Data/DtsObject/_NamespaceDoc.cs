namespace Cyledex.Documents.Reporting.Model.Data.DtsObject
{
	/// <summary>
	/// Contains the types that bind document fields to DTS object data.
	/// </summary>
	internal class _NamespaceDoc
	{
	}
}
