/*
 * Converts a special break character into a break code once, in the constructor, and
 * MapToBreakScope later turns that stored code into a break scope. Page breaks become page scope
 * and column breaks become text-column scope. Any other character type makes the constructor
 * throw, so no mapper is built with an unmapped code.
 */
using System;
using Cyledex.Toolkit.Documents;

internal sealed class BreakKindMapper : ElementBase
{
    private BreakCode _breakCode;

    public BreakKindMapper(Element element, SpecialCharacterType characterType)
      : base(element)
    {
        // The stored code comes only from this conversion; nothing else calls the private setter.
        SetBreakCode(ToBreakCode(characterType));
    }

    public BreakCode GetBreakCode()
    {
        return _breakCode;
    }

    private void SetBreakCode(BreakCode value)
    {
        _breakCode = value;
    }

    public BreakScope MapToBreakScope()
    {
        BreakCode code = GetBreakCode();
        if (code == BreakCode.Page)
            return BreakScope.Page;
        if (code == BreakCode.Column)
            return BreakScope.TextColumn;
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197445400), MapToBreakScope()));
    }

    public BreakCode ToBreakCode(SpecialCharacterType characterType)
    {
        if (characterType == SpecialCharacterType.PageBreak)
            return BreakCode.Page;
        if (characterType == SpecialCharacterType.ColumnBreak)
            return BreakCode.Column;
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197445459), characterType));
    }
}
