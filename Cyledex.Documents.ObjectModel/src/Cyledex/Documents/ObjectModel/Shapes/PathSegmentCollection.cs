using System.Collections.Generic;

namespace Cyledex.Documents.ObjectModel.Shapes
{ 
    /// <summary>
    /// Represents a collection of <see cref="PathSegment"/>s.
    /// </summary>
    public class PathSegmentCollection : List<PathSegment>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PathSegmentCollection"/> class.
        /// </summary>
        public PathSegmentCollection()
        {
        }
    }
}
