/*
 * Converts WordprocessingML paragraph and table property elements into the object model's
 * ParagraphFormat and TableFormat values. ReadParagraphFormat and ReadTableFormat each start from
 * a fresh format object and look up one child element per property with GetFirstChild. A property
 * is copied only when its element and value are present, so missing properties keep the format's
 * own defaults. Borders, tab stops, numbering, widths and shading are handed to helper methods.
 * Every paragraph format read is recorded in _paragraphFormats, and those touched by numbering are
 * also queued in _paraFormatsWithNumbering so their list level can be resolved after the whole
 * document is read.
 */
using System;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Border = Cyledex.Documents.ObjectModel.Border;

internal sealed partial class DocumentImporter
{
  /// <summary>
  /// Builds a ParagraphFormat from a paragraph property container; measurements are read as twips
  /// through Length.FromString, and each result is appended to _paragraphFormats before it is
  /// returned.
  /// </summary>
  private ParagraphFormat ReadParagraphFormat(OpenXmlCompositeElement elPr)
  {
    ParagraphFormat pf = new ParagraphFormat ();
    //
    Justification eJustification = elPr.GetFirstChild<Justification>();
    if (null != eJustification && null != eJustification.Val && eJustification.Val.HasValue)
    {
      // Any justification value other than Left, Right, Center or Both is mapped to Left by
      // ConvertJustification.
      pf.Alignment = ConvertJustification(eJustification.Val.Value);
    }
    //
    Shading eShading = elPr.GetFirstChild<Shading>();
    if (null != eShading)
    {
      // Only the fill colour and its theme shade and tint are used here; the shading pattern is
      // not consulted, unlike ReadCellShading, and the transparent fallbacks apply when no colour
      // resolves.
      pf.Background = (Brush)ResolveColor(eShading.Fill, eShading.ThemeFill, eShading.ThemeFillShade, eShading.ThemeFillTint, Colors.Transparent, Colors.Transparent);
    }
    //
    DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders eParagraphBorders = elPr.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders>();
    // Called even when the element is absent, in which case ReadParagraphBorders returns null and
    // Borders is set to null.
    pf.Borders = ReadParagraphBorders(eParagraphBorders);
    //
    bool? bOn;
    // ReadFlag yields a nullable flag; only a non-null result overwrites the format, so each
    // on/off property below keeps its default otherwise.
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<KeepLines>());
    if (bOn.HasValue)
    {
      pf.KeepLinesTogether = bOn.Value;
    }
    //
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<KeepNext>());
    if (bOn.HasValue)
    {
      pf.KeepWithNext = bOn.Value;
    }
    //
    Indentation eInd = elPr.GetFirstChild<Indentation>();
    if (null != eInd)
    {
      // Left takes precedence over Start, and Start is read only when Left carries no value; the
      // same rule gives Right precedence over End below.
      if (null != eInd.Left && null != eInd.Left.Value && eInd.Left.HasValue)
      {
        pf.LeftIndentation = Length.FromString(eInd.Left.Value, LengthUnits.Twip);
      }
      else
      {
        if (null != eInd.Start && null != eInd.Start.Value && eInd.Start.HasValue)
        {
          pf.LeftIndentation = Length.FromString(eInd.Start.Value, LengthUnits.Twip);
        }
      }
      //
      if (null != eInd.Right && null != eInd.Right.Value && eInd.Right.HasValue)
      {
        pf.RightIndentation = Length.FromString(eInd.Right.Value, LengthUnits.Twip);
      }
      else
      {
        if (null != eInd.End && null != eInd.End.Value && eInd.End.HasValue)
        {
          pf.RightIndentation = Length.FromString(eInd.End.Value, LengthUnits.Twip);
        }
      }
      //
      if (null != eInd.Hanging && null != eInd.Hanging.Value && eInd.Hanging.HasValue)
      {
        // Hanging wins over FirstLine and is stored as a negative special indentation, so a
        // hanging value of 360 becomes minus 360 twips, while a first-line value of 360 stays plus
        // 360.
        pf.SpecialIndentation = Length.Zero - Length.FromString(eInd.Hanging.Value, LengthUnits.Twip);
      }
      else
      {
        if (null != eInd.FirstLine && null != eInd.FirstLine.Value && eInd.FirstLine.HasValue)
        {
          pf.SpecialIndentation = Length.FromString(eInd.FirstLine.Value, LengthUnits.Twip);
        }
      }
    }
    //
    SpacingBetweenLines eSpacing = elPr.GetFirstChild<SpacingBetweenLines>();
    if (null != eSpacing)
    {
      // line spacing
      double lineSpacing;
      // The spacing rule defaults to Auto when LineRule is missing, and spacing is set only when
      // Line itself has a value.
      if (null != eSpacing.Line && null != eSpacing.Line.Value && eSpacing.Line.HasValue)
      {
        // default values
        LineSpacingRuleValues rule = LineSpacingRuleValues.Auto;

        // line spacing rule applies if multiple
        if (null != eSpacing.LineRule && eSpacing.LineRule.HasValue)
        {
          rule = eSpacing.LineRule.Value;
        }

        // line spacing value
        if (!TryParseDouble(eSpacing.Line.Value, out lineSpacing))
        {
          // A Line value that is not a plain number is parsed as a length with units and converted
          // to twips; an Auto rule is then turned into AtLeast, because a unit-bearing value
          // cannot be a multiple.
          Length l = Length.FromString(eSpacing.Line.Value, LengthUnits.Twip);
          lineSpacing = l.ToTwips();
          if(rule == LineSpacingRuleValues.Auto)
            rule = LineSpacingRuleValues.AtLeast;
        }

        // line spacing
        switch (rule)
        {
          case var _ when rule == LineSpacingRuleValues.Exact:
            pf.LineSpacing = LineSpacing.Exactly(Length.FromTwips(lineSpacing));
            break;
          case var _ when rule == LineSpacingRuleValues.AtLeast:
            pf.LineSpacing = LineSpacing.AtLeast(Length.FromTwips(lineSpacing));
            break;
          default:
            // Auto and any other rule are treated as a multiple of single spacing, where 240
            // equals one line: a Line of 360 gives 1.5 and 480 gives 2.
            pf.LineSpacing = LineSpacing.Multiple(lineSpacing / 240);
            break;
        }
      }

      // spacing before
      if (null != eSpacing.Before && null != eSpacing.Before.Value && eSpacing.Before.HasValue)
      {
        double twips;
        // Before must parse as a plain number, or an exception carrying the raw value is thrown;
        // After gets no such check and goes straight to Length.FromString.
        if (!TryParseDouble(eSpacing.Before.Value, out twips))
        {
          throw new Exception(String.Format(ResourceStrings.GetString(1626270694), eSpacing.Before.Value));
        }
        pf.SpaceBefore = Length.FromString(eSpacing.Before.Value, LengthUnits.Twip);
      }

      // spacing after
      if (null != eSpacing.After && null != eSpacing.After.Value && eSpacing.After.HasValue)
      {
        pf.SpaceAfter = Length.FromString(eSpacing.After.Value, LengthUnits.Twip);
      }
    }
    //
    NumberingProperties eNumberingProperties = elPr.GetFirstChild<NumberingProperties>();
    if (null != eNumberingProperties)
    {
      // ReadNumbering writes the list definition and depth into pf and queues it for deferred list
      // resolution.
      ReadNumbering (eNumberingProperties, pf);
    }
    //
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<MirrorIndents>());
    if (bOn.HasValue)
    {
      pf.MirrorIndents = bOn.Value;
    }
    //
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<ContextualSpacing>());
    if (bOn.HasValue)
    {
      pf.NoSpaceBetweenParagraphsOfSameStyle = bOn.Value;
    }
    //
    DocumentFormat.OpenXml.Wordprocessing.OutlineLevel eOutlineLevel = elPr.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.OutlineLevel>();
    if (null != eOutlineLevel && null != eOutlineLevel.Val && eOutlineLevel.Val.HasValue)
    {
      int val = eOutlineLevel.Val.Value;
      // Level 9 maps to BodyText; levels 0 through 8 are shifted up by one before the cast, so 0
      // becomes model value 1 and 8 becomes 9.
      if (val == 9)
        pf.OutlineLevel = Cyledex.Documents.ObjectModel.OutlineLevel.BodyText;
      else
        pf.OutlineLevel = (Cyledex.Documents.ObjectModel.OutlineLevel) (val + 1);
    }
    //
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<PageBreakBefore>());
    if (bOn.HasValue)
    {
      pf.PageBreakBefore = bOn.Value;
    }
    //
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<BiDi>());
    if (bOn.HasValue)
    {
      pf.RightToLeft = bOn.Value;
    }
    //
    Tabs eTabs = elPr.GetFirstChild<Tabs>();
    if (null != eTabs)
    {
      TabStopCollection tsc = ReadTabStops(eTabs);
      // ReadTabStops returns null when no tab stop converts, which leaves the format's existing
      // TabStops in place.
      if (null != tsc)
      {
        pf.TabStops = tsc;
      }
    }
    //
    bOn = OnOffFlagReader.ReadFlag(elPr.GetFirstChild<WidowControl>());
    if (bOn.HasValue)
    {
      pf.WidowControl = bOn.Value;
    }

    _paragraphFormats.Add(pf);
    return pf;
  }

  /// <summary>
  /// The switch uses guarded var patterns, so each case compares the value with == against a
  /// JustificationValues member and the first match wins.
  /// </summary>
  private HorizontalAlignment ConvertJustification(JustificationValues jv)
  {
    switch (jv)
    {
      case var _ when jv == JustificationValues.Left:
        return HorizontalAlignment.Left;
      case var _ when jv == JustificationValues.Right:
        return HorizontalAlignment.Right;
      case var _ when jv == JustificationValues.Center:
        return HorizontalAlignment.Center;
      case var _ when jv == JustificationValues.Both:
        return HorizontalAlignment.Justify;
      default:
        return HorizontalAlignment.Left;
    }
  }

  /// <summary>
  /// Converts the TabStop children of a Tabs element, skipping any other child and any stop for
  /// which CreateTabStop returns null; returns null rather than an empty collection when nothing
  /// was added.
  /// </summary>
  private TabStopCollection ReadTabStops(Tabs eTabs)
  {
    TabStopCollection tsc = new TabStopCollection();
    for (int k = 0; k < eTabs.ChildElements.Count; ++k)
    {
      if (eTabs.ChildElements[k] is DocumentFormat.OpenXml.Wordprocessing.TabStop)
      {
        DocumentFormat.OpenXml.Wordprocessing.TabStop ts = (DocumentFormat.OpenXml.Wordprocessing.TabStop)eTabs.ChildElements[k];
        Cyledex.Documents.ObjectModel.TabStop? newTs = CreateTabStop(ts);
        if (newTs != null)
        {
          tsc.Add(newTs.Value);
        }
      }
    }
    return tsc.Count > 0 ? tsc : null;
  }

  /// <summary>
  /// Returns null when the element is missing; otherwise each present side gets a border plus its
  /// distance from text, while the bar and between borders are stored without a distance, the bar
  /// border going into InsideHorizontal; colours are never ignored here.
  /// </summary>
  private Cyledex.Documents.ObjectModel.ParagraphBorders ReadParagraphBorders(DocumentFormat.OpenXml.Wordprocessing.ParagraphBorders eParagProps)
  {
    Cyledex.Documents.ObjectModel.ParagraphBorders pb = null;
    if (null != eParagProps)
    {
      pb = new Cyledex.Documents.ObjectModel.ParagraphBorders();

      Length distance;

      if (null != eParagProps.LeftBorder)
      {
        pb.Left = ReadBorder(eParagProps.LeftBorder, out distance, false);
        pb.LeftDistanceFromText = distance;
      }

      if (null != eParagProps.TopBorder)
      {
        pb.Top = ReadBorder(eParagProps.TopBorder, out distance, false);
        pb.TopDistanceFromText = distance;
      }

      if (null != eParagProps.RightBorder)
      {
        pb.Right = ReadBorder(eParagProps.RightBorder, out distance, false);
        pb.RightDistanceFromText = distance;
      }

      if (null != eParagProps.BottomBorder)
      {
        pb.Bottom = ReadBorder(eParagProps.BottomBorder, out distance, false);
        pb.BottomDistanceFromText = distance;
      }

      if (null != eParagProps.BarBorder)
      {
        pb.InsideHorizontal = ReadBorder(eParagProps.BarBorder, false);
      }

      if (null != eParagProps.BetweenBorder)
      {
        pb.Between = ReadBorder(eParagProps.BetweenBorder, false);
      }
    }
    return pb;
  }

  /// <summary>
  /// Overload for callers that do not need the border's distance from text, which is read and
  /// discarded.
  /// </summary>
  private Border ReadBorder(BorderType eBorder, bool ignoreColor)
  {
    Length distance;
    return ReadBorder(eBorder, out distance, ignoreColor);
  }

  /// <summary>
  /// A numbering id of 0 explicitly clears ListDefinition, a non-zero id is looked up through
  /// GetList, and a missing id leaves the current definition untouched; the level reference is cast
  /// directly to ListDepth.
  /// </summary>
  private void ReadNumbering(NumberingProperties eNumPr, ParagraphFormat pf)
  {
    int? numId = null;

    if (null != eNumPr.NumberingId && null != eNumPr.NumberingId.Val && eNumPr.NumberingId.Val.HasValue)
    {
      numId = eNumPr.NumberingId.Val.Value;
    }

    if (null != eNumPr.NumberingLevelReference && null != eNumPr.NumberingLevelReference.Val && eNumPr.NumberingLevelReference.Val.HasValue)
    {
      pf.ListDepthValue = (ListDepth)eNumPr.NumberingLevelReference.Val.Value;
    }

    if (numId.HasValue)
    {
      if (numId.Value != 0)
      {
        pf.ListDefinition = GetList(numId.Value);
      }
      else
        pf.ListDefinition = null;
    }

    // The list and level are turned into a list level once the whole document is read
    // (ProcessDeferredFormatting).
    _paraFormatsWithNumbering.Add(pf);
  }

  /// <summary>
  /// Builds a TableFormat from a table property container; when the container is a
  /// TablePropertyExceptions element, border colours are ignored while reading table borders.
  /// </summary>
  private TableFormat ReadTableFormat(OpenXmlCompositeElement container)
  {
    TableFormat tf = new TableFormat();
    //
    TableJustification eJustification = container.GetFirstChild<TableJustification>();
    if (null != eJustification && null != eJustification.Val && eJustification.Val.HasValue)
    {
      tf.Alignment = ConvertTableAlignment(eJustification.Val.Value);
    }
    //
    DocumentFormat.OpenXml.Wordprocessing.TableLayout eTableLayout = container.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableLayout>();
    if (null != eTableLayout && null != eTableLayout.Type && eTableLayout.Type.HasValue)
    {
      // Only a Fixed layout changes the format; any other layout keeps the
      // AutomaticallyResizeToFitContents default.
      if (eTableLayout.Type.Value == TableLayoutValues.Fixed)
      {
        tf.AutomaticallyResizeToFitContents = false;
      }
    }
    //
    Shading eShading = container.GetFirstChild<Shading>();
    if (null != eShading)
    {
      tf.Background = ReadCellShading(eShading);
    }
    //
    DocumentFormat.OpenXml.Wordprocessing.TableBorders eTableBorders = container.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableBorders>();
    if (null != eTableBorders)
    {
      tf.Borders = ReadTableBorders(eTableBorders, container is TablePropertyExceptions);
    }
    //
    TableStyleColumnBandSize eColBandSize = container.GetFirstChild<TableStyleColumnBandSize>();
    if (null != eColBandSize && null != eColBandSize.Val && eColBandSize.Val.HasValue)
    {
      tf.ColumnBandSize = eColBandSize.Val.Value;
    }
    //
    TableCellMarginDefault eDefMargin = container.GetFirstChild<TableCellMarginDefault>();
    // ConvertDefaultCellMargins returns null when there are no default margins, so the format's
    // DefaultCellPadding is kept in that case.
    TableCellPadding tcp = ConvertDefaultCellMargins(eDefMargin);
    if (null != tcp)
    {
      tf.DefaultCellPadding = tcp;
    }
    //
    TableCellSpacing eSpacing = container.GetFirstChild<TableCellSpacing>();
    // GetLength returns null for a missing element, and only a non-null length replaces
    // CellSpacing; indentation and preferred width below follow the same pattern.
    Length? cs = OnOffFlagReader.GetLength(eSpacing);
    if (null != cs)
    {
      tf.CellSpacing = cs.Value;
    }
    //
    TableIndentation eIndentation = container.GetFirstChild<TableIndentation>();
    Length? li = ConvertIndentation(eIndentation);
    if (null != li)
    {
      tf.LeftIndentation = li.Value;
    }
    //
    DocumentFormat.OpenXml.Wordprocessing.TableWidth ePreferredSize = container.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableWidth>();
    Cyledex.Documents.ObjectModel.Tables.TableWidth? tw = ReadTableWidth(ePreferredSize);
    if (null != tw)
    {
      tf.PreferredWidth = tw.Value;
    }
    //
    TableStyleRowBandSize eRowBandSize = container.GetFirstChild<TableStyleRowBandSize>();
    if (null != eRowBandSize && null != eRowBandSize.Val && eRowBandSize.Val.HasValue)
    {
      tf.RowBandSize = eRowBandSize.Val.Value;
    }

    return tf;
  }

  /// <summary>
  /// A shading element without a pattern is treated as Clear, which uses the fill colour with theme
  /// shade and tint; Solid uses the foreground Color with no theme data; every other pattern yields
  /// a null brush.
  /// </summary>
  private Brush ReadCellShading(Shading eShading)
  {
    ShadingPatternValues pattern;

    if ((null != eShading.Val) && eShading.Val.HasValue)
    {
      pattern = eShading.Val.Value;
    }
    else
    {
      pattern = ShadingPatternValues.Clear;
    }
    switch (pattern)
    {
      case var _ when pattern == ShadingPatternValues.Clear:
        return (Brush)ResolveColor(eShading.Fill, eShading.ThemeFill, eShading.ThemeFillShade,
          eShading.ThemeFillTint, Colors.Transparent, Colors.Transparent);
      case var _ when pattern == ShadingPatternValues.Solid:
        return (Brush)ResolveColor(eShading.Color, null, null, null,
          Colors.Transparent, Colors.Transparent);
      default:
        return null;
    }
  }

  /// <summary>
  /// Maps table justification onto table alignment; any value besides Left, Right and Center falls
  /// back to Left.
  /// </summary>
  private TableHorizontalAlignment ConvertTableAlignment(TableRowAlignmentValues jv)
  {
    switch (jv)
    {
      case var _ when jv == TableRowAlignmentValues.Left:
        return TableHorizontalAlignment.Left;
      case var _ when jv == TableRowAlignmentValues.Right:
        return TableHorizontalAlignment.Right;
      case var _ when jv == TableRowAlignmentValues.Center:
        return TableHorizontalAlignment.Center;
      default:
        return TableHorizontalAlignment.Left;
    }
  }

  /// <summary>
  /// Returns null when no borders element is given; otherwise only the sides present in the element
  /// are set, and ignoreColor is passed through to every ReadBorder call.
  /// </summary>
  private Cyledex.Documents.ObjectModel.Tables.TableBorders ReadTableBorders(DocumentFormat.OpenXml.Wordprocessing.TableBorders eTblPrBorders, bool ignoreColor)
  {
    Cyledex.Documents.ObjectModel.Tables.TableBorders tb = null;
    if (null != eTblPrBorders)
    {
      tb = new Cyledex.Documents.ObjectModel.Tables.TableBorders();
      if (null != eTblPrBorders.LeftBorder)
      {
        tb.Left = ReadBorder(eTblPrBorders.LeftBorder, ignoreColor);
      }
      if (null != eTblPrBorders.TopBorder)
      {
        tb.Top = ReadBorder(eTblPrBorders.TopBorder, ignoreColor);
      }
      if (null != eTblPrBorders.RightBorder)
      {
        tb.Right = ReadBorder(eTblPrBorders.RightBorder, ignoreColor);
      }
      if (null != eTblPrBorders.BottomBorder)
      {
        tb.Bottom = ReadBorder(eTblPrBorders.BottomBorder, ignoreColor);
      }
      if (null != eTblPrBorders.InsideHorizontalBorder)
      {
        tb.InsideHorizontal = ReadBorder(eTblPrBorders.InsideHorizontalBorder, ignoreColor);
      }
      if (null != eTblPrBorders.InsideVerticalBorder)
      {
        tb.InsideVertical = ReadBorder(eTblPrBorders.InsideVerticalBorder, ignoreColor);
      }
    }
    return tb;
  }

  /// <summary>
  /// Returns null when the width element or its Width value is missing. A missing Type is treated
  /// as Dxa, Auto yields an automatic width, and any other type returns null.
  /// </summary>
  private Cyledex.Documents.ObjectModel.Tables.TableWidth? ReadTableWidth(TableWidthType eTableWidthType)
  {
    if (null == eTableWidthType || null == eTableWidthType.Width || !eTableWidthType.Width.HasValue)
    {
      return null;
    }
    TableWidthUnitValues type;
    if (null != eTableWidthType.Type && eTableWidthType.Type.HasValue)
    {
      type = eTableWidthType.Type.Value;
    }
    else
    {
      type = TableWidthUnitValues.Dxa;
    }
    switch (type)
    {
      case var _ when type == TableWidthUnitValues.Auto:
        return Cyledex.Documents.ObjectModel.Tables.TableWidth.Auto();
      case var _ when type == TableWidthUnitValues.Dxa:
        {
          if (null == eTableWidthType.Width || !eTableWidthType.Width.HasValue)
          {
            throw new Exception(string.Format(ResourceStrings.GetString(1626270661)));
          }
          int tableWidth;
          // Dxa widths must be whole numbers of twips: "2880" becomes a fixed width of 2880 twips,
          // and a non-integer string such as "2880.5" throws with the raw value in the message.
          if (int.TryParse(eTableWidthType.Width.Value, out tableWidth) == false)
          {
            throw new Exception(string.Format(ResourceStrings.GetString(1626270592), eTableWidthType.Width.Value));
          }
          return Cyledex.Documents.ObjectModel.Tables.TableWidth.Fixed(Length.FromTwips(tableWidth));
        }
      case var _ when type == TableWidthUnitValues.Pct:
        {
          if (null == eTableWidthType.Width || !eTableWidthType.Width.HasValue)
          {
            throw new Exception(string.Format(ResourceStrings.GetString(1626268714)));
          }
          // The number from ParseTableWidthPercentage is divided by 50, so a result of 5000 gives
          // a percentage of 100 and 2500 gives 50.
          return Cyledex.Documents.ObjectModel.Tables.TableWidth.Percentage(OnOffFlagReader.ParseTableWidthPercentage(eTableWidthType.Width.Value) / 50.0);
        }
      default:
        return null;
    }
  }
}
