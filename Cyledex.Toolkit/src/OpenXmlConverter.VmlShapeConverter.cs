/*
 * Turns VML drawing elements (line, rect, roundrect and generic shape) into toolkit ShapeBase
 * objects. Shapetype definitions are first stored by id in the shared shapeTypes dictionary
 * through RegisterShapeType, so they must be registered before any shape that references them is
 * converted. ConvertShape calls BuildShapeBase, which picks a Shape or Picture, copies text box
 * padding and then runs ApplyStyle to merge the shape's attributes with those of its shapetype.
 * ConvertShape then applies the CSS-like compatibility hint (size, text anchor, flip, wrap
 * distances, wrapping and position), then line endpoints or image cropping, and finally the shadow
 * effect.
 */
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using V = DocumentFormat.OpenXml.Vml;

internal sealed partial class OpenXmlConverter
{
    private sealed partial class VmlShapeConverter
    {
        /// <summary>
        /// Stays null until the first shapetype with an id is registered; ApplyStyle checks for
        /// null, so shapes converted before any registration simply get no shapetype attributes.
        /// </summary>
        private Dictionary<string, V.Shapetype>? shapeTypes;

        /// <summary>
        ///     Found a Shapetype element in the document - register it. Shapetype elements are used for setting properties of a group of shapes,
        ///     since the shapes that use this definition only keep a reference to the shapetype by Id. Several shapes in the docx source can
        ///     refer to the same shapetype element. If we don't register shapetypes before converting other shapes, those other shapes won't
        ///     have acess to shapetypes in the source OpenXml element.
        /// </summary>
        /// <param name="shapeType">The shapetype element.</param>
        internal void RegisterShapeType(V.Shapetype shapeType)
        {
            // A shapetype without an id can never be looked up by a shape's type reference, so it
            // is not stored.
            if (!shapeType.Id.HasValue)
                return;

            if (null == shapeTypes)
                shapeTypes = new Dictionary<string, V.Shapetype>();

            string id = shapeType.Id;

            // The indexer overwrites rather than throws, so when two shapetypes share an id the
            // one registered last is used by every later conversion.
            shapeTypes[id] = shapeType;
        }

