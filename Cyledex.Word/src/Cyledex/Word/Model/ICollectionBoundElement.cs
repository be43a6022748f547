using System.Collections;

using Cyledex.Word.Model.Data;

namespace Cyledex.Word.Model
{
    /// <summary>
    /// A document element bound to a collection of data.
    /// </summary>
    public interface ICollectionBoundElement
    {
        /// <summary>
        /// Gets the binding which provides the collection.
        /// </summary>
        BindingBase ValueBinding { get; }

        /// <summary>
        /// Gets the bound collection.
        /// </summary>
        IEnumerable Value { get; }
    }
}
