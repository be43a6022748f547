/*
 * A binding source owned by an IElement, which can be copied onto another element.
 */
namespace Cyledex.Word.AddIn.Model.Data
{
	internal interface IElementOwnedBindingSource : IBindingSource
	{
		IElement Element { get; }

		IElementOwnedBindingSource CopyForElement(IElement element);
	}
}
