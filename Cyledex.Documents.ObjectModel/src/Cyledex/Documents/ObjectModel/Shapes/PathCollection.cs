using System.Collections.Generic;

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a collection of <see cref="Path"/>s.
    /// </summary>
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
