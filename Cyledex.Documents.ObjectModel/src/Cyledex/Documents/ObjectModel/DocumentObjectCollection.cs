namespace Cyledex.Documents.ObjectModel
{
    using System.Collections;
    using System.Collections.Specialized;

    /// <summary>
    /// Represents a collection of documents objects.
    /// </summary>
    /// <typeparam name="T"> The <see cref="DocumentObject"/>-derived type of the collection.</typeparam>
    /// <remarks>
    /// The <see cref="DocumentObjectCollection{T}"/> class supports string representation of the encapsulated collection.
    /// </remarks>
    public class DocumentObjectCollection<T> : CollectionBase<T>, IDocumentObjectList, ICollection, IEnumerable, IList
        where T : DocumentObject
    {
        private DocumentObject _owner;

        internal DocumentObjectCollection(DocumentObject owner)
        {
            SetParent(owner);
        }

        internal DocumentObject GetOwnerDocument()
        {
            return GetOwner().OwnerDocument;
        }

        internal DocumentObject GetOwner()
        {
            return _owner;
        }

        private void SetParent(DocumentObject value)
        {
            _owner = value;
        }

        /// <summary>
        /// Handles the notification that the collection has changed.
        /// </summary>
        /// <param name="e">
        /// The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.
        /// </param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);


            if (e.NewItems != null)
            {
                foreach (T child in e.NewItems)
                {
                    // Each new item is attached to the owner of this collection as parent and
                    // records this list as its containing list; an item that already has a parent
                    // makes this throw.
                    child.AddToCollection(GetOwner(), this);
                }
            }

            if (e.OldItems != null)
            {
                foreach (T child in e.OldItems)
                {
                    // Removed items must have the collection's owner as parent, otherwise
                    // RemoveFromParent throws.
                    child.RemoveFromParent(GetOwner());
                }
            }
        }
    }
}
