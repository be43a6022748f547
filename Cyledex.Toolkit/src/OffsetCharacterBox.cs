/*
 * Character box placed at 0,0 that remembers a left offset. ApplyLeftOffset copies that offset
 * into the box width, so the offset takes effect only when it is called, and a later SetLeftOffset
 * needs another call.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Fonts;

internal sealed class OffsetCharacterBox : CharacterBox
{
    private double leftOffset;

    public OffsetCharacterBox(Element element, Canvas canvas, double leftOffset, double pageWidth,
        CharacterFormat format, Font font, Font measureFont)
        : base(element, canvas, 0, 0, pageWidth, format, font, measureFont)
    {
        SetLeftOffset(leftOffset);
    }

    public double GetLeftOffset()
    {
        return leftOffset;
    }

    public void SetLeftOffset(double value)
    {
        leftOffset = value;
    }

    public void ApplyLeftOffset()
    {
        SetWidth(GetLeftOffset());
    }
}
