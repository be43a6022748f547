namespace Cyledex.AX.Reporting;

/// <summary>
/// Represents a page range
/// </summary>
public class PageRange
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PageRange"/> class
    /// </summary>
    /// <param name="from">The number of the first page in the range.</param>
    /// <param name="to">The number of the last page in the range.</param>
    public PageRange(int from, int to)
    {
        // Values are stored as given; no check ensures From is at most To or that either is
        // positive.
        From = from;
        // The constructor always sets both ends, but the nullable setters let a caller clear
        // either one later.
        To = to;
    }

    /// <summary>
    /// Specifies the number of the first page in the range.
    /// </summary>
    public int? From { get; set; }

    /// <summary>
    /// Specifies the number of the last page in the range.
    /// </summary>
    public int? To { get; set; }
}
