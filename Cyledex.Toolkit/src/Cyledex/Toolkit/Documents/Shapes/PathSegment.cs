using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// Represents the path segment abstract base class.
    /// </summary>
    [ComVisible(true)]
    public abstract class PathSegment : DocumentObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PathSegment"/> class.
        /// </summary>
        protected PathSegment()
        {
        }
    }
}
