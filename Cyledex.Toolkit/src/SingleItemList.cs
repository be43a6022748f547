/*
 * A read-only list holding exactly one element, exposed only through explicit interface
 * implementations, so members are reached through an interface-typed reference. Every Count is 1
 * and only index 0 is valid; other indexes throw IndexOutOfRangeException. Every mutating member
 * throws NotSupportedException. Contains and IndexOf compare with the default equality comparer.
 * Each GetEnumerator call returns a new SingleItemEnumerator, so enumerations do not share
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class SingleItemList<T0> : IEnumerable, ICollection, IList, IEnumerable<T0>, IReadOnlyCollection<T0>,
	IReadOnlyList<T0>, ICollection<T0>, IList<T0>
{
	private readonly T0 _element;

	public SingleItemList(T0 element) { _element = element; }

	#region NET - IEnumerable
	IEnumerator IEnumerable.GetEnumerator()
	{
		return new SingleItemEnumerator(_element);
	}
	#endregion

	#region NET - ICollection
	int ICollection.Count
	{
		get { return 1; }
	}
	bool ICollection.IsSynchronized
	{
		get { return false; }
	}
	object ICollection.SyncRoot
	{
		get { return this; }
	}
	void ICollection.CopyTo(Array array, int index)
	{
		// Writes only the one element at index; the array needs room at that position.
		array.SetValue(_element, index);
	}
	#endregion

	#region NET - IList
	object IList.this[int index]
	{
		get
		{
			if(index != 0)
				throw new IndexOutOfRangeException();
			return _element;
		}

		set { throw new NotSupportedException(); }
	}
	bool IList.IsFixedSize { get { return true; } }
	bool IList.IsReadOnly { get { return true; } }
	int IList.Add(object value) { throw new NotSupportedException(); }
	void IList.Clear() { throw new NotSupportedException(); }
	/// <summary>
	/// The cast throws when value is not a T0.
	/// </summary>
	bool IList.Contains(object value) { return EqualityComparer<T0>.Default.Equals(_element, (T0) value); }
	int IList.IndexOf(object value)
	{
		return EqualityComparer<T0>.Default.Equals(_element, (T0) value) ? 0 : -1;
	}
	void IList.Insert(int index, object value) { throw new NotSupportedException(); }
	void IList.Remove(object value) { throw new NotSupportedException(); }
	void IList.RemoveAt(int index) { throw new NotSupportedException(); }
	#endregion

	#region NET - IEnumerable<T0>
	IEnumerator<T0> IEnumerable<T0>.GetEnumerator()
	{
		return new SingleItemEnumerator(_element);
	}
	#endregion

	#region NET - IReadOnlyCollection<T0>
	int IReadOnlyCollection<T0>.Count { get { return 1; } }
	#endregion

	#region NET - IReadOnlyList<T0>
	T0 IReadOnlyList<T0>.this[int index]
	{
		get
		{
			if(index != 0)
				throw new IndexOutOfRangeException();
			return _element;
		}
	}
	#endregion

	#region NET - ICollection<T0>
	int ICollection<T0>.Count { get { return 1; } }
	bool ICollection<T0>.IsReadOnly { get { return true; } }
	void ICollection<T0>.Add(T0 item) { throw new NotSupportedException(); }
	void ICollection<T0>.Clear() { throw new NotSupportedException(); }
	bool ICollection<T0>.Contains(T0 item) { return EqualityComparer<T0>.Default.Equals(_element, item); }
	/// <summary>
	/// A single write at index, so a too-short array throws IndexOutOfRangeException.
	/// </summary>
	void ICollection<T0>.CopyTo(T0[] array, int index) { array[index] = _element; }
	bool ICollection<T0>.Remove(T0 item) { throw new NotSupportedException(); }
	#endregion

	#region NET - IList<T0>
	T0 IList<T0>.this[int index]
	{
		get
		{
			if(index != 0)
				throw new IndexOutOfRangeException();
			return _element;
		}
		set { throw new NotSupportedException(); }
	}
	int IList<T0>.IndexOf(T0 item)
	{
		return EqualityComparer<T0>.Default.Equals(_element, item) ? 0 : -1;
	}
	void IList<T0>.Insert(int index, T0 item) { throw new NotSupportedException(); }
	void IList<T0>.RemoveAt(int index) { throw new NotSupportedException(); }
	#endregion

	#region SingleItemEnumerator
	/// <summary>
	/// Yields the element once: the first MoveNext returns true and later calls return false.
	/// </summary>
	private sealed class SingleItemEnumerator : IEnumerator<T0>
	{
		private readonly T0 _element;
		private bool _first;

		public SingleItemEnumerator(T0 element) { _element = element; }

		#region NET - IDisposable
		void IDisposable.Dispose()
		{
		}
		#endregion

		#region NET - IEnumerator
		object IEnumerator.Current
		{
			// Returns the element whatever the enumerator's position.
			get { return _element; }
		}

		bool IEnumerator.MoveNext()
		{
			if(!_first)
				return (_first = true);

			return false;
		}

		void IEnumerator.Reset()
		{
			// Clearing the flag lets the element be yielded once more.
			_first = false;
		}
		#endregion

		#region NET - IEnumerator<T0>
		T0 IEnumerator<T0>.Current
		{
			get { return _element; }
		}
		#endregion
	}
	#endregion
}
