/*
 * Character box for a form field, with no parent layout and a width equal to the format's font
 * size in points.
 */
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Font = Cyledex.Drawing.Font;

internal sealed class FormFieldBox : CharacterBox
{
    #region constructors
    public FormFieldBox(FormField formField,
        CharacterFormat format, Font normalFont)
        : base(formField, null, 0, 0, GetFontSize(format), format, normalFont, normalFont)
    {
        // Subtracts the font height from the offset the base set, so an offset of 0 and a font
        // height of 12 give -12.
        SetOffsetY(GetOffsetY() - normalFont.GetHeight());
    }

    #endregion constructors

    #region methods

    private static double GetFontSize(CharacterFormat format)
    {
        return format.FontSize;
    }
    #endregion methods
}
