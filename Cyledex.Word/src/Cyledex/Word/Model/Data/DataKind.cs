namespace Cyledex.Word.Model.Data
{
    /// <summary>
    /// Kind of bound data.
    /// </summary>
    public enum DataKind
    {
        /// <summary>
        /// Starts at one. AggregatedValue wraps assigned results as DotNetObject.
        /// </summary>
        DotNetObject = 1,
        Xml = 2,
        DtsObject = 3,
    }
}
