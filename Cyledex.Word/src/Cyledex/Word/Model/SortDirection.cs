namespace Cyledex.Word.Model
{
    /// <summary>
    /// Direction in which data are sorted.
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Zero names no direction; the sort comparer treats every value but Ascending as
        /// descending.
        /// </summary>
        Ascending = 1,
        Descending = 2,
    }
}
