using System.Runtime.InteropServices;
#region Imported types

using Cyledex.Documents.ObjectModel;

#endregion

namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents abstract path segment, specifying a <c>2D</c> path.
    /// </summary>
    [ComVisible(true)]
    public abstract class PathSegment : DocumentObject
    {
    }
}
