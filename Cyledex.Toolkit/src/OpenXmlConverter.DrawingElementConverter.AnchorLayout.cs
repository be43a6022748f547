/*
 * Turns a WordprocessingML floating-drawing anchor into layout properties on a toolkit shape. It
 * sets size, stacking order, horizontal and vertical placement, text wrapping style, wrapped
 * sides, distance from text and an optional wrap polygon. ApplyAnchorLayout works in a fixed
 * order: it reads the anchor's own distances first, lets the chosen wrap element overwrite some of
 * them, and builds a single Margin at the end. ProcessWrapPolygon is called from it for tight and
 * through wrapping. CheckHyperlinkOnClick stands apart and reads a hyperlink target from a
 * drawing's properties through its part's relationships. A missing position element or an
 * unrecognized positioning base or alignment raises an exception instead of falling back to a
 * default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using DocumentFormat.OpenXml.Packaging;
using Geometry = Cyledex.Toolkit.Documents.Geometry;
using A = DocumentFormat.OpenXml.Drawing;

internal sealed partial class OpenXmlConverter
{
    private sealed partial class DrawingElementConverter
    {
        /// <summary>
        /// Reads the anchor in stages (size and depth, horizontal position, vertical position,
        /// wrapping) and writes each result straight onto the shape, so an exception partway leaves
        /// earlier properties already assigned. Absent optional attributes leave Width, Height and
        /// ZIndex as they were, while the four distances start at 0 and always end up in
        /// DistanceFromText.
        /// </summary>
        public void ApplyAnchorLayout(A.Wordprocessing.Anchor anchor, ShapeBase shape)
        {
            // distances from text
            Length distanceFromLeft = 0;
            Length distanceFromTop = 0;
            Length distanceFromRight = 0;
            Length distanceFromBottom = 0;

            // The anchor's own distances are only defaults here: a square, top-and-bottom, tight
            // or through wrap element further down may overwrite some or all of them.
            if (anchor.DistanceFromLeft != null && anchor.DistanceFromLeft.HasValue)
                distanceFromLeft = (Length) anchor.DistanceFromLeft.Value;
            if (anchor.DistanceFromTop != null && anchor.DistanceFromTop.HasValue)
                distanceFromTop = (Length) anchor.DistanceFromTop.Value;
            if (anchor.DistanceFromRight != null && anchor.DistanceFromRight.HasValue)
                distanceFromRight = (Length) anchor.DistanceFromRight.Value;
            if (anchor.DistanceFromBottom != null && anchor.DistanceFromBottom.HasValue)
                distanceFromBottom = (Length) anchor.DistanceFromBottom.Value;

            // width & height
            if (anchor.Extent != null)
            {
                // Width and height come from the extent's Cx and Cy through Length's explicit
                // conversion; each is checked and set independently, so one can be applied without
                // the other.
                if (anchor.Extent.Cx != null && anchor.Extent.Cx.HasValue)
                    shape.Width = (Length)anchor.Extent.Cx.Value;
                if (anchor.Extent.Cy != null && anchor.Extent.Cy.HasValue)
                    shape.Height = (Length)anchor.Extent.Cy.Value;
            }

            //depth
            if (anchor.RelativeHeight != null && anchor.RelativeHeight.HasValue)
                shape.ZIndex = anchor.RelativeHeight.Value;

            // determine positioning
            var posH = anchor.Descendants<A.Wordprocessing.HorizontalPosition>().FirstOrDefault();
            // Descendants searches the whole anchor subtree and FirstOrDefault takes the first
            // match in document order, so any later HorizontalPosition is ignored. Both a missing
            // element and a missing relativeFrom value stop the conversion.
            if (posH == null)
                throw new Exception("Unexpected file format: could not find 'HorizontalPosition' element of the 'Anchor' element.");

            if (posH.RelativeFrom == null || !posH.RelativeFrom.HasValue)
                throw new Exception("Unexpected file format: could not find 'RelativeFrom' attribute of the 'HorizontalPosition' element.");

            HorizontalPositionPositioningBase posHBase;
            var relFrom = posH.RelativeFrom.Value;
            // Maps each of the eight recognized relativeFrom values one-to-one onto the toolkit's
            // positioning base; any other value throws before a horizontal position is assigned.
            if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.Character)
                posHBase = HorizontalPositionPositioningBase.Character;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.Column)
                posHBase = HorizontalPositionPositioningBase.Column;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.InsideMargin)
                posHBase = HorizontalPositionPositioningBase.InsideMargin;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.LeftMargin)
                posHBase = HorizontalPositionPositioningBase.LeftMargin;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.Margin)
                posHBase = HorizontalPositionPositioningBase.Margin;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.OutsideMargin)
                posHBase = HorizontalPositionPositioningBase.OutsideMargin;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.Page)
                posHBase = HorizontalPositionPositioningBase.Page;
            else if (relFrom == A.Wordprocessing.HorizontalRelativePositionValues.RightMargin)
                posHBase = HorizontalPositionPositioningBase.RightMargin;
            else
                throw new Exception($"Unrecognized DOCX file format: unknown value of the 'posFrom' attribute of the 'HorizontalPosition' element: '{posH.RelativeFrom.Value}'.");

            // horizontal alignment
            if (posH.HorizontalAlignment != null)
            {
                // The three placement forms are tried in a fixed priority: alignment, then
                // absolute posOffset, then percentage offset, and only the first one present is
                // used. The alignment text is lowercased first, so 'Center' and 'center' both
                // match, and any other word throws.
                switch (posH.HorizontalAlignment.Text.ToLower())
                {
                    case "left":
                        shape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Left, posHBase);
                        break;
                    case "right":
                        shape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Right, posHBase);
                        break;
                    case "center":
                        shape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Center, posHBase);
                        break;
                    case "inside":
                        shape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Inside, posHBase);
                        break;
                    case "outside":
                        shape.HorizontalPosition = HorizontalPosition.Aligned(HorizontalPositionAlignment.Outside, posHBase);
                        break;
                    default:
                        throw new Exception($"Unrecognized DOCX file format: unknown value of the 'align' attribute of the 'HorizontalPosition' element: '{posH.HorizontalAlignment.Text}'.");
                }
            }
            // absolute horizontal position
            else if (posH.PositionOffset != null)
            {
                double pos;
                // TryParseNumber turns the element text into a double; text it rejects throws
                // instead of defaulting to zero.
                if (!TryParseNumber(posH.PositionOffset.Text, out pos))
                    throw new Exception($"Unrecognized DOCX file format: unknown value of the text of the 'posOffset' element of 'HorizontalPosition': '{posH.PositionOffset.Text}'.");

                // The parsed double becomes a Length by implicit conversion and is paired with the
                // positioning base chosen above.
                Length posOffset = pos;
                shape.HorizontalPosition = HorizontalPosition.AbsoluteOffset(posOffset, posHBase);
            }
            // relative horizontal position
            else if (posH.PercentagePositionHeightOffset != null)
            {
                // The percentage offset must parse as an integer, so text such as '12.5' is
                // rejected and throws.
                if (!int.TryParse(posH.PercentagePositionHeightOffset.Text, out int posOffset))
                    throw new Exception($"Unrecognized DOCX file format: unknown value of the text of the 'align' attribute of the 'HorizontalPosition' element:'{posH.PercentagePositionHeightOffset.Text}'.");

                // Dividing by 1000 scales the stored integer, so a value of 50000 reaches
                // PercentageOffset as 50.0.
                double relPosition = posOffset / 1000d;
                shape.HorizontalPosition =
                    HorizontalPosition.PercentageOffset(relPosition, posHBase);
            }
            else
                throw new Exception("Unexpected DOCX file format: could not find a child element of the 'HorizontalPosition' element of the 'Anchor' element.");


            // Vertical positioning mirrors the horizontal code: the first VerticalPosition in the
            // subtree, a mandatory relativeFrom, then alignment, posOffset or percentage offset in
            // that order of priority.
            var posV = anchor.Descendants<A.Wordprocessing.VerticalPosition>().FirstOrDefault();
            if (posV == null)
                throw new Exception(
                    "Unexpected file format: could not find 'VerticalPosition' element of the 'Anchor' element.");

            if (posV.RelativeFrom == null || !posV.RelativeFrom.HasValue)
                throw new Exception(
                    "Unexpected file format: could not find 'RelativeFrom' attribute of the 'VerticalPosition' element of the 'Anchor' element.");

            VerticalPositionPositioningBase posVBase;
            var relFromV = posV.RelativeFrom.Value;
            // Eight relativeFrom values are accepted here, including Line and Paragraph, which
            // have no horizontal counterpart; anything else throws.
            if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.BottomMargin)
                posVBase = VerticalPositionPositioningBase.BottomMargin;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.InsideMargin)
                posVBase = VerticalPositionPositioningBase.InsideMargin;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.Line)
                posVBase = VerticalPositionPositioningBase.Line;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.Margin)
                posVBase = VerticalPositionPositioningBase.Margin;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.OutsideMargin)
                posVBase = VerticalPositionPositioningBase.OutsideMargin;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.Page)
                posVBase = VerticalPositionPositioningBase.Page;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.Paragraph)
                posVBase = VerticalPositionPositioningBase.Paragraph;
            else if (relFromV == A.Wordprocessing.VerticalRelativePositionValues.TopMargin)
                posVBase = VerticalPositionPositioningBase.TopMargin;
            else
                throw new Exception($"Unrecognized DOCX file format: unknown value of the 'posFrom' attribute of the 'VerticalPosition' element: '{posV.RelativeFrom.Value}'.");

            if (posV.VerticalAlignment != null)
            {
                // As with horizontal alignment the text is lowercased, and 'top', 'bottom',
                // 'center', 'inside' and 'outside' are the only accepted words.
                switch (posV.VerticalAlignment.Text.ToLower())
                {
                    case "top":
                        shape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Top, posVBase);
                        break;
                    case "bottom":
                        shape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Bottom, posVBase);
                        break;
                    case "center":
                        shape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Center, posVBase);
                        break;
                    case "inside":
                        shape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Inside, posVBase);
                        break;
                    case "outside":
                        shape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Outside, posVBase);
                        break;
                    default:
                        throw new Exception($"Unrecognized DOCX file format: unknown value of the 'align' attribute of the 'VerticalPosition' element: '{posV.VerticalAlignment.Text}'.");
                }
            }
            // absolute vertical position
            else if (posV.PositionOffset != null)
            {
                double pos;
                if (!TryParseNumber(posV.PositionOffset.Text, out pos))
                    throw new Exception($"Unrecognized DOCX file format: unknown value of the text of the 'posOffset' element of the 'VerticalPosition' element: '{posV.PositionOffset.Text}'.");

                // Absolute vertical offsets take the same double-to-Length path as horizontal
                // ones.
                Length posOffset = pos;
                shape.VerticalPosition = VerticalPosition.AbsoluteOffset(posOffset, posVBase);
            }
            // relative vertical position
            else if (posV.PercentagePositionVerticalOffset != null)
            {
                // Uses the same integer parsing and division by 1000 as the horizontal percentage,
                // so 25000 becomes 25.0.
                if (!int.TryParse(posV.PercentagePositionVerticalOffset.Text, out int posOffset))
                    throw new Exception($"Unrecognized DOCX file format: unknown value of the text of the 'PercentagePositionVerticalOffset' element of the 'VerticalPosition' element: '{posV.PercentagePositionVerticalOffset.Text}'.");

                double relPosition = posOffset / 1000d;
                shape.VerticalPosition = VerticalPosition.PercentageOffset(relPosition, posVBase);
            }
            else
                throw new Exception("Unexpected file format: could not find vertical position element of the 'VerticalPosition' element of the 'Anchor' element.");

            // text wrapping
            var wrappingDescendant = anchor.ChildElements.FirstOrDefault(ds => ds is A.Wordprocessing.WrapSquare || ds is A.Wordprocessing.WrapTopBottom || ds is A.Wordprocessing.WrapTight || ds is A.Wordprocessing.WrapThrough
                                                                               || ds is A.Wordprocessing.WrapNone || ds is A.Wordprocessing.WrapPolygon);
            // Only direct children of the anchor are searched for a wrap element, and the first
            // one in child order wins. The wrapped-sides value starts as BothSides and stays so
            // for top-and-bottom and none wrapping, which read no WrapText here.
            A.Wordprocessing.WrapTextValues wrapTextValues = A.Wordprocessing.WrapTextValues.BothSides;

            // Square wrapping can override all four distances from text as well as the wrapped
            // sides.
            if (wrappingDescendant is A.Wordprocessing.WrapSquare)
            {
                shape.TextWrappingStyle = TextWrappingStyle.Square;

                var wrapSquare = (A.Wordprocessing.WrapSquare) wrappingDescendant;

                if (wrapSquare.WrapText != null && wrapSquare.WrapText.HasValue)
                    wrapTextValues = (A.Wordprocessing.WrapTextValues) wrapSquare.WrapText;

                if (wrapSquare.DistanceFromLeft != null && wrapSquare.DistanceFromLeft.HasValue)
                    distanceFromLeft = (Length) wrapSquare.DistanceFromLeft.Value;
                if (wrapSquare.DistanceFromTop != null && wrapSquare.DistanceFromTop.HasValue)
                    distanceFromTop = (Length) wrapSquare.DistanceFromTop.Value;
                if (wrapSquare.DistanceFromRight != null && wrapSquare.DistanceFromRight.HasValue)
                    distanceFromRight = (Length) wrapSquare.DistanceFromRight.Value;
                if (wrapSquare.DistanceFromBottom != null && wrapSquare.DistanceFromBottom.HasValue)
                    distanceFromBottom = (Length) wrapSquare.DistanceFromBottom.Value;
            }
            else if (wrappingDescendant is A.Wordprocessing.WrapTopBottom)
            {
                // Top-and-bottom wrapping overrides only the top and bottom distances; left and
                // right keep the anchor's values.
                shape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;

                var wrapTopBottom = (A.Wordprocessing.WrapTopBottom) wrappingDescendant;

                if (wrapTopBottom.DistanceFromTop != null && wrapTopBottom.DistanceFromTop.HasValue)
                    distanceFromTop = (Length) wrapTopBottom.DistanceFromTop.Value;
                if (wrapTopBottom.DistanceFromBottom != null && wrapTopBottom.DistanceFromBottom.HasValue)
                    distanceFromBottom = (Length) wrapTopBottom.DistanceFromBottom.Value;
            }
            else if (wrappingDescendant is A.Wordprocessing.WrapTight)
            {
                // Tight wrapping overrides only the left and right distances. When a wrap polygon
                // is present, it is also converted and stored on the shape.
                shape.TextWrappingStyle = TextWrappingStyle.Tight;

                var wrapTight = (A.Wordprocessing.WrapTight) wrappingDescendant;

                if (wrapTight.WrapText != null && wrapTight.WrapText.HasValue)
                    wrapTextValues = (A.Wordprocessing.WrapTextValues) wrapTight.WrapText;

                if (wrapTight.DistanceFromLeft != null && wrapTight.DistanceFromLeft.HasValue)
                    distanceFromLeft = (Length) wrapTight.DistanceFromLeft.Value;
                if (wrapTight.DistanceFromRight != null && wrapTight.DistanceFromRight.HasValue)
                    distanceFromRight = (Length) wrapTight.DistanceFromRight.Value;

                if (wrapTight.WrapPolygon != null)
                    ProcessWrapPolygon(shape, wrapTight.WrapPolygon);
            }
            else if (wrappingDescendant is A.Wordprocessing.WrapThrough)
            {
                // Through wrapping is handled the same way as tight wrapping: wrapped sides, left
                // and right distances, and an optional polygon.
                shape.TextWrappingStyle = TextWrappingStyle.Through;

                var wrapThrough = (A.Wordprocessing.WrapThrough) wrappingDescendant;

                if (wrapThrough.WrapText != null && wrapThrough.WrapText.HasValue)
                    wrapTextValues = (A.Wordprocessing.WrapTextValues) wrapThrough.WrapText;

                if (wrapThrough.DistanceFromLeft != null && wrapThrough.DistanceFromLeft.HasValue)
                    distanceFromLeft = (Length) wrapThrough.DistanceFromLeft.Value;
                if (wrapThrough.DistanceFromRight != null && wrapThrough.DistanceFromRight.HasValue)
                    distanceFromRight = (Length) wrapThrough.DistanceFromRight.Value;

                if (wrapThrough.WrapPolygon != null)
                    ProcessWrapPolygon(shape, wrapThrough.WrapPolygon);
            }
            else if (wrappingDescendant is A.Wordprocessing.WrapNone)
            {
                // text wrapping 'None' is the zOrder
                if (anchor.BehindDoc != null && anchor.BehindDoc.HasValue && anchor.BehindDoc.Value)
                    shape.TextWrappingStyle = TextWrappingStyle.BehindText;
                else
                    shape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
            }
            else
                throw new Exception($"Unsupported DOCX file format: type of a child of the 'Anchor' shape is not known: '{wrappingDescendant.GetType()}'.");

            // Largest, Left and Right map to their own sides; BothSides and any other value become
            // Both.
            if (wrapTextValues == A.Wordprocessing.WrapTextValues.Largest)
                shape.TextWrappingSides = TextWrappingSides.Largest;
            else if (wrapTextValues == A.Wordprocessing.WrapTextValues.Left)
                shape.TextWrappingSides = TextWrappingSides.Left;
            else if (wrapTextValues == A.Wordprocessing.WrapTextValues.Right)
                shape.TextWrappingSides = TextWrappingSides.Right;
            else
                shape.TextWrappingSides = TextWrappingSides.Both;

            // Built last so it holds the anchor defaults plus whatever the wrap element overrode.
            // For example, an anchor left distance of 114300 followed by a square wrap left
            // distance of 0 yields a left distance of 0.
            shape.DistanceFromText = new Margin(distanceFromLeft, distanceFromTop, distanceFromRight, distanceFromBottom);
        }

        /// <summary>
        /// Returns true with the relationship's URI only when HyperlinkOnClick exists, its Id is
        /// set, and that Id resolves in passedParentPart to a HyperlinkRelationship. A reference
        /// relationship of any other type yields false.
        /// </summary>
        public bool CheckHyperlinkOnClick(A.Wordprocessing.DocProperties node, OpenXmlPart passedParentPart, out string targetUri)
        {
            // image has a hyperlink if the part contains a relationship with an URL and 'HyperlinkOnClick' element is present
            if (node.HyperlinkOnClick != null)
            {
                if (node.HyperlinkOnClick.Id?.Value != null)
                {
                    // The pattern match both filters the relationship by type and binds it for
                    // reading its Uri.
                    if (passedParentPart.GetReferenceRelationship(node.HyperlinkOnClick.Id?.Value) is HyperlinkRelationship rel)
                    {
                        // Uri.ToString supplies the URI text that the caller receives as the
                        // target.
                        targetUri = rel.Uri.ToString();
                        return true;
                    }
                }
            }

            // Every path that does not find a hyperlink ends here, so the out value is null
            // whenever false is returned.
            targetUri = null;
            return false;
        }

        /// <summary>
        /// Replaces the shape's WrapPolygon with the points of the given element, taking StartPoint
        /// and LineTo children in document order and skipping any other child.
        /// </summary>
        public void ProcessWrapPolygon(ShapeBase shape,  A.Wordprocessing.WrapPolygon wrapPolygon)
        {
            var startPoint = new List<Geometry.Point>();

            // Start points and line-to points go into one list, so the polygon's first vertex is
            // whichever of them appears first among the children.
            for (int i = 0; i < wrapPolygon.ChildElements.Count; i++)
            {
                if (wrapPolygon.ChildElements[i] is A.Wordprocessing.StartPoint)
                {
                    var sp = (A.Wordprocessing.StartPoint) wrapPolygon.ChildElements[i];
                    // Each coordinate is divided by 21600, so an X of 10800 becomes 0.5 and one of
                    // 21600 becomes 1.0.
                    startPoint.Add(new Geometry.Point(
                        ((A.Wordprocessing.Point2DType) sp).X.Value / 21600d,
                        ((A.Wordprocessing.Point2DType)sp).Y.Value / 21600d));

                }
                else if (wrapPolygon.ChildElements[i] is A.Wordprocessing.LineTo)
                {
                    var lt = (A.Wordprocessing.LineTo) wrapPolygon.ChildElements[i];
                    startPoint.Add(new Geometry.Point(
                        ((A.Wordprocessing.Point2DType) lt).X.Value / 21600d,
                        ((A.Wordprocessing.Point2DType)lt).Y.Value / 21600d));
                }
            }

            // An element with no start or line-to children yields a polygon built from an empty
            // array.
            shape.WrapPolygon = new Geometry.Polygon(startPoint.ToArray());
        }
    }
}
