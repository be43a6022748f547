using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents a collection of <see cref="PathSegment"/> objects.
    /// </summary>
    [ComVisible(true)]
    public class PathSegmentCollection : DocumentObjectCollection<PathSegment>
    {
        /// <summary>
        /// Segments are owned by the given parent document object.
        /// </summary>
        internal PathSegmentCollection(DocumentObject parent)
            : base(parent)
        {
        }
    }
}
