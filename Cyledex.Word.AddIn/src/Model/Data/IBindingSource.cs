/*
 * Contract for what a binding points at: a data kind, a SchemaObject and a data-context flag.
 */
namespace Cyledex.Word.AddIn.Model.Data
{
	internal interface IBindingSource
	{
		DataKind DataKind { get; }

		SchemaObject SchemaObject { get; }

		bool IsDataContext { get; }
	}
}
