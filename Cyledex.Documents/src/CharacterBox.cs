/*
 * Inline layout box for characters, holding a character format, a primary font and a fallback
 * font; its vertical metrics and baseline shifts come from the format and the primary font, never
 * from the fallback font.
 */
using System;
using Cyledex.Documents.ObjectModel;
using Font = Cyledex.Drawing.Font;

internal class CharacterBox : InlineLayout
{
    #region fields

    private CharacterFormat characterFormat;

    private Font font;

    private Font scriptFont;

    #endregion fields

    #region constructors
    /// <summary>
    /// The box height passed to the base is the primary font's line spacing.
    /// </summary>
    public CharacterBox(Element element, ILineParent parentLayout, double x, double y, double width,
        CharacterFormat format, Font normalFont, Font fallbackFont)
        : base(element, parentLayout, x, y, width, normalFont.GetLineSpacing())
    {
        SetCharacterFormat(format);
        SetFont(normalFont);
        SetScriptFont(fallbackFont);
    }
    #endregion constructors

    #region methods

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

    public Font GetScriptFont()
    {
        return scriptFont;
    }

    private void SetScriptFont(Font value)
    {
        scriptFont = value;
    }

    /// <summary>
    /// Ascent, descent and height here all come from the primary font, not the script font.
    /// </summary>
    public double GetFontAscent()
    {
        return GetFont().GetAscent();
    }

    public double GetFontDescent()
    {
        return GetFont().GetDescent();
    }

    public double GetFontHeight()
    {
        return GetFont().GetHeight();
    }

    public double GetVerticalOffset()
    {
        // Negates the offset in points, so a VerticalOffset of 3 points yields -3.
        return -GetCharacterFormat().VerticalOffset.Points;
    }

    public double GetBaselineShift()
    {
        CharacterVerticalPosition position = GetCharacterFormat().VerticalPosition;

        // Scales the primary font metrics by 0.363: an ascent of 10 gives -3.63 for superscript,
        // and a descent of 4 gives 1.44 for subscript. Any other enum value throws.
        switch (position)
        {
            case CharacterVerticalPosition.Superscript:
                return -GetFont().GetAscent() * 0.363;
            case CharacterVerticalPosition.Subscript:
                return GetFont().GetDescent() * 0.363;
            case CharacterVerticalPosition.Baseline:
                return 0;
            default:
                throw new Exception(string.Format(NameLookup.GetString(168533654), NameLookup.GetString(168511397), position));
        }
    }

    #endregion methods
}
