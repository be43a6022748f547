using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents a collection of <see cref="Path"/> objects.
    /// </summary>
    /// <remarks>
    /// The path collection has no parent document object and thus does not participate in the XLinq DOM.
    /// </remarks>
    [ComVisible(true)]
    public class PathCollection : List<Path>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PathCollection"/> class.
        /// </summary>
        public PathCollection()
        {
        }
    }
}
