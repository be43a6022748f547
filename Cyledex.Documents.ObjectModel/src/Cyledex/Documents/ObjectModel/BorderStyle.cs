#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies the line style of a border.
    /// </summary>
    public enum BorderStyle
    {
        /// <summary>
        /// None is zero, so a default BorderStyle value means no border line.
        /// </summary>
        None = 0,
        Single = 1,
        Double = 2,
        Triple = 3,
        Dotted = 4,
        Dashed = 5,
        DotDash = 6,
        DotDotDash = 7,
        Wave = 8,
        DoubleWave = 9,
    }
}
#pragma warning restore 1591
