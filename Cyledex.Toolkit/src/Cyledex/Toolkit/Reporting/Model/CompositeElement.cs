/*
 * Abstract element that contains child elements. It builds those children from a data object when
 * loaded, and it walks its subtree depth-first. Its data context provider is exposed through the
 * composite-element and result-owner interfaces. Clearing the providers is routed to
 * OnLoadCompleted and invalidating results to OnCompilationDone, so subclasses can drop cached
 * providers at those points.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Model.DataObjects;

namespace Cyledex.Toolkit.Reporting.Model;

/// <include file="ModelDoc/CompositeElement.xml" path='docs/doc-members/member[@name="Class:CompositeElement"]/*' />
[ComVisible(true)]
public abstract class CompositeElement : BindableElement, ICompositeElement, IResultOwner, IModelTreeNode
{
	private readonly ElementCollection elements;

	/// <include file="ModelDoc/CompositeElement.xml" path='docs/doc-members/member[@name="Constructor:CompositeElement(System_String)"]/*'/>
	internal CompositeElement(string id) : base(id)
	{
		elements = new ElementCollection(this);
	}

	internal CompositeElement(ChildCollectionHolder compositeElementDO) : base(compositeElementDO)
	{
		// The collection must exist before the loop below adds to it through Elements.
		elements = new ElementCollection(this);

		// Each child data object is turned into a model element by Element.Create and added in the
		// data object's order.
		foreach (var element in compositeElementDO.GetElements().Select(Element.Create))
			Elements.Add(element);
	}

	/// <include file="ModelDoc/CompositeElement.xml" path='docs/doc-members/member[@name="Property:Elements"]/*' />
	public ElementCollection Elements => elements;

	ResultProvider ICompositeElement.DataContextProvider => DataContextProvider;

	internal abstract ResultProvider DataContextProvider { get; }
		
	/// <include file="ModelDoc/CompositeElement.xml" path='docs/doc-members/member[@name="Method:GetDescendantElementsAndSelf()"]/*' />
	public IEnumerable<Element> GetDescendantElementsAndSelf()
	{
		// The element itself comes first, followed by its descendants in pre-order.
		yield return this;

		foreach (Element descendant in GetDescendantElements())
			yield return descendant;
	}

	/// <include file="ModelDoc/CompositeElement.xml" path='docs/doc-members/member[@name="Method:GetDescendantElements()"]/*' />
	public IEnumerable<Element> GetDescendantElements()
	{
		// Pre-order: each child is yielded before its own descendants. For example, children A
		// (containing A1) and B yield A, A1, B.
		foreach (var element in Elements)
		{
			yield return element;
			if (element is CompositeElement compositeElement)
				foreach (Element descendant in compositeElement.GetDescendantElements())
					yield return descendant;
		}
	}

	IEnumerable<ResultProvider> IResultOwner.GetResultProviders() => GetAllResultProviders();

	void IResultOwner.ClearResultProviders() => OnLoadCompleted();

	void IResultOwner.InvalidateResults() => OnCompilationDone();

	/// <summary>
	/// By default this yields only the data context provider; overrides may add more.
	/// </summary>
	private protected virtual IEnumerable<ResultProvider> GetAllResultProviders()
	{
		yield return DataContextProvider;
	}

	private protected virtual void OnLoadCompleted()
	{
	}

	private protected virtual void OnCompilationDone()
	{
	}

	/// <include file="ModelDoc/CompositeElement.xml" path='docs/doc-members/member[@name="Method:OnCopyPropertiesFrom(Cyledex.Toolkit.Reporting.Model.Element)"]/*'/>
	protected override void OnCopyPropertiesFrom(Element sourceElement)
	{
		base.OnCopyPropertiesFrom(sourceElement);
	}
}
