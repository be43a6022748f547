/*
 * Turns a ShapeBase into a floating Open XML wordprocessing anchor that places a drawing relative
 * to the page, a margin, a column, a paragraph, a line or a character. BuildAnchor copies the wrap
 * distances, the size and an outline-driven effect extent. It then maps the shape's horizontal and
 * vertical base, and its choice of alignment or offset, onto the SDK position elements, and picks
 * a wrap element from the wrapping style and sides. Each enum mapping ends in a default branch
 * that throws, so an unmapped value raises an exception instead of being written. Outside the new
 * element, the only state it changes is owner.nextImageId, which advances once per successful
 * call.
 */
using System;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Office2010.Word.Drawing;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using Anchor = DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor;
using HorizontalPosition = DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalPosition;
using VerticalPosition = DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalPosition;
using HorizontalAlignment = DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalAlignment;
using VerticalAlignment = DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalAlignment;


internal sealed partial class DocumentElementConverter
{
    private sealed partial class AnchorBuilder
    {
        /// <summary>
        /// Creates a new anchor on every call and caches nothing; a call that throws does so before
        /// reaching the DocProperties step, so it leaves owner.nextImageId unchanged.
        /// </summary>
        private Anchor BuildAnchor(ShapeBase shape)
        {
            // These three attributes are fixed for every shape: the anchor is unlocked, laid out
            // inside table cells and allowed to overlap other floating objects.
            Anchor anchor = new Anchor
            {
                Locked = false,
                LayoutInCell = true,
                AllowOverlap = true
            };

            // The anchor's distance attributes are unsigned 32-bit, so each EMU value from
            // DistanceFromText is cast to UInt32 before being wrapped.
            anchor.DistanceFromLeft = (UInt32Value) (UInt32) (shape.DistanceFromText.Left.ToEmu());
            anchor.DistanceFromTop = (UInt32Value) (UInt32) (shape.DistanceFromText.Top.ToEmu());
            anchor.DistanceFromRight = (UInt32Value) (UInt32) (shape.DistanceFromText.Right.ToEmu());
            anchor.DistanceFromBottom = (UInt32Value) (UInt32) (shape.DistanceFromText.Bottom.ToEmu());

            // The extent is the shape's own width and height in EMU; it does not include the
            // outline, which is covered separately by EffectExtent.
            anchor.Extent = new Extent
            {
                Cx = (Int64Value) (shape.Width.ToEmu()),
                Cy = (Int64Value) (shape.Height.ToEmu())
            };

            ShapeOutline outline;
            // EffectExtent is written only when the shape has an outline value that is not null.
            // Each of the four edges gets the full outline width, so the stroke has room on every
            // side of the extent.
            if (shape.TryGetValue3<ShapeOutline>(ShapeBase.OutlineProperty, out outline) && outline != null)
            {
                anchor.EffectExtent = new EffectExtent
                {
                    LeftEdge = (Int64Value) (outline.Width.ToEmu()),
                    TopEdge = (Int64Value) (outline.Width.ToEmu()),
                    RightEdge = (Int64Value) (outline.Width.ToEmu()),
                    BottomEdge = (Int64Value) (outline.Width.ToEmu())
                };
            }

            // ZIndex becomes relativeHeight, the value that orders overlapping anchors; higher
            // values draw above lower ones.
            anchor.RelativeHeight = (UInt32Value) shape.ZIndex;

            // Starts as in front of text; only the BehindText wrap style below switches this to
            // true.
            anchor.BehindDoc = false;
            anchor.SimplePos = false;
            // The schema requires a simplePos element even when SimplePos is false; with SimplePos
            // false, positionH and positionV below decide the placement, so 0,0 is only a
            // placeholder.
            anchor.SimplePosition = new SimplePosition {X = 0L, Y = 0L};
            var horzPosition = new HorizontalPosition();
            // The element is attached first and filled in afterwards; because it is the same
            // object, the RelativeFrom and child settings below still end up on the anchor.
            anchor.HorizontalPosition = horzPosition;
            switch (shape.HorizontalPosition.PositioningBase)
            {
                case HorizontalPositionPositioningBase.Character:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.Character;
                    break;
                case HorizontalPositionPositioningBase.Column:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.Column;
                    break;
                case HorizontalPositionPositioningBase.InsideMargin:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.InsideMargin;
                    break;
                case HorizontalPositionPositioningBase.LeftMargin:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.LeftMargin;
                    break;
                case HorizontalPositionPositioningBase.Margin:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.Margin;
                    break;
                case HorizontalPositionPositioningBase.OutsideMargin:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.OutsideMargin;
                    break;
                case HorizontalPositionPositioningBase.Page:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.Page;
                    break;
                case HorizontalPositionPositioningBase.RightMargin:
                    horzPosition.RelativeFrom = HorizontalRelativePositionValues.RightMargin;
                    break;
                default:
                    throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                        typeof(HorizontalPositionPositioningBase), shape.HorizontalPosition.PositioningBase));
            }

