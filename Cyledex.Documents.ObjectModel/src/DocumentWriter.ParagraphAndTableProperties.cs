/*
 * Converts the object model's paragraph and table formatting into Open XML WordprocessingML
 * property elements for the DocumentWriter class. Each converter reads values through TryGetValue
 * on a format object and builds the matching element only from values that are present, returning
 * null when there is nothing to write. Paragraph converters cover outline level, alignment,
 * numbering, borders, shading and tab stops. The table, row, style and conditional converters all
 * feed one TableFormat through the same shading, border, cell-margin and Create* helpers.
 * Numbering lookups go through the shared numberingInstances map and fall back to CreateNumbering.
 */
using Cyledex.Documents.ObjectModel;
using Tables = Cyledex.Documents.ObjectModel.Tables;

internal sealed partial class DocumentWriter
{
    /// <summary>
    /// Returns null both when the outline level is not present on the format and when it is
    /// explicitly None, so the element is written only for a real level.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.OutlineLevel ConvertOutlineLevel(ParagraphFormat style)
    {
        OutlineLevel lvl;
        if (!style.TryGetValue(ParagraphFormat.OutlineLevelProperty, out lvl))
            return null;

        // The written value is the enum's integer value minus one; for example, a level whose
        // integer value is 3 is written as 2.
        if (lvl != OutlineLevel.None)
        {
            return new DocumentFormat.OpenXml.Wordprocessing.OutlineLevel { Val = (int) lvl - 1 };
        }
        return null;
    }

