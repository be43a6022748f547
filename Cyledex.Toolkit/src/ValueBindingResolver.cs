/*
 * Produces the result of a context element's value binding, or an erroneous XPath result naming
 * the element when it has no binding.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;

internal sealed class ValueBindingResolver : ContextResultProvider
{
    public ValueBindingResolver(ContextElement contextElement)
        : base(contextElement)
    {
    }

    protected override Result GenerateResult()
    {
        ContextElement contextElement = GetContext();
        // Calls the template's dependency-graph validator for the element's data-context provider
        // before the binding is read.
        contextElement.OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetDataContextProvider(contextElement);

        if (contextElement.ValueBinding != null)
            return contextElement.ValueBinding.Result;

        return XPathResult.CreateErroneous(
            Diagnostic.Error(
                string.Format(ResourceStrings2.GetString(1197267231),
                    contextElement.ToString())));
    }
}
