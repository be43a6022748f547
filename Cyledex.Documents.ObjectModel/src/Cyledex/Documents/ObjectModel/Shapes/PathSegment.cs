namespace Cyledex.Documents.ObjectModel.Shapes
{
    /// <summary>
    /// Represents the segment of a path.
    /// </summary>
    public abstract class PathSegment : DocumentObject
    {
        /// <summary>
        /// Hides the public constructor.
        /// </summary>
        protected PathSegment()
        { }
    }
}
