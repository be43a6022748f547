/*
 * Base for elements that carry an optional value binding; copying from a BindableElement wraps its
 * binding in a new BindingModel only when one exists, so otherwise the binding stays null.
 */
using Cyledex.Toolkit.Reporting.Model.DataObjects;

internal abstract class ValueBoundElement: Element
{
	BindingModel valueBinding;

	public ValueBoundElement(string wordElementName):
			base(wordElementName)
	{
	}

	public ValueBoundElement(Cyledex.Toolkit.Reporting.Model.BindableElement element):
			base(element)
	{
		if (element.ValueBinding != null)
		{
			SetValueBinding(new BindingModel(element.ValueBinding));
		}
	}

	public BindingModel GetValueBinding()
	{
		return valueBinding;
	}

	public void SetValueBinding(BindingModel newValue)
	{
		SetPropertyValue(ref valueBinding, newValue);
	}
}
