/*
 * Character box for a piece of paragraph text. It stores the text, its spacing, a width and the
 * highlight brush on top of the font and format held by CharacterBox. The constructor always
 * places it at 0,0; the text, spacing and width can change later, but the brush cannot.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Fonts;

internal sealed class TextRunBox : CharacterBox
{
    private string text;
    private double spacing;
    /// <summary>
    /// Calls made through a TextRunBox reference to GetWidth and SetWidth read and write this
    /// field.
    /// </summary>
    private double width;
    private Brush brush;

    public TextRunBox(Paragraph paragraph, Canvas canvas, double pageWidth, string text, CharacterFormat format,
        Font font, Font measureFont,
        Brush highlightBrush, double spacing, double width)
        : base(paragraph, canvas, 0, 0, pageWidth, format, font, measureFont)
    {
        SetText(text);
        SetSpacing(spacing);
        SetWidth(width);
        SetBrush(highlightBrush);
    }

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public double GetSpacing()
    {
        return spacing;
    }

    public void SetSpacing(double value)
    {
        spacing = value;
    }

    public double GetWidth()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public Brush GetBrush()
    {
        return brush;
    }

    private void SetBrush(Brush value)
    {
        brush = value;
    }
}
