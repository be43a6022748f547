namespace Cyledex.Word.Model
{
    /// <summary>
    /// Function which calculates the value of a <see cref="SummaryFieldElement"/>.
    /// </summary>
    public enum AggregateFunction
    {
        /// <summary>
        /// Values start at one, so zero names no function.
        /// </summary>
        Sum = 1,
        Average = 2,
        Min = 3,
        Max = 4,
        StdDev = 5,
        Count = 6,
        First = 7,
        Last = 8,
    }
}
