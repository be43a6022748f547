/*
 * A layout engine that lays out nothing, returning null for both its layout result and its canvas.
 */
using System.Xaml;
using Cyledex.Toolkit.Documents.Pagination;

internal sealed class EmptyPageLayout : LayoutEngineBase
{
	/// <summary>
	/// All four arguments pass unchanged to the base constructor.
	/// </summary>
	public EmptyPageLayout(LayoutEngineBase parent, Canvas canvas, BlockMarker parentControlReference, CanvasContext initialContainerSize)
		: base(parent, canvas, parentControlReference, initialContainerSize)
	{
	
	}

    protected override LayoutResult LayoutContent()
    {
        return null;

    }

    public override Canvas ResolveCanvas()
    {
        return null;

    }
}
