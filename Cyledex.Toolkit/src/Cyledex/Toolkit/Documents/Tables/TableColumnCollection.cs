using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// A collection of <see cref="TableColumn"/> objects.
	/// </summary>
	[ComVisible(true)]
	public class TableColumnCollection : DocumentObjectCollection<TableColumn>
	{
		/// <summary>
		/// Only code inside this library can create one, tied to the table that owns it.
		/// </summary>
		internal TableColumnCollection(DocumentObject parent) : base(parent)
		{
		}
	}
}
