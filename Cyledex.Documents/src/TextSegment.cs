/*
 * Character box for text within a paragraph that uses a width supplied by the caller rather than a
 * measured one, plus its own ascent, descent and brush.
 */
using Cyledex.Documents.ObjectModel;
using Brush = Cyledex.Documents.ObjectModel.Brush;
using Font = Cyledex.Drawing.Font;

internal sealed class TextSegment : CharacterBox
{
    #region fields

    private string text;

    private double ascent;

    private double descent;

    private Brush brush;

    #endregion fields

    #region constructors
    /// <summary>
    /// The paragraph itself is passed to the base as the box's element.
    /// </summary>
    public TextSegment(Paragraph paragraph, ILineParent parentLayout,
        double fragmentWidth, string text, CharacterFormat format, Font normalFont, Font fallbackFont, Brush brush, double ascent, double descent)
        : base(paragraph, parentLayout, 0, 0, fragmentWidth, format, normalFont, fallbackFont)
    {
        SetText(text);
        SetAscent(ascent);
        SetDescent(descent);
        SetBrush(brush);
    }
    #endregion constructors

    #region methods

    public string GetText()
    {
        return text;
    }

    /// <summary>
    /// Setting the text, ascent or descent leaves the width from construction unchanged.
    /// </summary>
    public void SetText(string value)
    {
        text = value;
    }

    /// <summary>
    /// These stored metrics are separate from GetFontAscent and GetFontDescent, which read the
    /// primary font.
    /// </summary>
    public double GetAscent()
    {
        return ascent;
    }

    public void SetAscent(double value)
    {
        ascent = value;
    }

    public double GetDescent()
    {
        return descent;
    }

    public void SetDescent(double value)
    {
        descent = value;
    }

    public Brush GetBrush()
    {
        return brush;
    }

    private void SetBrush(Brush value)
    {
        brush = value;
    }

    #endregion methods
}
