/*
 * An element that produces a data context. Its provider is made on first access by the owner
 * template's result provider factory and kept in a field. The field is cleared when loading
 * completes or compilation finishes, so the next access builds a new one. Its display info joins
 * the type name with the value binding's display text, or with a resource text when there is no
 * binding.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model;

/// <include file="ModelDoc/ContextElement.xml" path='docs/doc-members/member[@name="Class:ContextElement"]/*' />
[ComVisible(true)]
public class ContextElement : CompositeElement, IDataContextProducingElement
{
	///<include file="ModelDoc/ContextElement.xml" path='docs/doc-members/member[@name="Constructor:ContextElement(System_String)"]/*'/>
	public ContextElement(string id) : base(id)
	{
	}

	internal ContextElement(ContextElementModel contextElementDO) : base(contextElementDO)
	{
	}

	/// <include file="ModelDoc/Element.xml" path='docs/doc-members/member[@name="Property:Type"]/*' />
	internal override ElementType Type => ElementType.Context;

	/// <summary>
	/// Needs OwnerTemplate at first access, because the template supplies the factory.
	/// </summary>
	internal override ResultProvider DataContextProvider => dataContextProvider ??= OwnerTemplate.GetResultProviderFactory().CreateContextBinding(this);

	private ContextResultProvider dataContextProvider;

	/// <include file="ModelDoc/Element.xml" path='docs/doc-members/member[@name="Property:DisplayInfo"]/*' />
	public override ElementDisplayInfo DisplayInfo
	{
		get
		{
			var displayName = $"{GetType().Name}";

			// With no value binding, a resource string is shown in its place.
			var bindingString = ValueBinding?.ToDisplayString() ?? ResourceStrings2.DecodeString(1197392399);

			// The binding text is placed between two resource strings after the type name.
			var sb = $"{displayName}{ResourceStrings2.DecodeString(1197269331)}{bindingString}{ResourceStrings2.DecodeString(1197406660)}";

			return new ElementDisplayInfo(displayName, sb);
		}
	}

	private protected override void OnLoadCompleted()
	{
		// The cached provider is dropped before the base hook runs.
		dataContextProvider = null;
		base.OnLoadCompleted();
	}

	private protected override void OnCompilationDone()
	{
		// Dropped here as well, so the next DataContextProvider read creates a new provider.
		dataContextProvider = null;
		base.OnCompilationDone();
	}

	private protected override IEnumerable<IValidator> GetValidators()
	{
		foreach (var validator in base.GetValidators())
			yield return validator;
	}
	/// <include file="ModelDoc/Element.xml" path='docs/doc-members/member[@name="Method:OnCopyPropertiesFrom(Cyledex.Toolkit.Reporting.Model.Element)"]/*'/>
	protected override void OnCopyPropertiesFrom(Element sourceElement)
	{
		base.OnCopyPropertiesFrom(sourceElement);
	}
}
