/*
 * Two kinds of XPath help item: operator or function.
 */
namespace Cyledex.Toolkit.Reporting.Office.AddIn;

internal enum XPathHelpItemType
{
    Operator,

    Function
}
