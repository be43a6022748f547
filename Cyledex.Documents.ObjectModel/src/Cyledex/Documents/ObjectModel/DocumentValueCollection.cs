namespace Cyledex.Documents.ObjectModel
{
    using System.Collections;

    /// <summary>
    /// Encapsulates the document value collection.
    /// </summary>
    /// <typeparam name="T">A value type of the items in the collection</typeparam>
    /// <remarks>
    /// The <see cref="DocumentValueCollection{T}"/> class supports string representation of the encapsulated collection.
    /// </remarks>
    public class DocumentValueCollection<T> : CollectionBase<T>, IValueCollection, ICollection, IEnumerable, IList
        where T : struct
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentValueCollection{T}"/> class.
        /// </summary>
        public DocumentValueCollection()
        {
        }
    }
}