    /// <summary>
    /// Returns null only when no alignment is present; any present value produces an element.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.Justification ConvertJustification(ParagraphFormat style)
    {
        HorizontalAlignment hart;
        if (style.TryGetValue(ParagraphFormat.AlignmentProperty, out hart))
        {
            // Justify maps to the WordprocessingML value Both. Left, and any enum value not listed
            // here, falls through to the default and is written as Left.
            switch (hart)
            {
                case HorizontalAlignment.Center:
                    return new DocumentFormat.OpenXml.Wordprocessing.Justification
                    {
                        Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Center
                    };
                case HorizontalAlignment.Justify:
                    return new DocumentFormat.OpenXml.Wordprocessing.Justification
                    {
                        Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Both
                    };
                case HorizontalAlignment.Right:
                    return new DocumentFormat.OpenXml.Wordprocessing.Justification
                    {
                        Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Right
                    };
                default:
                    return new DocumentFormat.OpenXml.Wordprocessing.Justification
                    {
                        Val = DocumentFormat.OpenXml.Wordprocessing.JustificationValues.Left
                    };
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the numbering reference for a paragraph: a numbering instance id paired with the
    /// level index within that list.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.NumberingProperties ConvertNumberingProperties(ParagraphFormat styleParagraphStyle)
    {
        ListLevel level;
        // An absent list level means the format says nothing about numbering, so no element is
        // written.
        if (!styleParagraphStyle.TryGetValue(ParagraphFormat.ListLevelProperty, out level))
            return null;

        // A level that is present but null is written as numbering id 0 and level 0, which
        // WordprocessingML treats as "no numbering". This lets a paragraph switch off numbering it
        // would otherwise inherit, instead of simply leaving numbering unspecified.
        if (level == null)
            return new DocumentFormat.OpenXml.Wordprocessing.NumberingProperties
                       {
                           NumberingId = new DocumentFormat.OpenXml.Wordprocessing.NumberingId {Val = 0},
                           NumberingLevelReference =
                               new DocumentFormat.OpenXml.Wordprocessing.NumberingLevelReference {Val = 0}
                       };
        
        // The level's Parent is cast to List and used as the key into numberingInstances. A list
        // with no cached entry gets its instance from CreateNumbering, so paragraphs that share a
        // list share one NumberID.
        DocumentFormat.OpenXml.Wordprocessing.NumberingInstance instance;
        if (!numberingInstances.TryGetValue((List)level.Parent, out instance))
            instance = CreateNumbering((List)level.Parent);
        
        int id = instance.NumberID;

        // Depth is cast to int and used directly as the level reference. For example, depth 2 in a
        // list whose instance has NumberID 5 produces numId 5 and ilvl 2.
        return new DocumentFormat.OpenXml.Wordprocessing.NumberingProperties
                   {
                       NumberingId = new DocumentFormat.OpenXml.Wordprocessing.NumberingId {Val = id},
                       NumberingLevelReference = new DocumentFormat.OpenXml.Wordprocessing.NumberingLevelReference {Val = (int)level.Depth}
                   };
    }

    /// <summary>
    /// Returns null when borders are absent or null, and also when none of the sides checked below
    /// is set.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders ConvertParagraphBorders(ParagraphFormat style)
    {
        ParagraphBorders borders;
        if (!style.TryGetValue(ParagraphFormat.BordersProperty, out borders) || borders == null)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders tableBorders = null;

        // The any-side test reads the format's Borders property. The per-side blocks that follow
        // read the borders value obtained from TryGetValue.
        if (style.Borders.Left.GetIsSet() || style.Borders.Top.GetIsSet() || style.Borders.Right.GetIsSet() ||
            style.Borders.Bottom.GetIsSet() || style.Borders.InsideHorizontal.GetIsSet() || style.Borders.Between.GetIsSet())
        {
            tableBorders = new DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders();
            if (borders.Left.GetIsSet())
            {
                tableBorders.LeftBorder = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder();
                ApplyBorder(borders.Left, borders.LeftDistanceFromText, tableBorders.LeftBorder);
            }
            if (borders.Top.GetIsSet())
            {
                tableBorders.TopBorder = new DocumentFormat.OpenXml.Wordprocessing.TopBorder();
                ApplyBorder(borders.Top, borders.TopDistanceFromText, tableBorders.TopBorder);
            }
            if (borders.Right.GetIsSet())
            {
                tableBorders.RightBorder = new DocumentFormat.OpenXml.Wordprocessing.RightBorder();
                ApplyBorder(borders.Right, borders.RightDistanceFromText, tableBorders.RightBorder);
            }
            if (borders.Bottom.GetIsSet())
            {
                tableBorders.BottomBorder = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder();
                ApplyBorder(borders.Bottom, borders.BottomDistanceFromText, tableBorders.BottomBorder);
            }
            // InsideHorizontal is written as a BarBorder element. Both it and Between get a zero
            // distance from text, unlike the four outer sides, which carry their own distances.
            if (borders.InsideHorizontal.GetIsSet())
            {
                tableBorders.BarBorder = new DocumentFormat.OpenXml.Wordprocessing.BarBorder();
                ApplyBorder(borders.InsideHorizontal, Length.Zero, tableBorders.BarBorder);
            }
            if (borders.Between.GetIsSet())
            {
                tableBorders.BetweenBorder = new DocumentFormat.OpenXml.Wordprocessing.BetweenBorder();
                ApplyBorder(borders.Between, Length.Zero, tableBorders.BetweenBorder);
            }
        }

        // Returning null when no side produced a child keeps an empty pBdr element out of the
        // output.
        if (tableBorders != null && tableBorders.ChildElements.Count > 0)
            return tableBorders;

        return null;
    }

    /// <summary>
    /// The fill is the string form of the color GetColor derives from the brush; a null or absent
    /// background produces no shading element.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.Shading ConvertParagraphShading(ParagraphFormat style)
    {
        Brush brush;
        if (!style.TryGetValue(ParagraphFormat.BackgroundProperty, out brush) || brush == null)
            return null;

        return new DocumentFormat.OpenXml.Wordprocessing.Shading { Fill = GetColor(brush).ToString() };
    }

    private DocumentFormat.OpenXml.Wordprocessing.Tabs ConvertTabs(ParagraphFormat style)
    {
        TabStopCollection tabStops;
        // Absent, null or empty tab collections all return null, so an empty Tabs element is never
        // written.
        if (!style.TryGetValue(ParagraphFormat.TabStopsProperty, out tabStops) || tabStops == null || tabStops.Count == 0)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.Tabs retval = new DocumentFormat.OpenXml.Wordprocessing.Tabs();

        DocumentFormat.OpenXml.Wordprocessing.TabStop tab;
        foreach (var tabStop in tabStops)
        {
            // The tab is appended before its attributes are set. This is harmless because the same
            // object is then filled in place.
            tab = new DocumentFormat.OpenXml.Wordprocessing.TabStop();
            retval.AppendChild(tab);

            // A leader of None leaves the leader attribute unset. The inner default branch writes
            // an explicit None only for enum values other than Dot, Hyphen and Underscore.
            if (tabStop.Leader != TabStopLeader.None)
            {
                switch (tabStop.Leader)
                {
                    case TabStopLeader.Dot: tab.Leader = DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues.Dot;
                        break;
                    case TabStopLeader.Hyphen: tab.Leader = DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues.Hyphen;
                        break;
                    case TabStopLeader.Underscore: tab.Leader = DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues.Underscore;
                        break;
                    default: tab.Leader = DocumentFormat.OpenXml.Wordprocessing.TabStopLeaderCharValues.None;
                        break;
                }
            }

            // List alignment is written as the WordprocessingML Number tab type. Any unrecognised
            // alignment falls back to Left.
            switch (tabStop.Alignment)
            {
                case TabStopAlignment.Left: tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Left;
                    break;
                case TabStopAlignment.Right: tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Right;
                    break;
                case TabStopAlignment.Center: tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Center;
                    break;
                case TabStopAlignment.Decimal: tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Decimal;
                    break;
                case TabStopAlignment.Bar: tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Bar;
                    break;
                case TabStopAlignment.List: tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Number;
                    break;
                default:
                    tab.Val = DocumentFormat.OpenXml.Wordprocessing.TabStopValues.Left;
                    break;
            }

            // The position is converted to twips (1440 per inch) and cast to int, which drops any
            // fractional part. For example, 0.5 inch becomes 720.
            tab.Position = (int)tabStop.Position.ToTwips();
        }

        return retval;
    }

    /// <summary>
    /// Builds tblPr for a table from its style reference, its conditional-formatting flags and its
    /// optional TableFormat.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableProperties ConvertTableProperties(Tables.Table style)
    {
        DocumentFormat.OpenXml.Wordprocessing.TableProperties tmp = new DocumentFormat.OpenXml.Wordprocessing.TableProperties();

        if (style.Style != null)
            tmp.TableStyle = new DocumentFormat.OpenXml.Wordprocessing.TableStyle { Val = GetStyleId(style.Style) };

        // A TableLook is always attached, so every table carries its look flags even when no
        // TableFormat is present.
        DocumentFormat.OpenXml.Wordprocessing.TableLook tableLook = new DocumentFormat.OpenXml.Wordprocessing.TableLook();
        tmp.TableLook = tableLook;
        // cfu is a flag set; each flag is tested by masking. FirstRow, LastRow, FirstColumn and
        // LastColumn are written as on when the flag is present.
        Tables.TableStyleConditionalFormattingUsage cfu = style.ConditionalFormattingUsage;
        tableLook.FirstRow = new DocumentFormat.OpenXml.OnOffValue((cfu & Tables.TableStyleConditionalFormattingUsage.FirstRow) > 0);
        tableLook.LastRow = new DocumentFormat.OpenXml.OnOffValue((cfu & Tables.TableStyleConditionalFormattingUsage.LastRow) > 0);
        tableLook.FirstColumn = new DocumentFormat.OpenXml.OnOffValue((cfu & Tables.TableStyleConditionalFormattingUsage.FirstColumn) > 0);
        tableLook.LastColumn = new DocumentFormat.OpenXml.OnOffValue((cfu & Tables.TableStyleConditionalFormattingUsage.LastColumn) > 0);
        // The banding attributes are negated, so they are on when the banding flag is absent. For
        // example, cfu = FirstRow | BandedRows gives FirstRow on, NoHorizontalBand off and
        // NoVerticalBand on.
        tableLook.NoHorizontalBand = new DocumentFormat.OpenXml.OnOffValue((cfu & Tables.TableStyleConditionalFormattingUsage.BandedRows) == 0);
        tableLook.NoVerticalBand = new DocumentFormat.OpenXml.OnOffValue((cfu & Tables.TableStyleConditionalFormattingUsage.BandedColumns) == 0);

        Tables.TableFormat tableFormat;
        // Each helper returns null when its value is absent. Assigning null leaves that child
        // element out, so only present values appear under tblPr.
        if (style.TryGetValue(Tables.Table.TableFormatProperty, out tableFormat) && tableFormat != null)
        {
            tmp.Shading = ConvertTableShading(tableFormat);
            tmp.TableBorders = ConvertTableBorders(tableFormat);
            tmp.TableCellMarginDefault = ConvertTableCellMarginDefault(tableFormat);
            tmp.TableCellSpacing = CreateTableCellSpacing(tableFormat);
            tmp.TableIndentation = CreateTableIndentation(tableFormat);
            tmp.TableJustification = CreateTableJustification(tableFormat);
            tmp.TableWidth = CreateTableWidth(tableFormat);
        }

        if (tmp.ChildElements.Count > 0)
            return tmp;

        return null;
    }

    /// <summary>
    /// Writes a row's table-level overrides as tblPrEx, using the same helpers as
    /// ConvertTableProperties but reading the row's TableFormatOverridesProperty.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions ConvertTableRowProperties(Tables.TableRow style)
    {
        DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions tmp = new DocumentFormat.OpenXml.Wordprocessing.TablePropertyExceptions();

        Tables.TableFormat tableFormat;
        if (style.TryGetValue(Tables.TableRow.TableFormatOverridesProperty, out tableFormat) && tableFormat != null)
        {
            tmp.Shading = ConvertTableShading(tableFormat);
            tmp.TableBorders = ConvertTableBorders(tableFormat);
            tmp.TableCellMarginDefault = ConvertTableCellMarginDefault(tableFormat);
            tmp.TableCellSpacing = CreateTableCellSpacing(tableFormat);
            tmp.TableIndentation = CreateTableIndentation(tableFormat);
            tmp.TableJustification = CreateTableJustification(tableFormat);
            tmp.TableWidth = CreateTableWidth(tableFormat);
        }

        // With no overrides, or overrides whose helpers all return null, nothing is attached and
        // the method returns null, so the row gets no tblPrEx.
        if (tmp.ChildElements.Count > 0)
            return tmp;

        return null;
    }

    /// <summary>
    /// Builds tblPr for a table style definition. Unlike the per-table converter it writes no
    /// TableLook or width, but it adds the row and column band sizes.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties ConvertTableStyleProperties(Tables.TableFormat tableFormat)
    {
        DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties retval = new DocumentFormat.OpenXml.Wordprocessing.StyleTableProperties();

        retval.Shading = ConvertTableShading(tableFormat);
        retval.TableBorders = ConvertTableBorders(tableFormat);
        retval.TableBorders = ConvertTableBorders(tableFormat);
        retval.TableCellMarginDefault = ConvertTableCellMarginDefault(tableFormat);
        retval.TableCellSpacing = CreateTableCellSpacing(tableFormat);
        retval.TableIndentation = CreateTableIndentation(tableFormat);
        retval.TableJustification = CreateTableJustification(tableFormat);
        retval.TableStyleColumnBandSize = CreateColumnBandSize(tableFormat);
        retval.TableStyleRowBandSize = CreateRowBandSize(tableFormat);

        // Returns null when every helper returned null, so a style with no table-level values gets
        // no tblPr.
        if (retval.ChildElements.Count > 0)
            return retval;

        return null;
    }

    /// <summary>
    /// The conditional-formatting variant carries the same set as the style version, minus the band
    /// sizes.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableProperties ConvertTableStyleConditionalProperties(Tables.TableFormat tableFormat)
    {
        DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableProperties retval = new DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableProperties();

        retval.Shading = ConvertTableShading(tableFormat);
        retval.TableBorders = ConvertTableBorders(tableFormat);
        retval.TableBorders = ConvertTableBorders(tableFormat);
        retval.TableCellMarginDefault = ConvertTableCellMarginDefault(tableFormat);
        retval.TableCellSpacing = CreateTableCellSpacing(tableFormat);
        retval.TableIndentation = CreateTableIndentation(tableFormat);
        retval.TableJustification = CreateTableJustification(tableFormat);

        if (retval.ChildElements.Count > 0)
            return retval;

        return null;
    }

    /// <summary>
    /// Same conversion as ConvertParagraphShading, but it reads the TableFormat background
    /// property.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.Shading ConvertTableShading(Tables.TableFormat style)
    {
        Brush brush;
        if (!style.TryGetValue(Tables.TableFormat.BackgroundProperty, out brush) || brush == null)
            return null;

        return new DocumentFormat.OpenXml.Wordprocessing.Shading { Fill = GetColor(brush).ToString() };
    }

    /// <summary>
    /// Each side is written only when IsSet reports the property as set on the borders object.
    /// Every side uses a zero distance from text, and inside vertical borders are also supported
    /// here.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableBorders ConvertTableBorders(Tables.TableFormat style)
    {
        Tables.TableBorders tableBorders;
        if (!style.TryGetValue(Tables.TableFormat.BordersProperty, out tableBorders) || tableBorders == null)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.TableBorders retval = new DocumentFormat.OpenXml.Wordprocessing.TableBorders();

        if (tableBorders.IsSet(Tables.TableBorders.LeftProperty))
        {
            retval.LeftBorder = new DocumentFormat.OpenXml.Wordprocessing.LeftBorder();
            ApplyBorder(tableBorders.Left, Length.Zero, retval.LeftBorder);
        }
        if (tableBorders.IsSet(Tables.TableBorders.TopProperty))
        {
            retval.TopBorder = new DocumentFormat.OpenXml.Wordprocessing.TopBorder();
            ApplyBorder(tableBorders.Top, Length.Zero, retval.TopBorder);
        }
        if (tableBorders.IsSet(Tables.TableBorders.RightProperty))
        {
            retval.RightBorder = new DocumentFormat.OpenXml.Wordprocessing.RightBorder();
            ApplyBorder(tableBorders.Right, Length.Zero, retval.RightBorder);
        }
        if (tableBorders.IsSet(Tables.TableBorders.BottomProperty))
        {
            retval.BottomBorder = new DocumentFormat.OpenXml.Wordprocessing.BottomBorder();
            ApplyBorder(tableBorders.Bottom, Length.Zero, retval.BottomBorder);
        }
        if (tableBorders.IsSet(Tables.TableBorders.InsideHorizontalProperty))
        {
            retval.InsideHorizontalBorder = new DocumentFormat.OpenXml.Wordprocessing.InsideHorizontalBorder();
            ApplyBorder(tableBorders.InsideHorizontal, Length.Zero, retval.InsideHorizontalBorder);
        }
        if (tableBorders.IsSet(Tables.TableBorders.InsideVerticalProperty))
        {
            retval.InsideVerticalBorder = new DocumentFormat.OpenXml.Wordprocessing.InsideVerticalBorder();
            ApplyBorder(tableBorders.InsideVertical, Length.Zero, retval.InsideVerticalBorder);
        }

        // When no side is set, null is returned so an empty tblBorders element is not written.
        if (retval.ChildElements.Count > 0)
            return retval;

        return null;
    }

    /// <summary>
    /// Converts the default cell padding into tblCellMar. Each side that is present becomes a
    /// margin measured in twips with the Dxa unit.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableCellMarginDefault ConvertTableCellMarginDefault(Tables.TableFormat style)
    {
        Tables.TableCellPadding cellPadding;
        if (!style.TryGetValue(Tables.TableFormat.DefaultCellPaddingProperty, out cellPadding) || cellPadding == null)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.TableCellMarginDefault retval = new DocumentFormat.OpenXml.Wordprocessing.TableCellMarginDefault();

        Length length;
        // Left padding is written as StartMargin and right padding as EndMargin. Widths are
        // formatted with the invariant culture, so a fractional value such as 144.5 keeps a period
        // as its decimal separator whatever the thread culture. For example, 0.1 inch of padding
        // is written as 144.
        if (cellPadding.TryGetValue(Tables.TableCellPadding.LeftPaddingProperty, out length))
            retval.StartMargin = new DocumentFormat.OpenXml.Wordprocessing.StartMargin { Type = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture) };

        if (cellPadding.TryGetValue(Tables.TableCellPadding.TopPaddingProperty, out length))
            retval.TopMargin = new DocumentFormat.OpenXml.Wordprocessing.TopMargin { Type = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture) };

        if (cellPadding.TryGetValue(Tables.TableCellPadding.RightPaddingProperty, out length))
            retval.EndMargin = new DocumentFormat.OpenXml.Wordprocessing.EndMargin { Type = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture) };

        if (cellPadding.TryGetValue(Tables.TableCellPadding.BottomPaddingProperty, out length))
            retval.BottomMargin = new DocumentFormat.OpenXml.Wordprocessing.BottomMargin { Type = DocumentFormat.OpenXml.Wordprocessing.TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture) };

        // Padding that is present but has no sides set produces no children, so null is returned.
        if (retval.ChildElements.Count > 0)
            return retval;

        return null;
    }
}
