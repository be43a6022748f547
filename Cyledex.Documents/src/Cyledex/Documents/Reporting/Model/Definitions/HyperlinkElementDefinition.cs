/*
 * Bindable element of type Hyperlink that adds no state and reads nothing beyond what the base
 * classes load.
 */
namespace Cyledex.Documents.Reporting.Model.Definitions;

[System.Runtime.InteropServices.ComVisible(true)]
public class HyperlinkElementDefinition : BindableElementDefinition
{
	internal override ElementType GetElementType()
	{
		return ElementType.Hyperlink;
	}

	internal HyperlinkElementDefinition(DocumentGenerator generator)
		: base(generator)
	{
	}
}
