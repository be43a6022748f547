/*
 * Converts WordprocessingML paragraph and table property elements into the toolkit's
 * ParagraphFormat and TableFormat objects. ReadParagraphFormat and ReadTableFormat each start from
 * a fresh default format and look up one child element per setting; a setting changes only when
 * its element and value are present, and a few always overwrite. Borders, tab stops, numbering,
 * shading and widths go through shared helpers, and both readers use the same ReadBorder, whose
 * flag decides whether a "none" border counts as nil. Units differ by source: twips for most
 * lengths, points for border spacing, eighths of a point for border width, and fiftieths of a
 * percent for table widths.
 */
using System;
using D = DocumentFormat.OpenXml.Wordprocessing;
using W = DocumentFormat.OpenXml.Wordprocessing;
using WP = Cyledex.Toolkit.Documents;
using WP2 = Cyledex.Toolkit.Documents.Tables;
using DF = DocumentFormat.OpenXml;
using Cyledex.Toolkit.Documents;

internal sealed partial class OpenXmlConverter
{
    /// <summary>
    /// Accepts any composite element rather than a typed paragraph properties element, so a caller
    /// can pass style or paragraph properties alike. Child elements are read in a fixed order, but
    /// each writes a different property, so the order does not change the result.
    /// </summary>
    private ParagraphFormat ReadParagraphFormat(DF.OpenXmlCompositeElement paragraphProp)
    {
        ParagraphFormat defaultParagraphFormat = new ParagraphFormat();

        D.Justification paragraphJustification = paragraphProp.GetFirstChild<D.Justification>();
        if (paragraphJustification != null &&
            paragraphJustification.Val != null &&
            paragraphJustification.Val.HasValue)
        {
            defaultParagraphFormat.Alignment = ToHorizontalAlignment(paragraphJustification.Val.Value);
        }

        D.Shading paragraphShading = paragraphProp.GetFirstChild<D.Shading>();
        if (paragraphShading != null)
        {
            // The fill colour is used whatever the shading pattern is, unlike ReadShadingBrush for
            // tables; a missing fill falls back to transparent.
            defaultParagraphFormat.Background = (Brush)ReadColor(paragraphShading.Fill, paragraphShading.ThemeFill,
                paragraphShading.ThemeFillShade, paragraphShading.ThemeFillTint, Colors.Transparent, Colors.Transparent);
        }


        D.OutlineLevel paragraphOutlineLevel = paragraphProp.GetFirstChild<D.OutlineLevel>();
        if (paragraphOutlineLevel != null &&
            paragraphOutlineLevel.Val != null &&
            paragraphOutlineLevel.Val.HasValue)
        {
            int outline = paragraphOutlineLevel.Val.Value;
            // Outline level 9 maps to body text. Any other number is cast to the enum and then
            // shifted by one, so a stored level of 0 becomes enum value 1 and level 2 becomes enum
            // value 3.
            if (outline == 9)
            {
                defaultParagraphFormat.OutlineLevel = WP.OutlineLevel.BodyText;
            }
            else
            {
                defaultParagraphFormat.OutlineLevel = (WP.OutlineLevel)outline + 1;
            }
        }


        D.ParagraphBorders paragraphBorders = paragraphProp.GetFirstChild<D.ParagraphBorders>();
        // Assigned unconditionally: without a borders element ReadParagraphBorders returns null,
        // so Borders is set to null instead of being left at its default.
        defaultParagraphFormat.Borders = (ReadParagraphBorders(paragraphBorders));

        // Each on/off element gives null when absent, so the matching property keeps its default;
        // only a present element, set either on or off, overrides it.
        bool? keepLinesTogether = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.KeepLines>());
        if (keepLinesTogether != null)
        {
            defaultParagraphFormat.KeepLinesTogether = (bool)keepLinesTogether;
        }

