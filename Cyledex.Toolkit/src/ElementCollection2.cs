/*
 * Keeps an ordered list of Token references for a FieldData owner and lets callers append,
 * prepend, remove by reference and walk the list with a custom enumerator. Add, InsertFirst,
 * Remove and IndexOf all reject null, and since only Add and InsertFirst put entries in, the list
 * never holds null. Removal finds the token by reference identity, not by Equals, and then hands
 * the position to RemoveAt. The enumerator reads the same list instance the collection owns, so
 * changes made during a walk show up in it.
 */
using System;
using System.Collections.Generic;

#region ElementCollection2
internal sealed class ElementCollection2 : System.Collections.IEnumerable
{
    #region Constructors

    internal ElementCollection2(FieldData owner)
    {
        this.owner = owner;
    }

    #endregion Constructors

    #region Public properties

    public FieldData GetOwner()
    {
        return this.owner;
    }

    public int GetCount()
    {
        return this.list.Count;
    }

    /// <summary>
    /// Reads by position, and an index outside 0 to count-1 throws from the underlying list.
    /// </summary>
    public Token this[int index]
    {
        get
        {
            return list[index];
        }
    }
    #endregion Public properties

    #region Public methods
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return CreateEnumerator();
    }

    public void Add(Token record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }
        this.list.Add(record);
    }

    public ElementEnumerator CreateEnumerator()
    {
        return new ElementEnumerator(this.list);
    }

    public void InsertFirst(Token record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }
        // Inserting at position 0 shifts every existing token up by one.
        this.list.Insert(0, record);
    }

    public void Remove(Token record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }
        var indexOf = this.IndexOf(record);
        // A token that is not in the list by reference raises IndexOutOfRangeException rather than
        // being ignored.
        if (indexOf == -1)
        {
            throw new IndexOutOfRangeException();

        }
        this.RemoveAt(indexOf);
    }

    public void Clear()
    {
        this.list.Clear();
    }

    public void RemoveAt(int index)
    {
        list.RemoveAt(index);
    }

    #endregion Public methods

    #region Private methods
    internal void ClearAll()
    {
        this.list.Clear();
    }

    internal int IndexOf(Token record)
    {
        if (record == null)
        {
            throw new ArgumentNullException("record");
        }
        // Linear scan comparing references, so an equal but distinct Token is not found and -1
        // comes back; with the same reference stored twice, the first position wins.
        for (int index = 0; index < this.list.Count; index++)
        {
            if (object.ReferenceEquals(this.list[index], record))
            {
                return index;
            }
        }

        return -1;
    }
    #endregion Private methods

    #region Private fields

    private FieldData owner;
    private IList<Token> list = new List<Token>();

    #endregion Private fields

    /// <summary>
    /// Cursor over the shared list that starts before the first element; MoveNext advances first
    /// and then checks the bound, so on an empty list the first MoveNext already returns false.
    /// </summary>
    public sealed class ElementEnumerator : System.Collections.IEnumerator
    {
        #region Constructors

        internal ElementEnumerator(System.Collections.Generic.IList<Token> collection)
        {
            this.collection = collection;
            this.currIndex = -1;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Valid only after MoveNext returned true; at the starting index -1 or past the end, the
        /// list indexer throws.
        /// </summary>
        public Token GetCurrent()
        {
            return collection[currIndex];
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return GetCurrent();
            }
        }
        public bool MoveNext()
        {
            this.currIndex++;
            return currIndex < collection.Count;
        }

        /// <summary>
        /// Puts the cursor back before the first element, so the next MoveNext returns the first
        /// token again.
        /// </summary>
        public void Reset()
        {
            this.currIndex = -1;
        }
        #endregion Public methods

        private int currIndex;
        private System.Collections.Generic.IList<Token> collection;
    }
}
#endregion ElementCollection2
