/*
 * A layout box that also carries one border, set once at construction and read back through
 * GetFrameBorder; the table, canvas, size and offsets pass unchanged to the base box.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class BorderLine : LayoutBox
{
    private Border _border;
    public BorderLine(Table table, Canvas canvas, double width, double height, double offsetX, double offsetY, Border border) : 
        base(table, canvas, width, height, offsetX, offsetY)
    {
        SetBorder(border);
    }

    public Border GetFrameBorder()
    {
        return _border;
    }

    private void SetBorder(Border border)
    {
        _border = border;
    }
}
