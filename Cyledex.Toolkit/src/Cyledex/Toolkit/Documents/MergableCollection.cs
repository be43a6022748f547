using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// A collection whose items merge with those of the same collections further up a style chain;
    /// the derived class decides what may be added or removed and how a chain flattens.
    /// </summary>
    [ComVisible(true)]
    public abstract class MergableCollection<TCollection, TItem> : IEnumerable<TItem>
        where TCollection : MergableCollection<TCollection, TItem>
    {
        private readonly List<TItem> _items = new List<TItem>();

        public int Count => _items.Count;

        public TItem this[int index] => _items[index];

        public void Add(TItem item)
        {
            if (OnAdd(item, _items))
                _items.Add(item);
        }

        public void Remove(TItem item)
        {
            if (OnRemove(item, _items))
                _items.Remove(item);
        }

        protected abstract bool OnAdd(TItem item, List<TItem> itemList);

        protected abstract bool OnRemove(TItem item, List<TItem> itemList);

        protected abstract List<TItem> FlattenMergeCollections(List<TCollection> collectionChain);

        /// <summary>
        /// Flattens a chain whose first collection is the nearest one.
        /// </summary>
        internal List<TItem> Merge(List<TCollection> collectionChain)
        {
            return FlattenMergeCollections(collectionChain);
        }

        public IEnumerator<TItem> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
