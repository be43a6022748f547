/*
 * Maps each of six Excel document property codes to its own decoded resource string, giving the
 * EnumSerialization base, parameterised with this enum, its text conversion.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Xml;

internal sealed class ExcelPropertyCodeSerializer : EnumSerialization<ExcelPropertyCodeSerializer, ExcelDocumentObjectPropertyCode>
{
    protected override string Map(ExcelDocumentObjectPropertyCode value)
    {
        // Any value outside the six listed members, such as an undefined number cast to the enum,
        // throws InvalidValueException instead of returning a string.
        return value switch
        {
            ExcelDocumentObjectPropertyCode.Bold => ResourceStrings2.DecodeString(1197433796),
            ExcelDocumentObjectPropertyCode.CellBackgroundColor => ResourceStrings2.DecodeString(1197413826),
            ExcelDocumentObjectPropertyCode.FontSize => ResourceStrings2.DecodeString(1197412641),
            ExcelDocumentObjectPropertyCode.Italic => ResourceStrings2.DecodeString(1197433644),
            ExcelDocumentObjectPropertyCode.Underline => ResourceStrings2.DecodeString(1197412817),
            ExcelDocumentObjectPropertyCode.TextColor => ResourceStrings2.DecodeString(1197412801),
            _ => throw new InvalidValueException<ExcelDocumentObjectPropertyCode>(value),
        };
    }
}
