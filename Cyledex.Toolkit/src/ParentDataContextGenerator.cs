/*
 * Supplies an element's data context by reusing its parent element's data context result; an
 * element without a parent gets an erroneous XPath result with one error diagnostic that names the
 * element.
 */
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Model.XPath;

internal sealed class ParentDataContextGenerator : BindableResultProvider
{
	public ParentDataContextGenerator(BindableElement el)
		: base(el)
	{
	}

	protected override Result GenerateResult()
	{
		if (GetBindableElement().ParentElement != null)
		{
			return GetBindableElement().ParentElement.DataContextProvider.Result;
		}
		return XPathResult.CreateErroneous(new Diagnostic[] { Diagnostic.Error(string.Format(ResourceStrings2.DecodeString(1197259520), GetBindableElement().DisplayInfo.Name, GetBindableElement().DisplayInfo)) });
	}
}
