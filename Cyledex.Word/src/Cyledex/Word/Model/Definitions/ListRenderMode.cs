namespace Cyledex.Word.Model.Definitions
{
    /// <summary>
    /// Describes the rendering context for a DocxList to be IterativelyLoaded into it.
    /// </summary>
    public enum ListRenderMode
    {
        /// <summary>
        /// The value indicates that the rendering context for the list to be loaded is unknown or has changed. 
        /// </summary>
        /// <remarks>
        /// Lists with value can be IterativelyLoaded arbitrary but may result in sub-optimal rendering.
        /// </remarks>
        Unknown,
        /// <summary>
        /// The value indicates that a list is iteratively loaded   
        /// as a paragraph with numbering as arbitrary content "horizontally" or "as a whole".
        /// </summary>
        ArbitraryContent,
        /// <summary>
        /// The value indicates that a list is iteratively loaded with each list item as a successive table row maintaining the original table grid.
        /// </summary>
        TableRow,
        /// <summary>
        /// The value indicates that a list is iteratively loaded with each list item as a successive new table row with a single cell maintaining the original table grid.
        /// </summary>
        TableCell
    }
}