        /// <summary>
        ///     Converts the shape element passed as parameter to a Documents SDK shape element. The method handles only Vml
        ///     shapes. Grouped shapes and other MS Office constructs aren't supported.
        /// </summary>
        /// <param name="openXmlPart">The open XML part.</param>
        /// <param name="openXmlSource">The open XML source.</param>
        /// <param name="compatibilityHint">The compatibility hint.</param>
        /// <returns>
        ///     A corresponding ShapeBase element for the shape element passed or null if the element isn't supported.
        /// </returns>
        private ShapeBase? ConvertShape(OpenXmlPart openXmlPart, OpenXmlCompositeElement openXmlSource, StringValue? compatibilityHint)
        {
            // Null here means the element type is unsupported, and no hint, line or crop
            // processing is attempted for it.
            var shapeBase = BuildShapeBase(openXmlPart, openXmlSource);

            if (shapeBase == null)
                return null;

            // Without a hint, size, wrapping, positioning, flip and wrap distances stay as
            // BuildShapeBase and ApplyStyle left them; the in-line default further down applies
            // only when a hint exists but has no mso-wrap-style.
            if (compatibilityHint != null && compatibilityHint.HasValue)
            {
                Dictionary<string, string> hint = ParseStyleDeclarations(compatibilityHint.Value);

                if (hint.TryGetValue("width", out string width))
                {
                    // Width is replaced only when the value parses; otherwise the width set while
                    // building the shape is kept. Crop values computed later depend on this final
                    // width.
                    if (OnOffHelper.TryParseLength(width, ResourceStrings2.DecodeString(1197460695), out Length l))
                    {
                        shapeBase.Width = l;
                    }
                }

                // Same rule as width: an unparsable height leaves the existing height, which the
                // bottom and top crops below use.
                if (hint.TryGetValue("height", out string height))
                {
                    if (OnOffHelper.TryParseLength(height, ResourceStrings2.DecodeString(1197460695), out Length l))
                    {
                        shapeBase.Height = l;
                    }
                }

                // Text anchoring applies only when the source has a text box child and
                // BuildShapeBase produced a Shape. A Picture has no text content to anchor.
                if (shapeBase is Shape && openXmlSource.GetFirstChild<V.TextBox>() != null && hint.TryGetValue("v-text-anchor", out string vTextAnchor))
                {
                    // The anchor value is matched case-insensitively, unlike flip and wrap style.
                    // Any value not listed, including "top" or an unknown keyword, falls to Top.
                    switch (vTextAnchor.ToLower())
                    {
                        case "middle":
                        case "middle-center":
                            ((Shape)shapeBase).Content.VerticalAlignment = TextBoxContentVerticalAlignment.Center;
                            break;
                        case "bottom":
                        case "bottom-center":
                        case "middle-bottom":
                        case "center-bottom":
                            ((Shape)shapeBase).Content.VerticalAlignment = TextBoxContentVerticalAlignment.Bottom;
                            break;
                        default:
                            ((Shape)shapeBase).Content.VerticalAlignment = TextBoxContentVerticalAlignment.Top;
                            break;
                    }
                }

                if (hint.TryGetValue("flip", out string flip))
                {
                    // Matching is case-sensitive and an unrecognized value leaves FlipOrientation
                    // unchanged. Note that "x" maps to Vertical and "y" to Horizontal.
                    switch (flip)
                    {
                        case "x":
                            shapeBase.FlipOrientation = FlipOrientation.Vertical;
                            break;
                        case "y":
                            shapeBase.FlipOrientation = FlipOrientation.Horizontal;
                            break;
                        case "xy":
                        case "yx":
                            shapeBase.FlipOrientation = FlipOrientation.Both;
                            break;
                    }
                }

                // Each side whose key is missing stays zero, so a hint with no wrap-distance keys
                // still sets DistanceFromText to an all-zero margin.
                Length left = 0, top = 0, right = 0, bottom = 0;

                if (hint.TryGetValue("mso-wrap-distance-left", out string wsp1))
                {
                    // The four wrap distances are parsed with the same unit argument as width and
                    // height; the out value is taken as TryParseLength leaves it.
                    OnOffHelper.TryParseLength(wsp1, ResourceStrings2.DecodeString(1197460695), out left);
                }

                if (hint.TryGetValue("mso-wrap-distance-top", out string wsp2))
                {
                    OnOffHelper.TryParseLength(wsp2, ResourceStrings2.DecodeString(1197460695), out top);
                }

                if (hint.TryGetValue("mso-wrap-distance-right", out string wsp3))
                {
                    OnOffHelper.TryParseLength(wsp3, ResourceStrings2.DecodeString(1197460695), out right);
                }

                if (hint.TryGetValue("mso-wrap-distance-bottom", out string wsp4))
                {
                    OnOffHelper.TryParseLength(wsp4, ResourceStrings2.DecodeString(1197460695), out bottom);
                }

                shapeBase.DistanceFromText = new Margin(left, top, right, bottom);

                // Only "square" triggers wrapping-type detection and positioning. Any other value
                // changes the wrapping style only when it matches the decoded string in the
                // default branch, and otherwise leaves it untouched.
                if (hint.TryGetValue("mso-wrap-style", out string wrapStyle))
                {
                    switch (wrapStyle)
                    {
                        case "square":

                            // A w:wrap child element takes precedence over the wrap-type hint; the
                            // hint is consulted only when that child is absent or has no type.
                            var tw = openXmlSource.GetFirstChild<V.Wordprocessing.TextWrap>();

                            if (tw != null && tw.Type != null && tw.Type.HasValue)
                            {
                                if (tw.Type.Value == V.Wordprocessing.WrapValues.Square)
                                {
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.Square;
                                }
                                else if (tw.Type.Value == V.Wordprocessing.WrapValues.Through)
                                {
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.Through;
                                }
                                else if (tw.Type.Value == V.Wordprocessing.WrapValues.Tight)
                                {
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.Tight;
                                }
                                else if (tw.Type.Value == V.Wordprocessing.WrapValues.TopAndBottom)
                                {
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                                }
                                else
                                {
                                    // Any wrap type not listed above, for example none, is treated
                                    // as in line with text.
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                                }
                            }
                            else if (hint.TryGetValue("wrap-type", out string wsp5))
                            {
                                // With no w:wrap type, a wrap-type of "topAndBottom" maps to
                                // InFrontOfText and any other value to Square; with neither source
                                // present the result is InFrontOfText.
                                if (wsp5 == "topAndBottom")
                                {
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                                }
                                else
                                {
                                    shapeBase.TextWrappingStyle = TextWrappingStyle.Square;
                                }
                            }
                            else
                            {
                                shapeBase.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                            }


                            // A missing horizontal mode defaults to "absolute", which is not a
                            // case below and so falls through to an absolute offset taken from
                            // margin-left.
                            if (!hint.TryGetValue("mso-position-horizontal", out string mpH))
                                mpH = "absolute";

                            Length dHl = 0;
                            if (hint.TryGetValue("margin-left", out string hps))
                            {
                                // A failed parse resets the offset to zero rather than keeping
                                // whatever the out parameter received.
                                if (!OnOffHelper.TryParseLength(hps, ResourceStrings2.DecodeString(1197460695), out dHl))
                                    dHl = 0;
                            }

                            HorizontalPositionPositioningBase hpb;
                            if (hint.TryGetValue("mso-position-horizontal-relative", out string rh))
                            {
                                // Any relative value other than margin, page or char, as well as a
                                // missing key, positions against the column.
                                hpb = rh switch
                                {
                                    "margin" => HorizontalPositionPositioningBase.Margin,
                                    "page" => HorizontalPositionPositioningBase.Page,
                                    "char" => HorizontalPositionPositioningBase.Character,
                                    _ => HorizontalPositionPositioningBase.Column,
                                };
                            }
                            else
                            {
                                hpb = HorizontalPositionPositioningBase.Column;
                            }

                            // Example: no mso-position-horizontal, margin-left parsing to a length
                            // d and mso-position-horizontal-relative "page" give AbsoluteOffset(d,
                            // Page); "center" with no relative key gives Aligned(Center, Column)
                            // and ignores margin-left.
                            switch (mpH)
                            {
                                case "left":
                                    shapeBase.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Left, hpb);
                                    break;
                                case "center":
                                    shapeBase.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Center, hpb);
                                    break;
                                case "right":
                                    shapeBase.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Right, hpb);
                                    break;
                                case "inside":
                                    shapeBase.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Inside, hpb);
                                    break;
                                case "outside":
                                    shapeBase.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Outside, hpb);
                                    break;
                                default:
                                    shapeBase.HorizontalPosition = HorizontalPosition.AbsoluteOffset(dHl, hpb);
                                    break;
                            }

