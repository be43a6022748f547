/*
 * Turns the placement data of a floating drawing anchor into the layout properties of a ShapeBase,
 * and resolves a drawing's click hyperlink to a URI string. ApplyAnchorLayout reads the anchor in
 * a fixed order: wrap distances, size and stacking order, then horizontal position, vertical
 * position and text wrapping, writing each result onto the shape as soon as it is known. The four
 * wrap distances start from the anchor's own attributes, may be overridden by the chosen wrap
 * element, and are combined into one margin only at the end. For Tight and Through wrapping, the
 * wrap element's polygon is passed to ApplyWrapPolygon, which scales each vertex into a point list
 * on the shape. Unsupported or malformed position and wrap data throws, leaving the shape holding
 * whatever had already been assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Linq;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Drawing.Diagrams;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;

using dm = DocumentFormat.OpenXml.Drawing.Wordprocessing;

using Cyledex.Documents.ObjectModel;

using Cyledex.Documents.ObjectModel.Shapes;

using SD = System.Drawing;
using SDI = System.Drawing.Imaging;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using Anchor = DocumentFormat.OpenXml.Drawing.Wordprocessing.Anchor;
using DocumentFormat.OpenXml.Drawing.Charts;

internal sealed partial class DocumentImporter
{
    private sealed partial class ShapeConverter
    {
        /// <summary>
        /// Succeeds only when the drawing properties carry a click hyperlink whose relationship id
        /// resolves, in referringPart, to a HyperlinkRelationship. In that case uri receives that
        /// relationship's Uri as text. The relationship is looked up on the part passed in, so the
        /// caller must pass the part that owns the drawing, not the main document part.
        /// </summary>
        public bool TryGetHyperlinkUri(DocProperties gfxData, OpenXmlPart referringPart, out string uri)
        {
            if (gfxData.HyperlinkOnClick != null)
            {
                if (gfxData.HyperlinkOnClick.Id?.Value != null)
                {
                    // The id is looked up among the part's reference relationships, not its
                    // package-part relationships.
                    var hyperlinkRelationship = referringPart.GetReferenceRelationship(gfxData.HyperlinkOnClick.Id?.Value) as HyperlinkRelationship;
                    // The "as" cast yields null for any other kind of reference relationship, so
                    // such a relationship falls through to the false result.
                    if (hyperlinkRelationship != null)
                    {
                        uri = hyperlinkRelationship.Uri.ToString();
                        return true;
                    }
                }
            }

            // Reached when there is no click hyperlink, no id, or the id resolves to some other
            // relationship type; uri is set to null in every such case.
            uri = null;
            return false;
        }

        /// <summary>
        /// Fills in the size, z-order, position, wrapping style, wrapping sides, wrap polygon and
        /// distance-from-text of ds from one anchor. It writes into ds step by step, so an
        /// exception thrown while reading the vertical position or the wrap element leaves earlier
        /// properties such as Width, ZIndex and HorizontalPosition already changed.
        /// </summary>
        public void ApplyAnchorLayout(Anchor anchor, ShapeBase ds)
        {
            // All four distances default to zero. They are kept in locals rather than written to
            // ds right away, because the wrap element below may replace some of them before the
            // final Margin is built.
            Cyledex.Documents.ObjectModel.Length distanceFromLeft = (Cyledex.Documents.ObjectModel.Length)0;
            Cyledex.Documents.ObjectModel.Length distanceFromTop = (Cyledex.Documents.ObjectModel.Length)0;
            Cyledex.Documents.ObjectModel.Length distanceFromRight = (Cyledex.Documents.ObjectModel.Length)0;
            Cyledex.Documents.ObjectModel.Length distanceFromBottom = (Cyledex.Documents.ObjectModel.Length)0;

            // Each anchor-level distance attribute is converted from EMUs only when present. A
            // missing attribute keeps the zero default unless the wrap element supplies one.
            if (anchor.DistanceFromLeft != null && anchor.DistanceFromLeft.HasValue == true)
            {
                distanceFromLeft = Length.FromEmus(anchor.DistanceFromLeft.Value);
            }

            if (anchor.DistanceFromTop != null && anchor.DistanceFromTop.HasValue == true)
            {
                distanceFromTop = Length.FromEmus(anchor.DistanceFromTop.Value);
            }

            if (anchor.DistanceFromRight != null && anchor.DistanceFromRight.HasValue == true)
            {
                distanceFromRight = Length.FromEmus(anchor.DistanceFromRight.Value);
            }

            if (anchor.DistanceFromBottom != null && anchor.DistanceFromBottom.HasValue == true)
            {
                distanceFromBottom = Length.FromEmus(anchor.DistanceFromBottom.Value);
            }

            // Width and Height are assigned only for the extent values that are present; a missing
            // Cx or Cy leaves that dimension of ds unchanged instead of resetting it.
            if (anchor.Extent != null)
            {
                if (anchor.Extent.Cx != null && anchor.Extent.Cx.HasValue == true)
                {
                    ds.Width = Length.FromEmus(anchor.Extent.Cx.Value);
                }

                if (anchor.Extent.Cy != null && anchor.Extent.Cy.HasValue == true)
                {
                    ds.Height = Length.FromEmus(anchor.Extent.Cy.Value);
                }
            }

            // The relative height is copied directly as the shape's ZIndex, with no rescaling.
            if (anchor.RelativeHeight != null && anchor.RelativeHeight.HasValue)
            {
                ds.ZIndex = anchor.RelativeHeight.Value;
            }

            // Descendants searches the whole subtree below the anchor in document order and takes
            // the first match, so the element need not be a direct child.
            DW.HorizontalPosition hp = anchor.Descendants<DW.HorizontalPosition>().FirstOrDefault();

            if (hp == null)
            {
                throw new Exception("The attribute 'HorizontalPosition' is missing.");
            }

            // Without a RelativeFrom value there is no base for the position, so the method stops
            // here rather than guess one.
            if (hp.RelativeFrom == null || !hp.RelativeFrom.HasValue)
            {
                throw new Exception("The attribute 'RelativeFrom' is missing.");
            }

            HorizontalPositionPositioningBase hpbase;

            // Each case tests the RelativeFrom value with an equality guard and maps it to the
            // matching positioning base. Any value not listed here goes to the default branch and
            // throws.
            switch (hp.RelativeFrom.Value)
            {
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.Character:
                    hpbase = HorizontalPositionPositioningBase.Character;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.Column:
                    hpbase = HorizontalPositionPositioningBase.Column;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.InsideMargin:
                    hpbase = HorizontalPositionPositioningBase.InsideMargin;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.LeftMargin:
                    hpbase = HorizontalPositionPositioningBase.LeftMargin;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.Margin:
                    hpbase = HorizontalPositionPositioningBase.Margin;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.OutsideMargin:
                    hpbase = HorizontalPositionPositioningBase.OutsideMargin;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.Page:
                    hpbase = HorizontalPositionPositioningBase.Page;
                    break;
                case var _ when hp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.HorizontalRelativePositionValues.RightMargin:
                    hpbase = HorizontalPositionPositioningBase.RightMargin;
                    break;
                default:
                    throw new Exception(string.Format("HorizontalRelativePositionValues '{0}' is unsupported.", hp.RelativeFrom.Value));
            }

            // Alignment, absolute offset and percentage offset are checked in that order, and only
            // the first one present is used. For example, an element with both an alignment and an
            // offset takes the alignment and ignores the offset. If none is present, the method
            // throws.
            if (hp.HorizontalAlignment != null)
            {
                // The text is lowercased before comparison, so "Left" and "left" map to the same
                // alignment; any other word throws with the original text in the message.
                string text = hp.HorizontalAlignment.Text.ToLower();

                if (text == "left")
                    ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Left, hpbase);
                else if (text == "right")
                    ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Right, hpbase);
                else if (text == "center")
                    ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Center, hpbase);
                else if (text == "inside")
                    ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Inside, hpbase);
                else if (text == "outside")
                    ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Outside, hpbase);
                else
                    throw new Exception(string.Format("Horizontal alignment type '{0}' is unsupported.", hp.HorizontalAlignment.Text));
            }
            else if (hp.PositionOffset != null)
            {
                double d;
                // The offset text is parsed as a double and then treated as an EMU count. Text
                // that fails to parse throws instead of defaulting to zero.
                if (TryParseDouble(hp.PositionOffset.Text, out d) == false)
                    throw new Exception(string.Format("'PositionHorizontalOFfset' attribute's value '{0}' is invalid.", hp.PositionOffset.Text));

                Length len = Length.FromEmus(d);

                ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.AbsoluteOffset(len, hpbase);
            }
            else if (hp.PercentagePositionHeightOffset != null)
            {
                int i;
                if (int.TryParse(hp.PercentagePositionHeightOffset.Text, out i) == false)
                    throw new Exception(string.Format("'PositionVOFfset' attribute's value '{0}' is invalid.", hp.PercentagePositionHeightOffset.Text));

                // The parsed integer is divided by 1000 and rounded to the nearest whole number.
                // For example, 50000 gives 50.0, which becomes 50. Math.Round rounds midpoints to
                // the even neighbour by default, so 2500 gives 2.5, which becomes 2, and 3500
                // gives 3.5, which becomes 4.
                double val = (double)i / 1000;

                ds.HorizontalPosition = Cyledex.Documents.ObjectModel.Shapes.HorizontalPosition.PercentageOffset((int)Math.Round(val), hpbase);
            }
            else
                throw new Exception("'HorizontalPosition' element is invalid.");

            // The vertical position follows the same steps as the horizontal one: find the first
            // descendant, require RelativeFrom, map the base, and then apply alignment, absolute
            // offset or percentage offset in that order of precedence.
            DW.VerticalPosition vp = anchor.Descendants<DW.VerticalPosition>().FirstOrDefault();

            if (vp == null)
            {
                throw new Exception("The attribute 'VerticalPosition' is missing.");
            }

            if (vp.RelativeFrom == null || !vp.RelativeFrom.HasValue)
            {
                throw new Exception("The attribute 'RelativeFrom' is missing.");
            }

            VerticalPositionPositioningBase vpbase;

            // Mirrors the horizontal mapping for vertical bases; any value outside the eight
            // listed cases throws.
            switch (vp.RelativeFrom.Value)
            {
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.BottomMargin:
                    vpbase = VerticalPositionPositioningBase.BottomMargin;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.InsideMargin:
                    vpbase = VerticalPositionPositioningBase.InsideMargin;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.Line:
                    vpbase = VerticalPositionPositioningBase.Line;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.Margin:
                    vpbase = VerticalPositionPositioningBase.Margin;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.OutsideMargin:
                    vpbase = VerticalPositionPositioningBase.OutsideMargin;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.Page:
                    vpbase = VerticalPositionPositioningBase.Page;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.Paragraph:
                    vpbase = VerticalPositionPositioningBase.Paragraph;
                    break;
                case var _ when vp.RelativeFrom.Value == DocumentFormat.OpenXml.Drawing.Wordprocessing.VerticalRelativePositionValues.TopMargin:
                    vpbase = VerticalPositionPositioningBase.TopMargin;
                    break;
                default:
                    throw new Exception(string.Format("VerticalRelativePositionValues '{0}' is unsupported.", vp.RelativeFrom.Value));
            }

            // Lowercased as in the horizontal branch; only top, bottom, center, inside and outside
            // are accepted.
            if (vp.VerticalAlignment != null)
            {
                string text = vp.VerticalAlignment.Text.ToLower();

                if (text == "top")
                    ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Top, vpbase);
                else if (text == "bottom")
                    ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Bottom, vpbase);
                else if (text == "center")
                    ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Center, vpbase);
                else if (text == "inside")
                    ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Inside, vpbase);
                else if (text == "outside")
                    ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.Aligned(Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Outside, vpbase);
                else
                    throw new Exception(string.Format("Vertical alignment type '{0}' is unsupported.", vp.VerticalAlignment.Text));
            }
            else if (vp.PositionOffset != null)
            {
                double d;
                if (TryParseDouble(vp.PositionOffset.Text, out d) == false)
                    throw new Exception(string.Format("'PositionHOFfset' attribute's value '{0}' is invalid.", vp.PositionOffset.Text));
                Length len = Length.FromEmus(d);

                ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.AbsoluteOffset(len, vpbase);
            }
            else if (vp.PercentagePositionVerticalOffset != null)
            {
                int i;
                if (int.TryParse(vp.PercentagePositionVerticalOffset.Text, out i) == false)
                    throw new Exception(string.Format("'PositionHOFfset' attribute's value '{0}' is invalid.", vp.PercentagePositionVerticalOffset.Text));

                // Same scaling as the horizontal percentage: for example, 25000 becomes 25.0,
                // which becomes 25, and midpoints round to even.
                double val = (double)i / 1000;

                ds.VerticalPosition = Cyledex.Documents.ObjectModel.Shapes.VerticalPosition.PercentageOffset((int)Math.Round(val), vpbase);
            }
            else
                throw new Exception("'VerticalPosition' element is invalid.");

            // Takes the first direct child of the anchor that is one of the five wrap element
            // types, in document order. If more than one is present, the later ones are ignored.
            var wrapStyle = anchor.ChildElements.FirstOrDefault(l =>
                    l is DW.WrapSquare || l is DW.WrapNone || l is DW.WrapTopBottom ||
                    l is DW.WrapThrough || l is DW.WrapTight);

            // Stays BothSides unless a Square, Tight or Through element supplies its own WrapText.
            // TopBottom and None never change it, so those shapes always end up with wrapping
            // sides set to Both.
            DW.WrapTextValues wrapText = DW.WrapTextValues.BothSides;

            // Processing of text wrapping attributes

            if (wrapStyle is DW.WrapSquare)
            {
                ds.TextWrappingStyle = Cyledex.Documents.ObjectModel.Shapes.TextWrappingStyle.Square;

                DW.WrapSquare dt = (DW.WrapSquare)wrapStyle;

                if (dt.WrapText != null && dt.WrapText.HasValue)
                {
                    wrapText = dt.WrapText;
                }

                // Distances on the Square element overwrite the anchor-level values one by one;
                // any side the element omits keeps the anchor value.
                if (dt.DistanceFromLeft != null && dt.DistanceFromLeft.HasValue == true)
                {
                    distanceFromLeft = Length.FromEmus(dt.DistanceFromLeft.Value);
                }

                if (dt.DistanceFromTop != null && dt.DistanceFromTop.HasValue == true)
                {
                    distanceFromTop = Length.FromEmus(dt.DistanceFromTop.Value);
                }

                if (dt.DistanceFromRight != null && dt.DistanceFromRight.HasValue == true)
                {
                    distanceFromRight = Length.FromEmus(dt.DistanceFromRight.Value);
                }

                if (dt.DistanceFromBottom != null && dt.DistanceFromBottom.HasValue == true)
                {
                    distanceFromBottom = Length.FromEmus(dt.DistanceFromBottom.Value);
                }
            }
            else if (wrapStyle is DW.WrapTopBottom)
            {

                // TopAndBottom wrapping reads only the top and bottom distances from its element;
                // the left and right values come only from the anchor attributes.
                ds.TextWrappingStyle = Cyledex.Documents.ObjectModel.Shapes.TextWrappingStyle.TopAndBottom;

                DW.WrapTopBottom dt = (DW.WrapTopBottom)wrapStyle;

                if (dt.DistanceFromTop != null && dt.DistanceFromTop.HasValue == true)
                {
                    distanceFromTop = Length.FromEmus(dt.DistanceFromTop.Value);
                }

                if (dt.DistanceFromBottom != null && dt.DistanceFromBottom.HasValue == true)
                {
                    distanceFromBottom = Length.FromEmus(dt.DistanceFromBottom.Value);
                }
            }
            else if (wrapStyle is DW.WrapTight)
            {
                ds.TextWrappingStyle = Cyledex.Documents.ObjectModel.Shapes.TextWrappingStyle.Tight;

                DW.WrapTight dt = (DW.WrapTight)wrapStyle;

                if (dt.WrapText != null && dt.WrapText.HasValue)
                {
                    wrapText = dt.WrapText;
                }

                // Tight wrapping overrides only the left and right distances; the top and bottom
                // values keep the anchor values.
                if (dt.DistanceFromLeft != null && dt.DistanceFromLeft.HasValue == true)
                {
                    distanceFromLeft = Length.FromEmus(dt.DistanceFromLeft.Value);
                }

                if (dt.DistanceFromRight != null && dt.DistanceFromRight.HasValue == true)
                {
                    distanceFromRight = Length.FromEmus(dt.DistanceFromRight.Value);
                }

                // The polygon is applied only when the element has one; otherwise ds.WrapPolygon
                // is left as it was.
                if (dt.WrapPolygon != null)
                    { ApplyWrapPolygon(ds, dt.WrapPolygon); }
            }
            else if (wrapStyle is DW.WrapThrough)
            {
                ds.TextWrappingStyle = Cyledex.Documents.ObjectModel.Shapes.TextWrappingStyle.Through;

                DW.WrapThrough dt = (DW.WrapThrough)wrapStyle;

                if (dt.WrapText != null && dt.WrapText.HasValue)
                {
                    wrapText = dt.WrapText;
                }

                // As with Tight, only the left and right distances can be overridden here.
                if (dt.DistanceFromLeft != null && dt.DistanceFromLeft.HasValue == true)
                {
                    distanceFromLeft = Length.FromEmus(dt.DistanceFromLeft.Value);
                }

                if (dt.DistanceFromRight != null && dt.DistanceFromRight.HasValue == true)
                {
                    distanceFromRight = Length.FromEmus(dt.DistanceFromRight.Value);
                }

                if (dt.WrapPolygon != null)
                    { ApplyWrapPolygon(ds, dt.WrapPolygon); }
            }
            else if (wrapStyle is DW.WrapNone)
            {
                // With no wrapping, BehindDoc selects the layer: only an explicit true gives
                // BehindText. A missing or false attribute gives InFrontOfText.
                if (anchor.BehindDoc != null && anchor.BehindDoc.HasValue == true && anchor.BehindDoc.Value == true)
                {
                    ds.TextWrappingStyle = Cyledex.Documents.ObjectModel.Shapes.TextWrappingStyle.BehindText;
                }
                else
                {
                    ds.TextWrappingStyle = Cyledex.Documents.ObjectModel.Shapes.TextWrappingStyle.InFrontOfText;
                }
            }
            else
            {
                throw new Exception(string.Format("Wrap element '{0}' is unsupported.", wrapStyle.GetType()));
            }

            // Largest, Left and Right map one to one. BothSides, and any other value, falls to the
            // default branch, which gives Both.
            switch (wrapText)
            {
                case var _ when wrapText == DW.WrapTextValues.Largest:
                    ds.TextWrappingSides = Cyledex.Documents.ObjectModel.Shapes.TextWrappingSides.Largest;
                    break;
                case var _ when wrapText == DW.WrapTextValues.Left:
                    ds.TextWrappingSides = Cyledex.Documents.ObjectModel.Shapes.TextWrappingSides.Left;
                    break;
                case var _ when wrapText == DW.WrapTextValues.Right:
                    ds.TextWrappingSides = Cyledex.Documents.ObjectModel.Shapes.TextWrappingSides.Right;
                    break;
                default:
                    ds.TextWrappingSides = Cyledex.Documents.ObjectModel.Shapes.TextWrappingSides.Both;
                    break;
            }

            // Built last, so it combines the anchor-level distances with any overrides from the
            // wrap element, in left, top, right, bottom order.
            ds.DistanceFromText = new Cyledex.Documents.ObjectModel.Margin(distanceFromLeft, distanceFromTop, distanceFromRight, distanceFromBottom);
        }

        /// <summary>
        /// Builds the shape's wrap polygon from the StartPoint and LineTo children of wrapPolygon,
        /// keeping their document order, and replaces any polygon ds already had.
        /// </summary>
        public void ApplyWrapPolygon(ShapeBase ds, DW.WrapPolygon wrapPolygon)
        {
            List<Cyledex.Documents.ObjectModel.Geometry.Point> points = new List<Cyledex.Documents.ObjectModel.Geometry.Point>();
            // Children of any other type are skipped, so only start and line-to vertices become
            // points. A polygon with no such children produces an empty point array.
            for (int i = 0; i < wrapPolygon.ChildElements.Count; i++)
            {
                if (wrapPolygon.ChildElements[i] is DW.StartPoint)
                {
                    DW.StartPoint start = (DW.StartPoint)wrapPolygon.ChildElements[i];
                    // Each coordinate is divided by 21600 as a double. For example, X 21600 and Y
                    // 10800 become the point (1.0, 0.5), and X 5400 becomes 0.25.
                    points.Add(new Cyledex.Documents.ObjectModel.Geometry.Point(start.X.Value / (double)21600, start.Y.Value / (double)21600));
                }
                else if (wrapPolygon.ChildElements[i] is DW.LineTo)
                {
                    DW.LineTo lineTo = (DW.LineTo)wrapPolygon.ChildElements[i];
                    points.Add(new Cyledex.Documents.ObjectModel.Geometry.Point(lineTo.X.Value / (double)21600, lineTo.Y.Value / (double)21600));
                }
            }

            // The list is copied into an array, and a new Polygon is assigned even when no points
            // were found.
            ds.WrapPolygon = new Cyledex.Documents.ObjectModel.Geometry.Polygon(points.ToArray());
        }
    }
}
