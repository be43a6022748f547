#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Specifies the kind of a header or footer in a section.
    /// </summary>
    public enum HeaderFooterType
    {
        /// <summary>
        /// Headers are 0 to 2 and footers are 3 to 5, in the same order. For example,
        /// FooterEvenPages (5) is HeaderEvenPages (2) plus 3.
        /// </summary>
        HeaderDefault = 0,
        HeaderFirstPage = 1,
        HeaderEvenPages = 2,
        FooterDefault = 3,
        FooterFirstPage = 4,
        FooterEvenPages = 5,
    }
}
#pragma warning restore 1591
