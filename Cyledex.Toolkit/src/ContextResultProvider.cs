/*
 * An abstract ResultProvider tied to the ContextElement given at construction; ToString appends
 * that element's full display info after a resource prefix.
 */
using Cyledex.Toolkit.Reporting.Model;

internal abstract class ContextResultProvider : ResultProvider
{
    private ContextElement contextElement;

    public ContextResultProvider(ContextElement contextElement)
    {
        SetContext(contextElement);
    }

    internal ContextElement GetContext()
    {
        return contextElement;
    }

    private void SetContext(ContextElement value)
    {
        contextElement = value;
    }

    public override string ToString()
    {
        // A null context makes this throw, since the constructor does not check it.
        return ResourceStrings2.GetString(1197271893) + GetContext().DisplayInfo.FullInfo;
    }
}
