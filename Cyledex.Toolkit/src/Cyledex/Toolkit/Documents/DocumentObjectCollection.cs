/*
 * Keeps a typed collection of document objects tied to one owner object. Each change notification
 * first runs the base handling, then attaches every added item to the owner and to this
 * collection, and detaches every removed item from the owner.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
	/// Collection of document objects.
	/// </summary>
    [ComVisible(true)]
    public class DocumentObjectCollection<T> : CollectionBase<T>, IDocumentObjectCollection, IList, ICollection, IEnumerable
        where T : DocumentObject
    {
        /// <summary>
        /// The owner is set once here and there is no public way to change it later.
        /// </summary>
        internal DocumentObjectCollection(DocumentObject owner)
        {
            SetOwner(owner);
        }
        internal Document GetOwnerDocument()
        {
            return GetOwner().OwnerDocument;
        }

        internal DocumentObject GetOwner()
        {
            return Owner;
        }
        private void SetOwner(DocumentObject owner)
        {
            Owner = owner;
        }

        private DocumentObject Owner;

        /// <summary>
        /// Called when the collection changes.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            // When one notification carries both lists, the added items are attached before the
            // removed items are detached.
            if (e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.AttachTo(GetOwner(), this);
                }
            }

            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Detach(GetOwner());
                }
            }
        }
    }
}
