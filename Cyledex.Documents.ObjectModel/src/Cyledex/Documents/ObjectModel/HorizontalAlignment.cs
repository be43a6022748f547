#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies the horizontal alignment of content.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Left is zero, so a default alignment value means left-aligned.
        /// </summary>
        Left = 0,
        Center = 1,
        Right = 2,
        Justify = 3,
    }
}
#pragma warning restore 1591
