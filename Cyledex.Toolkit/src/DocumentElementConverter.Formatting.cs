/*
 * Converts the toolkit's character, paragraph and table formatting objects into Open XML
 * WordprocessingML property elements for the partial class DocumentElementConverter. Each Create
 * or Build method reads one property with TryGetValue3 and returns null when the property is
 * unset, so the caller can assign the result directly and leave the element out. ApplyBorder is
 * the common step that turns a toolkit Border into the attributes of any Open XML BorderType;
 * paragraph borders and table borders both go through it. CreateNumberingProperties reads and may
 * extend the converter's numberingInstances map, which links each toolkit List to its numbering
 * instance. Table, row-override, style and conditional properties are built by the same set of
 * table helpers.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using Documents = Cyledex.Toolkit.Documents;
using Underline = DocumentFormat.OpenXml.Wordprocessing.Underline;
using OutlineLevel = DocumentFormat.OpenXml.Wordprocessing.OutlineLevel;
using ParagraphBorders = DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders;
using TabStop = DocumentFormat.OpenXml.Wordprocessing.TabStop;
using TableBorders = DocumentFormat.OpenXml.Wordprocessing.TableBorders;
using TableStyle = DocumentFormat.OpenXml.Wordprocessing.TableStyle;
using Border = Cyledex.Toolkit.Documents.Border;
using BorderStyle = Cyledex.Toolkit.Documents.BorderStyle;
using Color = Cyledex.Toolkit.Documents.Color;
using HorizontalAlignment = Cyledex.Toolkit.Documents.HorizontalAlignment;
using Table = Cyledex.Toolkit.Documents.Tables.Table;
using TableRow = Cyledex.Toolkit.Documents.Tables.TableRow;
using TableLook = DocumentFormat.OpenXml.Wordprocessing.TableLook;
using TableStyleConditionalFormattingUsage = Cyledex.Toolkit.Documents.Tables.TableStyleConditionalFormattingUsage;

internal sealed partial class DocumentElementConverter
{
    #region Character formatting

    /// <summary>
    /// Builds run character spacing (w:spacing) from CharacterSpacingProperty, converting the
    /// Length with ToTwips; returns null when the property is unset.
    /// </summary>
    private Spacing CreateSpacing(CharacterFormat cf)
    {
        Length spacing;
        if (!cf.TryGetValue3(CharacterFormat.CharacterSpacingProperty, out spacing))
            return null;

        return new Spacing
        {
            Val = (Int32Value)spacing.ToTwips()
        };
    }

    /// <summary>
    /// Only Subscript and Superscript produce an element; any other position, and an unset
    /// property, returns null, so no vertAlign element is written.
    /// </summary>
    private VerticalTextAlignment CreateVerticalTextAlignment(CharacterFormat cf)
    {
        CharacterVerticalPosition vp;
        if (cf.TryGetValue3(CharacterFormat.CharacterVerticalPositionProperty, out vp))
        {
            switch (vp)
            {
                case CharacterVerticalPosition.Subscript:
                    return new VerticalTextAlignment { Val = VerticalPositionValues.Subscript };
                case CharacterVerticalPosition.Superscript:
                    return new VerticalTextAlignment { Val = VerticalPositionValues.Superscript };
                default:
                    return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null only when UnderlineTypeProperty is unset. A set value of None still yields an
    /// element with Val None, which can switch off an underline that a style would otherwise
    /// inherit.
    /// </summary>
    private Underline CreateUnderline(CharacterFormat cf)
    {
        UnderlineType ut;
        if (!cf.TryGetValue3(CharacterFormat.UnderlineTypeProperty, out ut))
            return null;

        Underline ul = new Underline();
        switch (ut)
        {
            case UnderlineType.None:
                ul.Val = UnderlineValues.None;
                break;
            case UnderlineType.Dashed:
                ul.Val = UnderlineValues.Dash;
                break;
            case UnderlineType.DotDash:
                ul.Val = UnderlineValues.DotDash;
                break;
            case UnderlineType.DotDotDash:
                ul.Val = UnderlineValues.DotDotDash;
                break;
            case UnderlineType.Dotted:
                ul.Val = UnderlineValues.Dotted;
                break;
            case UnderlineType.Double:
                ul.Val = UnderlineValues.Double;
                break;
            case UnderlineType.DoubleWave:
                ul.Val = UnderlineValues.WavyDouble;
                break;
            case UnderlineType.Single:
                ul.Val = UnderlineValues.Single;
                break;
            case UnderlineType.Wave:
                ul.Val = UnderlineValues.Wave;
                break;
            // Any underline type without its own case falls back to a single underline.
            default:
                ul.Val = UnderlineValues.Single;
                break;
        }

        // The underline color is written only when a non-null brush is set; GetBrushColor resolves
        // the brush to one color and ToHexNoAlpha writes it without its alpha channel.
        Brush brush;
        if (cf.TryGetValue3(CharacterFormat.UnderlineBrushProperty, out brush) && brush != null)
        {
            Color color = GetBrushColor(brush);
            ul.Color = color.ToHexNoAlpha();
        }

        return ul;
    }
    #endregion Character formatting

    /// <summary>
    /// Fills an existing BorderType (left, top, bar, inside and so on) in place, so one routine
    /// serves paragraph and table borders. Border.None returns at once with Val Nil and sets no
    /// color, spacing or size.
    /// </summary>
    private void ApplyBorder(Border border, Length borderDistanceFromText, BorderType bt)
    {
        if (border == Border.None)
        {
            bt.Val = BorderValues.Nil;
            return;
        }

        bt.Color = border.Color.ToHexNoAlpha();
        // Spacing is written only when the distance is non-zero. The Points value is cast to uint,
        // so a fractional distance such as 4.75 points would become 4.
        if (borderDistanceFromText != Length.Zero)
        {
            bt.Space = (UInt32Value)(uint)borderDistanceFromText.Points;
        }
        
        // NoneWithoutTableBorder is written as Nil, the same value the early return uses for
        // Border.None.
        if( border == Border.NoneWithoutTableBorder )
        {
            bt.Val = BorderValues.Nil;
        }
        else if ( border == Border.None )
        {
            bt.Val = BorderValues.None;
        }
        else
        {
            switch (border.Style)
            {
                case BorderStyle.Dashed:
                    bt.Val = BorderValues.Dashed;
                    break;

                case BorderStyle.DotDash:
                    bt.Val = BorderValues.DotDash;
                    break;

                case BorderStyle.DotDotDash:
                    bt.Val = BorderValues.DotDotDash;
                    break;

                case BorderStyle.Dotted:
                    bt.Val = BorderValues.Dotted;
                    break;

                case BorderStyle.Double:
                    bt.Val = BorderValues.Double;
                    break;

                case BorderStyle.DoubleWave:
                    bt.Val = BorderValues.DoubleWave;
                    break;

                case BorderStyle.Single:
                    bt.Val = BorderValues.Single;
                    break;

                case BorderStyle.Triple:
                    bt.Val = BorderValues.Triple;
                    break;

                case BorderStyle.Wave:
                    bt.Val = BorderValues.Wave;
                    break;

                // Any style without its own case is written as None, which hides the border even
                // though color and size are still set.
                default:
                    bt.Val = BorderValues.None;
                    break;
            }
        }            
        // Width is converted with ToEighthPoints and cast to uint for the sz attribute; for
        // example, a 1.5-point width gives 12.
        bt.Size = (UInt32Value)(uint)border.Width.ToEighthPoints();
    }

    #region ParagraphFormatting

    /// <summary>
    /// BodyText maps to level 9, the WordprocessingML value for body text. Every other level is
    /// shifted down by one, so a level whose integer value is 1 is written as 0.
    /// </summary>
    private OutlineLevel CreateOutlineLevel(ParagraphFormat pf)
    {
        Documents.OutlineLevel ol;
        if (!pf.TryGetValue3(ParagraphFormat.ParagraphOutlineLevelProperty, out ol))
            return null;
        if (ol == Documents.OutlineLevel.BodyText)
            return new OutlineLevel { Val = 9 };
        return new OutlineLevel { Val = (int)ol - 1 };
    }

    /// <summary>
    /// Justify maps to Both. Left and any value without its own case map to Left; an unset property
    /// returns null.
    /// </summary>
    private Justification CreateJustification(ParagraphFormat pf)
    {
        HorizontalAlignment ha;
        if (pf.TryGetValue3(ParagraphFormat.ParagraphAlignmentProperty, out ha))
        {
            switch (ha)
            {
                case HorizontalAlignment.Center:
                    return new Justification() { Val = JustificationValues.Center };
                case HorizontalAlignment.Justify:
                    return new Justification() { Val = JustificationValues.Both };
                case HorizontalAlignment.Right:
                    return new Justification() { Val = JustificationValues.Right };
                default:
                    return new Justification() { Val = JustificationValues.Left };
            }
        }
        return null;
    }

    /// <summary>
    /// A set but null list level is written as numId 0 with ilvl 0, which in WordprocessingML
    /// removes numbering from the paragraph, for example numbering it would inherit from a style.
    /// </summary>
    private NumberingProperties CreateNumberingProperties(ParagraphFormat pf)
    {
        ListLevel ll;
        if (!pf.TryGetValue3(ParagraphFormat.ParagraphListLevelProperty, out ll))
            return null;

        if (ll == null)
        {
            return new NumberingProperties()
            {
                NumberingId = new NumberingId { Val = 0 },
                NumberingLevelReference = new NumberingLevelReference { Val = 0 }
            };
        }

        // The numbering id comes from the numbering instance of the level's parent List. When
        // numberingInstances has no entry for that List, CreateNumberingInstance is called first,
        // so every list level resolves to a numId.
        Int32 nid;
        NumberingInstance ni;
        if (!numberingInstances.TryGetValue((List)ll.GetParentObject(), out ni))
            ni = CreateNumberingInstance((List)ll.GetParentObject());

        nid = ni.NumberID.Value;
        // The list level's Depth becomes the ilvl reference, so depth 2 is written as ilvl 2
        // within that numbering instance.
        return new NumberingProperties()
        {
            NumberingId = new NumberingId { Val = nid },
            NumberingLevelReference = new NumberingLevelReference() { Val = (int)ll.Depth }
        };
    }

    /// <summary>
    /// A paragraph with the property set but null returns null. The chain below also returns null
    /// when none of the six borders read through pf.Borders is visible, so an all-invisible set
    /// adds no pBdr element.
    /// </summary>
    private ParagraphBorders CreateParagraphBorders(ParagraphFormat pf)
    {
        Documents.ParagraphBorders pb;
        if (!pf.TryGetValue3(ParagraphFormat.ParagraphBordersProperty, out pb) || pb == null)
            return null;

        Border border = pf.Borders.Left;
        if (!border.IsVisible())
        {
            border = pf.Borders.Top;
            if (!border.IsVisible())
            {
                border = pf.Borders.Right;
                if (!border.IsVisible())
                {
                    border = pf.Borders.Bottom;
                    if (!border.IsVisible())
                    {
                        border = pf.Borders.InsideHorizontal;
                        if (!border.IsVisible())
                        {
                            border = pf.Borders.Between;
                            if (!border.IsVisible())
                                return null;
                        }
                    }
                }
            }
        }

        // Only visible borders are added, each with its distance from text taken from the matching
        // side of pb.
        ParagraphBorders pbs = new ParagraphBorders();

        border = pb.Left;
        if (border.IsVisible())
        {
            pbs.LeftBorder = new LeftBorder();
            ApplyBorder(pb.Left, pb.LeftDistanceFromText, pbs.LeftBorder);
        }
        
        border = pb.Top;
        if (border.IsVisible())
        {
            pbs.TopBorder = new TopBorder();
            ApplyBorder(pb.Top, pb.TopDistanceFromText, pbs.TopBorder);
        }
        
        border = pb.Right;
        if (border.IsVisible())
        {
            pbs.RightBorder = new RightBorder();
            ApplyBorder(pb.Right, pb.RightDistanceFromText, pbs.RightBorder);
        }
        
        border = pb.Bottom;
        if (border.IsVisible())
        {
            pbs.BottomBorder = new BottomBorder();
            ApplyBorder(pb.Bottom, pb.BottomDistanceFromText, pbs.BottomBorder);
        }
        
        // InsideHorizontal is written as a bar border and gets no text distance.
        border = pb.InsideHorizontal;
        if (border.IsVisible())
        {
            pbs.BarBorder = new BarBorder();
            ApplyBorder(pb.InsideHorizontal, Length.Zero, pbs.BarBorder);
        }
        
        // The between border, drawn between paragraphs that share these borders, also gets no text
        // distance.
        border = pb.Between;
        if (border.IsVisible())
        {
            pbs.BetweenBorder = new BetweenBorder();
            ApplyBorder(pb.Between, Length.Zero, pbs.BetweenBorder);
        }
        
        // If no side passed the visibility check, null is returned instead of an empty pBdr.
        return pbs.HasChildren ? pbs : null;
    }

    /// <summary>
    /// Paragraph shading writes only the fill color, without alpha, from the shading brush; a
    /// missing or null brush returns null.
    /// </summary>
    private Shading CreateParagraphShading(ParagraphFormat pf)
    {
        Brush brush;
        if (!pf.TryGetValue3(ParagraphFormat.ParagraphShadingProperty, out brush) || brush == null)
            return null;

        return new Shading
        {
            Fill = GetBrushColor(brush).ToHexNoAlpha()
        };
    }

    /// <summary>
    /// Returns null for an unset, null or empty tab stop collection, so no empty tabs element is
    /// written.
    /// </summary>
    private Tabs CreateTabs(ParagraphFormat pf)
    {
        TabStopCollection tabStops;
        if (!pf.TryGetValue3(ParagraphFormat.ParagraphTabStopsProperty, out tabStops)
            || tabStops == null || tabStops.Count == 0)
        {
            return null;
        }

        Tabs ts = new Tabs();
        foreach (Documents.TabStop tabStop in tabStops)
        {
            // Each tab element is appended before its attributes are set; the attributes are
            // filled in below on the same object, so the order in the tabs list matches the order
            // of the collection.
            TabStop t = new TabStop();
            ts.AppendChild(t);
            // The leader attribute is written only for a non-None leader, and any leader without
            // its own case is written as None.
            if ( tabStop.Leader != TabStopLeader.None )
            {
                switch (tabStop.Leader)
                {
                    case TabStopLeader.Dot:
                        t.Leader = TabStopLeaderCharValues.Dot;
                        break;

                    case TabStopLeader.Hyphen:
                        t.Leader = TabStopLeaderCharValues.Hyphen;
                        break;

                    case TabStopLeader.Underscore:
                        t.Leader = TabStopLeaderCharValues.Underscore;
                        break;

                    default:
                        t.Leader = TabStopLeaderCharValues.None;
                        break;
                }    
            }
            TabStopAlignment alignment = tabStop.Alignment;
            switch (alignment)
            {
                case TabStopAlignment.Left:
                    t.Val = TabStopValues.Left;
                    break;

                case TabStopAlignment.Right:
                    t.Val = TabStopValues.Right;
                    break;

                case TabStopAlignment.Center:
                    t.Val = TabStopValues.Center;
                    break;

                case TabStopAlignment.Decimal:
                    t.Val = TabStopValues.Decimal;
                    break;

                case TabStopAlignment.Bar:
                    t.Val = TabStopValues.Bar;
                    break;

                // A List-aligned tab stop becomes a Number tab; any alignment without its own case
                // falls back to Left.
                case TabStopAlignment.List:
                    t.Val = TabStopValues.Number;
                    break;

                default:
                    t.Val = TabStopValues.Left;
                    break;
            }
            // The position is converted to twips, the unit w:tab uses for pos.
            t.Position = (Int32Value)tabStop.Position.ToTwips();
        }

        return ts;
    }
    #endregion ParagraphFormatting

    #region TableFormatting
    /// <summary>
    /// Builds the tblPr for a table. The style reference is written only when a non-null style is
    /// set, and GetStyleId supplies the style id.
    /// </summary>
    private TableProperties CreateTableProperties(Table tf)
    {
        TableProperties tp = new TableProperties();
        Documents.Tables.TableStyle ts;
        if (tf.TryGetValue3(Table.StyleProperty, out ts) && ts != null)
        {
            tp.TableStyle = new TableStyle { Val = GetStyleId(ts) };
        }

        // The tblLook flags are always written and are taken from the table's
        // ConditionalFormattingUsage bits. The band flags are inverted: NoHorizontalBand is on
        // when BandedRows is absent. For example, FirstRow plus BandedRows gives FirstRow on,
        // LastRow off, NoHorizontalBand off and NoVerticalBand on.
        TableLook look = new TableLook();
        tp.TableLook = look;
        TableStyleConditionalFormattingUsage cfu = tf.ConditionalFormattingUsage;
        look.FirstRow = new OnOffValue((cfu & TableStyleConditionalFormattingUsage.FirstRow) > 0);
        look.LastRow = new OnOffValue((cfu & TableStyleConditionalFormattingUsage.LastRow) > 0);
        look.FirstColumn = new OnOffValue((cfu & TableStyleConditionalFormattingUsage.FirstColumn) > 0);
        look.LastColumn = new OnOffValue((cfu & TableStyleConditionalFormattingUsage.LastColumn) > 0);
        look.NoHorizontalBand =
            new OnOffValue((cfu & TableStyleConditionalFormattingUsage.BandedRows) == 0);
        look.NoVerticalBand =
            new OnOffValue((cfu & TableStyleConditionalFormattingUsage.BandedColumns) == 0);

        // Positioning properties are written only for a floating table; a table in the text flow
        // gets none, even if a position is set.
        TablePosition tablePos;
        if (tf.TryGetValue3(Table.PositionProperty, out tablePos) && tablePos.IsFloating)
            tp.TablePositionProperties = BuildTablePositionProperties(tablePos);

        // Each table-level helper returns null for its own unset values, so the resulting tblPr
        // holds only what the TableFormat defines.
        TableFormat tableFormat;
        if (tf.TryGetValue3(Table.TableFormatProperty, out tableFormat) && tableFormat != null)
        {
            tp.Shading = CreateTableShading(tableFormat);
            tp.TableBorders = CreateTableBorders(tableFormat);
            tp.TableCellMarginDefault = BuildCellMarginDefault(tableFormat);
            tp.TableCellSpacing = BuildCellSpacing(tableFormat);
            tp.TableIndentation = BuildTableIndentation(tableFormat);
            tp.TableJustification = BuildTableJustification(tableFormat);
            tp.TableLayout = BuildTableLayout(tableFormat);
            tp.TableWidth = BuildTableWidth(tableFormat);
        }

        return tp.HasChildren ? tp : null;
    }

    /// <summary>
    /// Row-level TableFormat overrides become table property exceptions (tblPrEx) and use the same
    /// helpers as the table. The result is null when the row has no overrides or none of them
    /// produce an element.
    /// </summary>
    private TablePropertyExceptions CreateTableRowProperties(TableRow tr)
    {
        TablePropertyExceptions pe = new TablePropertyExceptions();
        TableFormat tableFormat;
        if (tr.TryGetValue3(TableRow.TableFormatOverridesProperty, out tableFormat) && tableFormat != null)
        {
            pe.Shading = CreateTableShading(tableFormat);
            pe.TableBorders = CreateTableBorders(tableFormat);
            pe.TableCellMarginDefault = BuildCellMarginDefault(tableFormat);
            pe.TableCellSpacing = BuildCellSpacing(tableFormat);
            pe.TableIndentation = BuildTableIndentation(tableFormat);
            pe.TableJustification = BuildTableJustification(tableFormat);
            pe.TableLayout = BuildTableLayout(tableFormat);
            pe.TableWidth = BuildTableWidth(tableFormat);
        }

        return pe.HasChildren ? pe : null;
    }

    /// <summary>
    /// Table properties for a table style add row and column band sizes, which apply only to
    /// styles, but leave out layout and width.
    /// </summary>
    private StyleTableProperties CreateStyleTableProperties(TableFormat tf)
    {
        StyleTableProperties stp = new StyleTableProperties();
        stp.Shading = CreateTableShading(tf);
        stp.TableBorders = CreateTableBorders(tf);
        stp.TableBorders = CreateTableBorders(tf);
        stp.TableCellMarginDefault = BuildCellMarginDefault(tf);
        stp.TableCellSpacing = BuildCellSpacing(tf);
        stp.TableIndentation = BuildTableIndentation(tf);
        stp.TableJustification = BuildTableJustification(tf);
        stp.TableStyleColumnBandSize = BuildColumnBandSize(tf);
        stp.TableStyleRowBandSize = BuildRowBandSize(tf);
        return stp.HasChildren ? stp : null;
    }

    /// <summary>
    /// Properties for a conditional part of a table style, such as the first row, cover shading,
    /// borders, cell margins, spacing, indentation and justification only; layout, width and band
    /// sizes are not written.
    /// </summary>
    private TableStyleConditionalFormattingTableProperties CreateConditionalTableProperties(TableFormat tf)
    {
        TableStyleConditionalFormattingTableProperties cfp = new TableStyleConditionalFormattingTableProperties();
        cfp.Shading = CreateTableShading(tf);
        cfp.TableBorders = CreateTableBorders(tf);
        cfp.TableBorders = CreateTableBorders(tf);
        cfp.TableCellMarginDefault = BuildCellMarginDefault(tf);
        cfp.TableCellSpacing = BuildCellSpacing(tf);
        cfp.TableIndentation = BuildTableIndentation(tf);
        cfp.TableJustification = BuildTableJustification(tf);
        return cfp.HasChildren ? cfp : null;
    }

    /// <summary>
    /// Table shading writes only the fill color, without alpha, from the shading brush, the same
    /// way as paragraph shading.
    /// </summary>
    private Shading CreateTableShading(TableFormat tf)
    {
        Brush brush;
        if (!tf.TryGetValue3(TableFormat.ShadingProperty, out brush) || brush == null)
            return null;

        return new Shading
        {
            Fill = GetBrushColor(brush).ToHexNoAlpha()
        };
    }

    /// <summary>
    /// Unlike paragraph borders, each side is written whenever its value is set, not only when it
    /// is visible. An explicitly set Border.None therefore becomes a Nil border, which can switch
    /// off a border inherited from a table style.
    /// </summary>
    private TableBorders CreateTableBorders(TableFormat tf)
    {
        Documents.Tables.TableBorders tb;
        if (!tf.TryGetValue3(TableFormat.BordersProperty, out tb) || tb == null)
            return null;

        TableBorders tbs = new TableBorders();

        if (tb.IsValueSet(Documents.Tables.TableBorders.LeftProperty))
        {
            tbs.LeftBorder = new LeftBorder();
            ApplyBorder(tb.Left, Length.Zero, tbs.LeftBorder);
        }

        if (tb.IsValueSet(Documents.Tables.TableBorders.TopProperty))
        {
            tbs.TopBorder = new TopBorder();
            ApplyBorder(tb.Top, Length.Zero, tbs.TopBorder);
        }

        if (tb.IsValueSet(Documents.Tables.TableBorders.RightProperty))
        {
            tbs.RightBorder = new RightBorder();
            ApplyBorder(tb.Right, Length.Zero, tbs.RightBorder);
        }

        if (tb.IsValueSet(Documents.Tables.TableBorders.BottomProperty))
        {
            tbs.BottomBorder = new BottomBorder();
            ApplyBorder(tb.Bottom, Length.Zero, tbs.BottomBorder);
        }

        if (tb.IsValueSet(Documents.Tables.TableBorders.InsideHorizontalProperty))
        {
            tbs.InsideHorizontalBorder = new InsideHorizontalBorder();
            ApplyBorder(tb.InsideHorizontal, Length.Zero, tbs.InsideHorizontalBorder);
        }

        if (tb.IsValueSet(Documents.Tables.TableBorders.InsideVerticalProperty))
        {
            tbs.InsideVerticalBorder = new InsideVerticalBorder();
            ApplyBorder(tb.InsideVertical, Length.Zero, tbs.InsideVerticalBorder);
        }

        // An unset or null border set, or one with no side set, yields null instead of an empty
        // tblBorders element.
        return tbs.HasChildren ? tbs : null;
    }
    #endregion TableFormatting
}
