/*
 * Converts the toolkit's table cell formatting (padding, borders, vertical alignment, width, text
 * direction) into the matching Open XML wordprocessing elements, and turns toolkit lists into
 * numbering definitions. Each cell converter returns null when its property is not set, so the
 * caller can leave that element out. CreateNumberingInstance records each list in the shared
 * abstractNums and numberingInstances collections, building one abstract numbering with a level
 * per list level through ConvertListLevel. WriteNumberingPart later copies everything collected
 * into a new numbering part, so every list must be registered before it runs.
 */
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Globalization;
using System.Linq;
using BottomBorder = DocumentFormat.OpenXml.Wordprocessing.BottomBorder;
using LeftBorder = DocumentFormat.OpenXml.Wordprocessing.LeftBorder;
using List = Cyledex.Toolkit.Documents.List;
using ListLevel = Cyledex.Toolkit.Documents.ListLevel;
using RightBorder = DocumentFormat.OpenXml.Wordprocessing.RightBorder;
using TableCellBorders = Cyledex.Toolkit.Documents.Tables.TableCellBorders;
using TableCellVerticalAlignment = Cyledex.Toolkit.Documents.Tables.TableCellVerticalAlignment;
using TableWidth = Cyledex.Toolkit.Documents.Tables.TableWidth;
using TopBorder = DocumentFormat.OpenXml.Wordprocessing.TopBorder;

internal sealed partial class DocumentElementConverter
{
    #region Table cell format conversion

    /// <summary>
    /// Each padding side that is set becomes a margin in dxa (twentieths of a point); sides that
    /// are not set are left out, and null is returned when no side produced a child element.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableCellMargin ConvertCellPadding(TableCellFormat cellFormat)
    {
        if (!cellFormat.TryGetValue3(TableCellFormat.PaddingProperty, out TableCellPadding padding) || padding == null)
            return null;

        TableCellMargin cellMargin = new TableCellMargin();

        if (padding.TryGetValue3(TableCellPadding.LeftProperty, out Length length))
            cellMargin.LeftMargin = new LeftMargin() { Type = TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(CultureInfo.InvariantCulture) };

        if (padding.TryGetValue3(TableCellPadding.TopProperty, out length))
            cellMargin.TopMargin = new TopMargin() { Type = TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(CultureInfo.InvariantCulture) };

        if (padding.TryGetValue3(TableCellPadding.RightProperty, out length))
            cellMargin.RightMargin = new RightMargin() { Type = TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(CultureInfo.InvariantCulture) };

        if (padding.TryGetValue3(TableCellPadding.BottomProperty, out length))
            cellMargin.BottomMargin = new BottomMargin() { Type = TableWidthUnitValues.Dxa, Width = length.ToTwips().ToString(CultureInfo.InvariantCulture) };

        return cellMargin.ChildElements.Count > 0 ? cellMargin : null;
    }

    /// <summary>
    /// Unlike ConvertCellPadding, this returns a borders element even when no side is set, as long
    /// as the padding-style Borders property itself holds a non-null value.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableCellBorders ConvertCellBorders(TableCellFormat cellFormat)
    {
        if (!cellFormat.TryGetValue3(TableCellFormat.BordersProperty, out TableCellBorders borders) || borders == null)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.TableCellBorders cellBorders = new DocumentFormat.OpenXml.Wordprocessing.TableCellBorders();

        // Each side is created only when explicitly set, so unset sides fall back to the
        // table-level or style borders; ApplyBorder fills in the new element from the toolkit
        // border.
        if (borders.IsValueSet(TableCellBorders.LeftProperty))
        {
            cellBorders.LeftBorder = new LeftBorder();
            ApplyBorder(borders.Left, Length.Zero, cellBorders.LeftBorder);
        }

        if (borders.IsValueSet(TableCellBorders.TopProperty))
        {
            cellBorders.TopBorder = new TopBorder();
            ApplyBorder(borders.Top, Length.Zero, cellBorders.TopBorder);
        }

        if (borders.IsValueSet(TableCellBorders.RightProperty))
        {
            cellBorders.RightBorder = new RightBorder();
            ApplyBorder(borders.Right, Length.Zero, cellBorders.RightBorder);
        }

        if (borders.IsValueSet(TableCellBorders.BottomProperty))
        {
            cellBorders.BottomBorder = new BottomBorder();
            ApplyBorder(borders.Bottom, Length.Zero, cellBorders.BottomBorder);
        }

        if (borders.IsValueSet(TableCellBorders.InsideHorizontalProperty))
        {
            cellBorders.InsideHorizontalBorder = new InsideHorizontalBorder();
            ApplyBorder(borders.InsideHorizontal, Length.Zero, cellBorders.InsideHorizontalBorder);
        }

        if (borders.IsValueSet(TableCellBorders.InsideVerticalProperty))
        {
            cellBorders.InsideVerticalBorder = new InsideVerticalBorder();
            ApplyBorder(borders.InsideVertical, Length.Zero, cellBorders.InsideVerticalBorder);
        }

        return cellBorders;
    }

