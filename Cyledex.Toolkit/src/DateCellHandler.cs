/*
 * Recolours and reformats spreadsheet cells by adding new entries to the workbook stylesheet
 * rather than editing shared ones, so other cells that use the same style keep their look. The
 * constructor captures the cell formats, fonts and fills collections, and throws if any is
 * missing. ApplyDateNumberFormat points a cell at a format with number format 14, SpreadsheetML's
 * built-in short date. ApplyStyle clones a cell's format and then, through ModifyFontCore and
 * ModifyFillCore, clones its font or fill only when the description changes them. Two caches map
 * each source style or description to the format index made for it, so repeated calls reuse one
 * entry.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;








internal sealed class DateCellHandler
{
  private readonly WorkbookStylesPart stylesPart;
  private readonly CellFormats cellFormats;
  /// <summary>
  /// A list view of the CellFormat children, built once in the constructor; ApplyDateNumberFormat
  /// indexes it, and every append to cellFormats is mirrored here so positions stay equal to style
  /// indexes.
  /// </summary>
  private readonly List<CellFormat> cellFormatsList;
  private readonly Fonts fonts;
  private readonly Fills fills;
  /// <summary>
  /// Maps a source style index to the index of its date-formatted copy. Key -1 stands for cells
  /// that have no StyleIndex at all.
  /// </summary>
  private readonly Dictionary<int, int> fixedCellFormatIds =
      new Dictionary<int, int>();
  /// <summary>
  /// Maps a description to the format index made for it; only the first source format seen for an
  /// equal key is cloned, and later calls reuse that index.
  /// </summary>
  private readonly Dictionary<CellFormatDescription, uint> cellFormatIndexes =
      new Dictionary<CellFormatDescription, uint>();

  public DateCellHandler(WorkbookPart workbookPart)
  {
    var wbsp = workbookPart.WorkbookStylesPart;
    if (wbsp == null) throw new Exception(ResourceStrings2.GetString(1197417093));
    this.stylesPart = wbsp;

    if (wbsp.Stylesheet.CellFormats == null)
      throw new Exception(ResourceStrings2.GetString(1197417214));

    this.cellFormats = wbsp.Stylesheet.CellFormats;
    this.cellFormatsList = this.cellFormats.OfType<CellFormat>().ToList();
    this.fonts = wbsp.Stylesheet.Fonts ?? throw new Exception(ResourceStrings2.GetString(1197417176));
    this.fills = wbsp.Stylesheet.Fills ?? throw new Exception(ResourceStrings2.GetString(1197416974));
  }

  public void ApplyDateNumberFormat(Cell cell)
  {
    var formatIndex = (int?)cell.StyleIndex?.Value;
    if (formatIndex == null)
    {
      // A cell without a style gets one shared date format built on font, fill and border 0,
      // created on first need.
      if (!fixedCellFormatIds.TryGetValue(-1, out var format))
      {
        var format14 = new CellFormat
        {
          NumberFormatId = 14,
          FontId = 0,
          FillId = 0,
          BorderId = 0,
          ApplyNumberFormat = true
        };
        this.cellFormatsList.Add(format14);
        cellFormats.AppendChild(format14);

        // The new format is last in the list, so its index is Count - 1; e.g. with 8 formats
        // before the add, it gets index 8.
        format = this.cellFormatsList.Count - 1;
        // The Count attribute is kept equal to the real number of children after each append.
        cellFormats.Count = (uint)this.cellFormatsList.Count;
        fixedCellFormatIds.Add(-1, format);
      }

      cell.StyleIndex = (uint)format;
      return;
    }

    if (formatIndex > this.cellFormatsList.Count - 1)
      throw new Exception(string.Format(ResourceStrings2.GetString(1197417084), formatIndex) +
        string.Format(ResourceStrings2.GetString(1197417391), this.cellFormatsList.Count));

    var cellFormat = this.cellFormatsList[formatIndex.Value];
    // Formats that already show dates are left as they are, and no copy is made.
    if (cellFormat.NumberFormatId != null &&
        cellFormat.NumberFormatId == 14) return;

    // E.g. style 3 with number format 0: the first call appends a copy at, say, index 10 and
    // records 3 → 10; later cells with style 3 go straight to 10.
    if (!fixedCellFormatIds.TryGetValue(formatIndex.Value, out var newFormatId))
    {
      var newCellFormat = (CellFormat)cellFormat.Clone();
      newCellFormat.NumberFormatId = 14;
      this.cellFormatsList.Add(newCellFormat);
      cellFormats.AppendChild(newCellFormat);
      cellFormats.Count = (uint)this.cellFormatsList.Count;

      newFormatId = this.cellFormatsList.Count - 1;
      fixedCellFormatIds.Add(formatIndex.Value, newFormatId);

    }
    cell.StyleIndex = (uint)newFormatId;
  }

  public void ApplyStyle(CellModel cellModel,
    CellFormatDescription cellFormatDesc)
  {
    var formatId = cellModel.GetStyleIndex();
    // Bounds are checked against the stylesheet's children here, which also include formats
    // appended by the other methods.
    if (formatId > this.cellFormats.ChildElements.Count - 1)
      throw new Exception(string.Format(ResourceStrings2.GetString(1197417363), formatId) +
        string.Format(ResourceStrings2.GetString(1197417259),
        this.cellFormats.ChildElements.Count));
    var cellFormat = (CellFormat)this.cellFormats.ChildElements[(int)formatId];

    if (!cellFormatIndexes.TryGetValue(cellFormatDesc, out var newFormatId))
    {
      newFormatId = CloneCellFormat(cellFormat, cellFormatDesc).I2;
      cellFormatIndexes.Add(cellFormatDesc, newFormatId);
    }
    cellModel.SetStyleIndex(newFormatId);
  }

  private (CellFormat I1, uint I2) CloneCellFormat(CellFormat sourceCellFormat,
    CellFormatDescription cellFormatDesc)
  {
    var cellFormat = (CellFormat)sourceCellFormat.Clone();
    this.cellFormatsList.Add(cellFormat);
    this.cellFormats.AppendChild(cellFormat);

    // The count after the append is one past the new format's position, hence the formatId - 1
    // returned below.
    var formatId = (uint)this.cellFormats.ChildElements.Count;
    this.cellFormats.Count = formatId;

    ModifyFontCore(cellFormat, cellFormatDesc);
    ModifyFillCore(cellFormat, cellFormatDesc);
    return (cellFormat, formatId - 1);
  }

  private void ModifyFontCore(CellFormat cellFormat,
    CellFormatDescription cellFormatDesc)
  {
    var font = GetSourceFont(cellFormat);
    // The font is cloned only when at least one font property changes, so the shared font is never
    // edited; if none is set, the checks below do nothing.
    if (cellFormatDesc.IsFontColorSet() ||
        cellFormatDesc.IsFontBoldSet() ||
        cellFormatDesc.IsFontItalicsSet() ||
        cellFormatDesc.IsFontUnderlineSet() ||
        cellFormatDesc.IsFontSizePointsSet())
    {
      var cloneResult = CloneFont(font);
      font = cloneResult.I1;
      var fontIndex = cloneResult.I2;
      cellFormat.FontId = fontIndex;
    }

    if (cellFormatDesc.IsFontColorSet())
    {
      if (font.Color == null) font.Color = new Color();
      // Auto, theme, tint and indexed colours are cleared so that only the new RGB value decides
      // the colour.
      font.Color.Auto = null!;
      font.Color.Theme = null!;
      font.Color.Tint = null!;
      font.Color.Indexed = null!;
      font.Color.Rgb = cellFormatDesc.GetFontColor()!.GetChangedColor();
    }

    if (cellFormatDesc.IsFontBoldSet())
    {
      if (font.Bold == null) font.Bold = new Bold();
      font.Bold.Val = cellFormatDesc.GetFontBold();
    }
    if (cellFormatDesc.IsFontItalicsSet())
    {
      if (font.Italic == null) font.Italic = new Italic();
      font.Italic.Val = cellFormatDesc.GetFontItalics();
    }
    if (cellFormatDesc.IsFontUnderlineSet())
    {
      if (font.Underline == null) font.Underline = new Underline();
      // The boolean setting maps to a single underline or none; other underline styles are not
      // produced.
      font.Underline.Val = cellFormatDesc.GetFontUnderline() ?
        UnderlineValues.Single : UnderlineValues.None;
    }
    if (cellFormatDesc.IsFontSizePointsSet())
    {
      if (font.FontSize == null) font.FontSize = new FontSize();
      font.FontSize.Val = cellFormatDesc.GetFontSizePoints();
    }
  }

  private void ModifyFillCore(CellFormat cellFormat,
    CellFormatDescription cellFormatDesc)
  {
    var fill = GetSourceFill(cellFormat);
    if (cellFormatDesc.IsFillColorSet())
    {
      // Like fonts, the fill is cloned before editing so other formats that share it are
      // unchanged.
      var cloneResult = CloneFill(fill);
      fill = cloneResult.I1;
      var fillIndex = cloneResult.I2;
      cellFormat.FillId = fillIndex;
    }

    if (cellFormatDesc.IsFillColorSet())
    {
      // Any gradient is dropped and replaced by a solid pattern in the requested colour.
      fill.GradientFill = null!;
      fill.PatternFill = new PatternFill
      {
        PatternType = PatternValues.Solid,
        ForegroundColor = new ForegroundColor
        {
          Rgb = cellFormatDesc.GetFillColor()!.GetChangedColor()
        }
      };
    }
  }

  private Font GetSourceFont(CellFormat cellFormat)
  {
    uint fontIndex = cellFormat.FontId?.Value ?? 0;
    // When ApplyFont is explicitly false, the format's FontId is ignored and font 0 is used, e.g.
    // FontId 3 with ApplyFont false reads font 0.
    if (!(cellFormat.ApplyFont?.Value ?? true)) fontIndex = 0;

    if (fontIndex > this.fonts.ChildElements.Count - 1)
      throw new Exception(ResourceStrings2.GetString(1197417270));

    return (Font)this.fonts.ChildElements[(int)fontIndex];
  }

  private (Font I1, uint I2) CloneFont(Font sourceFont)
  {
    var font = (Font)sourceFont.Clone();
    this.fonts.AppendChild(font);
    // With 5 fonts before the append, the count becomes 6 and the new font's index 5 is returned.
    var fontIndex = (uint)this.fonts.ChildElements.Count;
    this.fonts.Count = fontIndex;
    return (font, fontIndex - 1);
  }

  private Fill GetSourceFill(CellFormat cellFormat)
  {
    uint fillIndex = cellFormat.FillId?.Value ?? 0;
    // Same rule as for fonts: ApplyFill false falls back to fill 0.
    if (!(cellFormat.ApplyFill?.Value ?? true)) fillIndex = 0;

    if (fillIndex > this.fills.ChildElements.Count - 1)
      throw new Exception(ResourceStrings2.GetString(1197417233));

    return (Fill)this.fills.ChildElements[(int)fillIndex];
  }

  private (Fill I1, uint I2) CloneFill(Fill sourceFill)
  {
    var fill = (Fill)sourceFill.Clone();
    this.fills.AppendChild(fill);
    var fillIndex = (uint)this.fills.ChildElements.Count;
    this.fills.Count = fillIndex;
    return (fill, fillIndex - 1);
  }
}
