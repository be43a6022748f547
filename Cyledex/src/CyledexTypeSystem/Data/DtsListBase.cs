using System.Collections;
using System.Collections.Generic;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.CyledexTypeSystem.Data
{
    /// <summary>
    /// Base class of values that hold an ordered collection of items.
    /// </summary>
    public abstract class DtsListBase : DtsObjectBase, IEnumerable
    {
        private readonly List<DtsValueBase> _items = new List<DtsValueBase>();

        internal DtsListBase(ListTypeBase type)
            : base(type)
        {
        }

        /// <summary>
        /// Appends an item to the end of the collection.
        /// </summary>
        public void AddItem(DtsValueBase item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Enumerates the items in the order they were added.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
