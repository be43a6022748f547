/*
 * Carries a layout box for an element on a canvas together with up to four optional borders. The
 * constructor passes the element, canvas, position and size to LayoutBox and stores each border
 * through its private setter. The borders therefore cannot change after construction and are read
 * back only through the four getters. Any of them may be null.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class BorderedElement : LayoutBox
{
    /// <summary>
    /// Each field may hold null, and nothing here substitutes a default border.
    /// </summary>
    private Border? _firstBorder;
    private Border? _secondBorder;
    private Border? _thirdBorder;
    private Border? _fourthBorder;

    public BorderedElement(Element element, Canvas canvas, double left, double top, double width, double height,
        Border? firstBorder, Border? secondBorder, Border? thirdBorder, Border? fourthBorder)
        : base(element, canvas, left, top, width, height)
    {
        SetFirstBorder(firstBorder);
        SetSecondBorder(secondBorder);
        SetThirdBorder(thirdBorder);
        SetFourthBorder(fourthBorder);
    }

    public Border? GetFirstBorder()
    {
        return _firstBorder;
    }

    private void SetFirstBorder(Border? border)
    {
        _firstBorder = border;
    }

    public Border? GetSecondBorder()
    {
        return _secondBorder;
    }

    private void SetSecondBorder(Border? border)
    {
        _secondBorder = border;
    }

    public Border? GetThirdBorder()
    {
        return _thirdBorder;
    }

    private void SetThirdBorder(Border? border)
    {
        _thirdBorder = border;
    }

    public Border? GetFourthBorder()
    {
        return _fourthBorder;
    }

    private void SetFourthBorder(Border? border)
    {
        _fourthBorder = border;
    }
}
