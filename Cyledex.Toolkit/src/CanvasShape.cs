using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Geometry;
using Cyledex.Toolkit.Documents;

internal class CanvasShape : CanvasElement
{
    /// <summary>
    /// Cached outline in canvas coordinates, built lazily by Geometry and cleared by ResetGeometry;
    /// it must be reset whenever the canvas position or the shape's wrap polygon changes, or
    /// Geometry keeps returning the old outline.
    /// </summary>
    public Polygon Outline;

    double rotation;

    public CanvasShape(ShapeBase shape, Canvas parentCanvas, double leftFromCanvas, double topFromCanvas, double shapeWidth, double shapeHeight)
        : base(shape, parentCanvas, leftFromCanvas, topFromCanvas, shapeWidth, shapeHeight)
    {
    }

    public override Polygon Geometry()
    {
        // The outline is built once per reset; if the wrap polygon is null, Outline stays null and
        // the lookup repeats on every call.
        if (Outline == null)
        {
            Polygon poly = ((ShapeBase)GetElement()).GetWrapPolygon();
            if (poly == null)
            {
                return null;
            }

            BoxGeometry offset = ((ShapeBase)GetElement()).GetBounds();
            // The wrap polygon is shifted by the canvas offset plus the left and top of the
            // shape's bounds; for example, canvas left 10 and bounds left 5 move every point right
            // by 15.
            Outline = poly.Translate(GetCanvasLeft() + offset.Left(), GetCanvasTop() + offset.Top());
        }

        return Outline;
    }

    public override TextWrappingStyle TextWrapping()
    {
        TextWrappingStyle rv;
        // Each of these getters reads the value set on the element and falls back to the
        // property's default when none is set.
        if (!GetElement().TryGetValue3<TextWrappingStyle>(ShapeBase.TextWrappingStyleProperty, out rv))
        {
            rv = ShapeBase.TextWrappingStyleProperty.GetValue();
        }

        return rv;
    }

    public override TextWrappingSides WrappingSides()
    {
        TextWrappingSides rv;
        if (!GetElement().TryGetValue3<TextWrappingSides>(ShapeBase.TextWrappingSidesProperty, out rv))
        {
            rv = ShapeBase.TextWrappingSidesProperty.GetValue();
        }

        return rv;
    }

    public override Margin Padding()
    {
        Margin rv;
        if (GetElement().TryGetValue3<Margin>(ShapeBase.DistanceFromTextProperty, out rv) == false)
        {
            rv = ShapeBase.DistanceFromTextProperty.GetValue();
        }

        return rv;
    }

    public override uint Priority()
    {
        uint rv;
        // The z-index is used as the priority.
        if (!GetElement().TryGetValue3<uint>(ShapeBase.ZIndexProperty, out rv))
        {
            rv = ShapeBase.ZIndexProperty.GetValue();
        }

        return rv;
    }

    public double GetRotation()
    {
        return rotation;
    }

    public void SetRotation(double rotation)
    {
        this.rotation = rotation;
    }

    public override BoxGeometry GetBounds()
    {
        BoxGeometry offset = ((ShapeBase)GetElement()).GetBounds();
        BoxGeometry bounds = ((ShapeBase)GetElement()).GetWrapBounds();
        // Applies the same combined offset as Geometry, here to the wrap bounds.
        bounds.Inflate(GetCanvasLeft() + offset.Left(), GetCanvasTop() + offset.Top());
        return bounds;
    }

    public BoxGeometry GetOutlineBounds()
    {
        BoxGeometry offset = ((ShapeBase)GetElement()).GetBounds();
        BoxGeometry bounds = ((ShapeBase)GetElement()).GetWrapPolygon().GetBounds();
        bounds.Inflate(GetCanvasLeft() + offset.Left(), GetCanvasTop() + offset.Top());
        return bounds;
    }

    public BoxGeometry GetPosition()
    {
        BoxGeometry offset = ((ShapeBase)GetElement()).GetBounds();
        // Unlike GetBounds, only the canvas offset is passed, not the bounds' left and top a
        // second time.
        offset.Inflate(GetCanvasLeft(), GetCanvasTop());
        return offset;
    }

    public void SetLeft(double x)
    {
        BoxGeometry offset = ((ShapeBase)GetElement()).GetBounds(); 
        // Reverses the offset used in Geometry, so that canvas left plus bounds left equals x; for
        // example, x 20 with bounds left 5 stores 15.
        SetCanvasLeft(x - offset.Left());
    }

    public void SetTop(double y)
    {
        BoxGeometry offset = ((ShapeBase)GetElement()).GetBounds(); 
        SetCanvasTop(y - offset.Top());
    }
    
    public void ResetGeometry()
    {
        // Makes Geometry rebuild the outline on its next call.
        Outline = null;
    }
}
