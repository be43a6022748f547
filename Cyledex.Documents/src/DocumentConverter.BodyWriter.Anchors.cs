using System;
using System.Linq;
using System.Reflection;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using D = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;

// Written for this build: the two drawing builders of the DOCX writer's BodyWriter that its
// parts call and do not hold: the shape properties (transform, geometry, fill, outline, effects)
// and the floating anchor (wp:anchor) of a shape or picture that is not inline.
internal sealed partial class DocumentConverter
{
    private sealed partial class BodyWriter
    {
        /// <summary>
        /// Fills a shape-properties element (pic:spPr, wps:spPr): transform, geometry, fill,
        /// outline and effects, in schema order.
        /// </summary>
        private void ApplyShapeProperties(ShapeBase shape, OpenXmlCompositeElement properties)
        {
            var transform = new D.Transform2D();
            if (shape.Rotation != 0)
                transform.Rotation = (int)Math.Round(shape.Rotation * 60000);
            if (shape.FlipOrientation == FlipOrientation.Horizontal || shape.FlipOrientation == FlipOrientation.Both)
                transform.HorizontalFlip = true;
            if (shape.FlipOrientation == FlipOrientation.Vertical || shape.FlipOrientation == FlipOrientation.Both)
                transform.VerticalFlip = true;
            // A shape inside a group or canvas is placed by its offset; a top-level one by its anchor.
            bool nested = shape.FindAncestor<CompositeShapeBase>() != null;
            transform.Offset = new D.Offset { X = nested ? shape.OffsetX.ToWholeEmus() : 0, Y = nested ? shape.OffsetY.ToWholeEmus() : 0 };
            transform.Extents = new D.Extents { Cx = shape.Width.ToWholeEmus(), Cy = shape.Height.ToWholeEmus() };
            properties.AppendChild(transform);

            properties.AppendChild(new D.PresetGeometry(new D.AdjustValueList()) { Preset = GetPreset(shape) });

            if (shape.Fill != null)
            {
                OpenXmlElement fill = CreateFill(shape.Fill);
                if (fill != null)
                    properties.AppendChild(fill);
            }
            else if (shape is Shape)
            {
                properties.AppendChild(new D.NoFill());
            }

            ShapeOutline outline = shape.Outline;
            if (outline != null)
            {
                var line = new D.Outline { Width = outline.Width.ToWholeEmus() };
                OpenXmlElement lineFill = outline.Brush != null ? CreateFill(outline.Brush) : null;
                line.AppendChild(lineFill ?? new D.NoFill());
                line.AppendChild(new D.PresetDash { Val = GetDash(outline.DashType) });
                properties.AppendChild(line);
            }

            ShapeEffects effects = shape.Effects;
            if (effects != null && (effects.OuterShadow != null || effects.Glow != null))
            {
                var effectList = new D.EffectList();
                if (effects.Glow != null)
                    AppendGlow(effects.Glow, effectList);
                if (effects.OuterShadow != null)
                    AppendOuterShadow(effects.OuterShadow, effectList);
                properties.AppendChild(effectList);
            }
        }

        /// <summary>
        /// The DrawingML preset of a shape's geometry (its GeometryName); a rectangle for pictures
        /// and for custom or no geometry.
        /// </summary>
        private static D.ShapeTypeValues GetPreset(ShapeBase shape)
        {
            var geometryShape = shape as Shape;
            if (geometryShape != null && geometryShape.GeometryType != GeometryType.None && geometryShape.GeometryType != GeometryType.Custom)
            {
                FieldInfo field = typeof(GeometryType).GetField(geometryShape.GeometryType.ToString());
                var name = field == null ? null : field.GetCustomAttributes(false).OfType<GeometryNameAttribute>().FirstOrDefault();
                if (name != null)
                {
                    var value = new EnumValue<D.ShapeTypeValues> { InnerText = name.Name };
                    if (value.HasValue)
                        return value.Value;
                }
            }
            return D.ShapeTypeValues.Rectangle;
        }

        private static D.PresetLineDashValues GetDash(ShapeBorderDashType dashType)
        {
            switch (dashType)
            {
                case ShapeBorderDashType.RoundDot: return D.PresetLineDashValues.SystemDot;
                case ShapeBorderDashType.SquareDot: return D.PresetLineDashValues.SystemDash;
                case ShapeBorderDashType.Dash: return D.PresetLineDashValues.Dash;
                case ShapeBorderDashType.DashDot: return D.PresetLineDashValues.DashDot;
                case ShapeBorderDashType.LongDash: return D.PresetLineDashValues.LargeDash;
                case ShapeBorderDashType.LongDashDot: return D.PresetLineDashValues.LargeDashDot;
                case ShapeBorderDashType.LongDashDotDot: return D.PresetLineDashValues.LargeDashDotDot;
                default: return D.PresetLineDashValues.Solid;
            }
        }

