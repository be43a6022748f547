/*
 * Wraps a FieldSeparator as an ElementBase; RenderElements skips it.
 */
using Cyledex.Documents.ObjectModel.Fields;

internal sealed class FieldSeparatorElement : ElementBase
{
    public FieldSeparatorElement(FieldSeparator fieldSep)
        : base(fieldSep)
    {
    }
}
