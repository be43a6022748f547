using System.Collections.Generic;

using Cyledex.Toolkit.Documents.Pagination;

/// <summary>
/// A canvas shape that holds child layout boxes and positions its outline relative to its container.
/// </summary>
internal sealed class ShapeElement : CanvasShape, CellContent
{
	/// <summary>
	/// A reference type, since its members are assigned through the getter; the outline passed to
	/// the constructor is stored and changed in place.
	/// </summary>
	private ShapeOutlineInfo bounds;
	private List<LayoutBox> items;

	/// <summary>
	/// Initializes a new instance of the <see cref="ShapeElement" /> class.
	/// </summary>
	public ShapeElement(BlockMarker marker, Canvas canvas, double x, double y, double width, double height, ShapeOutlineInfo outline) : base(marker, canvas, x, y, width, height)
	{
		SetBounds(outline);
	}

	/// <summary>
	/// Gets the outline of this shape.
	/// </summary>
	public ShapeOutlineInfo GetBounds2()
	{
		return bounds;
	}

	private void SetBounds(ShapeOutlineInfo value)
	{
		bounds = value;
	}

	/// <summary>
	/// Gets the child layout boxes.
	/// </summary>
	public List<LayoutBox> GetItems3()
	{
		return items;
	}

	/// <summary>
	/// Sets the child layout boxes.
	/// </summary>
	public void SetItems(List<LayoutBox> value)
	{
		items = value;
	}

	/// <summary>
	/// Moves the outline to the container's absolute position plus this shape's offset, shifted by the outline width if there is one.
	/// </summary>
	protected internal override void ApplyPosition()
	{
		// Throws InvalidCastException if the element is not a BlockMarker.
		BlockMarker marker = (BlockMarker)GetElement();
		// X and Y are overwritten before the outline shift is added, so repeated calls do not
		// accumulate the shift.
		GetBounds2().X = GetCanvas().AbsoluteX + GetX();
		GetBounds2().Y = GetCanvas().AbsoluteY + GetY();

		// For example, container at 100,50 with offsets 10,20 and a 2-point outline gives 112,72.
		if (marker.Outline != null)
		{
			GetBounds2().X += marker.Outline.Width.Points;
			GetBounds2().Y += marker.Outline.Width.Points;
		}
	}

	/// <summary>
	/// Returns the child layout boxes.
	/// </summary>
	public IList<LayoutBox> GetItems()
	{
		return items;
	}
}
