/*
 * Abstract visitor-accepting node; both cloning entry points return the shallow member-wise copy
 * made by CloneCore.
 */
using System;

internal abstract class VisitableNode : ICloneable
{
    internal abstract void Accept(ShapeVisitor visitor);

    protected VisitableNode()
    { }

    object ICloneable.Clone()
    {
        return CloneCore();
    }

    public VisitableNode Duplicate()
    {
        return CloneCore();
    }

    protected virtual VisitableNode CloneCore()
    {
        return (VisitableNode)MemberwiseClone();
    }
}
