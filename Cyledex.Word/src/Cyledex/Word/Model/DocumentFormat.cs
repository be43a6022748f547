namespace Cyledex.Word.Model
{
    /// <summary>
    /// Format of a sub-document content.
    /// </summary>
    public enum DocumentFormat
    {
        /// <summary>
        /// Starts at one; a zero value names no format.
        /// </summary>
        DocX = 1,
        Rtf = 2,
    }
}
