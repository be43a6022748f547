using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Implements strongly-typed collection
	/// </summary>
	[ComVisible(true)]
	public class CollectionBase<T> : ObservableCollection<T>
	{
		/// <summary>
		/// The constructor is internal, so only this assembly can create collections. Outside code
		/// receives them already built.
		/// </summary>
		internal CollectionBase()
		{

		}

		/// <summary>
		/// Adds the elements of a specified array to the end of the collection.
		/// </summary>
		/// <param name="items">The array whose elements should be added to the end of the collection.</param>
		public void AddRange(params T[] items)
		{
			// The cast makes the call choose the IEnumerable overload instead of calling this
			// method again. Without it, the call would resolve back to this params overload and
			// recurse until the stack overflows.
			AddRange((IEnumerable<T>)items);
		}

		/// <summary>
		/// Adds the elements of a specified collection to the end of the collection.
		/// </summary>
		/// <param name="items">The collection whose elements should be added to the end of the collection.</param>
		public void AddRange(IEnumerable<T> items)
		{
			// If items is null, enumerating it throws. If enumeration fails partway, the items
			// already added stay in the collection.
			foreach (T it in items)
			{
				// Items are added one at a time through Add, so observers get one change
				// notification per item, not one for the whole range. Duplicates and nulls are
				// added as given.
				base.Add(it);
			}
		}
	}
}
