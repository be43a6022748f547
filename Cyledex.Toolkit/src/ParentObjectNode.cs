/*
 * Binding site for a model object's structural dependency. Its own reference targets the object
 * itself, and its dependency list holds at most the object's parent.
 */
using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Model;

internal sealed class ParentObjectNode : ModelBindingBase
{
    public ParentObjectNode(ModelObject modelObject) : base(modelObject)
    {
    }

    public override BindingTarget CreateBindingReference()
    {
        return BindingTarget.ForStructural(GetModelObject());
    }

    /// <summary>
    /// The cast throws if the owner is not a ModelObject.
    /// </summary>
    public ModelObject GetModelObject()
    {
        return (ModelObject)GetOwner();
    }

    public override BindingSiteKind GetSiteKind()
    {
        return BindingSiteKind.StructuralDependency;
    }

    public override IEnumerable<BindingTarget> GetDependencyTargets()
    {
        // An object without a parent yields no dependencies.
        if (GetModelObject().ParentModelObject != null)
        {
            yield return BindingTarget.ForStructural(GetModelObject().ParentModelObject);
        }
    }
}
