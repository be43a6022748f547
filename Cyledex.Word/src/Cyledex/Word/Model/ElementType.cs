namespace Cyledex.Word.Model
{
    /// <summary>
    /// Kind of a document element.
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// List is zero, so an unset ElementType reads as List.
        /// </summary>
        List = 0,
        Group = 1,
        Field = 2,
        Image = 3,
        If = 4,
        Chart = 5,
        Hyperlink = 6,
        SummaryField = 7,
        SubDocument = 8,
    }
}
