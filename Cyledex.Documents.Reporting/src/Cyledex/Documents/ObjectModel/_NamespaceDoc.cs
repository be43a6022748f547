namespace Cyledex.Documents.ObjectModel
{
	/// <summary>Class that only contains this documentation for this "empty" namespace</summary>
	class _NamespaceDoc
	{
	}
}
