/*
 * Converts one VML drawing element from a wordprocessing part into a document-model shape, a
 * geometric Shape or a Picture. CreateShape picks the model type from the element and its first
 * relevant child, loads image bytes or appends a text box, and ApplyStyle sets fill and outline
 * from the element's attributes and any referenced shapetype. BuildShape then reads the inline
 * style string for size, text anchor, flip, wrap distances, wrapping and position. It next applies
 * overrides for lines and image cropping, and finally hands the shape to PersistStyles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;

using Vml = DocumentFormat.OpenXml.Vml;

internal sealed partial class DocumentImporter
{
    private sealed partial class VmlShapeConverter
    {
        /// <summary>
        /// Returns null when CreateShape yields nothing. Otherwise the result carries fill and
        /// outline from ApplyStyle, then the style-string properties, then line geometry or picture
        /// cropping, in that order.
        /// </summary>
        private ShapeBase BuildShape(OpenXmlPart part, OpenXmlCompositeElement vmlShapeSource, StringValue style)
        {
            // CreateShape has already run ApplyStyle, so fill and outline exist before any
            // style-string value is read below.
            ShapeBase oShape = CreateShape(part, vmlShapeSource);
            if (oShape == null)
                return null;

            // With no style string, none of size, anchor, flip, wrap distances, wrapping or
            // position is set here; only the line or crop handling and PersistStyles still run.
            if (style != null && style.HasValue)
            {
                // Each block below reads one key from this dictionary and leaves the matching
                // property untouched when the key is missing.
                Dictionary<string, string> shapeStyle = ParseShapeStyleAttribute(style.Value);

                {
                    Length width;
                    string value;

                    // Width is assigned only on a successful parse, so an unparsable value keeps
                    // whatever width the shape already had.
                    if (shapeStyle.TryGetValue("width", out value))
                        if (OnOffFlagReader.TryParsePoints(value, ResourceStrings.GetString(1626245842), out width)) oShape.Width = width;
                }

                {
                    Length height;
                    string value;

                    if (shapeStyle.TryGetValue("height", out value))
                        if (OnOffFlagReader.TryParsePoints(value, ResourceStrings.GetString(1626245842), out height)) oShape.Height = height;
                }

                // Only textbox shapes built as Shape take a vertical anchor. A shape whose image
                // data comes first is a Picture and keeps no anchor.
                if (oShape is Shape && vmlShapeSource.GetFirstChild<Vml.TextBox>() != null) // if textbox
                {
                    string value;
                    // Without a "v-text-anchor" entry the text box content keeps its existing
                    // vertical alignment.
                    if (shapeStyle.TryGetValue("v-text-anchor", out value)) // and vertical alignment is set, use it.
                    {
                        // Lower-casing makes the comparisons case-insensitive. Any value that
                        // matches neither the centre group nor the bottom group falls to Top.
                        string anchor = value.ToLower();
                        if (anchor == ResourceStrings.GetString(1626246059)
                            || anchor == ResourceStrings.GetString(1626271441))
                        {
                            ((Shape)oShape).Content.VerticalAlignment = TextBoxContentVerticalAlignment.Center;
                        }
                        else if (anchor == "bottom"
                            || anchor == ResourceStrings.GetString(1626271421)
                            || anchor == ResourceStrings.GetString(1626271369)
                            || anchor == ResourceStrings.GetString(1626271379))
                        {
                            ((Shape)oShape).Content.VerticalAlignment = TextBoxContentVerticalAlignment.Bottom;
                        }
                        else
                        {
                            ((Shape)oShape).Content.VerticalAlignment = TextBoxContentVerticalAlignment.Top;
                        }
                    }
                }

                {
                    string value;
                    // Only "x", "y", "xy" and "yx" are recognised, and matching is case-sensitive.
                    // For example, "X" or an empty value leaves FlipOrientation unchanged.
                    if (shapeStyle.TryGetValue("flip", out value)) // flip
                    {
                        switch (value)
                        {
                            case "x":
                            {
                                oShape.FlipOrientation = FlipOrientation.Horizontal;
                                break;
                            }
                            case "y":
                            {
                                oShape.FlipOrientation = FlipOrientation.Vertical;
                                break;
                            }
                            case "xy":
                            case "yx":
                            {
                                oShape.FlipOrientation = FlipOrientation.Both;
                                break;
                            }
                        }
                    }
                }

                // Each wrap distance starts at zero and is overwritten only when its key exists.
                // The four are then combined into a single Margin, so absent sides stay at zero.
                Length distanceFromTextMarginLeft = (Length)0;
                {
                    string value;
                    if (shapeStyle.TryGetValue("mso-wrap-distance-left", out value)) // left wrap distance
                        OnOffFlagReader.TryParsePoints(value, ResourceStrings.GetString(1626245842), out distanceFromTextMarginLeft);
                }

                Length distanceFromTextMarginTop = (Length)0;
                {
                    string value;
                    if (shapeStyle.TryGetValue("mso-wrap-distance-top", out value)) // top wrap distance
                        OnOffFlagReader.TryParsePoints(value, ResourceStrings.GetString(1626245842), out distanceFromTextMarginTop);
                }

                Length distanceFromTextMarginRight = (Length)0;
                {
                    string value;
                    if (shapeStyle.TryGetValue("mso-wrap-distance-right", out value)) // right wrap distance
                        OnOffFlagReader.TryParsePoints(value, ResourceStrings.GetString(1626245842), out distanceFromTextMarginRight);
                }

                Length distanceFromTextMarginBottom = (Length)0;
                {
                    string value;
                    if (shapeStyle.TryGetValue("mso-wrap-distance-bottom", out value)) // bottom wrap distance
                        OnOffFlagReader.TryParsePoints(value, ResourceStrings.GetString(1626245842), out distanceFromTextMarginBottom);
                }

                // Margin takes its sides in the order left, top, right, bottom, matching the four
                // variables above.
                oShape.DistanceFromText = new Margin(
                    distanceFromTextMarginLeft, distanceFromTextMarginTop,
                    distanceFromTextMarginRight, distanceFromTextMarginBottom);

                {
                    string value;
                    // The key is a resource string. "absolute" selects floating layout with
                    // explicit wrapping and position, one other resource value selects inline, and
                    // any other value leaves wrapping and position unchanged.
                    if (shapeStyle.TryGetValue(ResourceStrings.GetString(1626271683), out value))
                    {
                        if (value == "absolute")
                        {
                            // A wrap child element takes precedence over the "mso-wrap-style"
                            // style entry when its type is present.
                            Vml.Wordprocessing.TextWrap textWrap = vmlShapeSource.GetFirstChild<Vml.Wordprocessing.TextWrap>();

                            if (textWrap != null && textWrap.Type != null && textWrap.Type.HasValue)
                            {
                                // Each case is a guard comparing with ==, so the first equal value
                                // wins. Any wrap type not listed here maps to InLineWithText.
                                switch (textWrap.Type.Value)
                                {
                                    case var _ when textWrap.Type.Value == Vml.Wordprocessing.WrapValues.Square:
                                    {
                                        oShape.TextWrappingStyle = TextWrappingStyle.Square;
                                        break;
                                    }
                                    case var _ when textWrap.Type.Value == Vml.Wordprocessing.WrapValues.Through:
                                    {
                                        oShape.TextWrappingStyle = TextWrappingStyle.Through;
                                        break;
                                    }
                                    case var _ when textWrap.Type.Value == Vml.Wordprocessing.WrapValues.Tight:
                                    {
                                        oShape.TextWrappingStyle = TextWrappingStyle.Tight;
                                        break;
                                    }
                                    case var _ when textWrap.Type.Value == Vml.Wordprocessing.WrapValues.TopAndBottom:
                                    {
                                        oShape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                                        break;
                                    }
                                    default:
                                    {
                                        oShape.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                                        break;
                                    }
                                }
                            }
                            else if (shapeStyle.TryGetValue("mso-wrap-style", out value))
                            {
                                // "none" means text flows under the shape, so it is placed in
                                // front of text; any other mso-wrap-style value is treated as
                                // square wrapping.
                                if (value == "none")
                                {
                                    oShape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                                }
                                else
                                {
                                    oShape.TextWrappingStyle = TextWrappingStyle.Square;
                                }
                            }
                            else
                            {
                                // An absolutely positioned shape with no wrap information at all
                                // is put in front of text.
                                oShape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                            }

                            // A missing "mso-position-horizontal" becomes "absolute", which the
                            // switch below sends to its default branch, so the shape is placed by
                            // its "left" offset.
                            string align;
                            if (!shapeStyle.TryGetValue("mso-position-horizontal", out align))
                                align = "absolute";

                            Length offsetH = (Length)0;
                            string temp;
                            // On a failed parse the offset is reset to zero explicitly instead of
                            // relying on whatever the failed parse left in the out argument. A
                            // missing "left" also leaves zero.
                            if (shapeStyle.TryGetValue("left", out temp)
                                && !OnOffFlagReader.TryParsePoints(temp, ResourceStrings.GetString(1626245842), out offsetH))
                                offsetH = (Length)0;

                            HorizontalPositionPositioningBase horizontalAlignRelative;
                            // The variable value is reused here; the position setting it held is
                            // no longer needed. Unrecognised or missing bases default to Column.
                            if (shapeStyle.TryGetValue("mso-position-horizontal-relative", out value))
                            {
                                switch (value)
                                {
                                    case "margin":
                                    {
                                        horizontalAlignRelative = HorizontalPositionPositioningBase.Margin;
                                        break;
                                    }
                                    case "page":
                                    {
                                        horizontalAlignRelative = HorizontalPositionPositioningBase.Page;
                                        break;
                                    }
                                    case "char":
                                    {
                                        horizontalAlignRelative = HorizontalPositionPositioningBase.Character;
                                        break;
                                    }
                                    default:
                                    {
                                        horizontalAlignRelative = HorizontalPositionPositioningBase.Column;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                horizontalAlignRelative = HorizontalPositionPositioningBase.Column;
                            }

                            // Named alignments ignore offsetH entirely. Only the default branch,
                            // which covers "absolute" and any unknown word, uses the offset.
                            switch (align)
                            {
                                case "left":
                                {
                                    oShape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Left,
                                        horizontalAlignRelative);
                                    break;
                                }
                                case "center":
                                {
                                    oShape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Center,
                                        horizontalAlignRelative);
                                    break;
                                }
                                case "right":
                                {
                                    oShape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Right,
                                        horizontalAlignRelative);
                                    break;
                                }
                                case "inside":
                                {
                                    oShape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Inside,
                                        horizontalAlignRelative);
                                    break;
                                }
                                case "outside":
                                {
                                    oShape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Outside,
                                        horizontalAlignRelative);
                                    break;
                                }
                                default:
                                {
                                    // For example, if "left" parses to 36 points and
                                    // "mso-position-horizontal-relative" is "page", the result is
                                    // an absolute 36-point offset from the page.
                                    oShape.HorizontalPosition = HorizontalPosition.AbsoluteOffset(offsetH,
                                        horizontalAlignRelative);
                                    break;
                                }
                            }

                            // The vertical position mirrors the horizontal logic. It uses "top"
                            // for the offset and falls back to "absolute" when no alignment is
                            // given.
                            string verticalAlign;
                            if (!shapeStyle.TryGetValue("mso-position-vertical", out verticalAlign))
                                verticalAlign = "absolute";

                            Length offsetV = (Length)0;
                            // As with "left", a failed parse of "top" leaves a zero offset.
                            if (shapeStyle.TryGetValue("top", out temp)
                                && !OnOffFlagReader.TryParsePoints(temp, ResourceStrings.GetString(1626245842), out offsetV))
                                offsetV = (Length)0;

                            VerticalPositionPositioningBase verticalAlignRelative;
                            // Unknown or missing vertical bases default to Paragraph, while the
                            // horizontal counterpart defaults to Column.
                            if (shapeStyle.TryGetValue("mso-position-vertical-relative", out value))
                            {
                                switch (value)
                                {
                                    case "margin":
                                    {
                                        verticalAlignRelative = VerticalPositionPositioningBase.Margin;
                                        break;
                                    }
                                    case "page":
                                    {
                                        verticalAlignRelative = VerticalPositionPositioningBase.Page;
                                        break;
                                    }
                                    case "line":
                                    {
                                        verticalAlignRelative = VerticalPositionPositioningBase.Line;
                                        break;
                                    }
                                    default:
                                    {
                                        verticalAlignRelative = VerticalPositionPositioningBase.Paragraph;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                verticalAlignRelative = VerticalPositionPositioningBase.Paragraph;
                            }

                            // Only top, center, bottom, inside and outside are treated as
                            // alignments; everything else becomes an absolute offset relative to
                            // verticalAlignRelative.
                            switch (verticalAlign)
                            {
                                case "top":
                                {
                                    oShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Top,
                                        verticalAlignRelative);
                                    break;
                                }
                                case "center":
                                {
                                    oShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Center,
                                        verticalAlignRelative);
                                    break;
                                }
                                case "bottom":
                                {
                                    oShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Bottom,
                                        verticalAlignRelative);
                                    break;
                                }
                                case "inside":
                                {
                                    oShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Inside,
                                        verticalAlignRelative);
                                    break;
                                }
                                case "outside":
                                {
                                    oShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Outside,
                                        verticalAlignRelative);
                                    break;
                                }
                                default:
                                {
                                    // For example, if "top" parses to 72 points and
                                    // "mso-position-vertical-relative" is "margin", the shape sits
                                    // 72 points below the margin.
                                    oShape.VerticalPosition = VerticalPosition.AbsoluteOffset(offsetV,
                                        verticalAlignRelative);
                                    break;
                                }
                            }
                        }
                        else if (value == ResourceStrings.GetString(1626271653))
                        {
                            // Values other than "absolute" and this resource string leave
                            // TextWrappingStyle as it was.
                            oShape.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                        }
                    }
                    else
                        oShape.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                }
            }

            // A line's geometry comes from its from and to attributes, which override the offsets
            // and size read from the style string.
            if (vmlShapeSource is Vml.Line)
            {
                Vml.Line line = (Vml.Line)vmlShapeSource;

                Length fromX = Length.Zero;
                Length fromY = Length.Zero;

                if (line.From != null && line.From.HasValue)
                {
                    // The coordinate pair must split into exactly two parts on the comma;
                    // otherwise the point stays at zero. Each part keeps zero if it fails to
                    // parse.
                    string[] coordinates = line.From.Value.Split(',');
                    if (coordinates.Length == 2)
                    {
                        OnOffFlagReader.TryParsePoints(coordinates[0], ResourceStrings.GetString(1626245842), out fromX);
                        OnOffFlagReader.TryParsePoints(coordinates[1], ResourceStrings.GetString(1626245842), out fromY);
                    }
                }

                Length toX = Length.Zero;
                Length toY = Length.Zero;

                if (line.To != null && line.To.HasValue)
                {
                    string[] coordinates = line.To.Value.Split(',');
                    if (coordinates.Length == 2)
                    {
                        OnOffFlagReader.TryParsePoints(coordinates[0], ResourceStrings.GetString(1626245842), out toX);
                        OnOffFlagReader.TryParsePoints(coordinates[1], ResourceStrings.GetString(1626245842), out toY);
                    }
                }

                // The positioning type and base are kept. For an offset-type position, the offset
                // becomes the line's from X with alignment forced to Left. For an aligned
                // position, the alignment is kept and the offset is zero.
                oShape.HorizontalPosition = new HorizontalPosition(oShape.HorizontalPosition.Type, oShape.HorizontalPosition.PositioningBase,
                    oShape.HorizontalPosition.Type != HorizontalPositionType.Alignment
                        ? HorizontalPositionAlignment.Left
                        : oShape.HorizontalPosition.Alignment,
                    oShape.HorizontalPosition.Type != HorizontalPositionType.Alignment ? fromX.Points : 0d);
                oShape.VerticalPosition = new VerticalPosition(oShape.VerticalPosition.Type, oShape.VerticalPosition.PositioningBase,
                    oShape.VerticalPosition.Type != VerticalPositionType.Alignment
                        ? VerticalPositionAlignment.Top
                        : oShape.VerticalPosition.Alignment,
                    oShape.VerticalPosition.Type != VerticalPositionType.Alignment ? fromY.Points : 0d);
                // Size is the difference between the end points. For example, from points (10, 20)
                // and to points (110, 70) give a width of 100 and a height of 50 points.
                oShape.Width = Length.FromPoints(toX.Points - fromX.Points);
                oShape.Height = Length.FromPoints(toY.Points - fromY.Points);

                // ApplyStyle creates an outline only when stroke is not turned off, so a line with
                // stroking off gets a black 1-point outline here.
                if (oShape.Outline == null)
                {
                    oShape.Outline = new ShapeOutline
                    {
                        Brush = Brushes.Black,
                        Width = Length.FromPoints(1)
                    };
                }

                Length temp;
                // The line's own strokeweight is parsed again here with the resource string used
                // throughout this method. This differs from the one ApplyStyle uses, and it
                // overrides the earlier width when parsing succeeds.
                if (line.StrokeWeight != null && line.StrokeWeight.HasValue)
                {
                    if (OnOffFlagReader.TryParsePoints(line.StrokeWeight.Value, ResourceStrings.GetString(1626245842), out temp))
                    {
                        oShape.Outline.Width = temp;
                    }
                }

                if (line.StrokeColor != null && line.StrokeColor.HasValue)
                {
                    // The brush is replaced only when parsing yields one, so an unparsable colour
                    // keeps the brush already on the outline.
                    Brush outlineBrush = OnOffFlagReader.TryParseToBrush(line.StrokeColor.Value);

                    if (outlineBrush != null)
                    {
                        oShape.Outline.Brush = outlineBrush;
                    }
                }
            }
            else if (vmlShapeSource is Vml.Shape && oShape is Picture)
            {
                // Cropping applies only to a Picture built from a VML shape whose image data child
                // was chosen by CreateShape.
                Vml.ImageData data = vmlShapeSource.GetFirstChild<Vml.ImageData>();

                if (data != null)
                {
                    ImageData imageData = ((Picture)oShape).ImageData;

                    if (imageData != null)
                    {
                        // Left and right crops are scaled against Width and top and bottom crops
                        // against Height. This is why the size must already be set from the style
                        // above.
                        if (data.CropLeft?.Value != null)
                            imageData.CropLeft = ParseCrop(data.CropLeft?.Value, oShape.Width);

                        if (data.CropTop?.Value != null)
                            imageData.CropTop = ParseCrop(data.CropTop?.Value, oShape.Height);

                        if (data.CropRight?.Value != null)
                            imageData.CropRight = ParseCrop(data.CropRight?.Value, oShape.Width);

                        if (data.CropBottom?.Value != null)
                            imageData.CropBottom = ParseCrop(data.CropBottom?.Value, oShape.Height);
                    }
                }
            }

            // PersistStyles receives the fully configured shape, after every property in this
            // method has been assigned.
            PersistStyles(oShape, vmlShapeSource);

            return oShape;
        }

        /// <summary>
        /// Maps the three VML geometry elements to shape geometry and returns null for any other
        /// element. CreateShape only calls it for those three, so null is not reached from there.
        /// </summary>
        private Shape CreateGeometryShape(OpenXmlCompositeElement vmlShapeSource)
        {
            Shape oShape;

            if (vmlShapeSource is Vml.Line)
            {
                oShape = new Shape(GeometryType.Line);
            }
            else if (vmlShapeSource is Vml.Rectangle)
            {
                oShape = new Shape(GeometryType.Rectangle);
            }
            else if (vmlShapeSource is Vml.RoundRectangle)
            {
                oShape = new Shape(GeometryType.RoundRectangle);
            }
            else
            {
                oShape = null;
            }

            return oShape;
        }

        private ShapeBase CreateShape(OpenXmlPart part, OpenXmlCompositeElement vmlShapeSource)
        {
            ShapeBase oShape;

            // Lines, rectangles and round rectangles always become geometric shapes, and a text
            // box child, wherever it appears among the children, is attached to them.
            if ((vmlShapeSource is Vml.Line) || (vmlShapeSource is Vml.Rectangle) || (vmlShapeSource is Vml.RoundRectangle))
            {
                oShape = CreateGeometryShape(vmlShapeSource);

                // Only the first text box child is used.
                OpenXmlElement textbox = vmlShapeSource.ChildElements.FirstOrDefault(p => p is Vml.TextBox);
                if (textbox != null)
                    CreateAndAppendTextBox(part, (Vml.TextBox)textbox, (Shape)oShape);
            }
            else if (vmlShapeSource is Vml.Shape)
            {
                // The first child that is either image data or a text box decides the model type,
                // so their order in the element matters when both are present.
                OpenXmlElement child = vmlShapeSource.ChildElements.FirstOrDefault(p => p is Vml.ImageData || p is Vml.TextBox);

                if (child is Vml.ImageData)
                {
                    oShape = LoadPicture(part, (Vml.ImageData)child);
                    // A picture whose image data has no relationship id yields null, and the whole
                    // conversion returns null without applying styles.
                    if (oShape == null)
                        return null;
                }
                else if (child is Vml.TextBox)
                {
                    oShape = new Shape(GeometryType.Rectangle);
                    CreateAndAppendTextBox(part, (Vml.TextBox)child, (Shape)oShape);
                }
                else
                {
                    // A VML shape with neither image data nor a text box is modelled as a line
                    // geometry.
                    oShape = new Shape(GeometryType.Line);
                }
            }
            else
            {
                return null;
            }

            // Styles run once for every shape built here, before BuildShape reads the inline style
            // string.
            ApplyStyle(oShape, vmlShapeSource);

            return oShape;
        }

        /// <summary>
        /// Collects attributes from the element and, when it references one, from a shapetype, and
        /// combines them in an AttributeLookup. Fill is set for any shape type. An outline is set
        /// only for Shape instances, so pictures get no outline here.
        /// </summary>
        private void ApplyStyle(ShapeBase shape, OpenXmlCompositeElement element)
        {
            string id;

            // Keys are local names without namespace. ToDictionary throws if two attributes share
            // a local name under different namespaces.
            Dictionary<string, OpenXmlAttribute> elementStyle
                = element.GetAttributes().ToDictionary(p => p.LocalName, p => p);

            Dictionary<string, OpenXmlAttribute> typeStyle = null;

            OpenXmlAttribute openXmlAttribute;
            // The shapetype is resolved only when "type" is non-empty. That also guarantees id[0]
            // below is in range.
            if (elementStyle.TryGetValue("type", out openXmlAttribute) && openXmlAttribute.Value.Length > 0)
            {
                id = openXmlAttribute.Value;
                // A reference such as "#_x0000_t202" is reduced to the id without the leading '#'
                // before the lookup.
                if (id[0] == '#') id = id.Substring(1);

                Vml.Shapetype type;
                // If shapeTypes is null or has no matching id, typeStyle stays null and only the
                // element's own attributes are consulted.
                if (shapeTypes != null && shapeTypes.TryGetValue(id, out type))
                    typeStyle = type.GetAttributes().ToDictionary(p => p.LocalName, p => p);
            }
            // Lookups below go through this combined view of the element and shapetype attributes.
            AttributeLookup style = new AttributeLookup(elementStyle, typeStyle);


            {
                OpenXmlAttribute fillColor;
                // Fill is taken from the "fillcolor" attribute's value only when it is non-empty and
                // "filled" is not "f" or "false". An absent "filled" counts as on.
                if (style.TryGetValue("fillcolor", out fillColor) && !String.IsNullOrEmpty(fillColor.Value))
                {
                    OpenXmlAttribute fillOn;
                    if (!(style.TryGetValue("filled", out fillOn))
                        || fillOn.Value != "f" && fillOn.Value != "false")
                        shape.Fill = OnOffFlagReader.TryParseToBrush(fillColor.Value);
                }
            }

            if (shape is Shape)
            {
                OpenXmlAttribute stroked;
                // The outline is on unless stroked is exactly "f" or "false"; an absent attribute
                // counts as on.
                if (!style.TryGetValue("stroked", out stroked) || !stroked.Value.Equals("f") && !stroked.Value.Equals("false"))
                {
                    shape.Outline = new ShapeOutline
                    {
                        Brush = Brushes.Black,
                        Width = Length.FromPoints(1),
                        CompoundType = ShapeBorderCompoundType.Single,
                        DashType = ShapeBorderDashType.Solid,
                        JointType = ShapeBorderJointType.Miter
                    };

                    OpenXmlAttribute strokeWeight;
                    Length tempValue;
                    if (style.TryGetValue("strokeweight", out strokeWeight) && !String.IsNullOrEmpty(strokeWeight.Value))
                    {
                        // Strokeweight is parsed with a different resource string than the points
                        // parsing in BuildShape. A failed parse keeps the 1-point default.
                        if (OnOffFlagReader.TryParsePoints(strokeWeight.Value, ResourceStrings.GetString(1626269829), out tempValue))
                        {
                            shape.Outline.Width = tempValue;
                        }
                    }

                    OpenXmlAttribute strokeColor;
                    if (style.TryGetValue("strokecolor", out strokeColor) && !String.IsNullOrEmpty(strokeColor.Value))
                    {
                        // This assignment takes the parse result directly, unlike BuildShape,
                        // which only replaces the brush when parsing returns one.
                        shape.Outline.Brush = OnOffFlagReader.TryParseToBrush(strokeColor.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the image data has no relationship id, and throws when the id resolves
        /// to a part that is not an ImagePart. Otherwise it returns a Picture holding all of the
        /// image part's bytes.
        /// </summary>
        private Picture LoadPicture(OpenXmlPart part, Vml.ImageData data)
        {
            Picture picture = new Picture();

            if (null == data || null == data.RelationshipId || !data.RelationshipId.HasValue)
            {
                return null;
            }

            string relationshipID = data.RelationshipId.Value;
            // The as cast turns a related part of another type into null, which is reported by the
            // exception below.
            ImagePart imagePart = part.GetPartById(relationshipID) as ImagePart;

            if (null == imagePart)
            {
                throw new Exception(String.Format("Image not found for part relationship id {0}", relationshipID));
            }

            // The whole stream is read into memory with one ReadBytes call sized from the stream
            // length, which is cast to int.
            BinaryReader reader = new BinaryReader(imagePart.GetStream());
            try
            {
                // Disposing the BinaryReader in finally also disposes the image part stream it
                // wraps, even if reading or ImageData.FromBytes throws.
                picture.ImageData = ImageData.FromBytes(reader.ReadBytes((int)reader.BaseStream.Length));
            }
            finally
            {
                reader.Dispose();
            }

            return picture;
        }
    }
}
