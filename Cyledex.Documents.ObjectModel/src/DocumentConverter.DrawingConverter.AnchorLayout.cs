/*
 * Converts the layout of a floating Open XML drawing anchor into properties on a ShapeBase, and
 * maps a DrawingML outline onto a ShapeOutline. ApplyAnchorLayout reads the anchor's spacing,
 * extent, z-order, horizontal and vertical position, and its wrap child, in that order. A spacing
 * value on the wrap child replaces the one read from the anchor. Missing or unrecognized position
 * data makes it throw. ApplyOutlineFormat copies each line attribute the outline carries; an
 * absent attribute gets a default only when the ShapeOutline has no value yet for that property
 * key, so values set by an earlier call survive a sparser outline. Both methods rely on predicate
 * helpers (IsWrapElement, IsBrushElement, IsLineJoinElement, IsPresetDashElement) to pick child
 * elements.
 */
using System;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using D = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using OX = DocumentFormat.OpenXml;

internal sealed partial class DocumentConverter
{
    private sealed partial class DrawingConverter
    {
        /// <summary>
        /// Fills width, height, z-index, horizontal and vertical position, wrapping style, wrapping
        /// sides and distance from text on newShape, throwing System.Exception on missing or
        /// unknown position or wrap data. Properties are assigned as parsing proceeds, so when it
        /// throws part way, the values set before the throw stay on newShape.
        /// </summary>
        public void ApplyAnchorLayout(DW.Anchor drawing, ShapeBase newShape)
        {
            /***************************
             * parse the positions and sizes
             **************************/
            var left = default(Length);
            // The four text distances start as default(Length) and are first taken from the
            // anchor's own distance attributes; later branches for square, top-and-bottom, tight
            // and through wrapping may overwrite some of them before they are combined into one
            // Margin at the end.
            var top = default(Length);
            var right = default(Length);
            var bottom = default(Length);

            // Each attribute is tested for null and for HasValue, because an absent attribute is
            // null and a present but empty one has no value; either case leaves the default in
            // place.
            if (drawing.DistanceFromTop != null && drawing.DistanceFromTop.HasValue)
            {
                top = Length.FromEmus(drawing.DistanceFromTop.Value);
            }
            if (drawing.DistanceFromBottom != null && drawing.DistanceFromBottom.HasValue)
            {
                bottom = Length.FromEmus(drawing.DistanceFromBottom.Value);
            }
            if (drawing.DistanceFromLeft != null && drawing.DistanceFromLeft.HasValue)
            {
                left = Length.FromEmus(drawing.DistanceFromLeft.Value);
            }
            if (drawing.DistanceFromRight != null && drawing.DistanceFromRight.HasValue)
            {
                right = Length.FromEmus(drawing.DistanceFromRight.Value);
            }

            // Extent values are EMUs; for example, a Cx of 914400 EMU is one inch of width. A
            // missing Cx or Cy leaves that dimension of newShape untouched.
            if (drawing.Extent != null)
            {
                if (drawing.Extent.Cx != null && drawing.Extent.Cx.HasValue)
                {
                    newShape.Width = Length.FromEmus(drawing.Extent.Cx.Value);
                }
                if (drawing.Extent.Cy != null && drawing.Extent.Cy.HasValue)
                {
                    newShape.Height = Length.FromEmus(drawing.Extent.Cy.Value);
                }
            }

            // The anchor's relative height is copied unchanged as the z-order value, and only when
            // present.
            if (drawing.RelativeHeight != null && drawing.RelativeHeight.HasValue)
            {
                newShape.ZIndex = drawing.RelativeHeight.Value;
            }

            // A horizontal position is required: a missing element or a missing relativeFrom value
            // both throw with the same message.
            var horPos = drawing.HorizontalPosition;
            if (horPos == null)
            {
                throw new Exception("Cyledex: cannot find horizontal position of drawing");
            }
            if (horPos.RelativeFrom == null || horPos.RelativeFrom.HasValue == false)
            {
                throw new Exception("Cyledex: cannot find horizontal position of drawing");
            }

            HorizontalPositionPositioningBase hPosBase;
            // Each relativeFrom value maps one-to-one to the object-model base; any value not
            // listed throws with that value in the message.
            switch (horPos.RelativeFrom.Value)
            {
                case DW.HorizontalRelativePositionValues.Character:
                    hPosBase = HorizontalPositionPositioningBase.Character;
                    break;
                case DW.HorizontalRelativePositionValues.Column:
                    hPosBase = HorizontalPositionPositioningBase.Column;
                    break;
                case DW.HorizontalRelativePositionValues.InsideMargin:
                    hPosBase = HorizontalPositionPositioningBase.InsideMargin;
                    break;
                case DW.HorizontalRelativePositionValues.LeftMargin:
                    hPosBase = HorizontalPositionPositioningBase.LeftMargin;
                    break;
                case DW.HorizontalRelativePositionValues.Margin:
                    hPosBase = HorizontalPositionPositioningBase.Margin;
                    break;
                case DW.HorizontalRelativePositionValues.OutsideMargin:
                    hPosBase = HorizontalPositionPositioningBase.OutsideMargin;
                    break;
                case DW.HorizontalRelativePositionValues.Page:
                    hPosBase = HorizontalPositionPositioningBase.Page;
                    break;
                case DW.HorizontalRelativePositionValues.RightMargin:
                    hPosBase = HorizontalPositionPositioningBase.RightMargin;
                    break;
                default:
                    string message = String.Format("Cyledex: Unknown horizontal positioning base \"{0}\"", horPos.RelativeFrom.Value);
                    throw new Exception(message);
            }

            // Only one positioning mode is used, tested in this order: alignment, then absolute
            // offset, then percentage offset; if none is present the method throws.
            if (horPos.HorizontalAlignment != null)
            {
                // The alignment text is lowercased before matching, so "Left" and "left" both
                // select Left; any other word throws with the original text in the message.
                var textualValue = horPos.HorizontalAlignment.Text.ToLower();
                switch (textualValue)
                {
                    case "left":
                        newShape.HorizontalPosition =
                            HorizontalPosition.Aligned(HorizontalPositionAlignment.Left, hPosBase);
                        break;
                    case "right":
                        newShape.HorizontalPosition =
                            HorizontalPosition.Aligned(HorizontalPositionAlignment.Right, hPosBase);
                        break;
                    case "center":
                        newShape.HorizontalPosition =
                            HorizontalPosition.Aligned(HorizontalPositionAlignment.Center, hPosBase);
                        break;
                    case "inside":
                        newShape.HorizontalPosition =
                            HorizontalPosition.Aligned(HorizontalPositionAlignment.Inside, hPosBase);
                        break;
                    case "outside":
                        newShape.HorizontalPosition =
                            HorizontalPosition.Aligned(HorizontalPositionAlignment.Outside, hPosBase);
                        break;
                    default:
                        var message = String.Format("Cyledex: Unknown horizontal alignment \"{0}\"",
                            horPos.HorizontalAlignment.Text);
                        throw new Exception(message);
                }
            }
            else if (horPos.PositionOffset != null)
            {
                double offset;
                // The offset text is parsed by TryParseLength into a double and treated as EMUs;
                // for example, "457200" becomes an absolute offset of half an inch from the chosen
                // base.
                if (!TryParseLength(horPos.PositionOffset.Text, out offset))
                {
                    var message = String.Format("Cyledex: Unknown horizontal position offset \"{0}\"",
                        horPos.PositionOffset.Text);
                    throw new Exception(message);
                }

                var horOffsetLength = Length.FromEmus(offset);
                newShape.HorizontalPosition = HorizontalPosition.AbsoluteOffset(horOffsetLength, hPosBase);
            }
            else if (horPos.PercentagePositionHeightOffset != null)
            {
                int offset;
                // The percentage offset goes through Int32.TryParse, so only whole numbers are
                // accepted. For example, "50000" is passed unchanged to PercentageOffset, while
                // "12.5" or a number beyond the Int32 range throws.
                if (!Int32.TryParse(horPos.PercentagePositionHeightOffset.Text, out offset))
                {
                    var message = String.Format("Cyledex: Unknown horizontal position height offset \"{0}\"",
                        horPos.PercentagePositionHeightOffset.Text);
                    throw new Exception(message);
                }

                newShape.HorizontalPosition = HorizontalPosition.PercentageOffset(offset, hPosBase);
            }
            else
            {
                throw new Exception("Cyledex: Unknown Horizontal shape position");
            }

            // The vertical position follows the same rules as the horizontal one and is equally
            // required.
            var vertPos = drawing.VerticalPosition;
            if (vertPos == null)
            {
                throw new Exception("Cyledex: cannot find vertical position of drawing");
            }
            if (vertPos.RelativeFrom == null || vertPos.RelativeFrom.HasValue == false)
            {
                throw new Exception("Cyledex: cannot find vertical position of drawing");
            }

            VerticalPositionPositioningBase vPosBase;
            // The vertical bases differ from the horizontal ones: Line, Paragraph, TopMargin and
            // BottomMargin appear here, with no Character or Column. Unlisted values throw.
            switch (vertPos.RelativeFrom.Value)
            {
                case DW.VerticalRelativePositionValues.BottomMargin:
                    vPosBase = VerticalPositionPositioningBase.BottomMargin;
                    break;
                case DW.VerticalRelativePositionValues.InsideMargin:
                    vPosBase = VerticalPositionPositioningBase.InsideMargin;
                    break;
                case DW.VerticalRelativePositionValues.Line:
                    vPosBase = VerticalPositionPositioningBase.Line;
                    break;
                case DW.VerticalRelativePositionValues.Margin:
                    vPosBase = VerticalPositionPositioningBase.Margin;
                    break;
                case DW.VerticalRelativePositionValues.OutsideMargin:
                    vPosBase = VerticalPositionPositioningBase.OutsideMargin;
                    break;
                case DW.VerticalRelativePositionValues.Page:
                    vPosBase = VerticalPositionPositioningBase.Page;
                    break;
                case DW.VerticalRelativePositionValues.Paragraph:
                    vPosBase = VerticalPositionPositioningBase.Paragraph;
                    break;
                case DW.VerticalRelativePositionValues.TopMargin:
                    vPosBase = VerticalPositionPositioningBase.TopMargin;
                    break;
                default:
                    var message = String.Format("Cyledex: Unknown vertical positioning base \"{0}\"", vertPos.RelativeFrom.Value);
                    throw new Exception(message);
            }

            if (vertPos.VerticalAlignment != null)
            {
                // Alignment text is lowercased, so matching ignores case; top, bottom, center,
                // inside and outside are the only accepted words.
                var textualValue = vertPos.VerticalAlignment.Text.ToLower();
                switch (textualValue)
                {
                    case "top":
                        newShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Top, vPosBase);
                        break;
                    case "bottom":
                        newShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Bottom, vPosBase);
                        break;
                    case "center":
                        newShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Center, vPosBase);
                        break;
                    case "inside":
                        newShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Inside, vPosBase);
                        break;
                    case "outside":
                        newShape.VerticalPosition = VerticalPosition.Aligned(VerticalPositionAlignment.Outside, vPosBase);
                        break;
                    default:
                        var message = String.Format("Cyledex: Unknown vertical alignment \"{0}\"",
                            vertPos.VerticalAlignment.Text);
                        throw new Exception(message);
                }
            }
            else if (vertPos.PositionOffset != null)
            {
                double offset;
                // As on the horizontal side, the parsed offset is read as EMUs before it becomes
                // an absolute vertical offset.
                if (!TryParseLength(vertPos.PositionOffset.Text, out offset))
                {
                    var message = String.Format("Cyledex: Unknown vertical position offset \"{0}\"",
                        vertPos.PositionOffset.Text);
                    throw new Exception(message);
                }

                var vertOffsetLength = Length.FromEmus(offset);
                newShape.VerticalPosition = VerticalPosition.AbsoluteOffset(vertOffsetLength, vPosBase);
            }
            else if (vertPos.PercentagePositionVerticalOffset != null)
            {
                int offset;
                // The vertical percentage comes from the vertical-offset child and must also parse
                // as a whole Int32, or the method throws.
                if (!Int32.TryParse(vertPos.PercentagePositionVerticalOffset.Text, out offset))
                {
                    var message = String.Format("Cyledex: Unknown vertical percentage position \"{0}\"",
                        vertPos.PercentagePositionVerticalOffset.Text);
                    throw new Exception(message);
                }

                newShape.VerticalPosition = VerticalPosition.PercentageOffset(offset, vPosBase);
            }
            else
            {
                throw new Exception("Cyledex: Unknown vertical shape position");
            }

            //FIND Anchor type
            var anchorWrap = drawing.ChildElements.FirstOrDefault(IsWrapElement);
            // The first child that IsWrapElement accepts decides the wrapping style. The wrap
            // sides start as BothSides and change only when a square, tight or through element
            // carries a wrapText value.
            var wrapText = DW.WrapTextValues.BothSides;
            // Square wrapping reads all four distances, so any that are present replace the values
            // taken from the anchor.
            if (anchorWrap is DW.WrapSquare)
            {
                //The wrap type should be square
                newShape.TextWrappingStyle = TextWrappingStyle.Square;

                var square = (DW.WrapSquare)anchorWrap;
                if (square.WrapText != null && square.WrapText.HasValue)
                {
                    wrapText = (DW.WrapTextValues)square.WrapText;
                }
                if (square.DistanceFromLeft != null && square.DistanceFromLeft.HasValue)
                {
                    left = Length.FromEmus(square.DistanceFromLeft.Value);
                }
                if (square.DistanceFromTop != null && square.DistanceFromTop.HasValue)
                {
                    top = Length.FromEmus(square.DistanceFromTop.Value);
                }
                if (square.DistanceFromRight != null && square.DistanceFromRight.HasValue)
                {
                    right = Length.FromEmus(square.DistanceFromRight.Value);
                }
                if (square.DistanceFromBottom != null && square.DistanceFromBottom.HasValue)
                {
                    bottom = Length.FromEmus(square.DistanceFromBottom.Value);
                }
            }
            else if (anchorWrap is DW.WrapTopBottom)
            {
                //The wrap type should be TopBottom
                newShape.TextWrappingStyle = TextWrappingStyle.TopAndBottom;

                // Top-and-bottom wrapping overrides only the top and bottom distances; left and
                // right keep the anchor's values, and the wrap sides stay BothSides.
                var topBottom = (DW.WrapTopBottom)anchorWrap;
                if (topBottom.DistanceFromTop != null && topBottom.DistanceFromTop.HasValue)
                {
                    top = Length.FromEmus(topBottom.DistanceFromTop.Value);
                }
                if (topBottom.DistanceFromBottom != null && topBottom.DistanceFromBottom.HasValue)
                {
                    bottom = Length.FromEmus(topBottom.DistanceFromBottom.Value);
                }
            }
            else if (anchorWrap is DW.WrapTight)
            {
                //The wrap type should be tight
                newShape.TextWrappingStyle = TextWrappingStyle.Tight;

                // Tight wrapping reads only the left and right distances; top and bottom keep the
                // anchor's values.
                var tight = (DW.WrapTight)anchorWrap;
                if (tight.WrapText != null && tight.WrapText.HasValue)
                {
                    wrapText = (DW.WrapTextValues)tight.WrapText;
                }
                if (tight.DistanceFromLeft != null && tight.DistanceFromLeft.HasValue)
                {
                    left = Length.FromEmus(tight.DistanceFromLeft.Value);
                }
                if (tight.DistanceFromRight != null && tight.DistanceFromRight.HasValue)
                {
                    right = Length.FromEmus(tight.DistanceFromRight.Value);
                }
            }
            else if (anchorWrap is DW.WrapThrough)
            {
                //The wrap type should be through
                newShape.TextWrappingStyle = TextWrappingStyle.Through;

                // Through wrapping, like tight, overrides only the left and right distances.
                var through = (DW.WrapThrough)anchorWrap;
                if (through.WrapText != null && through.WrapText.HasValue)
                {
                    wrapText = (DW.WrapTextValues)through.WrapText;
                }
                if (through.DistanceFromLeft != null && through.DistanceFromLeft.HasValue)
                {
                    left = Length.FromEmus(through.DistanceFromLeft.Value);
                }
                if (through.DistanceFromRight != null && through.DistanceFromRight.HasValue)
                {
                    right = Length.FromEmus(through.DistanceFromRight.Value);
                }
            }
            else if (anchorWrap is DW.WrapNone)
            {
                // No-wrap shapes take no distances from the wrap element. BehindDoc set to true
                // gives BehindText; false or absent gives InFrontOfText.
                if (drawing.BehindDoc != null && drawing.BehindDoc.HasValue && drawing.BehindDoc.Value)
                {
                    newShape.TextWrappingStyle = TextWrappingStyle.BehindText;
                }
                else
                {
                    newShape.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
                }
            }
            else
            {
                // Any other wrap element type throws, naming its runtime type.
                var message = String.Format("Cyledex: Unknown wrapping style. Anchor object type: \"{0}\"",
                    anchorWrap.GetType());
                throw new Exception(message);
            }

            // Largest, Left and Right map directly. BothSides, and any value not listed, map to
            // Both, which is also the result for top-and-bottom and no-wrap shapes.
            switch (wrapText)
            {
                case DW.WrapTextValues.Largest:
                    newShape.TextWrappingSides = TextWrappingSides.Largest;
                    break;
                case DW.WrapTextValues.Left:
                    newShape.TextWrappingSides = TextWrappingSides.Left;
                    break;
                case DW.WrapTextValues.Right:
                    newShape.TextWrappingSides = TextWrappingSides.Right;
                    break;
                default:
                    //default is both
                    newShape.TextWrappingSides = TextWrappingSides.Both;
                    break;
            }

            //The constructed left, top, right and bottom
            newShape.DistanceFromText = new Margin(left, top, right, bottom);
        }

        /// <summary>
        /// Layers the outline's attributes onto createdOutline. An explicit attribute always wins.
        /// An absent one falls back to a default only when createdOutline has no value for that
        /// property key: 0.75 pt width, transparent brush, miter join, solid dash and single
        /// compound line.
        /// </summary>
        public void ApplyOutlineFormat(D.Outline outline, OX.OpenXmlElement element, ShapeOutline createdOutline)
        {
            // The width is in EMUs; for example, 9525 EMU equals 0.75 pt, the same as the fallback
            // default.
            if (outline.Width != null && outline.Width.HasValue)
            {
                createdOutline.Width = Length.FromEmus(outline.Width.Value);
            }
            else if (!createdOutline.HasValue(ShapeOutline.WidthPropertyKey))
            {
                createdOutline.Width = Length.FromPoints(0.75);
            }

            //fill
            var notGroup = outline.FirstOrDefault(IsBrushElement);
            // The first brush child is passed to CreateBrush together with element. If that
            // returns null, the existing brush is kept and no transparent default is applied,
            // because the default applies only when no brush child exists.
            if (notGroup != null)
            {
                var brush = CreateBrush(notGroup, element);
                if (brush != null)
                {
                    createdOutline.Brush = brush;
                }
            }
            else if (!createdOutline.HasValue(ShapeOutline.BrushPropertyKey))
            {
                createdOutline.Brush = Brushes.Transparent;
            }

            //joint type
            var lineJoin = outline.FirstOrDefault(IsLineJoinElement);
            // Miter, round and bevel joins map directly; with no join child, or a different one,
            // the miter default applies only if no join type is set yet.
            if (lineJoin is D.Miter)
            {
                createdOutline.JointType = ShapeBorderJointType.Miter;
            }
            else if (lineJoin is D.Round)
            {
                createdOutline.JointType = ShapeBorderJointType.Round;
            }
            else if (lineJoin is D.LineJoinBevel)
            {
                createdOutline.JointType = ShapeBorderJointType.Bevel;
            }
            else if (!createdOutline.HasValue(ShapeOutline.JointTypePropertyKey))
            {
                createdOutline.JointType = ShapeBorderJointType.Miter;
            }
            //dash type
            var preset = (D.PresetDash)outline.FirstOrDefault(IsPresetDashElement);
            // A preset dash element without a value is treated like a missing one, so only the
            // fallback applies.
            if (preset != null && preset.Val != null && preset.Val.HasValue)
            {
                // System dash variants mostly fold into their plain counterparts (SystemDashDot to
                // DashDot, SystemDot to RoundDot, SystemDashDotDot to LongDashDotDot). SystemDash
                // maps to SquareDot, and any unlisted preset becomes Solid.
                switch (preset.Val.Value)
                {
                    case D.PresetLineDashValues.Dash:
                        createdOutline.DashType = ShapeBorderDashType.Dash;
                        break;
                    case D.PresetLineDashValues.DashDot:
                    case D.PresetLineDashValues.SystemDashDot:
                        createdOutline.DashType = ShapeBorderDashType.DashDot;
                        break;
                    case D.PresetLineDashValues.Dot:
                    case D.PresetLineDashValues.SystemDot:
                        createdOutline.DashType = ShapeBorderDashType.RoundDot;
                        break;
                    case D.PresetLineDashValues.LargeDash:
                        createdOutline.DashType = ShapeBorderDashType.LongDash;
                        break;
                    case D.PresetLineDashValues.LargeDashDot:
                        createdOutline.DashType = ShapeBorderDashType.LongDashDot;
                        break;
                    case D.PresetLineDashValues.LargeDashDotDot:
                    case D.PresetLineDashValues.SystemDashDotDot:
                        createdOutline.DashType = ShapeBorderDashType.LongDashDotDot;
                        break;
                    case D.PresetLineDashValues.Solid:
                        createdOutline.DashType = ShapeBorderDashType.Solid;
                        break;
                    case D.PresetLineDashValues.SystemDash:
                        createdOutline.DashType = ShapeBorderDashType.SquareDot;
                        break;
                    default:
                        createdOutline.DashType = ShapeBorderDashType.Solid;
                        break;
                }
            }
            else if (!createdOutline.HasValue(ShapeOutline.DashTypePropertyKey))
            {
                createdOutline.DashType = ShapeBorderDashType.Solid;
            }
            //compound type
            if (outline.CompoundLineType != null && outline.CompoundLineType.HasValue)
            {
                // Every case returns, so the fallback check below runs only when the outline has
                // no compound attribute; unlisted compound values become Single.
                switch (outline.CompoundLineType.Value)
                {
                    case D.CompoundLineValues.Double:
                        createdOutline.CompoundType = ShapeBorderCompoundType.Double;
                        return;
                    case D.CompoundLineValues.Single:
                        createdOutline.CompoundType = ShapeBorderCompoundType.Single;
                        return;
                    case D.CompoundLineValues.ThickThin:
                        createdOutline.CompoundType = ShapeBorderCompoundType.ThickThin;
                        return;
                    case D.CompoundLineValues.ThinThick:
                        createdOutline.CompoundType = ShapeBorderCompoundType.ThinThick;
                        return;
                    case D.CompoundLineValues.Triple:
                        createdOutline.CompoundType = ShapeBorderCompoundType.Triple;
                        return;
                    default:
                        createdOutline.CompoundType = ShapeBorderCompoundType.Single;
                        return;
                }
            }
            // Reached only without a compound attribute; a compound type set by an earlier call is
            // kept.
            if (!createdOutline.HasValue(ShapeOutline.CompoundTypePropertyKey))
            {
                createdOutline.CompoundType = ShapeBorderCompoundType.Single;
            }
        }
    }
}
