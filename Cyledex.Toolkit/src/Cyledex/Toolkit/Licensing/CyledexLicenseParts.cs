using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Toolkit.Licensing
{
    /// <summary>
    /// Parts list that callers can read. Only internal code can add, insert or remove parts.
    /// </summary>
    internal class CyledexLicenseParts : IEnumerable<CyledexLicensePart>
    {
        private readonly List<CyledexLicensePart> _list;

        internal CyledexLicenseParts()
        {
            _list = new List<CyledexLicensePart>();
        }

        /// <summary>
        /// The list is copied, so later changes to the source collection do not affect this one.
        /// </summary>
        internal CyledexLicenseParts(IEnumerable<CyledexLicensePart> collection)
        {
            _list = new List<CyledexLicensePart>(collection);
        }

        /// <summary>
        /// Returns the first feature with this id, or null. The id match is case-sensitive and
        /// ordinal. A part with a null Id throws here.
        /// </summary>
        public CyledexLicensePart HasFeature(string id)
        {
            return _list.FirstOrDefault(a => a.IsFeature.Equals(true) && a.Id.Equals(id));
        }

        /// <summary>
        /// Matches parts and features alike and returns the first match when ids repeat.
        /// </summary>
        public CyledexLicensePart HasPart(string id)
        {
            return _list.FirstOrDefault(a => a.Id.Equals(id));
        }

        #region Implementation of IEnumerable
        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A 
        /// <see cref="T:System.Collections.Generic.IEnumerator`1"/>
        /// that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<CyledexLicensePart> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An 
        /// <see cref="T:System.Collections.IEnumerator"/>
        /// object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        internal void Add(CyledexLicensePart item)
        {
            _list.Add(item);
        }

        internal void AddRange(IEnumerable<CyledexLicensePart> collection)
        {
            _list.AddRange(collection);
        }

        internal void Clear()
        {
            _list.Clear();
        }

        public bool Contains(CyledexLicensePart item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(CyledexLicensePart[] array)
        {
            _list.CopyTo(array);
        }

        public void CopyTo(CyledexLicensePart[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int index, CyledexLicensePart[] array, int arrayIndex, int count)
        {
            _list.CopyTo(index, array, arrayIndex, count);
        }

        public int IndexOf(CyledexLicensePart item)
        {
            return _list.IndexOf(item);
        }

        internal void Insert(int index, CyledexLicensePart item)
        {
            _list.Insert(index, item);
        }

        internal bool Remove(CyledexLicensePart item)
        {
            return _list.Remove(item);
        }

        internal void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public CyledexLicensePart this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }
    }
}