        bool? keepWithNext = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.KeepNext>());
        if (keepWithNext != null)
        {
            defaultParagraphFormat.KeepWithNext = (bool)keepWithNext;
        }


        D.Indentation paragraphIndentation = paragraphProp.GetFirstChild<D.Indentation>();
        if (paragraphIndentation != null)
        {
            // The Left attribute wins over Start when both are set; Start is used only when Left
            // is missing. Right and End below follow the same rule.
            string leftIndentation = paragraphIndentation.Left == null || !paragraphIndentation.Left.HasValue
                ? paragraphIndentation.Start == null || !paragraphIndentation.Start.HasValue ? null : paragraphIndentation.Start.Value
                : paragraphIndentation.Left.Value;

            if (leftIndentation != null)
            {
                defaultParagraphFormat.LeftIndentation = WP.Length.Parse(leftIndentation, LengthUnit.Twip);
            }

            string rightIndentation = paragraphIndentation.Right == null || !paragraphIndentation.Right.HasValue
                ? paragraphIndentation.End == null || !paragraphIndentation.End.HasValue ? null : paragraphIndentation.End.Value
                : paragraphIndentation.Right.Value;

            if (rightIndentation != null)
            {
                defaultParagraphFormat.RightIndentation = WP.Length.Parse(rightIndentation, LengthUnit.Twip);
            }

            // Hanging takes precedence over FirstLine and is stored negated, so hanging="360"
            // gives a first-line offset of -360 twips, while firstLine="360" gives +360.
            if (paragraphIndentation.Hanging != null && paragraphIndentation.Hanging.HasValue)
            {
                defaultParagraphFormat.FirstLineIndentationOffset = -WP.Length.Parse(paragraphIndentation.Hanging.Value, LengthUnit.Twip);
            }
            else if (paragraphIndentation.FirstLine != null && paragraphIndentation.FirstLine.HasValue)
            {
                defaultParagraphFormat.FirstLineIndentationOffset = WP.Length.Parse(paragraphIndentation.FirstLine.Value, LengthUnit.Twip);
            }
        }


        D.SpacingBetweenLines spacingBetweenLines = paragraphProp.GetFirstChild<D.SpacingBetweenLines>();
        if (spacingBetweenLines != null)
        {
            if (spacingBetweenLines.Line != null && spacingBetweenLines.Line.HasValue)
            {
                // With no lineRule attribute the value is read as the auto rule, that is, as a
                // multiple of a line.
                var spacingRule = D.LineSpacingRuleValues.Auto;
                if (spacingBetweenLines.LineRule != null && spacingBetweenLines.LineRule.HasValue)
                {
                    spacingRule = spacingBetweenLines.LineRule.Value;
                }

                double value;
                // A plain number is kept as is. Any other text is parsed as a length with twips as
                // the default unit and turned back into a twip count, and an auto rule then
                // becomes at-least, because a measured length cannot be a line multiple.
                if (!TryParseNumber(spacingBetweenLines.Line.Value, out value))
                {
                    //in twips
                    var twips = WP.Length.Parse(spacingBetweenLines.Line.Value, LengthUnit.Twip);
                    value = twips.ToTwips();
                    if (spacingRule == D.LineSpacingRuleValues.Auto)
                    {
                        spacingRule = D.LineSpacingRuleValues.AtLeast;
                    }
                }

                if (spacingRule == D.LineSpacingRuleValues.AtLeast)
                {
                    defaultParagraphFormat.LineSpacing = LineSpacing.AtLeast(WP.Length.FromTwips(value));
                }
                else if (spacingRule == D.LineSpacingRuleValues.Exact)
                {
                    defaultParagraphFormat.LineSpacing = LineSpacing.Exactly(WP.Length.FromTwips(value));
                }
                else
                {
                    //in 240th of a line
                    defaultParagraphFormat.LineSpacing = LineSpacing.Multiple((double)value / 240);
                }
            }

            if (spacingBetweenLines.Before != null && spacingBetweenLines.Before.HasValue)
            {
                double value;
                if (!TryParseNumber(spacingBetweenLines.Before.Value, out value))
                {
                    // Space before must be a plain number or reading fails with an exception.
                    // Space after below is parsed as a length without this check.
                    throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197452650), spacingBetweenLines.Before.Value));
                }

                defaultParagraphFormat.SpaceBefore = WP.Length.Parse(spacingBetweenLines.Before.Value, LengthUnit.Twip);
            }

            if (spacingBetweenLines.After != null && spacingBetweenLines.After.HasValue)
            {
                defaultParagraphFormat.SpaceAfter = WP.Length.Parse(spacingBetweenLines.After.Value, LengthUnit.Twip);
            }
        }

        D.NumberingProperties numberingProperties = paragraphProp.GetFirstChild<D.NumberingProperties>();
        if (numberingProperties != null)
        {
            // List and depth are written into the format's pending fields, which are resolved
            // later.
            ReadNumbering(numberingProperties, defaultParagraphFormat);
        }

        bool? mirrorIndents = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.MirrorIndents>());
        if (mirrorIndents != null)
        {
            defaultParagraphFormat.MirrorIndents = (bool)mirrorIndents;
        }

        bool? contextualSpacing = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.ContextualSpacing>());
        if (contextualSpacing != null)
        {
            defaultParagraphFormat.NoSpaceBetweenParagraphsOfSameStyle = (bool)contextualSpacing;
        }

        bool? pageBreakBefore = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.PageBreakBefore>());
        if (pageBreakBefore != null)
        {
            defaultParagraphFormat.PageBreakBefore = (bool)pageBreakBefore;
        }

        bool? bidi = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.BiDi>());
        if (bidi != null)
        {
            defaultParagraphFormat.RightToLeft = (bool)bidi;
        }

        D.Tabs tabs = paragraphProp.GetFirstChild<D.Tabs>();
        if (tabs != null)
        {
            // ReadTabStops returns null when no usable stop was found, so an empty tabs element
            // leaves the default TabStops in place.
            var tabStops = ReadTabStops(tabs);
            if (tabStops != null)
            {
                defaultParagraphFormat.TabStops = tabStops;
            }
        }


        bool? widowControl = OnOffHelper.OnOffTypeToNullableBool(paragraphProp.GetFirstChild<D.WidowControl>());
        if (widowControl != null)
        {
            defaultParagraphFormat.WidowOrphanControl = (bool)widowControl;
        }

        // Every format that is read is also registered in pendingParagraphFormats before being returned,
        // so each call adds one entry even for identical markup.
        pendingParagraphFormats.Add(defaultParagraphFormat);
        return defaultParagraphFormat;
    }

    /// <summary>
    /// Only left, right, center and both are mapped; every other justification value, including
    /// start, end and distribute, falls back to left.
    /// </summary>
    private WP.HorizontalAlignment ToHorizontalAlignment(D.JustificationValues value)
    {
        if (value == D.JustificationValues.Left) return WP.HorizontalAlignment.Left;
        else if (value == D.JustificationValues.Right) return WP.HorizontalAlignment.Right;
        else if (value == D.JustificationValues.Center) return WP.HorizontalAlignment.Center;
        else if (value == D.JustificationValues.Both) return WP.HorizontalAlignment.Justify;
        return WP.HorizontalAlignment.Left;
    }

    private TabStopCollection ReadTabStops(D.Tabs tabs)
    {
        TabStopCollection tabStops = new TabStopCollection();
        // Children that are not tab stops, and stops that GetTabStop rejects for lacking a
        // position, are skipped.
        for (int i = 0; i < tabs.ChildElements.Count; ++i)
        {
            var tabStop = tabs.ChildElements[i] as D.TabStop;
            if (tabStop != null)
            {
                var ts = GetTabStop(tabStop);
                if (ts != null)
                {
                    tabStops.Add((TabStop)ts);
                }
            }
        }
        return tabStops.Count > 0 ? tabStops : null;
    }

    /// <summary>
    /// The position is in twips; a stop without a position gives null. A clearing stop keeps its
    /// position so it removes the inherited stop there.
    /// </summary>
    private TabStop? GetTabStop(D.TabStop tabStop)
    {
        if (tabStop.Position == null || !tabStop.Position.HasValue)
            return null;
        // A stop without a value is treated as left-aligned. End is folded into right and number
        // into list. A clearing stop maps to no alignment of its own, so it keeps left alignment
        // and is marked only by the final constructor argument.
        D.TabStopValues value = tabStop.Val != null && tabStop.Val.HasValue ? tabStop.Val.Value : D.TabStopValues.Left;
        TabStopAlignment alignment = TabStopAlignment.Left;
        if (value == D.TabStopValues.Center) alignment = TabStopAlignment.Center;
        else if (value == D.TabStopValues.Right || value == D.TabStopValues.End) alignment = TabStopAlignment.Right;
        else if (value == D.TabStopValues.Decimal) alignment = TabStopAlignment.Decimal;
        else if (value == D.TabStopValues.Bar) alignment = TabStopAlignment.Bar;
        else if (value == D.TabStopValues.Number) alignment = TabStopAlignment.List;
        TabStopLeader leader = TabStopLeader.None;
        if (tabStop.Leader != null && tabStop.Leader.HasValue)
        {
            D.TabStopLeaderCharValues leaderValue = tabStop.Leader.Value;
            // Middle dot is folded into dot and heavy into underscore; any other leader, including
            // none, gives no leader.
            if (leaderValue == D.TabStopLeaderCharValues.Dot || leaderValue == D.TabStopLeaderCharValues.MiddleDot) leader = TabStopLeader.Dot;
            else if (leaderValue == D.TabStopLeaderCharValues.Hyphen) leader = TabStopLeader.Hyphen;
            else if (leaderValue == D.TabStopLeaderCharValues.Underscore || leaderValue == D.TabStopLeaderCharValues.Heavy) leader = TabStopLeader.Underscore;
        }
        return new TabStop(Length.FromTwips(tabStop.Position.Value), alignment, leader, value == D.TabStopValues.Clear);
    }

    /// <summary>
    /// Returns null for a missing element; sides that are absent keep the ParagraphBorders
    /// defaults. Passing false means a "none" border is an unsupported style here and reads as
    /// Border.None, not as a border that removes the table border.
    /// </summary>
    private ParagraphBorders ReadParagraphBorders(D.ParagraphBorders paragraphBorders)
    {
        ParagraphBorders pb = null;
        if (paragraphBorders != null)
        {
            pb = new ParagraphBorders();
            if (paragraphBorders.LeftBorder != null)
            {
                Length distanceFromText;
                pb.Left = ReadBorder(paragraphBorders.LeftBorder, out distanceFromText, false);
                pb.LeftDistanceFromText = distanceFromText;
            }
            if (paragraphBorders.TopBorder != null)
            {
                Length distanceFromText;
                pb.Top = ReadBorder(paragraphBorders.TopBorder, out distanceFromText, false);
                pb.TopDistanceFromText = distanceFromText;
            }
            if (paragraphBorders.RightBorder != null)
            {
                Length distanceFromText;
                pb.Right = ReadBorder(paragraphBorders.RightBorder, out distanceFromText, false);
                pb.RightDistanceFromText = distanceFromText;
            }
            if (paragraphBorders.BottomBorder != null)
            {
                Length distanceFromText;
                pb.Bottom = ReadBorder(paragraphBorders.BottomBorder, out distanceFromText, false);
                pb.BottomDistanceFromText = distanceFromText;
            }
            if (paragraphBorders.BarBorder != null)
            {
                // The bar border is stored as InsideHorizontal. Bar and between borders go through
                // the overload that discards the spacing attribute, so they carry no distance from
                // the text.
                pb.InsideHorizontal = ReadBorder(paragraphBorders.BarBorder, false);
            }
            if (paragraphBorders.BetweenBorder != null)
            {
                pb.Between = ReadBorder(paragraphBorders.BetweenBorder, false);
            }
        }
        return pb;
    }

    /// <summary>
    /// Forwards its flag as the third argument, which the full overload treats as whether "none"
    /// counts as nil, and throws away the distance from the text.
    /// </summary>
    private Border ReadBorder(D.BorderType borderMetadata, bool allowBorderOverlap)
    {
        Length distanceFromText;
        return ReadBorder(borderMetadata, out distanceFromText, allowBorderOverlap);
    }

    /// <summary>
    /// The space attribute (points) gives the distance from the text and the size (eighths of a
    /// point) the width; the colour falls back to black. Nil, or none when none counts as nil,
    /// gives a border that also removes the table's border; other unsupported styles give none.
    /// </summary>
    private Border ReadBorder(D.BorderType borderMetadata, out Length distanceFromText, bool assumeNoneBorderIsNil)
    {
        // The distance is set before any early return, so callers get a valid value even when the
        // border itself reads as none.
        distanceFromText = borderMetadata.Space != null && borderMetadata.Space.HasValue ? Length.FromPoints(borderMetadata.Space.Value) : Length.Zero;
        // A missing value is read as none, so a border element without a value is nil only when
        // the flag is true and is otherwise Border.None.
        D.BorderValues value = borderMetadata.Val != null && borderMetadata.Val.HasValue ? borderMetadata.Val.Value : D.BorderValues.None;
        if (value == D.BorderValues.Nil || (assumeNoneBorderIsNil && value == D.BorderValues.None))
            return Border.NoneWithoutTableBorder;
        BorderStyle style;
        if (value == D.BorderValues.Single) style = BorderStyle.Single;
        else if (value == D.BorderValues.Double) style = BorderStyle.Double;
        else if (value == D.BorderValues.Triple) style = BorderStyle.Triple;
        else if (value == D.BorderValues.Dotted) style = BorderStyle.Dotted;
        else if (value == D.BorderValues.Dashed) style = BorderStyle.Dashed;
        else if (value == D.BorderValues.DotDash) style = BorderStyle.DotDash;
        else if (value == D.BorderValues.DotDotDash) style = BorderStyle.DotDotDash;
        else if (value == D.BorderValues.Wave) style = BorderStyle.Wave;
        else if (value == D.BorderValues.DoubleWave) style = BorderStyle.DoubleWave;
        else return Border.None;
        // A recognised style without a size still gives no border. With a size, sz="4" gives a
        // width of half a point and sz="12" a width of 1.5 points.
        if (borderMetadata.Size == null || !borderMetadata.Size.HasValue)
            return Border.None;
        Color color = ReadColor(borderMetadata.Color, borderMetadata.ThemeColor, borderMetadata.ThemeShade, borderMetadata.ThemeTint, Colors.Black, Colors.Black);
        return new Border(style, color, Length.FromEighthPoints(borderMetadata.Size.Value));
    }

    /// <summary>
    /// The level and the list are handled separately, so an element with only a level changes
    /// PendingListDepth and leaves PendingList as it was.
    /// </summary>
    private void ReadNumbering(D.NumberingProperties np, ParagraphFormat outParagraphFormat)
    {
        int? numId = (np.NumberingId != null && np.NumberingId.Val != null && np.NumberingId.Val.HasValue) ? np.NumberingId.Val.Value : new int?();
        if (np.NumberingLevelReference != null && np.NumberingLevelReference.Val != null && np.NumberingLevelReference.Val.HasValue)
        {
            // The level number is cast straight to ListDepth, so level 0 becomes enum value 0,
            // with no shift as for outline levels.
            outParagraphFormat.PendingListDepth = (Cyledex.Toolkit.Documents.ListDepth)np.NumberingLevelReference.Val.Value;
        }

        if (numId.HasValue)
        {
            // A numbering id of 0 explicitly removes the list by setting PendingList to null. This
            // differs from an absent id, which leaves PendingList untouched. Any other id looks up
            // or creates the list through GetOrCreateList.
            if (numId.Value != 0)
            {
                outParagraphFormat.PendingList = GetOrCreateList(numId.Value);
            }
            else
            {
                outParagraphFormat.PendingList = null;
            }
        }
    }

    /// <summary>
    /// Works like ReadParagraphFormat for table properties, but nothing is added to
    /// pendingParagraphFormats or any other pending collection.
    /// </summary>
    private WP2.TableFormat ReadTableFormat(DF.OpenXmlCompositeElement properties)
    {
        WP2.TableFormat defaultTableFormat = new WP2.TableFormat();

        W.TableJustification justification = properties.GetFirstChild<W.TableJustification>();
        if (justification != null &&
            justification.Val != null &&
            justification.Val.HasValue)
        {
            defaultTableFormat.Alignment = ToTableHorizontalAlignment(justification.Val.Value);
        }

        W.TableLayout tableLayout = properties.GetFirstChild<W.TableLayout>();
        if (tableLayout != null &&
            tableLayout.Type != null &&
            tableLayout.Type.HasValue &&
            tableLayout.Type.Value == W.TableLayoutValues.Fixed)
        {
            // Only a fixed layout changes the format; an autofit layout or a missing type leaves
            // AutomaticallyResizeToFitContents at its default.
            defaultTableFormat.AutomaticallyResizeToFitContents = false;
        }


        W.Shading shading = properties.GetFirstChild<W.Shading>();
        if (shading != null)
        {
            // ReadShadingBrush returns null for patterns other than solid and clear, so such
            // shading sets Background to null instead of keeping the default.
            defaultTableFormat.Background = ReadShadingBrush(shading);
        }

        W.TableBorders borders = properties.GetFirstChild<W.TableBorders>();
        if (borders != null)
        {
            // Borders read from property exceptions treat "none" as nil, so there a "none" border
            // removes the table's border; in ordinary table properties "none" gives Border.None.
            defaultTableFormat.Borders = ReadTableBorders(borders, properties is W.TablePropertyExceptions);
        }

        W.TableStyleColumnBandSize columnBandSize = properties.GetFirstChild<W.TableStyleColumnBandSize>();
        if (columnBandSize != null && columnBandSize.Val != null && columnBandSize.Val.HasValue)
        {
            defaultTableFormat.ColumnBandSize = columnBandSize.Val.Value;
        }

        W.TableCellMarginDefault cellMarginDefault = properties.GetFirstChild<W.TableCellMarginDefault>();
        // ConvertDefaultCellPadding receives the element even when it is absent; a null result
        // leaves DefaultCellPadding at its default.
        var padding = ConvertDefaultCellPadding(cellMarginDefault);
        if (padding != null)
        {
            defaultTableFormat.DefaultCellPadding = padding;
        }

        W.TableCellSpacing cellSpacing = properties.GetFirstChild<W.TableCellSpacing>();
        var spacing = OnOffHelper.TableWidthToLength(cellSpacing);
        if (spacing != null)
        {
            defaultTableFormat.CellSpacing = (WP.Length)spacing;
        }

        W.TableIndentation tableIndentation = properties.GetFirstChild<W.TableIndentation>();
        WP.Length? indentation = ConvertTableIndentation(tableIndentation);
        if (indentation != null)
        {
            defaultTableFormat.LeftIndentation = (WP.Length)indentation;
        }

        W.TableWidth tableWidth = properties.GetFirstChild<W.TableWidth>();
        // ReadTableWidth returns null both for a missing width and for unit types it does not
        // handle, and in either case PreferredWidth keeps its default.
        var preferredWith = ReadTableWidth(tableWidth);
        if (preferredWith != null)
        {
            defaultTableFormat.PreferredWidth = (WP2.TableWidth)preferredWith;
        }

        W.TableStyleRowBandSize rowBandSize = properties.GetFirstChild<W.TableStyleRowBandSize>();
        if (rowBandSize != null && rowBandSize.Val != null && rowBandSize.Val.HasValue)
        {
            defaultTableFormat.RowBandSize = rowBandSize.Val.Value;
        }

        return defaultTableFormat;
    }

    private WP.Brush ReadShadingBrush(W.Shading shading)
    {
        // A missing pattern is treated as clear, so the fill colour is used.
        W.ShadingPatternValues pattern = shading.Val != null && shading.Val.HasValue
            ? shading.Val.Value
            : W.ShadingPatternValues.Clear;

        // A solid pattern is filled entirely with the pattern colour, so the Color attribute is
        // read and theme attributes are ignored. With a clear pattern the fill and its theme
        // attributes apply. Both fall back to transparent.
        if (pattern == W.ShadingPatternValues.Solid)
        {
            return (WP.Brush)ReadColor(shading.Color,
                null, null, null, WP.Colors.Transparent, WP.Colors.Transparent);
        }
        else if (pattern == W.ShadingPatternValues.Clear)
        {
            return (WP.Brush)ReadColor(shading.Fill, shading.ThemeFill,
                shading.ThemeFillShade, shading.ThemeFillTint, WP.Colors.Transparent, WP.Colors.Transparent);
        }
        return null;
    }

    /// <summary>
    /// Only left, right and center are mapped; any other row alignment falls back to left.
    /// </summary>
    private WP2.TableHorizontalAlignment ToTableHorizontalAlignment(W.TableRowAlignmentValues value)
    {
        if (value == W.TableRowAlignmentValues.Left) return WP2.TableHorizontalAlignment.Left;
        else if (value == W.TableRowAlignmentValues.Right) return WP2.TableHorizontalAlignment.Right;
        else if (value == W.TableRowAlignmentValues.Center) return WP2.TableHorizontalAlignment.Center;
        return WP2.TableHorizontalAlignment.Left;
    }

    /// <summary>
    /// Returns null for a missing element. Unlike paragraph borders, every side keeps no distance
    /// from the text, and the caller's flag is passed on to each of the six sides.
    /// </summary>
    private WP2.TableBorders ReadTableBorders(W.TableBorders tableBorders, bool assumeNoneBorderIsNil)
    {
        WP2.TableBorders tb = null;
        if (tableBorders != null)
        {
            tb = new WP2.TableBorders();
            if (tableBorders.LeftBorder != null)
            {
                tb.Left = ReadBorder(tableBorders.LeftBorder, assumeNoneBorderIsNil);
            }
            if (tableBorders.TopBorder != null)
            {
                tb.Top = ReadBorder(tableBorders.TopBorder, assumeNoneBorderIsNil);
            }
            if (tableBorders.RightBorder != null)
            {
                tb.Right = ReadBorder(tableBorders.RightBorder, assumeNoneBorderIsNil);
            }
            if (tableBorders.BottomBorder != null)
            {
                tb.Bottom = ReadBorder(tableBorders.BottomBorder, assumeNoneBorderIsNil);
            }
            if (tableBorders.InsideHorizontalBorder != null)
            {
                tb.InsideHorizontal = ReadBorder(tableBorders.InsideHorizontalBorder, assumeNoneBorderIsNil);
            }
            if (tableBorders.InsideVerticalBorder != null)
            {
                tb.InsideVertical = ReadBorder(tableBorders.InsideVerticalBorder, assumeNoneBorderIsNil);
            }
        }
        return tb;
    }

    private WP2.TableWidth? ReadTableWidth(W.TableWidthType tableWidth)
    {
        // A width element without a width attribute gives null even when its type is auto.
        if (tableWidth == null || tableWidth.Width == null || !tableWidth.Width.HasValue)
        {
            return null;
        }

        // A missing type is read as dxa, that is, twentieths of a point, which are twips.
        var widthType = tableWidth.Type == null || !tableWidth.Type.HasValue ?
            W.TableWidthUnitValues.Dxa : tableWidth.Type.Value;

        if (widthType == W.TableWidthUnitValues.Auto)
        {
            // An auto width ignores the width attribute entirely.
            return WP2.TableWidth.Auto();
        }
        else if (widthType == W.TableWidthUnitValues.Dxa)
        {
            if (tableWidth.Width == null || tableWidth.Width.HasValue == false)
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197452619)));
            }
            int value;
            // Dxa widths must be whole numbers; text such as "1440.5" or "1in" makes reading fail
            // with an exception.
            if (!int.TryParse(tableWidth.Width.Value, out value))
            {
                throw new System.Exception(string.Format(ResourceStrings2.DecodeString(1197445772), tableWidth.Width.Value));
            }
            return WP2.TableWidth.Fixed(WP.Length.FromTwips(value));
        }
        else if (widthType == W.TableWidthUnitValues.Pct)
        {
            if (tableWidth.Width == null || tableWidth.Width.HasValue == false)
            {
                throw new Exception(string.Format(ResourceStrings2.DecodeString(1197445846)));
            }
            // Percentages are stored in fiftieths of a percent, so w="5000" gives 100 percent and
            // w="2500" gives 50 percent.
            return WP2.TableWidth.Percentage(OnOffHelper.ParseNumber(tableWidth.Width.Value) / 50.0);
        }
        // Other unit types, such as nil, give null, so the caller keeps its default width.
        return null;
    }
}
