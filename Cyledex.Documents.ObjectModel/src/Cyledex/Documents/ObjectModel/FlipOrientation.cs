#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies how an object is flipped.
    /// </summary>
    public enum FlipOrientation
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        /// <summary>
        /// Both is 3, which equals Horizontal (1) combined with Vertical (2).
        /// </summary>
        Both = 3,
    }
}
#pragma warning restore 1591
