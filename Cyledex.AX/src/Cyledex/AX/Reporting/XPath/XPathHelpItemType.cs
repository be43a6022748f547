namespace Cyledex.AX.Reporting.XPath
{
    public enum XPathHelpItemType
    {
        Operator,
        Function
    }
}
