/*
 * Exposes a List<T> through every generic and non-generic list interface while refusing all
 * changes. Reads, searches and copies go straight to the wrapped list, and each mutating member
 * throws NotSupportedException. All members are explicit interface implementations, so callers
 * must reach them through an interface type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class ReadOnlyListWrapper<T> : IEnumerable, ICollection, IList, IEnumerable<T>, IReadOnlyCollection<T>, IReadOnlyList<T>, ICollection<T>, IList<T>
{
    private readonly List<T> _items;

    public ReadOnlyListWrapper(List<T> items)
    {
        // The list is kept by reference, not copied, so changes made through the owner's own
        // reference show through this wrapper.
        _items = items;
    }

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)_items).GetEnumerator();

    int ICollection.Count => _items.Count;

    bool ICollection.IsSynchronized => false;

    /// <summary>
    /// SyncRoot is the wrapper itself rather than the inner list's root, so locking on it does not
    /// coordinate with code locking on the list.
    /// </summary>
    object ICollection.SyncRoot => this;

    void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);

    object IList.this[int index]
    {
        get => _items[index];
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// Fixed size and read-only are both reported, matching the throwing Add, Insert and Remove
    /// members.
    /// </summary>
    bool IList.IsFixedSize => true;

    bool IList.IsReadOnly => true;

    int IList.Add(object value) => throw new NotSupportedException();

    void IList.Clear() => throw new NotSupportedException();

    /// <summary>
    /// Non-generic Contains and IndexOf use the list's IList forms, which return false or -1 for a
    /// value not of type T.
    /// </summary>
    bool IList.Contains(object value) => ((IList)_items).Contains(value);

    int IList.IndexOf(object value) => ((IList)_items).IndexOf(value);

    void IList.Insert(int index, object value) => throw new NotSupportedException();

    void IList.Remove(object value) => throw new NotSupportedException();

    void IList.RemoveAt(int index) => throw new NotSupportedException();

    IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

    int IReadOnlyCollection<T>.Count => _items.Count;

    T IReadOnlyList<T>.this[int index] => _items[index];

    int ICollection<T>.Count => _items.Count;

    bool ICollection<T>.IsReadOnly => true;

    void ICollection<T>.Add(T item) => throw new NotSupportedException();

    void ICollection<T>.Clear() => throw new NotSupportedException();

    bool ICollection<T>.Contains(T item) => _items.Contains(item);

    void ICollection<T>.CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

    bool ICollection<T>.Remove(T item) => throw new NotSupportedException();

    T IList<T>.this[int index]
    {
        get => _items[index];
        set => throw new NotSupportedException();
    }

    int IList<T>.IndexOf(T item) => _items.IndexOf(item);

    void IList<T>.Insert(int index, T item) => throw new NotSupportedException();

    void IList<T>.RemoveAt(int index) => throw new NotSupportedException();
}
