/*
 * Character box that keeps a character format, a drawing font and a separate measuring font, and
 * derives vertical metrics from the drawing font for its subclasses. Its starting height is the
 * font height. Ascent is the font's vertical offset and descent is the rest of the height, so the
 * two always add up to the line height.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Fonts;

internal class CharacterBox : ElementBox
{
    private CharacterFormat characterFormat;
    private Font font;
    private Font measureFont;

    public CharacterBox(Element element, Canvas canvas, double x, double y, double pageWidth,
        CharacterFormat format, Font font, Font measureFont)
        : base(element, canvas, x, y, pageWidth, font.GetHeight())
    {
        SetCharacterFormat(format);
        SetFont(font);
        SetMeasureFont(measureFont);
    }

    public CharacterFormat GetCharacterFormat()
    {
        return characterFormat;
    }

    private void SetCharacterFormat(CharacterFormat value)
    {
        characterFormat = value;
    }

    public Font GetFont()
    {
        return font;
    }

    private void SetFont(Font value)
    {
        font = value;
    }

    public Font GetMeasureFont()
    {
        return measureFont;
    }

    private void SetMeasureFont(Font value)
    {
        measureFont = value;
    }

    public double GetAscent()
    {
        return GetFont().GetVerticalOffset();
    }

    public double GetDescent()
    {
        return GetFont().GetHeight() - GetFont().GetVerticalOffset();
    }

    public double GetLineHeight()
    {
        return GetFont().GetHeight();
    }

    /// <summary>
    /// Negated, so a positive VerticalOffset in the format gives a negative result here.
    /// </summary>
    public double GetVerticalOffset()
    {
        return -GetCharacterFormat().VerticalOffset.Points;
    }

    /// <summary>
    /// Superscript gives a negative shift of 0.363 of the ascent and subscript a positive shift of
    /// 0.363 of the descent. For example, height 12 with vertical offset 9 gives -3.267 and 1.089.
    /// Any other position throws.
    /// </summary>
    public double GetBaselineShift()
    {
        switch (GetCharacterFormat().VerticalPosition)
        {
            case CharacterVerticalPosition.Superscript:
                return -GetFont().GetVerticalOffset() * 0.363;
            case CharacterVerticalPosition.Subscript:
                return (GetFont().GetHeight() - GetFont().GetVerticalOffset()) * 0.363;
            case CharacterVerticalPosition.Baseline:
                return 0;
            default:
                throw new System.Exception(string.Format("{0}.{1} = \"{2}\" is not currently supported.",
                    nameof(CharacterFormat), nameof(CharacterFormat.VerticalPosition), GetCharacterFormat().VerticalPosition));
        }
    }
}
