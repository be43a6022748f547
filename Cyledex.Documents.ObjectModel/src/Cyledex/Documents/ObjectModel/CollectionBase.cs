/*
 * Extends ObservableCollection with bulk adds that call Add once per item, so each item raises its
 * own change notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Serves for internal purposes.
    /// </summary>
    public class CollectionBase<T> : ObservableCollection<T>
    {
        internal CollectionBase()
        {
        }

        public void AddRange(params T[] items)
        {
            // The cast selects the IEnumerable overload; without it, this call would recurse into
            // itself.
            AddRange((IEnumerable<T>)items);
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}