    /// <summary>
    /// Top, Center and Bottom are the only values that map; any other enum value throws instead of
    /// silently picking an alignment.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment ConvertCellVerticalAlignment(TableCellFormat cellFormat)
    {
        if (!cellFormat.TryGetValue3(TableCellFormat.VerticalAlignmentProperty, out TableCellVerticalAlignment va))
            return null;

        switch (va)
        {
            case TableCellVerticalAlignment.Top:
                return new DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment() { Val = TableVerticalAlignmentValues.Top };
            case TableCellVerticalAlignment.Center:
                return new DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment() { Val = TableVerticalAlignmentValues.Center };
            case TableCellVerticalAlignment.Bottom:
                return new DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment() { Val = TableVerticalAlignmentValues.Bottom };
            default:
                throw new Exception(string.Format(CultureInfo.CurrentCulture, Strings.EnumValueIsNotSupportedExceptionDetails, typeof(TableCellVerticalAlignment), va));
        }
    }

    /// <summary>
    /// Auto returns null so no width element is written and the cell sizes to its content.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableCellWidth ConvertCellWidth(TableCellFormat cellFormat)
    {
        if (!cellFormat.TryGetValue3(TableCellFormat.WidthProperty, out TableWidth width))
            return null;

        TableWidthRule rule = width.Rule;
        switch (rule)
        {
            case TableWidthRule.Auto:
                return null;
            // A fixed width is held in points and written in dxa, for example 72 points becomes
            // 1440 twips.
            case TableWidthRule.Fixed:
                DocumentFormat.OpenXml.Wordprocessing.TableCellWidth fixd = new DocumentFormat.OpenXml.Wordprocessing.TableCellWidth();
                fixd.Type = TableWidthUnitValues.Dxa;
                var length = Length.FromPoints(width.Value);
                fixd.Width = (length.ToTwips()).ToString(CultureInfo.InvariantCulture);
                return fixd;
            // Open XML pct widths are in fiftieths of a percent, so 50 percent becomes 2500; the
            // value is rounded because the attribute must be a whole number.
            case TableWidthRule.Percentage:
                DocumentFormat.OpenXml.Wordprocessing.TableCellWidth percent = new DocumentFormat.OpenXml.Wordprocessing.TableCellWidth();
                percent.Type = TableWidthUnitValues.Pct;
                double pctWidth = Math.Round(width.Value * 50);
                percent.Width = pctWidth.ToString(CultureInfo.InvariantCulture);
                return percent;
            default:
                throw new Exception(string.Format(CultureInfo.CurrentCulture, Strings.EnumValueIsNotSupportedExceptionDetails, typeof(TableWidthRule), width.Rule));
        }
    }

    /// <summary>
    /// Unlike the other cell converters, an unrecognised direction does not throw but falls back to
    /// the normal left-to-right, top-to-bottom flow.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TextDirection ConvertCellTextDirection(TableCellFormat cellFormat)
    {
        if (!cellFormat.TryGetValue3(TableCellFormat.TextDirectionProperty, out TableCellTextDirection direction))
            return null;

        switch (direction)
        {
            case TableCellTextDirection.BottomToTop:
                return new DocumentFormat.OpenXml.Wordprocessing.TextDirection() { Val = TextDirectionValues.BottomToTopLeftToRight };
            case TableCellTextDirection.LeftToRight:
                return new DocumentFormat.OpenXml.Wordprocessing.TextDirection() { Val = TextDirectionValues.LefToRightTopToBottom };
            case TableCellTextDirection.TopToBottom:
                return new DocumentFormat.OpenXml.Wordprocessing.TextDirection() { Val = TextDirectionValues.TopToBottomRightToLeft };
            default:
                return new DocumentFormat.OpenXml.Wordprocessing.TextDirection() { Val = TextDirectionValues.LefToRightTopToBottom };
        }
    }

    #endregion Table cell format conversion

    #region List related

    /// <summary>
    /// Builds the abstract definition and the concrete instance for one list and registers both
    /// under that list. Abstract ids start at 0 and instance ids at 1: on the first call the
    /// abstract id is 0 and the instance id is 1.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.NumberingInstance CreateNumberingInstance(List list)
    {
        AbstractNum abstractNum = new AbstractNum();
        // The id is taken from the count before the Add, so ids are consecutive in registration
        // order.
        abstractNum.AbstractNumberId = abstractNums.Count;

        abstractNums.Add(list, abstractNum);

        // The nsid is derived from the count after the Add plus 1000, written in hex; the first
        // list gets 1001, which is "3e9".
        var hexBinaryValueStr = (abstractNums.Count + 1000).ToString("x");
        var nsid = new Nsid { Val = hexBinaryValueStr };
        abstractNum.AppendChild(nsid);

        // Levels are appended in the order the list returns them, after the nsid, and each becomes
        // a level element inside the abstract numbering.
        foreach (ListLevel level in list.Levels)
        {
            var openXmlLevel = ConvertListLevel(level);
            abstractNum.AppendChild(openXmlLevel);
        }

        DocumentFormat.OpenXml.Wordprocessing.NumberingInstance numberingInstance = new DocumentFormat.OpenXml.Wordprocessing.NumberingInstance();
        // The instance points back to its definition only through the abstract id, which is why
        // both collections are keyed by the same list.
        numberingInstance.NumberID = numberingInstances.Count + 1;
        var abstractNumId = new AbstractNumId() { Val = abstractNum.AbstractNumberId };
        numberingInstance.AbstractNumId = abstractNumId;

        numberingInstances.Add(list, numberingInstance);

        return numberingInstance;
    }

