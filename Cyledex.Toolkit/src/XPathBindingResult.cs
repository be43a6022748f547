/*
 * Produces the item source for a collection input element from its value binding. A missing
 * binding yields an erroneous XPath result that names the element's type, and a binding whose
 * XPath result is not a node set yields a different error. Only node-set results are passed
 * through.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;

internal sealed class XPathBindingResult : IInputItemProvider
{
	public XPathBindingResult(CollectionInputElement element)
		: base(element)
	{
	}

	protected override Result GenerateResult()
	{
		GetSource().OwnerTemplate.GetResultProviderDependenciesGraphValidator().GetCollectionItemProvider(GetSource());
		if (GetSource().ValueBinding == null)
		{
			return XPathResult.CreateErroneous(new Diagnostic[] { Diagnostic.Error(ResourceStrings2.DecodeString(1197268989) + GetSource().GetType().Name + ResourceStrings2.DecodeString(1197268559)) });
		}
		XPathResult xPathResult = GetSource().ValueBinding.Result.AsXPath();
		if (xPathResult.Kind == XPathResultKind.NodeSet)
		{
			return xPathResult;
		}
		return XPathResult.CreateErroneous(new Diagnostic[] { Diagnostic.Error(ResourceStrings2.DecodeString(1197258337)) });
	}
}
