/*
 * Wraps a ContextElement and reports a single dependency target, the binding site of that
 * element's value.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class ContextValueProvider: ElementWrapper2
{
	public ContextValueProvider(ContextElement contextElement): base(contextElement)
	{
	}

	public ContextElement GetContextElement()
	{
		return (ContextElement) GetElement();
	}

	public override IEnumerable<BindingTarget> GetDependencyTargets()
	{
		yield return BindingTarget.ForBindingSite(GetContextElement().ValueBindingSite);
	}
}