                            // The vertical position mirrors the horizontal logic: a missing mode
                            // becomes "absolute" and uses margin-top as the offset.
                            if (!hint.TryGetValue("mso-position-vertical", out string mpV))
                                mpV = "absolute";

                            Length dVl = 0;
                            if (hint.TryGetValue("margin-top", out string vps))
                            {
                                if (!OnOffHelper.TryParseLength(vps, ResourceStrings2.DecodeString(1197460695), out dVl))
                                    dVl = 0;
                            }

                            VerticalPositionPositioningBase vpb;
                            if (hint.TryGetValue("mso-position-vertical-relative", out string rv))
                            {
                                // Unknown or missing vertical relative values position against the
                                // paragraph.
                                vpb = rv switch
                                {
                                    "margin" => VerticalPositionPositioningBase.Margin,
                                    "page" => VerticalPositionPositioningBase.Page,
                                    "line" => VerticalPositionPositioningBase.Line,
                                    _ => VerticalPositionPositioningBase.Paragraph,
                                };
                            }
                            else
                            {
                                vpb = VerticalPositionPositioningBase.Paragraph;
                            }

                            // Only the aligned cases ignore margin-top; every other value,
                            // including "absolute", produces an offset relative to vpb.
                            switch (mpV)
                            {
                                case "top":
                                    shapeBase.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Top, vpb);
                                    break;
                                case "center":
                                    shapeBase.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Center, vpb);
                                    break;
                                case "bottom":
                                    shapeBase.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Bottom, vpb);
                                    break;
                                case "inside":
                                    shapeBase.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Inside, vpb);
                                    break;
                                case "outside":
                                    shapeBase.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Outside, vpb);
                                    break;
                                default:
                                    shapeBase.VerticalPosition = VerticalPosition.AbsoluteOffset(dVl, vpb);
                                    break;
                            }

                            break;
                        default:
                            // Non-square wrap styles that do not match this decoded value leave
                            // TextWrappingStyle as it was.
                            if (wrapStyle == ResourceStrings2.DecodeString(1197452978))
                                shapeBase.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                            break;
                    }
                }
                else
                {
                    // A hint with no mso-wrap-style at all makes the shape in line with text.
                    shapeBase.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                }
            }

            // A VML line stores its geometry as "x,y" endpoint pairs, so its position and size are
            // derived from from/to instead of relying on the hint alone.
            if (openXmlSource is V.Line)
            {
                var line = (V.Line)openXmlSource;

                Length x0 = Length.Zero, y0 = Length.Zero, x1 = Length.Zero, y1 = Length.Zero;

                if (line.From != null && (line.From.HasValue))
                {
                    // A value that does not split into exactly two parts leaves both coordinates
                    // of that endpoint at zero.
                    string[] lineFromParts = line.From.Value.Split(',');

                    if (lineFromParts.Length == 2)
                    {
                        OnOffHelper.TryParseLength(lineFromParts[0], ResourceStrings2.DecodeString(1197460695), out x0);
                        OnOffHelper.TryParseLength(lineFromParts[1], ResourceStrings2.DecodeString(1197460695), out y0);
                    }
                }

                if (line.To != null && (line.To.HasValue))
                {
                    string[] lineToParts = line.To.Value.Split(',');

                    if (lineToParts.Length == 2)
                    {
                        OnOffHelper.TryParseLength(lineToParts[0], ResourceStrings2.DecodeString(1197460695), out x1);
                        OnOffHelper.TryParseLength(lineToParts[1], ResourceStrings2.DecodeString(1197460695), out y1);
                    }
                }

                // Offset-based positions have their offset replaced by the from-x in points and
                // their alignment reset to Left. Aligned positions keep their alignment and get a
                // zero offset. Type and positioning base come from the hint processing or from
                // whatever the shape already had.
                shapeBase.HorizontalPosition = new HorizontalPosition(shapeBase.HorizontalPosition.Type, shapeBase.HorizontalPosition.PositioningBase, shapeBase.HorizontalPosition.Type != HorizontalPositionType.Alignment ? HorizontalPositionAlignment.Left : shapeBase.HorizontalPosition.Alignment, shapeBase.HorizontalPosition.Type != HorizontalPositionType.Alignment ? x0.Points : 0);
                // The vertical position is handled the same way, using the from-y coordinate.
                shapeBase.VerticalPosition = new VerticalPosition(shapeBase.VerticalPosition.Type, shapeBase.VerticalPosition.PositioningBase, shapeBase.VerticalPosition.Type != VerticalPositionType.Alignment ? VerticalPositionAlignment.Top : shapeBase.VerticalPosition.Alignment, shapeBase.VerticalPosition.Type != VerticalPositionType.Alignment ? y0.Points : 0);

                // Size is the signed difference of the endpoints. Example: from (10, 20) and to
                // (110, 70) in points give width 100 and height 50; a to-point left of or above
                // the from-point yields a negative size.
                shapeBase.Width = Length.FromPoints(x1.Points - x0.Points);
                shapeBase.Height = Length.FromPoints(y1.Points - y0.Points);

                // ApplyStyle leaves Outline null when stroked is "0" or "f", so a line still gets
                // a visible 1-point black outline here, which the attributes below may then
                // refine.
                if (shapeBase.Outline == null)
                    shapeBase.Outline = new ShapeOutline { Brush = Brushes.Black, Width = Length.FromPoints(1) };

                // The stroke weight is parsed with the hint unit argument, unlike the strokeweight
                // parse in ApplyStyle, which passes a different decoded unit.
                if (line.StrokeWeight != null && line.StrokeWeight.HasValue && OnOffHelper.TryParseLength(line.StrokeWeight.Value, ResourceStrings2.DecodeString(1197460695), out Length l))
                {
                    shapeBase.Outline.Width = l;
                }

                if (line.StrokeColor != null && line.StrokeColor.HasValue)
                {
                    // An unparsable colour returns null and keeps the current brush instead of
                    // clearing it.
                    Brush? brushColor = OnOffHelper.ParseBrush(line.StrokeColor.Value);
                    if (brushColor != null)
                    {
                        shapeBase.Outline.Brush = brushColor;
                    }
                }
            }
            else if (openXmlSource is V.Shape && shapeBase is Picture)
            {
                var imageData = openXmlSource.GetFirstChild<V.ImageData>();

                if (imageData != null)
                {
                    var imgData = ((Picture)shapeBase).ImageData;
                    if (imgData != null)
                    {
                        // Each crop side is converted only when present. Left and right are
                        // measured against Width, top and bottom against Height, which is why
                        // cropping runs after the hint has set the final size.
                        if (imageData.CropLeft?.Value != null)
                        {
                            imgData.CropLeft = ParseOpacityPercent(imageData.CropLeft?.Value, shapeBase.Width);
                        }

                        if (imageData.CropTop?.Value != null)
                        {
                            imgData.CropTop = ParseOpacityPercent(imageData.CropTop?.Value, shapeBase.Height);
                        }

                        if (imageData.CropRight?.Value != null)
                        {
                            imgData.CropRight = ParseOpacityPercent(imageData.CropRight?.Value, shapeBase.Width);
                        }

                        if (imageData.CropBottom?.Value != null)
                        {
                            imgData.CropBottom = ParseOpacityPercent(imageData.CropBottom?.Value, shapeBase.Height);
                        }
                    }
                }
            }

            // Runs for every shape that reached this point, after all geometry and style have been
            // set.
            ApplyShadowEffect(shapeBase, openXmlSource);

            return shapeBase;
        }

        /// <summary>
        /// Maps the three primitive VML elements to geometry types. BuildShapeBase calls it only
        /// for those three element types, so its null branch is never taken from there, which is
        /// why the result is dereferenced with the null-forgiving operator.
        /// </summary>
        private Shape? CreateShape(OpenXmlCompositeElement element)
        {
            return element switch
            {
                V.Line => new Shape(GeometryType.Line),
                V.Rectangle => new Shape(GeometryType.Rectangle),
                V.RoundRectangle => new Shape(GeometryType.RoundRectangle),
                _ => null
            };
        }

        /// <summary>
        /// Chooses the toolkit object for a VML element and applies its style attributes.
        /// Unsupported element types return null before ApplyStyle runs.
        /// </summary>
        private ShapeBase? BuildShapeBase(OpenXmlPart openXmlPart, OpenXmlCompositeElement element)
        {
            ShapeBase? result;
            switch (element)
            {
                case V.Line:
                case V.Rectangle:
                case V.RoundRectangle:
                    {
                        var shape = CreateShape(element);

                        // textbox handling
                        var elementWithTextBox = element.ChildElements.FirstOrDefault(e => e is V.TextBox);
                        if (elementWithTextBox != null)
                            ApplyTextBoxPadding(openXmlPart, (V.TextBox)elementWithTextBox, shape!);

                        result = shape;
                        break;
                    }
                // Other shapes: salvage an image or a text box of the shape, otherwise convert it to a line.
                case V.Shape:
                    {
                        // Whichever of image data or text box comes first in document order
                        // decides the result, so an image placed before a text box turns the shape
                        // into a picture and its text is not converted.
                        var firstChild = element.ChildElements.FirstOrDefault(f => (f is V.ImageData || f is V.TextBox));
                        if (firstChild is V.ImageData)
                        {
                            result = CreatePicture(openXmlPart, (V.ImageData)firstChild);
                        }
                        else if (firstChild is V.TextBox)
                        {
                            var shapeFromTextBox = new Shape(GeometryType.Rectangle);
                            ApplyTextBoxPadding(openXmlPart, (V.TextBox)firstChild, shapeFromTextBox);
                            result = shapeFromTextBox;
                        }
                        else
                        {
                            // A generic shape with neither an image nor a text box becomes a line
                            // shape rather than being dropped.
                            result = new Shape(GeometryType.Line);
                        }

                        break;
                    }
                default:
                    return null;
            }

            // Style is applied before ConvertShape reads the hint, so hint values such as width or
            // wrapping can override anything set here.
            ApplyStyle(result!, element);
            return result;
        }

        /// <summary>
        /// Resolves fill and outline from the element's attributes combined with those of its
        /// referenced shapetype. Fill applies to any ShapeBase, but outlines are set only on Shape
        /// instances, never on pictures.
        /// </summary>
        private void ApplyStyle(ShapeBase shape, OpenXmlCompositeElement element)
        {
            // Attributes are keyed by local name only; ToDictionary throws if two attributes in
            // different namespaces share a local name.
            var shapeAttributes = element.GetAttributes().ToDictionary(p => p.LocalName, p => p);

            Dictionary<string, OpenXmlAttribute>? shapeTypAttributes = null;
            if (shapeAttributes.TryGetValue("type", out OpenXmlAttribute ta) && ta.Value.Length > 0)
            {
                string shapeTypeId = ta.Value;
                // Type references are usually written as "#id"; the leading '#' is stripped so
                // that "#t1" finds the shapetype registered as "t1".
                if (shapeTypeId[0] == '#')
                    shapeTypeId = shapeTypeId.Substring(1);

                // A reference to an id that was never registered is ignored and only the element's
                // own attributes are used.
                if (shapeTypes != null && shapeTypes.TryGetValue(shapeTypeId, out var shapeType))
                {
                    shapeTypAttributes = shapeType.GetAttributes().ToDictionary(q => q.LocalName, q => q);
                }
            }

            var eff = new AttributeLookup(shapeAttributes, shapeTypAttributes);

            if (eff.TryGetAttribute("fillcolor", out OpenXmlAttribute attribute) && !string.IsNullOrEmpty(attribute.Value))
            {
                // A fill colour is applied unless filled is explicitly "0" or "f"; a missing
                // filled attribute counts as filled.
                if (!eff.TryGetAttribute("filled", out OpenXmlAttribute filledAttribute) || (filledAttribute.Value != "0" && filledAttribute.Value != "f"))
                {
                    shape.Fill = OnOffHelper.ParseBrush(attribute.Value);
                }
            }

            if (shape is Shape shapeToFill)
            {
                // An outline is created unless stroked is explicitly "0" or "f". The defaults are
                // a black, 1-point, single, solid, mitered border, which strokeweight and
                // strokecolor may then override.
                if (!eff.TryGetAttribute("stroked", out OpenXmlAttribute strokedAttribute) || (!strokedAttribute.Value.Equals("0") && !strokedAttribute.Value.Equals("f")))
                {
                    shapeToFill.Outline = new ShapeOutline
                    {
                        Brush = Brushes.Black,
                        Width = Length.FromPoints(1),
                        CompoundType = ShapeBorderCompoundType.Single,
                        DashType = ShapeBorderDashType.Solid,
                        JointType = ShapeBorderJointType.Miter
                    };

                    // The weight replaces the 1-point default only when present, non-empty and
                    // parsable.
                    if (eff.TryGetAttribute("strokeweight", out OpenXmlAttribute strokeweight) && !string.IsNullOrEmpty(strokeweight.Value) && OnOffHelper.TryParseLength(strokeweight.Value, ResourceStrings2.DecodeString(1197453190), out Length length))
                    {
                        shapeToFill.Outline.Width = length;
                    }

                    if (eff.TryGetAttribute("strokecolor", out OpenXmlAttribute color) && !string.IsNullOrEmpty(color.Value))
                    {
                        // The parsed brush is assigned directly, replacing the black default.
                        shapeToFill.Outline.Brush = OnOffHelper.ParseBrush(color.Value);
                    }
                }
            }
        }
    }
}