    /// <summary>
    /// The level index comes straight from the depth, so depth values must be in the zero-based
    /// range the format accepts for levels.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.Level ConvertListLevel(ListLevel level)
    {
        DocumentFormat.OpenXml.Wordprocessing.Level listLevel = new DocumentFormat.OpenXml.Wordprocessing.Level();
        listLevel.LevelIndex = (int)level.Depth;

        if (level.IsLegal)
            listLevel.IsLegalNumberingStyle = new IsLegalNumberingStyle();

        if (level.NumberCharacterFormat != null)
            listLevel.NumberingSymbolRunProperties = BuildRunProperties<NumberingSymbolRunProperties>(level.NumberCharacterFormat);

        // Center and Right map directly; every other alignment falls back to Left, so a
        // justification is always written.
        switch (level.NumberAlignment)
        {
            case ListNumberAlignment.Center:
                listLevel.LevelJustification = new LevelJustification() { Val = LevelJustificationValues.Center };
                break;
            case ListNumberAlignment.Right:
                listLevel.LevelJustification = new LevelJustification() { Val = LevelJustificationValues.Right };
                break;
            default:
                listLevel.LevelJustification = new LevelJustification() { Val = LevelJustificationValues.Left };
                break;
        }

        // The level text is the number pattern itself; when it is empty or null no pattern is
        // written.
        if (!string.IsNullOrEmpty(level.NumberFormat))
            listLevel.LevelText = new LevelText() { Val = level.NumberFormat };

        // Any style not listed here, including unknown values, is written as a bullet.
        switch (level.NumberStyle)
        {
            case NumberStyle.Decimal:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.Decimal };
                break;
            case NumberStyle.DecimalZero:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.DecimalZero };
                break;
            case NumberStyle.LowerLetter:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.LowerLetter };
                break;
            case NumberStyle.LowerRoman:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.LowerRoman };
                break;
            case NumberStyle.None:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.None };
                break;
            case NumberStyle.UpperLetter:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.UpperLetter };
                break;
            case NumberStyle.UpperRoman:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.UpperRoman };
                break;
            default:
                listLevel.NumberingFormat = new NumberingFormat() { Val = NumberFormatValues.Bullet };
                break;
        }

        // These paragraph properties describe the indentation and spacing of paragraphs at this
        // level.
        if (level.ParagraphFormat != null)
            listLevel.PreviousParagraphProperties = BuildParagraphProperties<PreviousParagraphProperties>(level.ParagraphFormat);

        // None writes restart 0, meaning numbering never restarts. Otherwise a restart is written
        // only when the target is more than one level above, as a one-based level: depth 3 with
        // restart after 0 writes 1. Restarting after the immediately preceding level is the
        // default, so no element is written then.
        if (level.RestartAfterLevel == ListDepth.None)
            listLevel.LevelRestart = new LevelRestart() { Val = 0 };
        else if ((int)level.RestartAfterLevel < (int)level.Depth - 1)
            listLevel.LevelRestart = new LevelRestart() { Val = (int)level.RestartAfterLevel + 1 };

        // The start value is always written, even when it matches the default.
        listLevel.StartNumberingValue = new StartNumberingValue() { Val = level.StartAt };

        // Only Space and Nothing emit a suffix; any other value writes no suffix element and
        // leaves the default separator.
        switch (level.NumberTrailingCharacter)
        {
            case ListNumberTrailingCharacter.Space:
                listLevel.LevelSuffix = new LevelSuffix(){Val = LevelSuffixValues.Space};
                break;
            case ListNumberTrailingCharacter.Nothing:
                listLevel.LevelSuffix = new LevelSuffix(){Val = LevelSuffixValues.Nothing};
                break;
        }

        return listLevel;
    }

    /// <summary>
    /// Does nothing when no list was registered, so documents without lists get no numbering part.
    /// </summary>
    private void WriteNumberingPart()
    {
        if (abstractNums == null || abstractNums.Count == 0)
            return;

        mainPart.AddNewPart<NumberingDefinitionsPart>();
        mainPart.NumberingDefinitionsPart.Numbering = new DocumentFormat.OpenXml.Wordprocessing.Numbering();
        mainPart.NumberingDefinitionsPart.Numbering = new DocumentFormat.OpenXml.Wordprocessing.Numbering();
        var numbering = mainPart.NumberingDefinitionsPart.Numbering;

        // All abstract definitions are appended before any instance, the order the numbering
        // schema requires for abstractNum and num elements.
        var absNums = abstractNums.Values.ToArray();
        numbering.Append(absNums);
        var instanceNums = numberingInstances.Values.ToArray();
        numbering.Append(instanceNums);
    }

    #endregion List related
}