        /// <summary>
        /// The floating anchor of a shape: distances from text, z-order, position, size, wrapping
        /// and document properties. The caller appends the graphic.
        /// </summary>
        private DW.Anchor CreateAnchor(ShapeBase shape)
        {
            Margin distance = shape.DistanceFromText;
            var anchor = new DW.Anchor
            {
                DistanceFromTop = (uint)Math.Max(0, distance.Top.ToWholeEmus()),
                DistanceFromBottom = (uint)Math.Max(0, distance.Bottom.ToWholeEmus()),
                DistanceFromLeft = (uint)Math.Max(0, distance.Left.ToWholeEmus()),
                DistanceFromRight = (uint)Math.Max(0, distance.Right.ToWholeEmus()),
                SimplePos = false,
                RelativeHeight = shape.ZIndex,
                BehindDoc = shape.TextWrappingStyle == TextWrappingStyle.BehindText,
                Locked = shape.IsLocked,
                LayoutInCell = true,
                AllowOverlap = true,
            };

            anchor.AppendChild(new DW.SimplePosition { X = 0, Y = 0 });
            anchor.AppendChild(CreateHorizontalPosition(shape.HorizontalPosition));
            anchor.AppendChild(CreateVerticalPosition(shape.VerticalPosition));
            anchor.AppendChild(new DW.Extent { Cx = shape.Width.ToWholeEmus(), Cy = shape.Height.ToWholeEmus() });

            ShapeOutline outline = shape.Outline;
            long edge = outline != null ? outline.Width.ToWholeEmus() : 0;
            anchor.AppendChild(new DW.EffectExtent { LeftEdge = edge, TopEdge = edge, RightEdge = edge, BottomEdge = edge });
            anchor.AppendChild(CreateWrap(shape));

            uint id = converter.nextNumberingId;
            converter.nextNumberingId = id + 1u;
            anchor.AppendChild(new DW.DocProperties { Id = id, Name = string.Empty });
            anchor.AppendChild(new DW.NonVisualGraphicFrameDrawingProperties());
            return anchor;
        }

