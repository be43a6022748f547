/*
 * Zero-width character box at the origin, built from the given element, parent layout, format and
 * both fonts.
 */
using Cyledex.Documents.ObjectModel;
using Font = Cyledex.Drawing.Font;

internal sealed class BreakBox : CharacterBox
{
    #region constructors
    public BreakBox(Element element, ILineParent parentLayout, CharacterFormat format, Font normalFont, Font fallbackFont)
        : base(element, parentLayout, 0, 0, 0, format, normalFont, fallbackFont)
    { }
    #endregion constructors
}
