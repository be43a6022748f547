/*
 * Places a picture on a canvas at a given position and size, and passes everything on to the base.
 */
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Shapes;

internal sealed class PositionedPicture : CanvasShape
{
	public PositionedPicture(Picture picture, Canvas canvas, double left, double top, double width, double height) : base(picture, canvas, left, top, width, height)
	{
	}
}
