#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies the position of the page gutter.
    /// </summary>
    public enum GutterPosition
    {
        /// <summary>
        /// Left is zero, so a default value places the gutter on the left.
        /// </summary>
        Left = 0,
        Right = 1,
        Top = 2,
    }
}
#pragma warning restore 1591
