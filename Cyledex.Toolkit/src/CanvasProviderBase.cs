using System;
using Cyledex.Toolkit.Documents.Pagination;

internal abstract class CanvasProviderBase : CanvasElement2
{
    public CanvasProviderBase(CanvasContext context, ProviderHost host) : base(context, host)
    {
    }

    /// <summary>
    /// Appends the child to the end of the parent's ChildCanvases, so children keep the order in
    /// which they were added.
    /// </summary>
    public override void AddChildCanvas(Canvas parent, Canvas child)
    {
        // A null parent throws, while a null child is not checked here.
        if (parent == null)
        {
            throw new Exception(ResourceStrings2.GetString(1197446717));
        }
        parent.ChildCanvases.AddLast(child);
    }
}
