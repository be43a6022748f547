/*
 * Wraps a GroupElement and reports what it depends on. The first target is the group's collection
 * item, followed by one binding target for each group-by key in the order the keys are listed.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class GroupByKeyItems : ElementWrapper2
{
    public GroupByKeyItems(GroupElement groupElement) : base(groupElement)
    {
    }

    public GroupElement GetGroupElement()
    {
        return (GroupElement)GetElement();
    }

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        yield return BindingTarget.ForCollectionItem(GetGroupElement());

        foreach (GroupByKey groupByKey in GetGroupElement().GroupByKeys)
            yield return BindingTarget.ForGroupByKey(groupByKey);
    }
}
