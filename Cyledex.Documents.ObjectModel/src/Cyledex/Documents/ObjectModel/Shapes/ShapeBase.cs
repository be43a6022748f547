namespace Cyledex.Documents.ObjectModel.Shapes
{
#region Using Directives


#endregion

/// <summary>
/// Represents a base class for DrawingML shapes
/// </summary>
public abstract class ShapeBase : Element
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeBase"/> class.
    /// </summary>
    public ShapeBase()
    {
        // Each new shape starts in line with text and wraps on both sides. These defaults are set
        // here rather than in the property keys.
        TextWrappingStyle = Shapes.TextWrappingStyle.InLineWithText;
        TextWrappingSides = TextWrappingSides.Both;
    }
    #endregion

    #region Field Definitions

    /// <summary>
    /// The keys here are created without default values, unlike FlipOrientationProperty, so reading
    /// one of these properties before it is set returns whatever default the property system gives.
    /// </summary>
    internal static readonly PropertyKey<HorizontalPosition> HorizontalPositionProperty = CreateProperty((ShapeBase t) => t.HorizontalPosition);
    internal static readonly PropertyKey<VerticalPosition> VerticalPositionProperty = CreateProperty((ShapeBase t) => t.VerticalPosition);
    /// <summary>
    /// This is unsigned, so a z-order value cannot be negative.
    /// </summary>
    internal static readonly PropertyKey<uint> ZIndexProperty = CreateProperty((ShapeBase t) => t.ZIndex);
    internal static readonly PropertyKey<FlipOrientation> FlipOrientationProperty = CreateProperty((ShapeBase t) => t.FlipOrientation, FlipOrientation.None);
    internal static readonly PropertyKey<Margin> DistanceFromTextProperty = CreateProperty((ShapeBase t) => t.DistanceFromText);
    /// <summary>
    /// TextWrappingSides and TextWrappingStyle are only meaningful together. The constructor sets
    /// both, so a new shape never has one set without the other.
    /// </summary>
    internal static readonly PropertyKey<TextWrappingSides> TextWrappingSidesProperty = CreateProperty((ShapeBase t) => t.TextWrappingSides);
    internal static readonly PropertyKey<TextWrappingStyle> TextWrappingStyleProperty = CreateProperty((ShapeBase t) => t.TextWrappingStyle);
    internal static readonly PropertyKey<Length> WidthProperty = CreateProperty((ShapeBase t) => t.Width);
    internal static readonly PropertyKey<Length> HeightProperty = CreateProperty((ShapeBase t) => t.Height);
    /// <summary>
    /// May be null, which means the shape has no outline, as the property documentation allows.
    /// </summary>
    internal static readonly PropertyKey<ShapeOutline> OutlineProperty = CreateProperty((ShapeBase t) => t.Outline);
    /// <summary>
    /// May be null, which means the shape is not filled. Shape.Stroke is a separate plain property
    /// that is not backed by a property key.
    /// </summary>
    internal static readonly PropertyKey<Brush> FillProperty = CreateProperty((ShapeBase t) => t.Fill);
    // Members Cyledex.Documents' pipeline (importer, writer, layout) calls, merged from Cyledex.Documents' ShapeBase.
    internal static readonly PropertyKey<Length> OffsetXProperty = CreateProperty((ShapeBase t) => t.OffsetX);
    internal static readonly PropertyKey<Length> OffsetYProperty = CreateProperty((ShapeBase t) => t.OffsetY);
    /// <summary>Rotation in degrees, clockwise, about the shape's centre.</summary>
    internal static readonly PropertyKey<double> RotationProperty = CreateProperty((ShapeBase t) => t.Rotation);
    internal static readonly PropertyKey<ShapeEffects> EffectsProperty = CreateProperty((ShapeBase t) => t.Effects);
    internal static readonly PropertyKey<Geometry.Polygon> WrapPolygonProperty = CreateProperty((ShapeBase t) => t.WrapPolygon);
    internal static readonly PropertyKey<bool> IsLockedProperty = CreateProperty((ShapeBase t) => t.IsLocked);

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the horizontal position of the shape.
    /// </summary>
    /// <value>
    /// The horizontal position of the shape.
    /// </value>
    public HorizontalPosition HorizontalPosition
    {
        get { return GetValue(HorizontalPositionProperty); }
        set { SetValue(HorizontalPositionProperty, value); }
    }

    /// <summary>
    /// Gets or sets the vertical position of the shape.
    /// </summary>
    /// <value>
    /// The vertical position of the shape.
    /// </value>
    public VerticalPosition VerticalPosition
    {
        get { return GetValue(VerticalPositionProperty); }
        set { SetValue(VerticalPositionProperty, value); }
    }

    /// <summary>
    /// Gets or sets the ZIndex of the shape.
    /// Shapes are rendered in a 3D space (the focal position of the 3D space is in front of the screen).
    /// The values for this 3D representation are represented by integers, continuous and monotonically increasing for each drawing shape displayed closer to the viewer.
    /// </summary>
    /// <value>
    /// The ZIndex of the shape.
    /// </value>
    public uint ZIndex
    {
        get { return GetValue(ZIndexProperty); }
        set { SetValue(ZIndexProperty, value); }
    }

    /// <summary>
    /// Gets or sets the type of flipping applied to the shape.
    /// </summary>
    /// <value>
    /// The type of flipping applied to the shape.
    /// </value>
    public FlipOrientation FlipOrientation
    {
        get { return GetValue(FlipOrientationProperty); }
        set { SetValue(FlipOrientationProperty, value); }
    }

    /// <summary>
    /// Gets or sets the distance between the shape and text.
    /// </summary>
    /// <value>
    /// The distance between the shape and text.
    /// </value>
    public Margin DistanceFromText
    {
        get { return GetValue(DistanceFromTextProperty); }
        set { SetValue(DistanceFromTextProperty, value); }
    }

    /// <summary>
    /// Gets or sets the shape's text wrapping sides.
    /// </summary>
    /// <value>
    /// The shape's text wrapping sides.
    /// </value>
    public TextWrappingSides TextWrappingSides
    {
        get { return GetValue(TextWrappingSidesProperty); }
        set { SetValue(TextWrappingSidesProperty, value); }
    }

    /// <summary>
    /// Gets or sets the shape's text wrapping style.
    /// </summary>
    /// <value>
    /// The shape's text wrapping style.
    /// </value>
    public TextWrappingStyle TextWrappingStyle
    {
        get { return GetValue(TextWrappingStyleProperty); }
        set { SetValue(TextWrappingStyleProperty, value); }
    }

    /// <summary>
    /// Gets or sets the width of the shape.
    /// </summary>
    /// <value>
    /// The width of the shape.
    /// </value>
    public Length Width
    {
        get { return GetValue(WidthProperty); }
        set { SetValue(WidthProperty, value); }
    }

    /// <summary>
    /// Gets or sets the height of the shape.
    /// </summary>
    /// <value>
    /// The height of the shape.
    /// </value>
    public Length Height
    {
        get { return GetValue(HeightProperty); }
        set { SetValue(HeightProperty, value); }
    }

    /// <summary>
    /// Gets or sets the stroke used to outline the shape. Can be <c>null</c>.
    /// </summary>
    /// <value>
    /// The shape outline.
    /// </value>
    public ShapeOutline Outline
    {
        get { return GetValue(OutlineProperty); }
        set { SetValue(OutlineProperty, value); }
    }

    /// <summary>
    /// Gets or sets the fill brush for the shape. Can be <c>null</c>.
    /// </summary>
    /// <value>
    /// The fill brush of the shape.
    /// </value>
    public Brush Fill
    {
        get { return GetValue(FillProperty); }
        set { SetValue(FillProperty, value); }
    }

    /// <summary>
    /// Gets or sets the horizontal offset of the shape inside its group.
    /// </summary>
    public Length OffsetX
    {
        get { return GetValue(OffsetXProperty); }
        set { SetValue(OffsetXProperty, value); }
    }

    /// <summary>
    /// Gets or sets the vertical offset of the shape inside its group.
    /// </summary>
    public Length OffsetY
    {
        get { return GetValue(OffsetYProperty); }
        set { SetValue(OffsetYProperty, value); }
    }

    /// <summary>
    /// Gets or sets the rotation of the shape in degrees, clockwise about its centre.
    /// </summary>
    public double Rotation
    {
        get { return GetValue(RotationProperty); }
        set { SetValue(RotationProperty, value); }
    }

    /// <summary>
    /// Gets or sets the visual effects (shadow, glow) of the shape.
    /// </summary>
    public ShapeEffects Effects
    {
        get { return GetValue(EffectsProperty); }
        set { SetValue(EffectsProperty, value); }
    }

    /// <summary>
    /// Gets or sets the polygon text wraps around (tight and through wrapping), in fractions of
    /// the shape's size.
    /// </summary>
    public Geometry.Polygon WrapPolygon
    {
        get { return GetValue(WrapPolygonProperty); }
        set { SetValue(WrapPolygonProperty, value); }
    }

    /// <summary>
    /// Gets or sets whether the shape is locked against editing (anchor lock).
    /// </summary>
    internal bool IsLocked
    {
        get { return GetValue(IsLockedProperty); }
        set { SetValue(IsLockedProperty, value); }
    }

    #endregion
}
}
