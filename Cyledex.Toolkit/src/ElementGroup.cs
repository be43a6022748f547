/*
 * Wraps an existing list and a key as an IGrouping. The list is stored, not copied, so enumerating
 * the group reads its current contents.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>Represents grouping functions.</summary>
internal sealed class ElementGroup<TElement, TKey> : IGrouping<TKey, TElement>, IEnumerable<TElement>, IEnumerable
{
	private TKey key;

	private List<TElement> items;

	public TKey Key => key;

	public ElementGroup(List<TElement> list, TKey key)
	{
		SetItems(list);
		SetKey(key);
	}

	public void SetKey(TKey value)
	{
		key = value;
	}

	private List<TElement> GetItems()
	{
		return items;
	}

	private void SetItems(List<TElement> value)
	{
		items = value;
	}

	IEnumerator<TElement> IEnumerable<TElement>.GetEnumerator()
	{
		return GetItems().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		// The non-generic enumerator goes through the generic one, so both see the same list.
		return ((IEnumerable<TElement>)this).GetEnumerator();
	}
}
