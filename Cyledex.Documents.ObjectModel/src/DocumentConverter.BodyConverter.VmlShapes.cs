/*
 * Converts VML drawing elements from the wordprocessing part being read into object model shapes.
 * ConvertShape picks a line, picture or text box builder from the element type or its first
 * ImageData or TextBox child. It then applies size, flip, wrap distances, wrapping style and
 * anchoring from the style string, which ParseStyleMap turns into a key/value map. For lines it
 * next derives offset and size from the endpoints and ensures an outline. TryParseLength is the
 * length parser every step relies on, and text box content is converted by a nested BodyConverter
 * that shares this converter's owner and part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using O = DocumentFormat.OpenXml;

internal sealed partial class DocumentConverter
{
    internal sealed partial class BodyConverter
    {
        /// <summary>
        /// Converts a VML shape element and its style into a shape.
        /// </summary>
        /// <param name="element">The VML element to convert</param>
        /// <param name="style">The style string of the element</param>
        /// <returns>The converted shape, or null if the element is not supported.</returns>
        private Cyledex.Documents.ObjectModel.Shapes.ShapeBase ConvertShape(OpenXmlCompositeElement element, O.StringValue style)
        {
            // Only direct children are searched, so an ImageData or TextBox nested deeper is not
            // found here.
            OpenXmlElementList children = element.ChildElements;
            // The predicate is assigned to the field on first use, so later calls reuse the same
            // delegate.
            if (shapeElementFilter == null)
            {
                shapeElementFilter = IsShapeElement;
            }
            // Takes the first child that is ImageData or TextBox, in document order. It is null
            // when there is neither, and then the non-line branches below return null.
            OpenXmlElement shapeElement = children.FirstOrDefault(shapeElementFilter);

            Cyledex.Documents.ObjectModel.Shapes.ShapeBase shape;
            // The element type is tested before the child, so a Line always becomes a line shape,
            // even if it also holds an ImageData or TextBox child.
            if (element is DocumentFormat.OpenXml.Vml.Line)
            {
                shape = CreateLineShape(element);
            }
            else if (shapeElement is DocumentFormat.OpenXml.Vml.ImageData)
            {
                // LoadPicture throws when the relationship id does not resolve to an ImagePart, so
                // a broken image reference aborts the conversion instead of yielding null.
                shape = LoadPicture((DocumentFormat.OpenXml.Vml.ImageData)shapeElement);
            }
            else if (shapeElement is DocumentFormat.OpenXml.Vml.TextBox)
            {
                shape = CreateTextBoxShape((DocumentFormat.OpenXml.Vml.TextBox)shapeElement);
                // A text box with no TextBoxContent yields null, and the whole conversion returns
                // null rather than an empty shape.
                if (shape == null)
                    return null;
            }
            else
                return null;

            // Without a style string nothing in this block is set, and the shape keeps its
            // constructor values; a line still gets its endpoint geometry below.
            if (style != null && style.HasValue)
            {
                Dictionary<string, string> styleMap = ParseStyleMap(style.Value);

                // A size entry is applied only when it is present and parses; otherwise the
                // existing Width or Height is kept.
                if (styleMap.TryGetValue(StringTable.azt(-527957936), out string widthText) && TryParseLength(widthText, out Length width))
                {
                    shape.Width = width;
                }
                if (styleMap.TryGetValue(StringTable.azt(-527957980), out string heightText) && TryParseLength(heightText, out Length height))
                {
                    shape.Height = height;
                }
                // Two different strings both map to Both, and a value matching none of the four
                // leaves FlipOrientation unchanged.
                if (styleMap.TryGetValue(StringTable.azt(-527957959), out string flip))
                {
                    if (flip == StringTable.azt(-527954806))
                    {
                        shape.FlipOrientation = FlipOrientation.Vertical;
                    }
                    else if (flip == StringTable.azt(-527958004))
                    {
                        shape.FlipOrientation = FlipOrientation.Horizontal;
                    }
                    else if (flip == StringTable.azt(-527958012) || flip == StringTable.azt(-527957987))
                    {
                        shape.FlipOrientation = FlipOrientation.Both;
                    }
                }

                // Each distance starts at zero. TryParseLength also writes zero on failure, so a
                // missing or malformed entry reads as a zero distance and the margin is always
                // assigned.
                Length distanceLeft = (Length)0;
                if (styleMap.TryGetValue(StringTable.azt(-527957994), out string distanceLeftText))
                {
                    TryParseLength(distanceLeftText, out distanceLeft);
                }
                Length distanceTop = (Length)0;
                if (styleMap.TryGetValue(StringTable.azt(-527957765), out string distanceTopText))
                {
                    TryParseLength(distanceTopText, out distanceTop);
                }
                Length distanceRight = (Length)0;
                if (styleMap.TryGetValue(StringTable.azt(-527957793), out string distanceRightText))
                {
                    TryParseLength(distanceRightText, out distanceRight);
                }
                Length distanceBottom = (Length)0;
                if (styleMap.TryGetValue(StringTable.azt(-527957827), out string distanceBottomText))
                {
                    TryParseLength(distanceBottomText, out distanceBottom);
                }
                // Margin takes its values in left, top, right, bottom order.
                shape.DistanceFromText = new Margin(distanceLeft, distanceTop, distanceRight, distanceBottom);

                string horizontalAlignment, verticalAlignment;
                // A missing position entry makes the shape inline. A present entry that matches
                // neither recognized value leaves wrapping and position untouched.
                if (styleMap.TryGetValue(StringTable.azt(-527957860), out string position))
                {
                    // Only this branch computes wrapping style and anchoring, that is, for a shape
                    // that is not inline.
                    if (position == StringTable.azt(-527957869))
                    {
                        DocumentFormat.OpenXml.Vml.Wordprocessing.TextWrap textWrap;
                        // A wrap child element that carries a type takes precedence over the
                        // style-map fallback below.
                        if ((textWrap = element.GetFirstChild<DocumentFormat.OpenXml.Vml.Wordprocessing.TextWrap>()) != null && textWrap.Type != null && textWrap.Type.HasValue)
                        {
                            switch (textWrap.Type.Value)
                            {
                                case DocumentFormat.OpenXml.Vml.Wordprocessing.WrapValues.Square:
                                    shape.TextWrappingStyle = TextWrappingStyle.Square;
                                    break;
                                case DocumentFormat.OpenXml.Vml.Wordprocessing.WrapValues.Through:
                                    shape.TextWrappingStyle = TextWrappingStyle.Through;
                                    break;
                                case DocumentFormat.OpenXml.Vml.Wordprocessing.WrapValues.Tight:
                                    shape.TextWrappingStyle = TextWrappingStyle.Tight;
                                    break;
                                case DocumentFormat.OpenXml.Vml.Wordprocessing.WrapValues.TopAndBottom:
                                    shape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
                                    break;
                                // Any wrap type not listed above maps to inline.
                                default:
                                    shape.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                                    break;
                            }
                        }
                        else if (styleMap.TryGetValue(StringTable.azt(-527957641), out string wrapStyle))
                        {
                            // With no typed wrap child, the style entry decides: one recognized
                            // value gives in front of text, and any other value gives Square.
                            if (wrapStyle == StringTable.azt(-527957668))
                            {
                                shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                            }
                            else
                            {
                                shape.TextWrappingStyle = TextWrappingStyle.Square;
                            }
                        }
                        else
                        {
                            // With neither a wrap child nor a style entry, the shape defaults to
                            // in front of text.
                            shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                        }

                        // A missing alignment gets a default string. The chain below uses an
                        // absolute offset for any value that is not one of the five alignment
                        // strings.
                        if (!styleMap.TryGetValue(StringTable.azt(-527957673), out horizontalAlignment))
                        {
                            horizontalAlignment = StringTable.azt(-527957869);
                        }
                        Length horizontalOffset = (Length)0;
                        // The offset stays zero when the entry is missing; a present but
                        // unparseable value is also reset to zero.
                        if (styleMap.TryGetValue(StringTable.azt(-527957707), out string horizontalOffsetText) && !TryParseLength(horizontalOffsetText, out horizontalOffset))
                        {
                            horizontalOffset = (Length)0;
                        }
                        HorizontalPositionPositioningBase horizontalBase;
                        // Missing or unrecognized relative-to values fall back to Column.
                        if (styleMap.TryGetValue(StringTable.azt(-527957753), out string horizontalRelative))
                        {
                            if (horizontalRelative == StringTable.azt(-527957506))
                                horizontalBase = HorizontalPositionPositioningBase.Margin;
                            else if (horizontalRelative == StringTable.azt(-527957517))
                                horizontalBase = HorizontalPositionPositioningBase.Page;
                            else if (horizontalRelative == StringTable.azt(-527957562))
                                horizontalBase = HorizontalPositionPositioningBase.Character;
                            else
                                horizontalBase = HorizontalPositionPositioningBase.Column;
                        }
                        else
                            horizontalBase = HorizontalPositionPositioningBase.Column;

                        // An alignment wins over an offset. For example, a center alignment
                        // together with an offset entry still yields Aligned(Center, base), and
                        // the parsed offset is discarded.
                        if (horizontalAlignment == StringTable.azt(-527955299))
                            shape.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Left, horizontalBase);
                        else if (horizontalAlignment == StringTable.azt(-527955100))
                            shape.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Center, horizontalBase);
                        else if (horizontalAlignment == StringTable.azt(-527955312))
                            shape.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Right, horizontalBase);
                        else if (horizontalAlignment == StringTable.azt(-527955079))
                            shape.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Inside, horizontalBase);
                        else if (horizontalAlignment == StringTable.azt(-527955122))
                            shape.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Outside, horizontalBase);
                        else
                            shape.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.AbsoluteOffset(horizontalOffset, horizontalBase);

                        // Mirrors the horizontal handling: a missing vertical alignment gets a
                        // default, and anything other than the five alignment strings leads to an
                        // absolute offset.
                        if (!styleMap.TryGetValue(StringTable.azt(-527957543), out verticalAlignment))
                        {
                            verticalAlignment = StringTable.azt(-527957869);
                        }
                        Length verticalOffset = (Length)0;
                        // As horizontally, the vertical offset is zero when missing or
                        // unparseable.
                        if (styleMap.TryGetValue(StringTable.azt(-527957571), out string verticalOffsetText) && !TryParseLength(verticalOffsetText, out verticalOffset))
                        {
                            verticalOffset = (Length)0;
                        }
                        VerticalPositionPositioningBase verticalBase;
                        // Missing or unrecognized vertical relative-to values fall back to
                        // Paragraph. The margin and page tests use the same table strings as the
                        // horizontal ones.
                        if (styleMap.TryGetValue(StringTable.azt(-527957618), out string verticalRelative))
                        {
                            if (verticalRelative == StringTable.azt(-527957506))
                                verticalBase = VerticalPositionPositioningBase.Margin;
                            else if (verticalRelative == StringTable.azt(-527957517))
                                verticalBase = VerticalPositionPositioningBase.Page;
                            else if (verticalRelative == StringTable.azt(-527957397))
                                verticalBase = VerticalPositionPositioningBase.Line;
                            else
                                verticalBase = VerticalPositionPositioningBase.Paragraph;
                        }
                        else
                            verticalBase = VerticalPositionPositioningBase.Paragraph;

                        // The center, inside and outside tests share their table strings with the
                        // horizontal chain, so the same values are recognized on both axes.
                        if (verticalAlignment == StringTable.azt(-527956630))
                            shape.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Top, verticalBase);
                        else if (verticalAlignment == StringTable.azt(-527955100))
                            shape.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Center, verticalBase);
                        else if (verticalAlignment == StringTable.azt(-527956612))
                            shape.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Bottom, verticalBase);
                        else if (verticalAlignment == StringTable.azt(-527955079))
                            shape.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Inside, verticalBase);
                        else if (verticalAlignment == StringTable.azt(-527955122))
                            shape.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Outside, verticalBase);
                        else
                            shape.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.AbsoluteOffset(verticalOffset, verticalBase);
                    }
                    else if (position == StringTable.azt(-527957662))
                    {
                        // The other recognized position value marks the shape inline without
                        // reading any wrap or anchor entries.
                        shape.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                    }
                }
                else
                {
                    // Without a position entry the shape is inline, regardless of any wrap or
                    // offset entries.
                    shape.TextWrappingStyle = TextWrappingStyle.InLineWithText;
                }

            }

            // Line handling runs after the style block because it reads the position type and base
            // chosen there.
            if (element is DocumentFormat.OpenXml.Vml.Line)
            {
                DocumentFormat.OpenXml.Vml.Line line = (DocumentFormat.OpenXml.Vml.Line)element;

                Length fromX = Length.Zero, fromY = Length.Zero;

                if (line.From != null && line.From.HasValue)
                {
                    // The attribute is split on commas and used only when there are exactly two
                    // parts; any other count leaves both coordinates at zero. A part that fails to
                    // parse is also zero.
                    string[] fromPoints = line.From.Value.Split(new[] { ',' });
                    if (fromPoints.Length == 2)
                    {
                        TryParseLength(fromPoints[0], out fromX);
                        TryParseLength(fromPoints[1], out fromY);
                    }
                }
                // The end point follows the same rules as the start point: exactly two
                // comma-separated parts, otherwise zero.
                Length toX = Length.Zero, toY = Length.Zero;
                if (line.To != null && line.To.HasValue)
                {
                    string[] toPoints = line.To.Value.Split(new[] { ',' });
                    if (toPoints.Length == 2)
                    {
                        TryParseLength(toPoints[0], out toX);
                        TryParseLength(toPoints[1], out toY);
                    }
                }

                // Type, base and alignment are kept. An offset position gets the start x in points
                // as its offset, while an aligned position gets a zero offset and keeps its
                // alignment. With no style, the default alignment Left is supplied for the
                // non-aligned case.
                shape.HorizontalPosition = 
                    new HorizontalPosition(shape.HorizontalPosition.Type, shape.HorizontalPosition.PositioningBase,
                        shape.HorizontalPosition.Type == Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionType.Alignment ? shape.HorizontalPosition.Alignment : HorizontalPositionAlignment.Left,
                        shape.HorizontalPosition.Type != Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionType.Alignment ? fromX.Points : 0);

                // Same rule vertically. For example, with absolute positioning and endpoints
                // parsed as (10, 20) and (110, 70) points, the offsets become 10 and 20 points.
                shape.VerticalPosition =
                    new VerticalPosition(shape.VerticalPosition.Type, shape.VerticalPosition.PositioningBase,
                        shape.VerticalPosition.Type == Cyledex.Documents.ObjectModel.Shapes.VerticalPositionType.Alignment ? shape.VerticalPosition.Alignment : VerticalPositionAlignment.Top,
                        shape.VerticalPosition.Type != Cyledex.Documents.ObjectModel.Shapes.VerticalPositionType.Alignment ? fromY.Points : 0);
                // Size is end minus start: the example above gives a width of 100 points and a
                // height of 50 points. A line drawn right to left or bottom to top gets a negative
                // size.
                shape.Width = Length.FromPoints(toX.Points - fromX.Points);
                shape.Height = Length.FromPoints(toY.Points - fromY.Points);
                // A black 1-point outline is created only when the shape has none; the stroke
                // attributes below then override its width and brush.
                if (shape.Outline == null)
                {
                    shape.Outline = new ShapeOutline() { Brush = Brushes.Black, Width = Length.FromPoints(1) };
                }
                // A missing or unparseable stroke weight keeps the outline's current width.
                if (line.StrokeWeight != null && line.StrokeWeight.HasValue && TryParseLength(line.StrokeWeight.Value, out Length strokeWeight))
                {
                    shape.Outline.Width = strokeWeight;
                }
                if (line.StrokeColor != null && line.StrokeColor.HasValue)
                {
                    // A null result from the brush parser leaves the outline's current brush in
                    // place.
                    Brush brush = BrushParser.aep(line.StrokeColor.Value);
                    if (brush != null)
                    {
                        shape.Outline.Brush = brush;
                    }
                }
            }

            // The same instance the chosen builder created is returned, now carrying the style and
            // line adjustments.
            return shape;
        }

        /// <summary>
        /// Creates a line shape for a given VML line.
        /// </summary>
        /// <param name="element">The element to convert (an instance of the 
        /// <see cref="DocumentFormat.OpenXml.Vml.Line"/> class).</param>
        /// <returns>Returns the corresponding instance of the 
        /// <see cref="Shape"/> class, or null if the element is not a line.</returns>
        private Shape CreateLineShape(OpenXmlCompositeElement element)
        {
            Shape shape;
            // Repeats the caller's type test; any element that is not a Line yields null.
            if (element is DocumentFormat.OpenXml.Vml.Line)
            {
                // The line geometry is created without size or position; ConvertShape fills these
                // in from the endpoints afterwards.
                shape = new Shape(Cyledex.Documents.ObjectModel.Shapes.GeometryType.Line);
            }
            else
                return null;
            return shape;
        }

        /// <summary>
        /// Parses a given image and returns a corresponding instance of the
        /// <see cref="Picture"/> class.
        /// </summary>
        /// <param name="imageData">The image to parse (an instance of the 
        /// <see cref="DocumentFormat.OpenXml.Vml.ImageData"/> class).</param>
        /// <returns>Returns the corresponding instance of the 
        /// <see cref="Picture"/> class.</returns>
        private Picture LoadPicture(DocumentFormat.OpenXml.Vml.ImageData imageData)
        {
            Picture picture = new Picture();
            // A missing image or relationship id returns null rather than throwing, unlike an id
            // that does not resolve to an image.
            if (imageData == null || imageData.RelationshipId == null || !imageData.RelationshipId.HasValue)
                return null;
            string relationshipId = imageData.RelationshipId.Value;
            // The id is resolved against the part being converted. A relationship that points to a
            // non-image part is treated the same as an unknown id.
            ImagePart imagePart = part.GetPartById(relationshipId) as ImagePart;

            if (imagePart == null)
            {
                // The message format comes from the string table, with the unresolved id inserted.
                throw new Exception(string.Format(StringTable.azt(-527955523), relationshipId));
            }

            using (BinaryReader reader = new BinaryReader(imagePart.GetStream()))
            {
                // The whole stream is read in one call, sized by its length cast to int. The using
                // block disposes the reader and, with it, the part stream.
                picture.ImageData = Cyledex.Documents.ObjectModel.Shapes.ImageData.FromBytes(reader.ReadBytes((int)reader.BaseStream.Length));
            }
            return picture;
        }

        /// <summary>
        /// Parses a given textbox and returns a corresponding instance of
        /// the <see cref="Shape"/> class.
        /// </summary>
        /// <param name="textBox">The text box to parse (an instance of the 
        /// <see cref="DocumentFormat.OpenXml.Vml.TextBox"/> class).</param>
        /// <returns>Returns the corresponding instance of the 
        /// <see cref="Shape"/> class.</returns>
        private Shape CreateTextBoxShape(DocumentFormat.OpenXml.Vml.TextBox textBox)
        {
            // A new Shape is created first so that its Content.Elements list can receive the
            // converted paragraphs.
            Shape shape = new Shape();

            DocumentFormat.OpenXml.Wordprocessing.TextBoxContent content = textBox.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TextBoxContent>();
            // Returns before any conversion, so a text box without content produces no shape at
            // all.
            if (content == null)
                return null;
            // The nested converter shares owner and part, so relationship ids inside the text box
            // resolve against the same part. It writes its output straight into the shape's
            // content elements.
            BodyConverter converter = new BodyConverter(owner, part, shape.Content.Elements);
            converter.Convert(content);
            // Default insets are 0.1 inch on the left and right and 0.05 inch on the top and
            // bottom. These apply when the inset attribute is absent or malformed.
            Length left = Length.FromInches(0.1), top = Length.FromInches(0.05), right = Length.FromInches(0.1), bottom = Length.FromInches(0.05);
            if (textBox.Inset != null && textBox.Inset.HasValue)
            {
                string[] insets = textBox.Inset.Value.Split(new[] { ',' });
                // Exactly four comma-separated values are used, in left, top, right, bottom order.
                // Any other count, such as two values, keeps all four defaults, and each value
                // that fails to parse keeps only its own default.
                if (insets.Length == 4)
                {
                    if (TryParseLength(insets[0], out Length insetLeft))
                        left = insetLeft;
                    if (TryParseLength(insets[1], out Length insetTop))
                        top = insetTop;
                    if (TryParseLength(insets[2], out Length insetRight))
                        right = insetRight;
                    if (TryParseLength(insets[3], out Length insetBottom))
                        bottom = insetBottom;
                }
            }
            // Padding is always set, either from the defaults or from the inset values.
            shape.Content.Padding = new Padding(left, top, right, bottom);
            return shape;
        }

        /// <summary>
        /// Parses a given length and returns a corresponding value.
        /// </summary>
        /// <param name="text">The length to parse</param>
        /// <param name="length">The output value corresponding to the parsed length </param>
        /// <returns>Returns true if the value was parsed successfully.</returns>
        private bool TryParseLength(string text, out Length length)
        {
            // The pattern comes from the string table. Its named groups are used below as a
            // number, an optional sign and a unit.
            Regex regex = new Regex(StringTable.azt(-527957378), RegexOptions.Compiled);

            Match match = regex.Match(text);

            // On no match the length is Zero and the result is false, so callers that ignore the
            // return value get zero.
            if (!match.Success)
            {
                length = Length.Zero;
                return false;
            }

            // Parsing with the invariant culture makes a period decimal separator work whatever
            // the thread culture is.
            double value = double.Parse(match.Groups[StringTable.azt(-527957450)].Value, CultureInfo.InvariantCulture);
            // The sign is its own group: the number group holds the magnitude, and the value is
            // negated only when the sign group matched.
            if (match.Groups[StringTable.azt(-527957494)].Success)
                value = -value;
            // The unit is lowercased with the current culture before it is compared with the table
            // strings.
            string unit = match.Groups[StringTable.azt(-527957475)].Value.ToLower();
            if (unit == StringTable.azt(-527957488))
            {
                length = Length.FromCentimeters(value);
            }
            else if (unit == StringTable.azt(-527957271))
            {
                // This unit's value is divided by ten and then converted as centimeters, so 25
                // becomes 2.5 cm.
                length = Length.FromCentimeters(value / 10);
            }
            else if (unit == StringTable.azt(-527957278))
            {
                length = Length.FromInches(value);
            }
            else if (unit == StringTable.azt(-527957253))
            {
                length = Length.FromPoints(value);
            }
            else
            {
                // Every unit text not matched above lands here, so parsing still succeeds for
                // units it does not recognize.
                length = Length.ccq(value, 96d);
            }

            // True whenever the pattern matched, whatever the unit was.
            return true;
        }

        /// <summary>
        /// Utility method for discriminator
        /// </summary>
        /// <param name="element">Object to discriminate</param>
        /// <returns>Returns a value indicating <c>true</c> if the given element is an 
        /// instance of the <c>AlternateContentChoice</c> class.</returns>
        private static bool IsAlternateContentChoice(OpenXmlElement element)
        {
            // Matches only AlternateContentChoice itself, not the fallback branch of the same
            // alternate content block.
            return element is AlternateContentChoice;
        }


        /// <summary>
        /// Utility method for discriminator
        /// </summary>
        /// <param name="element">Object to discriminate</param>
        /// <returns>Returns a value indicating <c>true</c> if the given element is an 
        /// instance of the <c>TextBox</c> or <c>ImageData</c> classes.</returns>
        private static bool IsShapeElement(OpenXmlElement element)
        {
            // ConvertShape uses this predicate with FirstOrDefault. When both kinds of child are
            // present, whichever comes first decides between picture and text box.
            return element is DocumentFormat.OpenXml.Vml.ImageData || element is DocumentFormat.OpenXml.Vml.TextBox;
        }

        /// <summary>
        /// Describes the parser context
        /// </summary>
        internal enum ContainerKind
        {
            /// <summary>
            /// The normal body context
            /// </summary>
            Body,
            /// <summary>
            /// The header footer context
            /// </summary>
            HeaderFooter,
            /// <summary>
            /// The text box context.
            /// </summary>
            TextBox
        }

        /// <summary>
        /// Holds the state of a table while it is being converted.
        /// </summary>
        internal sealed class ElementScope
        {
            /// <summary>
            /// The table built thus far
            /// </summary>
            public Cyledex.Documents.ObjectModel.Tables.Table CurrentTable;

            /// <summary>
            /// Row index on the fly.
            /// </summary>
            public int RowIndex;

            /// <summary>
            /// Column index on the fly.
            /// </summary>
            public int ColumnIndex;

            /// <summary>
            /// Temporal storage for table cells that have been created for the given row.
            /// </summary>
            public CellList<Cyledex.Documents.ObjectModel.Tables.TableCell> Cells = new CellList<Cyledex.Documents.ObjectModel.Tables.TableCell>();

            /// <summary>
            /// Column indexes of cells of the table.
            /// </summary>
            public Dictionary<global::DocumentFormat.OpenXml.Wordprocessing.TableCell, int> CellColumnIndexes = new Dictionary<DocumentFormat.OpenXml.Wordprocessing.TableCell, int>();

            /// <summary>
            /// Column indexes of cells from a parent.
            /// </summary>
            public Dictionary<global::DocumentFormat.OpenXml.Wordprocessing.TableCell, int> ParentCellColumnIndexes = new Dictionary<DocumentFormat.OpenXml.Wordprocessing.TableCell, int>();
        }

    }
}
