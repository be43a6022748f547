using System.Runtime.InteropServices;
#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents a collection of <see cref="PathSegment"/> objects.
    /// </summary>
    [ComVisible(true)]
    public class PathSegmentCollection : DocumentObjectCollection<PathSegment>
    {
        /// <summary>
        /// The owner is passed to the base collection so that added segments are parented to this
        /// path.
        /// </summary>
        internal PathSegmentCollection(DocumentObject owner)
            : base(owner)
        {
        }
    }
}
