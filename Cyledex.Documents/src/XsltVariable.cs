// Moved out of MiscellaneousTypes.cs: a variable of the XSLT processing context (ProcessingContext,
// XPathNavigatorWrapper), which is not in the source; nothing calls it. Kept out of the build (see the project file).
using System.Xml.XPath;
using System.Xml.Xsl;

internal sealed class XsltVariable : IXsltContextVariable
{
    private string prefix;
    private string name;
    public XsltVariable(ProcessingContext context, string variablePrefix, string variableName)
    {
        prefix = variablePrefix;
        name = variableName;
    }
    public bool IsLocal => false;
    public bool IsParam => false;
    public XPathResultType VariableType => XPathResultType.Any;
    /// <summary>
    /// Returns fixed values for known variable names and null for any other name.
    /// </summary>
    public object Evaluate(XsltContext xsltContext)
    {
        if (name == ResourceStrings.hwa(1626324387))
            return ResourceStrings.hwa(1626225215);
        if (name == ResourceStrings.hwa(1626101587))
            return ResourceStrings.hwa(1626225191);
        if (name == ResourceStrings.hwa(1626101546))
            return ResourceStrings.hwa(1626225291);
        if (name == ResourceStrings.hwa(1626102651))
            return new XPathNavigatorWrapper(XsltExtensionFunction.CreateEmptyElement().CreateNavigator());
        if (name == ResourceStrings.hwa(1626314843))
            return ResourceStrings.hwa(1626225199);
        return null;
    }
}
