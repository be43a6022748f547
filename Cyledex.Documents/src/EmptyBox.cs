/*
 * Zero-width character box at the origin that uses the one given font as both the primary and the
 * fallback font.
 */
using Cyledex.Documents.ObjectModel;
using Font = Cyledex.Drawing.Font;

internal sealed class EmptyBox : CharacterBox
{
    #region constructors
    public EmptyBox(Element element, ILineParent parentLayout, CharacterFormat format, Font normalFont)
        : base(element, parentLayout, 0, 0, 0, format, normalFont, normalFont)
    { }
    #endregion constructors
}
