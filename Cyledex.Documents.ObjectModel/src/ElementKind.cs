/// <summary>
/// Names six kinds of layout element, from page and body to table cell.
/// </summary>
internal enum ElementKind
{
    Page = 0,
    Body = 1,
    HeaderFooter = 2,
    TextColumn = 3,
    TextBoxContent = 4,
    TableCell = 5,
}
