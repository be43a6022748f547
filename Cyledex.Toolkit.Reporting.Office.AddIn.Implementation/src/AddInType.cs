/*
 * Names the two Office hosts this add-in code can target: Word and Excel.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public enum AddInType
{
    Word,

    Excel
}
