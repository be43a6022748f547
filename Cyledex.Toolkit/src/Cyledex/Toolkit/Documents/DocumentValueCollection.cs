using System.Collections;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Collection of document value types.
	/// </summary>
    [ComVisible(true)]
    public class DocumentValueCollection<T> : CollectionBase<T>, IValueCollection, IList, ICollection, IEnumerable
        where T : struct
    {
        /// <summary>
        /// Creates a new <see cref="DocumentValueCollection{T}"/> instance.
        /// </summary>
        public DocumentValueCollection()
        {
        }
    }
}
