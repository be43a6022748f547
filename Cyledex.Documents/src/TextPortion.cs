/*
 * Character box for a piece of text whose width is measured once at construction with the fallback
 * font; it also carries a brush and a soft-break flag that starts true.
 */
using Cyledex.Documents.ObjectModel;
using Brush = Cyledex.Documents.ObjectModel.Brush;
using Font = Cyledex.Drawing.Font;

internal sealed class TextPortion : CharacterBox
{
    #region fields

    private string text;

    private bool softBreak;

    private Brush brush;

    #endregion fields

    #region constructors
    public TextPortion(Element element, ILineParent parentLayout,
        string text, CharacterFormat format, Font normalFont, Font fallbackFont, Brush brush)
        : base(element, parentLayout, 0, 0, MeasureText(fallbackFont, text), format, normalFont, fallbackFont)
    {
        SetText(text);
        SetSoftBreak(true);
        SetBrush(brush);
    }
    #endregion constructors

    #region methods

    private static double MeasureText(Font font, string text)
    {
        // Empty text skips measuring and gives a width of 0; a null string would fail at Length.
        if (text.Length <= 0)
        {
            return 0;
        }

        return font.MeasureString(text);
    }

    public string GetText()
    {
        return text;
    }

    /// <summary>
    /// Changing the text does not re-measure the width set at construction.
    /// </summary>
    public void SetText(string value)
    {
        text = value;
    }

    public bool IsSoftBreak()
    {
        return softBreak;
    }

    public void SetSoftBreak(bool value)
    {
        softBreak = value;
    }

    public Brush GetBrush()
    {
        return brush;
    }

    private void SetBrush(Brush value)
    {
        brush = value;
    }

    public override string ToString()
    {
        // For example, the text ab with the flag cleared gives 'ab' NotInWrap.
        return $"'{GetText()}'" + (IsSoftBreak() ? string.Empty : " NotInWrap");
    }
    #endregion methods

}