            // Alignment and offset are alternatives: each case sets exactly one child of
            // positionH, either an alignment keyword or a numeric offset.
            switch (shape.HorizontalPosition.Type)
            {
                case HorizontalPositionType.Alignment:
                    switch (shape.HorizontalPosition.Alignment)
                    {
                        case HorizontalPositionAlignment.Left:
                            horzPosition.HorizontalAlignment = new HorizontalAlignment("left");
                            break;
                        case HorizontalPositionAlignment.Right:
                            horzPosition.HorizontalAlignment = new HorizontalAlignment("right");
                            break;
                        case HorizontalPositionAlignment.Center:
                            horzPosition.HorizontalAlignment = new HorizontalAlignment("center");
                            break;
                        case HorizontalPositionAlignment.Inside:
                            horzPosition.HorizontalAlignment = new HorizontalAlignment("inside");
                            break;
                        case HorizontalPositionAlignment.Outside:
                            horzPosition.HorizontalAlignment = new HorizontalAlignment("outside");
                            break;
                        default:
                            throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                                typeof(HorizontalPositionAlignment), shape.HorizontalPosition.Alignment));
                    }
                    break;
                case HorizontalPositionType.AbsoluteOffset:
                    // The offset is read as points and converted through Length to EMU. The cast
                    // to long drops any fraction, so the element text is always a plain integer
                    // formatted with the invariant culture.
                    horzPosition.PositionOffset = new PositionOffset(((long)(Length.FromPoints(shape.HorizontalPosition.Offset).ToEmu())).ToString(CultureInfo.InvariantCulture));
                    break;
                case HorizontalPositionType.PercentageOffset:
                    // Math.Round uses round-half-to-even here, so 2.5 becomes 2 and 3.5 becomes 4
                    // before the invariant-culture text is written.
                    horzPosition.PercentagePositionHeightOffset = new PercentagePositionHeightOffset(Math.Round(shape.HorizontalPosition.Offset).ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                        typeof(HorizontalPositionType), shape.HorizontalPosition.Type));
            }

            var vertPosition = new VerticalPosition();
            anchor.VerticalPosition = vertPosition;
            // Same mapping as the horizontal base, but with the vertical bases (line, paragraph,
            // top and bottom margin) in place of column, character and left and right margin.
            switch (shape.VerticalPosition.PositioningBase)
            {
                case VerticalPositionPositioningBase.BottomMargin:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.BottomMargin;
                    break;
                case VerticalPositionPositioningBase.InsideMargin:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.InsideMargin;
                    break;
                case VerticalPositionPositioningBase.Line:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.Line;
                    break;
                case VerticalPositionPositioningBase.Margin:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.Margin;
                    break;
                case VerticalPositionPositioningBase.OutsideMargin:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.OutsideMargin;
                    break;
                case VerticalPositionPositioningBase.Page:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.Page;
                    break;
                case VerticalPositionPositioningBase.Paragraph:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.Paragraph;
                    break;
                case VerticalPositionPositioningBase.TopMargin:
                    vertPosition.RelativeFrom = VerticalRelativePositionValues.TopMargin;
                    break;
                default:
                    throw new Exception(string.Format("Unexpected OpenXml VerticalRelativePosition value: {0}", vertPosition.RelativeFrom.Value));
            }

            // Mirrors the horizontal type switch: an alignment keyword, an absolute point offset
            // converted to EMU and truncated, or a rounded percentage offset.
            switch (shape.VerticalPosition.Type)
            {
                case VerticalPositionType.Alignment:
                    switch (shape.VerticalPosition.Alignment)
                    {
                        case VerticalPositionAlignment.Top:
                            vertPosition.VerticalAlignment = new VerticalAlignment("top");
                            break;
                        case VerticalPositionAlignment.Bottom:
                            vertPosition.VerticalAlignment = new VerticalAlignment("bottom");
                            break;
                        case VerticalPositionAlignment.Center:
                            vertPosition.VerticalAlignment = new VerticalAlignment("center");
                            break;
                        case VerticalPositionAlignment.Inside:
                            vertPosition.VerticalAlignment = new VerticalAlignment("inside");
                            break;
                        case VerticalPositionAlignment.Outside:
                            vertPosition.VerticalAlignment = new VerticalAlignment("outside");
                            break;
                        default:
                            throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                                typeof(VerticalPositionAlignment), shape.VerticalPosition.Alignment));
                    }
                    break;
                case VerticalPositionType.AbsoluteOffset:
                    vertPosition.PositionOffset = new PositionOffset(((long)(Length.FromPoints(shape.VerticalPosition.Offset).ToEmu())).ToString(CultureInfo.InvariantCulture));
                    break;
                case VerticalPositionType.PercentageOffset:
                    vertPosition.PercentagePositionVerticalOffset = new PercentagePositionVerticalOffset(Math.Round(shape.VerticalPosition.Offset).ToString(CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                        typeof(VerticalPositionType), shape.VerticalPosition.Type));
            }
            // The sides are resolved before the style even though WrapNone and WrapTopBottom
            // ignore them, so an unmapped TextWrappingSides throws for every wrap style.
            WrapTextValues wrapTextValues;
            switch (shape.TextWrappingSides)
            {
                case TextWrappingSides.Both:
                    wrapTextValues = WrapTextValues.BothSides;
                    break;
                case TextWrappingSides.Largest:
                    wrapTextValues = WrapTextValues.Largest;
                    break;
                case TextWrappingSides.Left:
                    wrapTextValues = WrapTextValues.Left;
                    break;
                case TextWrappingSides.Right:
                    wrapTextValues = WrapTextValues.Right;
                    break;
                default:
                    throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                        typeof(TextWrappingSides), shape.TextWrappingSides));
            }

            OpenXmlElement wrapStyle;
            switch (shape.TextWrappingStyle)
            {
                // BehindText and InFrontOfText both produce WrapNone and differ only in BehindDoc,
                // which decides whether the drawing sits under or over the text.
                case TextWrappingStyle.BehindText:
                    anchor.BehindDoc = true;
                    wrapStyle = new WrapNone();
                    break;
                case TextWrappingStyle.InFrontOfText:
                    anchor.BehindDoc = false;
                    wrapStyle = new WrapNone();
                    break;
                // Square does not touch BehindDoc, so it keeps the false set earlier.
                case TextWrappingStyle.Square:
                    wrapStyle = new WrapSquare {WrapText = wrapTextValues};
                    break;
                case TextWrappingStyle.Through:
                    anchor.BehindDoc = false;
                    wrapStyle = new WrapThrough {WrapText = wrapTextValues};
                    // The wrap polygon uses the 21600-by-21600 coordinate space of DrawingML wrap
                    // polygons. These four points trace the shape's full bounding box, so through
                    // wrapping follows the rectangle edge rather than a contour.
                    wrapStyle.Append(new WrapPolygon(
                            new StartPoint {X = 0L, Y = 0L},
                            new LineTo {X = 0L, Y = 21600L},
                            new LineTo {X = 21600L, Y = 21600L},
                            new LineTo {X = 21600L, Y = 0L}));
                    break;
                case TextWrappingStyle.Tight:
                    anchor.BehindDoc = false;
                    wrapStyle = new WrapTight {WrapText = wrapTextValues};
                    // Tight gets the same full-box rectangle as Through, so with this polygon the
                    // two styles wrap text around the same outline.
                    wrapStyle.Append(new WrapPolygon(
                            new StartPoint {X = 0L, Y = 0L},
                            new LineTo {X = 0L, Y = 21600L},
                            new LineTo {X = 21600L, Y = 21600L},
                            new LineTo {X = 21600L, Y = 0L}));
                    break;
                case TextWrappingStyle.TopAndBottom:
                    anchor.BehindDoc = false;
                    wrapStyle = new WrapTopBottom();
                    break;
                default:
                    throw new Exception(string.Format("Unexpected value in {0}: {1}",
                                        typeof(TextWrappingStyle), shape.TextWrappingStyle));
            }
            // The wrap element is appended before DocProperties because the anchor's schema places
            // the wrap choice ahead of docPr; reversing the two appends would produce an
            // out-of-order anchor.
            anchor.AppendChild(wrapStyle);

            // The post-increment gives this anchor the current counter value and advances it, so
            // successive anchors from the same owner get consecutive ids, for example 5 then 6.
            // The name is left empty.
            anchor.Append(new DocProperties
            {
                Id = owner.nextImageId++,
                Name = string.Empty
            });

            // The returned anchor has its position, extent, wrap and docPr set.
            return anchor;
        }
    }
}
