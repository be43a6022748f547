using System;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Documents.Geometry;

namespace Cyledex.Toolkit.Documents.Shapes
{
    /// <summary>
    /// A base class for predefined and custom shapes.
    /// </summary>
    [ComVisible(true)]
    public abstract class ShapeBase : Element, ChartElement2
    {
        /// <summary>
        /// This is a cached wrap polygon in points. It is rebuilt lazily after it is set to null.
        /// </summary>
        private Polygon wrapPolygon;
        /// <summary>
        /// This is the effective height used for wrapping. It is set only by AdjustHeight and
        /// starts at 0 until that is called.
        /// </summary>
        private double shapeHeight;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeBase"/> class.
        /// </summary>
        public ShapeBase()
        {
            TextWrappingStyle = TextWrappingStyle.InLineWithText;
            TextWrappingSides = TextWrappingSides.Both;
        }

        #region Properties
        internal static readonly PropertyKey<HorizontalPosition> HorizontalPositionProperty = new PropertyKey<HorizontalPosition>();
        /// <summary>
        /// Gets or sets the horizontal position of the shape<see cref="ShapeBase"/>.
        /// </summary>
        public HorizontalPosition HorizontalPosition
        {
            set { SetValue(HorizontalPositionProperty, value); }
            get
            {
                HorizontalPosition value;
                return TryGetValue3(HorizontalPositionProperty, out value) ? value : HorizontalPositionProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<VerticalPosition> VerticalPositionProperty = new PropertyKey<VerticalPosition>();
        /// <summary>
        /// Gets or sets the vertical position of the shape <see cref="ShapeBase"/>.
        /// </summary>
        public VerticalPosition VerticalPosition
        {
            set { SetValue(VerticalPositionProperty, value); }
            get
            {
                VerticalPosition value;
                return TryGetValue3(VerticalPositionProperty, out value) ? value : VerticalPositionProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<Length> OffsetXProperty = new PropertyKey<Length>();
        /// <summary>
        /// Gets or sets the horizontal offset of the shape relative to the container's origin.
        /// </summary>
        public Length OffsetX
        {
            set { SetValue(OffsetXProperty, value); }
            get
            {
                Length value;
                return TryGetValue3(OffsetXProperty, out value) ? value : OffsetXProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<Length> OffsetYProperty = new PropertyKey<Length>();
        /// <summary>
        /// Gets or sets the vertical offset of the shape relative to the container's origin.
        /// </summary>
        public Length OffsetY
        {
            set { SetValue(OffsetYProperty, value); }
            get
            {
                Length value;
                return TryGetValue3(OffsetYProperty, out value) ? value : OffsetYProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<uint> ZIndexProperty = new PropertyKey<uint>();
        /// <summary>
        /// Gets or sets the Z-index of the shape.
        /// </summary>
        public uint ZIndex
        {
            set { SetValue(ZIndexProperty, value); }
            get
            {
                uint value;
                return TryGetValue3(ZIndexProperty, out value) ? value : ZIndexProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<FlipOrientation> FlipOrientationProperty = new PropertyKey<FlipOrientation>();
        /// <summary>
        /// Gets or sets the shape's flip orientation.
        /// </summary>
        public FlipOrientation FlipOrientation
        {
            set { SetValue(FlipOrientationProperty, value); }
            get
            {
                FlipOrientation value;
                return TryGetValue3(FlipOrientationProperty, out value) ? value : FlipOrientationProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<double> RotationProperty = new PropertyKey<double>();
        /// <summary>
        /// Gets or sets the shape's rotation in degrees.
        /// </summary>
        public double Rotation
        {
            set { SetValue(RotationProperty, value); }
            get
            {
                double value;
                return TryGetValue3(RotationProperty, out value) ? value : RotationProperty.GetValue();
            }
        }
        
        internal static readonly PropertyKey<ShapeEffects> EffectsProperty = new PropertyKey<ShapeEffects>(sb => new ShapeEffects());
        /// <summary>
        /// Gets or sets the shape's media effects.
        /// </summary>
        public ShapeEffects Effects
        {
            set { SetValue(EffectsProperty, value); }
            get
            {
                ShapeEffects value;
                return TryGetValue3(EffectsProperty, out value) ? value : EffectsProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<Margin> DistanceFromTextProperty = new PropertyKey<Margin>();
        /// <summary>
        /// Gets or sets the shape's distance from text. Used for text wrapping.
        /// </summary>
        public Margin DistanceFromText
        {
            set { SetValue(DistanceFromTextProperty, value); }
            get
            {
                Margin value;
                return TryGetValue3(DistanceFromTextProperty, out value) ? value : DistanceFromTextProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<TextWrappingSides> TextWrappingSidesProperty = new PropertyKey<TextWrappingSides>();
        /// <summary>
        /// Gets or sets text text wrapping sides mode.
        /// </summary>
        public TextWrappingSides TextWrappingSides
        {
            set { SetValue(TextWrappingSidesProperty, value); }
            get
            {
                TextWrappingSides value;
                return TryGetValue3(TextWrappingSidesProperty, out value) ? value : TextWrappingSidesProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<TextWrappingStyle> TextWrappingStyleProperty = new PropertyKey<TextWrappingStyle>();
        /// <summary>
        /// Gets or sets the text wrapping style mode.
        /// </summary>
        public TextWrappingStyle TextWrappingStyle
        {
            set { SetValue(TextWrappingStyleProperty, value); }
            get
            {
                TextWrappingStyle value;
                return TryGetValue3(TextWrappingStyleProperty, out value) ? value : TextWrappingStyleProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<Polygon> WrapPolygonProperty = new PropertyKey<Polygon>();
        /// <summary>
        /// Gets or sets the text wrapping polygon when using <see cref="Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.Tight"/> or <see cref="Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.Through"/> text wrapping styles.  
        /// </summary>
        public Polygon WrapPolygon
        {
            set { SetValue(WrapPolygonProperty, value); }
            get
            {
                Polygon value;
                return TryGetValue3(WrapPolygonProperty, out value) ? value : WrapPolygonProperty.GetValue();
            }
        }

        /// <summary>
        /// Gets the current wrap polygon for the shape.
        /// </summary>
        /// <returns>The wrap polygon</returns>
        internal Polygon GetWrapPolygon()
        {
            if (wrapPolygon == null)
            {
                SetupWrapPolygon();
            }
            return wrapPolygon;
        }

        internal static readonly PropertyKey<Length> WidthProperty = new PropertyKey<Length>();
        /// <summary>
        /// Gets or sets the width of the shape.
        /// </summary>
        public Length Width
        {
            set { SetValue(WidthProperty, value); }
            get
            {
                Length value;
                return TryGetValue3(WidthProperty, out value) ? value : WidthProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<Length> HeightProperty = new PropertyKey<Length>();
        /// <summary>
        /// Gets or sets the height of the shape.
        /// </summary>
        public Length Height
        {
            set { SetValue(HeightProperty, value); }
            get
            {
                Length value;
                return TryGetValue3(HeightProperty, out value) ? value : HeightProperty.GetValue();
            }
        }

        internal void AdjustHeight(double offset)
        {
            // The cache is kept when the effective height does not change. For example, a height
            // of 50 pt with an offset of 10 gives 60.
            if (shapeHeight == Height.Points + offset)
                return;
            shapeHeight = Height.Points + offset;
            wrapPolygon = null;
        }

        internal static readonly PropertyKey<ShapeOutline> OutlineProperty = new PropertyKey<ShapeOutline>();
        /// <summary>
        /// Gets or sets the outline of the shape.
        /// </summary>
        public ShapeOutline Outline
        {
            set { SetValue(OutlineProperty, value); }
            get
            {
                ShapeOutline value;
                return TryGetValue3(OutlineProperty, out value) ? value : OutlineProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<Brush> FillProperty = new PropertyKey<Brush>();
        /// <summary>
        /// Gets or sets the fill style of the shape.
        /// </summary>
        public Brush Fill
        {
            set { SetValue(FillProperty, value); }
            get
            {
                Brush value;
                return TryGetValue3(FillProperty, out value) ? value : FillProperty.GetValue();
            }
        }

        internal static readonly PropertyKey<bool> ShapeFlagProperty = new PropertyKey<bool>();
        internal bool ShapeFlag
        {
            set { SetValue(ShapeFlagProperty, value); }
            get
            {
                bool value;
                return TryGetValue3(ShapeFlagProperty, out value) ? value : ShapeFlagProperty.GetValue();
            }
        }
        #endregion Properties

        /// <summary>
        /// Occurs when the value of a property changes.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="oldValue">The old property value.</param>
        protected override void OnPropertyChanged(string propertyName, object oldValue)
        {
            // Only changes to the wrap polygon, width, height, rotation or wrapping style drop the
            // cache. Distance from text does not, and AdjustHeight handles height offsets.
            if (wrapPolygon != null)
            {
                if (propertyName.Equals(WrapPolygonProperty.GetLabel()) ||
                    propertyName.Equals(WidthProperty.GetLabel()) ||
                    propertyName.Equals(HeightProperty.GetLabel()) ||
                    propertyName.Equals(RotationProperty.GetLabel()) ||
                    propertyName.Equals(TextWrappingStyleProperty.GetLabel()))
                {
                    wrapPolygon = null;
                }
            }
            base.OnPropertyChanged(propertyName, oldValue);
        }

        internal BoxGeometry GetBounds()
        {
            var bounds = GetWrapPolygon().GetBounds();
            // The box is moved so that the polygon's minimum corner becomes the origin. It uses
            // the width and shapeHeight, not the rotated extent.
            return new BoxGeometry(-bounds.Left(), -bounds.Top(), -bounds.Left() + Width.Points, -bounds.Top() + shapeHeight);
        }

        internal BoxGeometry GetWrapBounds()
        {
            var bounds = GetWrapPolygon().GetBounds();
            Margin margin;
            // Margins apply only when DistanceFromText has been set explicitly. Left and top push
            // outward in the negative direction.
            if (TryGetValue3(DistanceFromTextProperty, out margin))
            {
                var width = margin.Left;
                var xMinOffset = -width.Points;
                width = margin.Right;
                var xMaxOffset = width.Points;
                width = margin.Top;
                var yMinOffset = -width.Points;
                width = margin.Bottom;
                var yMaxOffset = width.Points;
                bounds.Expand(xMinOffset, xMaxOffset, yMinOffset, yMaxOffset);
            }

            // With Square wrapping, a visible outline grows the bounds by half its width on each
            // side.
            if (this is Shape && TextWrappingStyle == TextWrappingStyle.Square)
            {
                var shape = (Shape)this;
                margin = shape.GetOutlineMargin();
                var width = margin.Left;
                var xMinOffset = -width.Points;
                margin = shape.GetOutlineMargin();
                width = margin.Right;
                var xMaxOffset = width.Points;
                margin = shape.GetOutlineMargin();
                width = margin.Top;
                var yMinOffset = -width.Points;
                margin = shape.GetOutlineMargin();
                width = margin.Bottom;
                var yMaxOffset = width.Points;
                bounds.Expand(xMinOffset, xMaxOffset, yMinOffset, yMaxOffset);
            }

            return bounds;
        }

        private void SetupWrapPolygon()
        {
            TextWrappingStyle textWrappingStyle;
            // The default is read directly when the style has not been set on this instance.
            if (!TryGetValue3(TextWrappingStyleProperty, out textWrappingStyle))
                textWrappingStyle = TextWrappingStyleProperty.GetValue();
            if (textWrappingStyle == TextWrappingStyle.Through || textWrappingStyle == TextWrappingStyle.Tight)
            {
                Polygon polygon;
                if (TryGetValue3(WrapPolygonProperty, out polygon) && polygon != null)
                {
                    // Copy receives the current width and effective height. The stored WrapPolygon
                    // itself is not changed.
                    wrapPolygon = polygon.Copy(Width.Points, shapeHeight);
                }
                else
                {
                    // Tight or Through wrapping with no polygon set falls back to the shape
                    // rectangle.
                    wrapPolygon = new Polygon(new[] {
                        new Point(0, 0),
                        new Point(Width.Points, 0),
                        new Point(Width.Points, shapeHeight),
                        new Point(0, shapeHeight)
                    });
                }
            }
            else
            {
                wrapPolygon = new Polygon(new[] {
                    new Point(0, 0),
                    new Point(Width.Points, 0),
                    new Point(Width.Points, shapeHeight),
                    new Point(0, shapeHeight)
                });
            }

            double rotation;
            // The polygon is rotated about its centre. Degrees are converted to radians, so 90
            // becomes π/2.
            if (TryGetValue3(RotationProperty, out rotation) && rotation != 0)
            {
                wrapPolygon.Rotate(Width.Points / 2, shapeHeight / 2, rotation * Math.PI / 180);
            }
        }
    }
}
