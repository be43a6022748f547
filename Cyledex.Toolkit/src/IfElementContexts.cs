/*
 * Wraps an IfElement and reports the binding targets it depends on: always its own structure and,
 * when GetAncestor finds one, the data context of a data-context-producing ancestor.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

                sealed class IfElementContexts : ElementWrapper2
                {
                    public IfElementContexts(IfElement element)
                        : base(element)
                    { }

                    public IfElement GetIfElement()
                    {
                        return (IfElement)GetElement();
                    }

                    public override IEnumerable<BindingTarget> GetDependencyTargets()
                    {
                        yield return BindingTarget.ForStructural(GetIfElement());
                        IDataContextProducingElement ancestor = GetIfElement().GetAncestor<IDataContextProducingElement>();
                        // With no such ancestor, only the structural target is yielded.
                        if (ancestor != null)
                            yield return BindingTarget.ForDataContext((CompositeElement)ancestor);
                    }
                }
