/*
 * Converts Open XML formatting elements from a DOCX into the object model's paragraph formats,
 * table formats and highlight brushes. ReadParagraphFormat reads one paragraph-properties element
 * child by child and hands borders, tab stops and numbering to the helpers below. ReadTableFormat
 * does the same for table properties. Each property is copied only when its element and value are
 * present, so anything absent keeps the new format's default. Two pieces of class state are
 * touched: every paragraph format built is appended to paragraphFormats, and numbering reuses or
 * creates List objects through listsById.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;

/// <summary>
/// Import helper to convert DOCX files to Cyledex Document.
/// </summary>
/// <exclude/>
internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Maps a run highlight color to a brush. Most values return a predefined brush. DarkYellow is
    /// built as a new SolidColorBrush on each call. None, and any value not listed, give a
    /// transparent brush, so an unrecognized highlight draws nothing instead of failing.
    /// </summary>
    private Brush GetHighlightBrush(HighlightColorValues val)
    {
        switch (val)
        {
            case HighlightColorValues.Black:
                return Brushes.Black;
            case HighlightColorValues.Blue:
                return Brushes.Blue;
            case HighlightColorValues.Cyan:
                return Brushes.Cyan;
            case HighlightColorValues.DarkBlue:
                return Brushes.DarkBlue;
            case HighlightColorValues.DarkCyan:
                return Brushes.DarkCyan;
            case HighlightColorValues.DarkGray:
                return Brushes.DarkGray;
            case HighlightColorValues.DarkGreen:
                return Brushes.DarkGreen;
            case HighlightColorValues.DarkMagenta:
                return Brushes.DarkMagenta;
            case HighlightColorValues.DarkRed:
                return Brushes.DarkRed;
            case HighlightColorValues.DarkYellow:
                return new SolidColorBrush(Cyledex.Documents.ObjectModel.Color.FromArgb(128, 128, 0));
            case HighlightColorValues.Green:
                return Brushes.Green;
            case HighlightColorValues.LightGray:
                return Brushes.LightGray;
            case HighlightColorValues.Magenta:
                return Brushes.Magenta;
            case HighlightColorValues.Red:
                return Brushes.Red;
            case HighlightColorValues.White:
                return Brushes.White;
            case HighlightColorValues.Yellow:
                return Brushes.Yellow;
            case HighlightColorValues.None:
            default:
                return Brushes.Transparent;
        }
    }

    /// <summary>
    /// Builds a fresh ParagraphFormat from a pPr-like element by checking each known child in turn.
    /// A missing child leaves that property at its default. A length that TryParseLength cannot
    /// parse throws, so one bad value stops the whole read. The result is also stored in
    /// paragraphFormats before it is returned.
    /// </summary>
    private ParagraphFormat ReadParagraphFormat(OpenXmlCompositeElement pPrElement)
    {
        ParagraphFormat pFormat = new ParagraphFormat();

        Justification jus = pPrElement.GetFirstChild<Justification>();

        // Alignment is set only when the justification element carries a value; otherwise the
        // format's default alignment stays in place.
        if (jus != null && jus.Val != null && jus.Val.HasValue)
        {
            pFormat.Alignment = ConvertAlignment(jus.Val.Value);
        }

        Shading shading = pPrElement.GetFirstChild<Shading>();
        if (shading != null)
        {
            // Transparent is passed as the color to use when the shading gives no usable fill, and
            // the result is cast to Brush.
            pFormat.Background = (Brush)Docx_ToColor(shading.Fill, shading.ThemeFill, shading.ThemeFillShade, shading.ThemeFillTint, Colors.Transparent);
        }

        DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders borders = pPrElement.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders>();
        // Assigned even when no borders element exists: ReadParagraphBorders then returns null, so
        // Borders ends up null instead of an empty border set.
        pFormat.Borders = ReadParagraphBorders(borders);


        KeepLines keepLines = pPrElement.GetFirstChild<KeepLines>();
        // Keep-lines and the other on/off flags below go through BrushParser.ToBool. They are
        // copied only when it yields a value, so an absent flag never overwrites the default.
        bool? keepLinesValue = BrushParser.ToBool(keepLines);
        if (keepLinesValue.HasValue)
            pFormat.KeepLinesTogether = keepLinesValue.Value;

        KeepNext keepNext = pPrElement.GetFirstChild<KeepNext>();
        bool? keepNextValue = BrushParser.ToBool(keepNext);
        if (keepNextValue.HasValue)
            pFormat.KeepWithNext = keepNextValue.Value;

        Indentation indentation = pPrElement.GetFirstChild<Indentation>();
        if (indentation != null)
        {
            // Left, right and the first-line offset are each parsed and stored separately as twip
            // values in the Spacing* properties, so a paragraph may set any subset of them.
            if (indentation.Left != null && indentation.Left.HasValue)
            {
                double twipsLeft;
                if (!TryParseLength(indentation.Left.Value, out twipsLeft))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", indentation.Left.Value));
                }
                pFormat.SpacingAmount = twipsLeft;
            }

            if (indentation.Right != null && indentation.Right.HasValue)
            {
                double twipsRight;
                if (!TryParseLength(indentation.Right.Value, out twipsRight))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", indentation.Right.Value));
                }

                pFormat.SpacingScale = twipsRight;
            }
            // Hanging wins over FirstLine when both are present, because FirstLine is only read in
            // the else branch. A hanging indent is stored negated: a hanging value of 360 twips
            // gives SpacingOffset -360, while a first-line value of 360 gives +360.
            if (indentation.Hanging != null && indentation.Hanging.HasValue)
            {
                double twipsHanging;
                if (!TryParseLength(indentation.Hanging.Value, out twipsHanging))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", indentation.Hanging.Value));
                }

                pFormat.SpacingOffset = -twipsHanging;
            }
            else if (indentation.FirstLine != null && indentation.FirstLine.HasValue)
            {
                double twipsFirstLine;
                if (!TryParseLength(indentation.FirstLine.Value, out twipsFirstLine))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", indentation.FirstLine.Value));
                }

                pFormat.SpacingOffset = twipsFirstLine;
            }
        }

        SpacingBetweenLines spacing = pPrElement.GetFirstChild<SpacingBetweenLines>();
        if (spacing != null)
        {
            if (spacing.Line != null && spacing.Line.HasValue)
            {
                // With no lineRule attribute the rule defaults to Auto, so the line value is read
                // as a multiple in the switch below.
                LineSpacingRuleValues spacingHeightRule = LineSpacingRuleValues.Auto;

                if (spacing.LineRule != null && spacing.LineRule.HasValue)
                {
                    spacingHeightRule = spacing.LineRule.Value;
                }

                double spacingHight;
                if (!TryParseLength(spacing.Line.Value, out spacingHight))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", spacing.Line.Value));
                }
                // For AtLeast and Exact the value is a twip length. For Auto, or any other rule,
                // the value counts 240ths of a line, so 360 becomes LineSpacing.Multiple(1.5) and
                // 240 becomes single spacing.
                switch (spacingHeightRule)
                {
                    case LineSpacingRuleValues.AtLeast:
                        pFormat.LineSpacing = LineSpacing.AtLeast(Length.FromTwipsD(spacingHight));
                        break;
                    case LineSpacingRuleValues.Exact:
                        pFormat.LineSpacing = LineSpacing.Exactly(Length.FromTwipsD(spacingHight));
                        break;
                    default:
                        pFormat.LineSpacing = LineSpacing.Multiple(spacingHight/240.0);
                    break;
                }
            }

            // Space before and after are independent attributes; each becomes a Length in twips
            // only when present.
            if (spacing.Before != null && spacing.Before.HasValue)
            {
                double spacingBefore;
                if (!TryParseLength(spacing.Before.Value, out spacingBefore))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", spacing.Before.Value));
                }

                pFormat.SpaceBefore = Length.FromTwipsD(spacingBefore);
            }

            if (spacing.After != null && spacing.After.HasValue)
            {
                double spacingAfter;
                if (!TryParseLength(spacing.After.Value, out spacingAfter))
                {
                    throw new Exception(String.Format("Could not parse indent left value: \"{0}\"", spacing.After.Value));
                }

                pFormat.SpaceAfter = Length.FromTwipsD(spacingAfter);
            }
        }
        // Numbering is applied after spacing and indentation, and it writes list depth and list
        // definition directly into pFormat.
        NumberingProperties numberingProperties = pPrElement.GetFirstChild<NumberingProperties>();
        if (numberingProperties != null)
        {
            ApplyNumbering(numberingProperties, pFormat);
        }

        MirrorIndents mirrorIndents = pPrElement.GetFirstChild<MirrorIndents>();
        bool? mirrorIndentsValue = BrushParser.ToBool(mirrorIndents);
        if (mirrorIndentsValue.HasValue)
            pFormat.MirrorIndents = mirrorIndentsValue.Value;

        // contextualSpacing suppresses space between paragraphs of the same style; like the other
        // flags it is applied only when ToBool returns a value.
        ContextualSpacing contextualSpacing = pPrElement.GetFirstChild<ContextualSpacing>();
        bool? tempVal1;
        tempVal1= BrushParser.ToBool(contextualSpacing);
        if (tempVal1.HasValue)
            pFormat.NoSpaceBetweenParagraphsOfSameStyle = tempVal1.Value;
        DocumentFormat.OpenXml.Wordprocessing.OutlineLevel outlineLevel = pPrElement.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.OutlineLevel>();
        // Outline levels 0 to 8 are shifted up by one. For example, DOCX level 2 becomes enum
        // value 3. The value 9 is the one mapped to BodyText instead.
        if (outlineLevel != null && outlineLevel.Val != null && outlineLevel.Val.HasValue)
        {
            int value = outlineLevel.Val.Value;
            if (value == 9)
                pFormat.OutlineLevel = Cyledex.Documents.ObjectModel.OutlineLevel.BodyText;
            else
                pFormat.OutlineLevel = (Cyledex.Documents.ObjectModel.OutlineLevel)value + 1; // OutlineLevel enum value is 1-based, but the value from DOCX is 0-based, so add 1
        }

        PageBreakBefore pageBreakBefore = pPrElement.GetFirstChild<PageBreakBefore>();
        bool? pageBreakBeforeValue = BrushParser.ToBool(pageBreakBefore);
        if (pageBreakBeforeValue.HasValue)
            pFormat.PageBreakBefore = pageBreakBeforeValue.Value;

        BiDi biDi = pPrElement.GetFirstChild<BiDi>();
        bool? biDiValue = BrushParser.ToBool(biDi);
        if (biDiValue.HasValue)
            pFormat.RightToLeft = biDiValue.Value;

        DocumentFormat.OpenXml.Wordprocessing.Tabs tabs = pPrElement.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Tabs>();
        if (tabs != null)
        {
            // ReadTabStops returns null when no usable tab stop was found, so TabStops keeps its
            // default instead of becoming an empty collection.
            TabStopCollection tabStops = ReadTabStops(tabs);
            if (tabStops != null)
            {
                pFormat.TabStops = tabStops;
            }
        }

        WidowControl widowControl = pPrElement.GetFirstChild<WidowControl>();
        bool? widowControlValue = BrushParser.ToBool(widowControl);
        if (widowControlValue.HasValue)
            pFormat.WidowControl = widowControlValue.Value;


        // Every call appends here, so reading the same element twice registers two separate format
        // objects.
        this.paragraphFormats.Add(pFormat);

        return pFormat;
    }

    /// <summary>
    /// Both maps to Justify. Any justification value not listed, including ones the object model
    /// has no match for, falls back to Left.
    /// </summary>
    private HorizontalAlignment ConvertAlignment(JustificationValues val)
    {
        switch (val)
        {
            case JustificationValues.Left:
                return HorizontalAlignment.Left;
            case JustificationValues.Right:
                return HorizontalAlignment.Right;
            case JustificationValues.Center:
                return HorizontalAlignment.Center;
            case JustificationValues.Both:
                return HorizontalAlignment.Justify;
            default:
                return HorizontalAlignment.Left;
        }
    }

    /// <summary>
    /// Only TabStop children are read, in document order; other child elements are skipped.
    /// ReadTabStop may reject an entry by returning null, and such entries are left out.
    /// </summary>
    private TabStopCollection ReadTabStops(DocumentFormat.OpenXml.Wordprocessing.Tabs tabs)
    {
        TabStopCollection result = new TabStopCollection();

        for (var i = 0; i < tabs.ChildElements.Count; i++)
            if (tabs.ChildElements[i] is DocumentFormat.OpenXml.Wordprocessing.TabStop)
            {
                Cyledex.Documents.ObjectModel.TabStop? tabStop = ReadTabStop((DocumentFormat.OpenXml.Wordprocessing.TabStop)tabs.ChildElements[i]);
                if (tabStop != null)
                {
                    result.Add(tabStop.Value);
                }
            }


        // An empty result is turned into null so callers can tell "no tab stops" apart from a
        // collection they must apply.
        if (result.Count > 0)
            return result;
        else
            return null;
    }

    /// <summary>
    /// A null input yields null. Otherwise only the sides present in the element are filled. The
    /// four outer sides also keep their distance from the text, which ReadBorderWithSpacing returns
    /// through its out parameter.
    /// </summary>
    private Cyledex.Documents.ObjectModel.ParagraphBorders ReadParagraphBorders(DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders borders)
    {
        if (borders == null)
        {
            return null;
        }

        Cyledex.Documents.ObjectModel.ParagraphBorders result = new Cyledex.Documents.ObjectModel.ParagraphBorders();

        if (borders.LeftBorder != null)
        {
            Length distanceFromText;
            result.Left = ReadBorderWithSpacing(borders.LeftBorder, out distanceFromText);
            result.LeftDistanceFromText = distanceFromText;
        }
        if (borders.TopBorder != null)
        {
            Length distanceFromText;
            result.Top = ReadBorderWithSpacing(borders.TopBorder, out distanceFromText);
            result.TopDistanceFromText = distanceFromText;
        }
        if (borders.RightBorder != null)
        {
            Length distanceFromText;
            result.Right = ReadBorderWithSpacing(borders.RightBorder, out distanceFromText);
            result.RightDistanceFromText = distanceFromText;
        }
        if (borders.BottomBorder != null)
        {
            Length distanceFromText;
            result.Bottom = ReadBorderWithSpacing(borders.BottomBorder, out distanceFromText);
            result.BottomDistanceFromText = distanceFromText;
        }
        // The bar border goes into InsideHorizontal and the between border into Between. Both are
        // read without their spacing.
        if (borders.BarBorder != null)
        {
            result.InsideHorizontal = ReadBorder(borders.BarBorder);
        }
        if (borders.BetweenBorder != null)
        {
            result.Between = ReadBorder(borders.BetweenBorder);
        }
        return result;
    }


    /// <summary>
    /// Reads a border through ReadBorderWithSpacing and drops the distance-from-text value, for
    /// border kinds that have nowhere to store it.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Border ReadBorder(BorderType border)
    {
        Length distance;
        return ReadBorderWithSpacing(border, out distance);
    }

    /// <summary>
    /// Sets list depth and list definition on paragraphFormat from a numPr element. The level and
    /// the numbering id are read independently. A paragraph with only a level gets a ListDepth but
    /// keeps whatever ListDefinition it had.
    /// </summary>
    private void ApplyNumbering(NumberingProperties numberingProperties, ParagraphFormat paragraphFormat)
    {
        int? numberingId = null;
        if (numberingProperties.NumberingId != null && numberingProperties.NumberingId.Val != null && numberingProperties.NumberingId.Val.HasValue)
        {
            numberingId = numberingProperties.NumberingId.Val.Value;
        }

        if (numberingProperties.NumberingLevelReference != null && numberingProperties.NumberingLevelReference.Val != null && numberingProperties.NumberingLevelReference.Val.HasValue)
        {
            int listLevel = numberingProperties.NumberingLevelReference.Val.Value;
            // The level index is cast straight to ListDepth with no range check, so level 0
            // becomes ListDepth value 0.
            paragraphFormat.ListDepthValue = (ListDepth)listLevel;
        }

        List list = null;

        // When no numId is given, ListDefinition is left untouched. An id of 0 explicitly clears
        // it.
        if (numberingId != null)
        {
            if (numberingId.Value != 0)
            {
                // A nonzero id is looked up in listsById first. Only on a miss does CreateList
                // build the definition for that id.
                if (!this.listsById.TryGetValue(numberingId.Value, out list))
                {
                    list = CreateList(numberingId.Value);
                }

                paragraphFormat.ListDefinition = list;
            }
            else
            {
                paragraphFormat.ListDefinition = null; // List was removed on this paragraph
            }
        }
    }

    /// <summary>
    /// Builds a TableFormat from a tblPr-like element. Each property is copied only when its
    /// element is present and converts to a value; absent ones keep the TableFormat defaults.
    /// Unlike ReadParagraphFormat, this method adds the result to no collection.
    /// </summary>
    private TableFormat ReadTableFormat(OpenXmlCompositeElement tablePrElement)
    {
        TableFormat tFormat = new TableFormat();

        TableJustification justification = tablePrElement.GetFirstChild<TableJustification>();
        if (justification != null && justification.Val != null && justification.Val.HasValue)
        {
            tFormat.Alignment = ConvertRowAlignment(justification.Val.Value);
        }
        // The column band size, and the row band size further down, are cast to int as stored.
        TableStyleColumnBandSize tableStyleColumnBandSize = tablePrElement.GetFirstChild<TableStyleColumnBandSize>();
        if (tableStyleColumnBandSize != null && tableStyleColumnBandSize.Val != null && tableStyleColumnBandSize.Val.HasValue)
        {
            tFormat.ColumnBandSize = (int)tableStyleColumnBandSize.Val.Value;
        }
        Shading shading = tablePrElement.GetFirstChild<Shading>();
        if (shading != null)
        {
            tFormat.Background = ConvertShading(shading);
        }

        DocumentFormat.OpenXml.Wordprocessing.TableBorders borders = tablePrElement.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableBorders>();
        if (borders != null)
        {
            tFormat.Borders = ConvertTableBorders(borders);
        }

        // ConvertDefaultCellPadding is called even when the margin element is missing. A null
        // result leaves DefaultCellPadding unchanged.
        TableCellMarginDefault defaultCellMarin = tablePrElement.GetFirstChild<TableCellMarginDefault>();
        TableCellPadding cellPadding = ConvertDefaultCellPadding(defaultCellMarin);
        if (cellPadding != null)
        {
            tFormat.DefaultCellPadding = cellPadding;
        }

        DocumentFormat.OpenXml.Wordprocessing.TableCellSpacing cellSpacing = tablePrElement.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableCellSpacing>();
        // Cell spacing is turned into a Length by BrushParser.ToLength; it is copied only when a
        // length comes back.
        Length? length = BrushParser.ToLength(cellSpacing);
        if (length != null)
        {
            tFormat.CellSpacing = length.Value;
        }

        TableIndentation indentation = tablePrElement.GetFirstChild<TableIndentation>();
        // ConvertTableIndent also receives a possibly null element, and LeftIndentation is set
        // only when it returns a length.
        Length? indent = ConvertTableIndent(indentation);
        {
            if (indent != null) tFormat.LeftIndentation = indent.Value;
        }

        DocumentFormat.OpenXml.Wordprocessing.TableWidth width = tablePrElement.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableWidth>();
        // The preferred width is applied only when ConvertTableWidth produces a value, so a
        // missing or unconvertible tblW keeps the default width.
        Cyledex.Documents.ObjectModel.Tables.TableWidth? tableWidth = ConvertTableWidth(width);
        if (tableWidth != null)
        {
            tFormat.PreferredWidth = tableWidth.Value;
        }

        TableStyleRowBandSize tableRowBandSize = tablePrElement.GetFirstChild<TableStyleRowBandSize>();
        if (tableRowBandSize != null && tableRowBandSize.Val!=null && tableRowBandSize.Val.HasValue)
        {
            tFormat.RowBandSize = (int)tableRowBandSize.Val.Value;
        }

        return tFormat;
    }
}
