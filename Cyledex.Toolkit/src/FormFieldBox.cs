/*
 * Form-field character box with no canvas, placed at 0,0 and using one font for drawing and
 * measuring; after construction its height is reduced by that font's height.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Fonts;

internal sealed class FormFieldBox : CharacterBox
{
    public FormFieldBox(FormField formField, CharacterFormat format, Font font)
        : base(formField, null, 0, 0, GetFontSize(format), format, font, font)
    {
        SetHeight(GetHeight() - font.GetHeight());
    }

    private static double GetFontSize(CharacterFormat format)
    {
        return format.FontSize;
    }
}
