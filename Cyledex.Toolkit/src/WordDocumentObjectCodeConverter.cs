/*
 * Maps each WordDocumentObjectCode value to a lowercase, hyphenated name for EnumSerialization.
 * Six values are named, such as TableRow to "table-row"; any other value throws
 * InvalidValueException.
 */
using Cyledex;
using Cyledex.Toolkit.Reporting.Word.Model;
using Cyledex.Xml;

internal sealed class WordDocumentObjectCodeConverter : EnumSerialization<WordDocumentObjectCodeConverter, WordDocumentObjectCode>
{
    protected override string Map(WordDocumentObjectCode value)
    {
        switch (value)
        {
            case WordDocumentObjectCode.Shape:
                return "shape";
            case WordDocumentObjectCode.Table:
                return "table";
            case WordDocumentObjectCode.TableRow:
                return "table-row";
            case WordDocumentObjectCode.TableCell:
                return "table-cell";
            case WordDocumentObjectCode.TableColumn:
                return "table-column";
            case WordDocumentObjectCode.Text:
                return "text";
            default:
                // This branch is reached by any value outside the six cases above.
                throw new InvalidValueException<WordDocumentObjectCode>(value);
        }
    }
}
