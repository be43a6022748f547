using System.Collections;
using Cyledex.Documents.Reporting.Model.Data;

namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// Represents an element bound to a collection.
	/// </summary>
	public interface ICollectionBoundElement
	{
		/// <summary>
		/// The binding that supplies the collection.
		/// </summary>
		BindingBase ValueBinding { get; }

		IEnumerable Value { get; }
	}
}