        private static DW.HorizontalPosition CreateHorizontalPosition(HorizontalPosition position)
        {
            var result = new DW.HorizontalPosition { RelativeFrom = DW.HorizontalRelativePositionValues.Column };
            if (position == null)
            {
                result.AppendChild(new DW.PositionOffset("0"));
                return result;
            }
            switch (position.PositioningBase)
            {
                case HorizontalPositionPositioningBase.Character: result.RelativeFrom = DW.HorizontalRelativePositionValues.Character; break;
                case HorizontalPositionPositioningBase.InsideMargin: result.RelativeFrom = DW.HorizontalRelativePositionValues.InsideMargin; break;
                case HorizontalPositionPositioningBase.LeftMargin: result.RelativeFrom = DW.HorizontalRelativePositionValues.LeftMargin; break;
                case HorizontalPositionPositioningBase.Margin: result.RelativeFrom = DW.HorizontalRelativePositionValues.Margin; break;
                case HorizontalPositionPositioningBase.OutsideMargin: result.RelativeFrom = DW.HorizontalRelativePositionValues.OutsideMargin; break;
                case HorizontalPositionPositioningBase.Page: result.RelativeFrom = DW.HorizontalRelativePositionValues.Page; break;
                case HorizontalPositionPositioningBase.RightMargin: result.RelativeFrom = DW.HorizontalRelativePositionValues.RightMargin; break;
            }
            if (position.Type == HorizontalPositionType.Alignment)
            {
                string alignment;
                switch (position.Alignment)
                {
                    case HorizontalPositionAlignment.Center: alignment = "center"; break;
                    case HorizontalPositionAlignment.Inside: alignment = "inside"; break;
                    case HorizontalPositionAlignment.Outside: alignment = "outside"; break;
                    case HorizontalPositionAlignment.Right: alignment = "right"; break;
                    default: alignment = "left"; break;
                }
                result.AppendChild(new DW.HorizontalAlignment(alignment));
            }
            else
            {
                result.AppendChild(new DW.PositionOffset(Length.FromPoints(position.Offset).ToWholeEmus().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            return result;
        }

        private static DW.VerticalPosition CreateVerticalPosition(VerticalPosition position)
        {
            var result = new DW.VerticalPosition { RelativeFrom = DW.VerticalRelativePositionValues.Paragraph };
            if (position == null)
            {
                result.AppendChild(new DW.PositionOffset("0"));
                return result;
            }
            switch (position.PositioningBase)
            {
                case VerticalPositionPositioningBase.BottomMargin: result.RelativeFrom = DW.VerticalRelativePositionValues.BottomMargin; break;
                case VerticalPositionPositioningBase.InsideMargin: result.RelativeFrom = DW.VerticalRelativePositionValues.InsideMargin; break;
                case VerticalPositionPositioningBase.Line: result.RelativeFrom = DW.VerticalRelativePositionValues.Line; break;
                case VerticalPositionPositioningBase.Margin: result.RelativeFrom = DW.VerticalRelativePositionValues.Margin; break;
                case VerticalPositionPositioningBase.OutsideMargin: result.RelativeFrom = DW.VerticalRelativePositionValues.OutsideMargin; break;
                case VerticalPositionPositioningBase.Page: result.RelativeFrom = DW.VerticalRelativePositionValues.Page; break;
                case VerticalPositionPositioningBase.TopMargin: result.RelativeFrom = DW.VerticalRelativePositionValues.TopMargin; break;
            }
            if (position.Type == VerticalPositionType.Alignment)
            {
                string alignment;
                switch (position.Alignment)
                {
                    case VerticalPositionAlignment.Bottom: alignment = "bottom"; break;
                    case VerticalPositionAlignment.Center: alignment = "center"; break;
                    case VerticalPositionAlignment.Inside: alignment = "inside"; break;
                    case VerticalPositionAlignment.Outside: alignment = "outside"; break;
                    default: alignment = "top"; break;
                }
                result.AppendChild(new DW.VerticalAlignment(alignment));
            }
            else
            {
                result.AppendChild(new DW.PositionOffset(Length.FromPoints(position.Offset).ToWholeEmus().ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            return result;
        }

        /// <summary>
        /// The wrapping element of a floating shape. Tight and through wrapping use the shape's wrap
        /// polygon (in 21600ths of the shape's size), or its bounding rectangle when it has none.
        /// </summary>
        private static OpenXmlElement CreateWrap(ShapeBase shape)
        {
            DW.WrapTextValues sides;
            switch (shape.TextWrappingSides)
            {
                case TextWrappingSides.Left: sides = DW.WrapTextValues.Left; break;
                case TextWrappingSides.Right: sides = DW.WrapTextValues.Right; break;
                case TextWrappingSides.Largest: sides = DW.WrapTextValues.Largest; break;
                default: sides = DW.WrapTextValues.BothSides; break;
            }

            switch (shape.TextWrappingStyle)
            {
                case TextWrappingStyle.Square:
                    return new DW.WrapSquare { WrapText = sides };
                case TextWrappingStyle.TopAndBottom:
                    return new DW.WrapTopBottom();
                case TextWrappingStyle.Tight:
                    return new DW.WrapTight(CreateWrapPolygon(shape)) { WrapText = sides };
                case TextWrappingStyle.Through:
                    return new DW.WrapThrough(CreateWrapPolygon(shape)) { WrapText = sides };
                default:
                    return new DW.WrapNone();
            }
        }

        private static DW.WrapPolygon CreateWrapPolygon(ShapeBase shape)
        {
            Cyledex.Documents.ObjectModel.Geometry.Point[] points = shape.WrapPolygon != null ? shape.WrapPolygon.Points : null;
            if (points == null || points.Length == 0)
            {
                points = new[]
                {
                    new Cyledex.Documents.ObjectModel.Geometry.Point(0, 0),
                    new Cyledex.Documents.ObjectModel.Geometry.Point(0, 1),
                    new Cyledex.Documents.ObjectModel.Geometry.Point(1, 1),
                    new Cyledex.Documents.ObjectModel.Geometry.Point(1, 0),
                    new Cyledex.Documents.ObjectModel.Geometry.Point(0, 0),
                };
            }
            var polygon = new DW.WrapPolygon { Edited = false };
            polygon.AppendChild(new DW.StartPoint { X = (long)(points[0].X * 21600), Y = (long)(points[0].Y * 21600) });
            for (int i = 1; i < points.Length; i++)
                polygon.AppendChild(new DW.LineTo { X = (long)(points[i].X * 21600), Y = (long)(points[i].Y * 21600) });
            return polygon;
        }
    }
}
