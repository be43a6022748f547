using System;
using System.Collections.Generic;

/// <summary>
/// Ordered collection of segments that belongs to a template document.
/// </summary>
internal sealed class NodeList
    : System.Collections.IEnumerable
{
    /// <summary>
    /// The owner is stored as given and is fixed for the life of the collection.
    /// </summary>
    internal NodeList(TemplateDocument2 owner)
    {
        _owner = owner;
    }

    #region Properties

    /// <summary>
    /// Returns the template document to which this collection belongs
    /// </summary>
    public TemplateDocument2 GetOwner()
    {
        return _owner;
    }

    /// <summary>
    /// Gets the number of elements actually contained in the collection.
    /// </summary>
    public int GetCount()
    {
        return _values.Count;
    }

    /// <summary>
    /// Gets the <see cref="NodeBase"/> element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to get.</param>
    public NodeBase GetItem(int index)
    {
        return _values[index];
    }

    #endregion

    #region Methods

    /// <summary>
    /// Non-generic enumeration hands out the same live enumerator as CreateEnumerator, so foreach
    /// over the collection sees changes made while it runs.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return CreateEnumerator();
    }

    /// <summary>
    /// Adds a <see cref="NodeBase"/> to the end of the collection.
    /// </summary>
    /// <param name="treeItem">The <see cref="NodeBase"/> to be added to the end of the collection.</param>
    public void Add(NodeBase treeItem)
    {
        if (treeItem == null)
            throw new ArgumentNullException(StringResources.GetString(-1953173996));

        _values.Add(treeItem);
    }

    /// <summary>
    /// Returns an enumerator for the entire collection.
    /// </summary>
    public NodeListEnumerator CreateEnumerator()
    {
        return new NodeListEnumerator(_values);
    }

    /// <summary>
    /// Inserts a segment at the beginning of the collection.
    /// </summary>
    /// <param name="anItem">The segment to be inserted.</param>
    public void AddFirst(NodeBase anItem)
    {
        if (anItem == null)
            throw new ArgumentNullException(StringResources.GetString(-1953174015));

        // Inserting at the front shifts every existing element up by one, so an index captured
        // before this call now points one element too early.
        _values.Insert(0, anItem);
    }

    /// <summary>
    /// Removes the <see cref="NodeBase"/> specified.
    /// </summary>
    /// <param name="treeItem">The <see cref="NodeBase"/> to remove from the collection.</param>
    public void Remove(NodeBase treeItem)
    {
        if (treeItem == null)
            throw new ArgumentNullException(StringResources.GetString(-1953173958));

        // The lookup is by reference, so a different segment with the same content is not found
        // and the call throws.
        int index = IndexOf(treeItem);

        // Removing a segment that is not in the list throws instead of being ignored.
        if (index == -1)
            throw new IndexOutOfRangeException();

        RemoveAt(index);
    }

    /// <summary>
    /// Removes all elements from the collection.
    /// </summary>
    public void ClearItems()
    {
        _values.Clear();
    }

    /// <summary>
    /// Removes the <see cref="NodeBase"/> from the specified index.
    /// </summary>
    /// <param name="itemIndex">The index of the <see cref="NodeBase"/> to remove from the collection.</param>
    public void RemoveAt(int itemIndex)
    {
        _values.RemoveAt(itemIndex);
    }

    internal void ClearAll()
    {
        _values.Clear();
    }

    internal int IndexOf(NodeBase treeItem)
    {
        if (treeItem == null)
            throw new ArgumentNullException(StringResources.GetString(-1953173961));

        // Linear scan by reference identity; if the same segment was added twice, only the first
        // occurrence is found.
        for (int i = 0; i < _values.Count; i++)
        {
            if (Object.ReferenceEquals(_values[i], treeItem))
                return i;
        }

        return -1;
    }

    #region Enumerator Class

    /// <summary>
    /// Enumerator of <see cref="NodeList"/>
    /// </summary>
    public sealed class NodeListEnumerator
        : System.Collections.IEnumerator
    {
        private int _position = -1;
        private IList<NodeBase> _collection;

        /// <summary>
        /// The enumerator reads the collection's own list, not a copy, so adds or removes during
        /// enumeration are seen without any error.
        /// </summary>
        internal NodeListEnumerator(IList<NodeBase> col)
        {
            _collection = col;
            _position = -1;
        }

        object System.Collections.IEnumerator.Current
        {
            get { return GetCurrentNode(); }
        }

        /// <summary>
        /// Gets the current <see cref="NodeBase"/>.
        /// </summary>
        public NodeBase GetCurrentNode()
        {
            // Only valid after MoveNext has returned true; before the first MoveNext or past the
            // end, the list indexer throws.
            return _collection[_position];
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>True if the enumerator was successfully advanced to the next element; False if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext()
        {
            _position++;
            // The position keeps growing on calls after the end, and the result stays false.
            return _position < _collection.Count;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            _position = -1;
        }
    }
    #endregion
    #endregion
    private TemplateDocument2 _owner;
    private IList<NodeBase> _values = new List<NodeBase>();
}
