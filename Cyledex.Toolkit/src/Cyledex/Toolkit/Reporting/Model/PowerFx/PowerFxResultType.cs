using Microsoft.PowerFx.Types;

/// <summary>
/// The stored result type of a Power Fx binding: the Power Fx type its script gave when the
/// template was saved. The XPath counterpart is <see cref="XPathResultType2"/>.
/// </summary>
internal sealed class PowerFxResultType : ResultType
{
    private readonly FormulaType _formulaType;

    private PowerFxResultType(FormulaType formulaType)
    {
        _formulaType = formulaType;
    }

    /// <summary>Each call creates a new instance, as <see cref="XPathResultType2.Of"/> does.</summary>
    public static PowerFxResultType Get(FormulaType formulaType)
    {
        return new PowerFxResultType(formulaType ?? throw new System.ArgumentNullException(nameof(formulaType)));
    }

    public FormulaType GetFormulaType() => _formulaType;

    /// <summary>
    /// Number and Decimal show as numbers, String as text, Boolean as a boolean, DateTime, Date and
    /// Time as date-times; any other type (records, tables, blobs) has no simple style.
    /// </summary>
    public ResultStyle GetStyle()
    {
        if (_formulaType == FormulaType.String) return ResultStyle.String;
        if (_formulaType == FormulaType.Number || _formulaType == FormulaType.Decimal) return ResultStyle.Number;
        if (_formulaType == FormulaType.Boolean) return ResultStyle.Boolean;
        if (_formulaType == FormulaType.DateTime || _formulaType == FormulaType.Date || _formulaType == FormulaType.Time) return ResultStyle.DateTime;
        return ResultStyle.Unknown;
    }

    public override string ToString() => _formulaType.ToString();
}
