/*
 * Converts WordprocessingML table and numbering properties, read through the Open XML SDK, into
 * the document object model's table formats and lists. Each table helper takes one properties
 * element and builds a new format object, setting only the members whose source element or
 * attribute is present. Widths typed as dxa, or with no type, are read as twips. GetList resolves
 * a numbering instance id to its abstract definition and merges level overrides over the abstract
 * levels before ConvertListLevel fills each level. The ListsById and AbstractGuids caches are
 * shared across calls, so a number id is built once and instances of one abstract definition share
 * a ListId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentImporter
{
    #region Tables 
    /// <summary>
    /// Returns null when the table has no default cell margin element, so callers can tell "no
    /// margins given" apart from an all-default padding object.
    /// </summary>
    private TableCellPadding ConvertDefaultCellMargins(TableCellMarginDefault margins)
    {
        if (margins == null)
        {
            return null;
        }
        TableCellPadding result = new TableCellPadding();
        TableWidthDxaNilType marginWidth;
        // The left side prefers the left margin element. The start margin is read only when that
        // element is absent, so a left element with a non-dxa type leaves Left unset and does not
        // fall back to start.
        if (margins.TableCellLeftMargin != null)
        {
            marginWidth = margins.TableCellLeftMargin;
            // Only dxa widths, or widths with no type, are taken as twips; a width of 108 with
            // type dxa gives Length.FromTwips(108). Other width types are ignored here.
            if (marginWidth != null && marginWidth.Width.HasValue && (marginWidth.Type == null || marginWidth.Type.Value == TableWidthValues.Dxa))
            {
                result.Left = Length.FromTwips(marginWidth.Width.Value);
            }
        }
        else
        {
            Length? startLength = OnOffFlagReader.GetLength(margins.StartMargin);
            if (startLength.HasValue)
            {
                result.Left = startLength.Value;
            }
        }
        Length? value = OnOffFlagReader.GetLength(margins.TopMargin);
        if (value.HasValue)
        {
            result.Top = value.Value;
        }
        // The right side mirrors the left: the right element wins, and the end margin is consulted
        // only when the right element is missing entirely.
        if (margins.TableCellRightMargin != null)
        {
            marginWidth = margins.TableCellRightMargin;
            if (marginWidth != null && marginWidth.Width.HasValue && (marginWidth.Type == null || marginWidth.Type.Value == TableWidthValues.Dxa))
            {
                result.Right = Length.FromTwips(marginWidth.Width.Value);
            }
        }
        else
        {
            value = OnOffFlagReader.GetLength(margins.EndMargin);
            if (value.HasValue)
            {
                result.Right = value.Value;
            }
        }
        Length? bottomLength = OnOffFlagReader.GetLength(margins.BottomMargin);
        if (bottomLength.HasValue)
        {
            result.Bottom = bottomLength.Value;
        }
        return result;
    }

    /// <summary>
    /// Yields Length.Zero when there is no indentation, no width, or a width type other than dxa.
    /// The width is parsed from the attribute's raw text as twips rather than from a typed value.
    /// </summary>
    private Length ConvertIndentation(TableIndentation indentation)
    {
        if (indentation != null && indentation.Width != null)
        {
            if (indentation.Type == null || indentation.Type.Value == TableWidthUnitValues.Dxa)
            {
                return Length.FromString(indentation.Width.InnerText, LengthUnits.Twip);
            }
        }
        return Length.Zero;
    }

    /// <summary>
    /// Builds a row format from the row properties element; properties must not be null, because
    /// GetFirstChild is called on it directly.
    /// </summary>
    private TableRowFormat ConvertRowFormat(TableRowProperties properties)
    {
        TableRowFormat result = new TableRowFormat();
        CantSplit cantSplit = properties.GetFirstChild<CantSplit>();
        bool? flag;
        if (cantSplit != null)
        {
            TableRowFormat tableRowFormat = result;
            // The negation lifts over the nullable flag. If the flag reads true,
            // AllowBreakAcrossPages becomes false. If it reads false, it becomes true. If it reads
            // null, it becomes null and the ?? turns that into false, which blocks breaking.
            flag = OnOffFlagReader.ReadFlag(cantSplit);
            tableRowFormat.AllowBreakAcrossPages = !flag ?? false;
        }
        DocumentFormat.OpenXml.Wordprocessing.TableRowHeight rowHeight = properties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableRowHeight>();
        if (rowHeight != null)
        {
            result.Height = ConvertRowHeight(rowHeight);
        }
        // The header flag only ever switches RepeatOnEachPage on. A missing element, a null flag
        // or false leaves the row format's own default in place.
        flag = OnOffFlagReader.ReadFlag(properties.GetFirstChild<TableHeader>());
        if (flag.GetValueOrDefault())
        {
            result.RepeatOnEachPage = true;
        }
        return result;
    }

    /// <summary>
    /// Combines the optional height value with the optional height rule into one row height.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Tables.TableRowHeight ConvertRowHeight(DocumentFormat.OpenXml.Wordprocessing.TableRowHeight rowHeight)
    {
        Length? height = default(Length?);
        // Val is a count of twips; for example, 360 becomes Length.FromTwips(360).
        if (rowHeight.Val != null && rowHeight.Val.HasValue)
        {
            height = Length.FromTwips(rowHeight.Val.Value);
        }
        // With no rule given, a value is treated as a minimum. A val of 360 alone gives
        // AtLeast(360 twips), and no val at all gives Auto.
        if (rowHeight.HeightType == null || !rowHeight.HeightType.HasValue)
        {
            if (height.HasValue)
            {
                return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.AtLeast(height.Value);
            }
            return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.Auto();
        }
        // The cases use when guards because the rule values are compared by equality instead of as
        // constants. An exact or at-least rule without a height falls back to Auto, and every
        // other rule, including auto, also gives Auto.
        switch (rowHeight.HeightType.Value)
        {
            case var _ when rowHeight.HeightType.Value == HeightRuleValues.Exact:
                if (!height.HasValue)
                {
                    return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.Auto();
                }
                return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.Exact(height.Value);
            case var _ when rowHeight.HeightType.Value == HeightRuleValues.AtLeast:
                if (!height.HasValue)
                {
                    return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.Auto();
                }
                return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.AtLeast(height.Value);
            default:
                return Cyledex.Documents.ObjectModel.Tables.TableRowHeight.Auto();
        }
    }

    /// <summary>
    /// Reads one cell's properties container into a new cell format. Each child that is absent
    /// leaves the matching member at its default, and the helpers for shading, width, borders and
    /// padding do the detailed parsing.
    /// </summary>
    private TableCellFormat ConvertCellFormat(OpenXmlCompositeElement properties)
    {
        TableCellFormat result = new TableCellFormat();
        DocumentFormat.OpenXml.Wordprocessing.Shading shading = properties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Shading>();
        if (shading != null)
        {
            result.Background = ReadCellShading(shading);
        }
        DocumentFormat.OpenXml.Wordprocessing.TableCellBorders borders = properties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableCellBorders>();
        if (borders != null)
        {
            result.Borders = ConvertCellBorders(borders);
        }
        TableCellFitText fitText = properties.GetFirstChild<TableCellFitText>();
        // FitText is set only when the value is explicitly On; an element without a value, or with
        // any other value, leaves it unset.
        if (fitText != null && fitText.Val != null && fitText.Val.HasValue && fitText.Val.Value == OnOffOnlyValues.On)
        {
            result.FitText = true;
        }
        // ConvertCellPadding returns null when there is no margin element, which keeps the
        // format's existing padding.
        TableCellPadding tableCellPadding = ConvertCellPadding(properties.GetFirstChild<TableCellMargin>());
        if (tableCellPadding != null)
        {
            result.Padding = tableCellPadding;
        }
        Cyledex.Documents.ObjectModel.Tables.TableWidth? width = ReadTableWidth(properties.GetFirstChild<TableCellWidth>());
        if (width.HasValue)
        {
            result.PreferredWidth = width.Value;
        }
        DocumentFormat.OpenXml.Wordprocessing.TextDirection textDirection = properties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TextDirection>();
        if (textDirection != null && textDirection.Val != null && textDirection.Val.HasValue)
        {
            result.TextDirection = ConvertTextDirection(textDirection.Val.Value);
        }
        DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment verticalAlignment = properties.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TableCellVerticalAlignment>();
        if (verticalAlignment != null && verticalAlignment.Val != null && verticalAlignment.Val.HasValue)
        {
            result.VerticalAlignment = ConvertVerticalAlignment(verticalAlignment.Val.Value);
        }
        // WrapText is written only when the no-wrap flag has a value, and it is the inverse of
        // that flag: no-wrap true gives WrapText false. The ?? inside is reached only with a
        // value, so it never falls back to false.
        bool? noWrap = OnOffFlagReader.ReadFlag(properties.GetFirstChild<NoWrap>());
        if (noWrap.HasValue)
        {
            result.WrapText = !(noWrap ?? false);
        }
        return result;
    }

    /// <summary>
    /// Returns null for a null element. Otherwise each of the six sides is set only when present in
    /// the source, so missing sides keep the borders object's defaults. Every side is read with the
    /// same false argument to ReadBorder.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Tables.TableCellBorders ConvertCellBorders(DocumentFormat.OpenXml.Wordprocessing.TableCellBorders borders)
    {
        Cyledex.Documents.ObjectModel.Tables.TableCellBorders result = null;
        if (borders != null)
        {
            result = new Cyledex.Documents.ObjectModel.Tables.TableCellBorders();
            if (borders.LeftBorder != null)
            {
                result.Left = ReadBorder(borders.LeftBorder, false);
            }
            if (borders.TopBorder != null)
            {
                result.Top = ReadBorder(borders.TopBorder, false);
            }
            if (borders.RightBorder != null)
            {
                result.Right = ReadBorder(borders.RightBorder, false);
            }
            if (borders.BottomBorder != null)
            {
                result.Bottom = ReadBorder(borders.BottomBorder, false);
            }
            if (borders.InsideHorizontalBorder != null)
            {
                result.InsideHorizontal = ReadBorder(borders.InsideHorizontalBorder, false);
            }
            if (borders.InsideVerticalBorder != null)
            {
                result.InsideVertical = ReadBorder(borders.InsideVerticalBorder, false);
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike the table default margins, cell margins read only the left and right elements, with
    /// no fallback to start or end. As there, a null element gives null instead of an empty
    /// padding.
    /// </summary>
    private TableCellPadding ConvertCellPadding(TableCellMargin margins)
    {
        if (margins == null)
        {
            return null;
        }
        TableCellPadding result = new TableCellPadding();
        Length? value = OnOffFlagReader.GetLength(margins.LeftMargin);
        if (value.HasValue)
        {
            result.Left = value.Value;
        }
        value = OnOffFlagReader.GetLength(margins.TopMargin);
        if (value.HasValue)
        {
            result.Top = value.Value;
        }
        value = OnOffFlagReader.GetLength(margins.RightMargin);
        if (value.HasValue)
        {
            result.Right = value.Value;
        }
        value = OnOffFlagReader.GetLength(margins.BottomMargin);
        if (value.HasValue)
        {
            result.Bottom = value.Value;
        }
        return result;
    }

    /// <summary>
    /// The source's six directions collapse into three. Bottom-to-top becomes BottomToTop, and the
    /// top-to-bottom ones (tbRl, rl, tbLrV) become TopToBottom. Any unlisted value becomes LeftToRight.
    /// </summary>
    private TableCellTextDirection ConvertTextDirection(TextDirectionValues direction)
    {
        switch (direction)
        {
            case var _ when direction == TextDirectionValues.BottomToTopLeftToRight:
                return TableCellTextDirection.BottomToTop;
            // The two left-to-right-then-top-to-bottom variants are matched explicitly, and give
            // the same result as the default branch.
            case var _ when direction == TextDirectionValues.LeftToRightTopToBottom2010:
            case var _ when direction == TextDirectionValues.LefToRightTopToBottom:
                return TableCellTextDirection.LeftToRight;
            case var _ when direction == TextDirectionValues.TopToBottomRightToLeft:
            case var _ when direction == TextDirectionValues.TopToBottomRightToLeft2010:
            case var _ when direction == TextDirectionValues.TopToBottomLeftToRightRotated:
                return TableCellTextDirection.TopToBottom;
            default:
                return TableCellTextDirection.LeftToRight;
        }
    }

    /// <summary>
    /// Bottom and center map to their counterparts. Top, and any value not listed, such as both,
    /// maps to Top.
    /// </summary>
    private Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment ConvertVerticalAlignment(TableVerticalAlignmentValues alignment)
    {
        switch (alignment)
        {
            case var _ when alignment == TableVerticalAlignmentValues.Bottom:
                return Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Bottom;
            case var _ when alignment == TableVerticalAlignmentValues.Center:
                return Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Center;
            case var _ when alignment == TableVerticalAlignmentValues.Top:
                return Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Top;
            default:
                return Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Top;
        }
    }

    /// <summary>
    /// Turns the table look element into the set of conditional style regions the table uses.
    /// </summary>
    private TableStyleConditionalFormattingUsage ConvertConditionalFormatting(TableLook look)
    {
        // With no look element, or a look element that has none of the six attributes, the result
        // is FirstRow, FirstColumn and BandedRows.
        if (look == null)
        {
            return TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.FirstColumn | TableStyleConditionalFormattingUsage.BandedRows;
        }
        if (look != null && look.FirstRow == null && look.LastRow == null && look.FirstColumn == null && look.LastColumn == null && look.NoHorizontalBand == null && look.NoVerticalBand == null)
        {
            return TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.FirstColumn | TableStyleConditionalFormattingUsage.BandedRows;
        }
        // When at least one attribute is present, a missing first or last row or column attribute
        // counts as on. Banding is on only when its no-band attribute is present and false. For
        // example, a look with just firstRow=false gives LastRow, FirstColumn and LastColumn and
        // no banding.
        TableStyleConditionalFormattingUsage tableStyleConditionalFormattingUsage = TableStyleConditionalFormattingUsage.None;
        if (look.FirstRow == null || (look.FirstRow.HasValue && look.FirstRow.Value))
        {
            tableStyleConditionalFormattingUsage |= TableStyleConditionalFormattingUsage.FirstRow;
        }
        if (look.LastRow == null || (look.LastRow.HasValue && look.LastRow.Value))
        {
            tableStyleConditionalFormattingUsage |= TableStyleConditionalFormattingUsage.LastRow;
        }
        if (look.FirstColumn == null || (look.FirstColumn.HasValue && look.FirstColumn.Value))
        {
            tableStyleConditionalFormattingUsage |= TableStyleConditionalFormattingUsage.FirstColumn;
        }
        if (look.LastColumn == null || (look.LastColumn.HasValue && look.LastColumn.Value))
        {
            tableStyleConditionalFormattingUsage |= TableStyleConditionalFormattingUsage.LastColumn;
        }
        if (look.NoHorizontalBand != null && look.NoHorizontalBand.HasValue && !look.NoHorizontalBand.Value)
        {
            tableStyleConditionalFormattingUsage |= TableStyleConditionalFormattingUsage.BandedRows;
        }
        if (look.NoVerticalBand != null && look.NoVerticalBand.HasValue && !look.NoVerticalBand.Value)
        {
            tableStyleConditionalFormattingUsage |= TableStyleConditionalFormattingUsage.BandedColumns;
        }
        return tableStyleConditionalFormattingUsage;
    }

    /// <summary>
    /// Returns the list for a numbering instance id, building it on first use. The result is cached
    /// in ListsById, so later calls with the same id return the same object.
    /// </summary>
    private List GetList(int numberId)
    {
        NumberingFilter filter = new NumberingFilter();
        filter.targetNumberId = numberId;
        if (ListsById.TryGetValue(filter.targetNumberId, out List list))
        {
            return list;
        }
        // The numbering definitions part is read without a null check, so this path expects the
        // document to have numbering definitions.
        DocumentFormat.OpenXml.Wordprocessing.Numbering numbering = MainPart.NumberingDefinitionsPart.Numbering;
        // The filter is used as the predicate for FirstOrDefault, so the first instance it accepts
        // is used. A missing instance is replaced by a default decimal list registered under this
        // id.
        NumberingInstance numberingInstance = numbering.Elements<NumberingInstance>().FirstOrDefault(filter.MatchesNumberId);
        if (numberingInstance == null)
        {
            return CreateDefaultList(filter.targetNumberId);
        }
        if (numberingInstance.AbstractNumId != null && numberingInstance.AbstractNumId.Val != null && numberingInstance.AbstractNumId.Val.HasValue)
        {
            filter.targetAbstractNumberId = numberingInstance.AbstractNumId.Val.Value;
        }
        else
        {
            // An instance without an abstract reference is treated as pointing to abstract id 0.
            filter.targetAbstractNumberId = 0;
        }
        // Each abstract id gets a single new GUID string, kept in AbstractGuids. Number ids that
        // share an abstract definition therefore get lists with the same ListId. The GUID is
        // recorded even when the abstract definition below turns out to be missing.
        if (!AbstractGuids.TryGetValue(filter.targetAbstractNumberId, out string abstractGuid))
        {
            abstractGuid = Guid.NewGuid().ToString();
            AbstractGuids.Add(filter.targetAbstractNumberId, abstractGuid);
        }
        AbstractNum abstractNum = numbering.Elements<AbstractNum>().FirstOrDefault(filter.MatchesAbstractNumberId);
        if (abstractNum == null)
        {
            return CreateDefaultList(filter.targetNumberId);
        }
        // Maps level index to the level element to convert. Overrides are added first, so they
        // take precedence.
        Dictionary<int, Level> dictionary = new Dictionary<int, Level>();
        foreach (LevelOverride levelOverride in numberingInstance.Elements<LevelOverride>())
        {
            if (levelOverride.Level != null)
            {
                // Only the level element inside an override is read. Dictionary.Add throws if two
                // overrides name the same level index.
                dictionary.Add(levelOverride.Level.LevelIndex.Value, levelOverride.Level);
            }
        }
        foreach (Level abstractLevel in abstractNum.Elements<Level>())
        {
            // Abstract levels fill only the indices that no override has claimed. For example, an
            // override for level 0 plus abstract levels 0 to 8 gives the override's level 0 and
            // abstract levels 1 to 8.
            if (!dictionary.ContainsKey(abstractLevel.LevelIndex))
            {
                dictionary.Add(abstractLevel.LevelIndex.Value, abstractLevel);
            }
        }
        list = new List();
        list.ListId = abstractGuid;
        // The list is added to the document and to the cache before its levels are filled, so the
        // object is reachable under this number id before ConvertListLevel runs on it.
        document.Lists.Add(list);
        ListsById.Add(filter.targetNumberId, list);
        foreach (Level level in dictionary.Values)
        {
            ConvertListLevel(list, level);
        }
        return list;
    }

    /// <summary>
    /// Fallback list with the Arabic decimal template, cached under the number id so a failed
    /// lookup is not repeated. No ListId is assigned here.
    /// </summary>
    private List CreateDefaultList(int numberId)
    {
        List list = new List();
        document.Lists.Add(list);
        ListsById.Add(numberId, list);
        list.ApplyTemplate(ListTemplateType.ArabicDecimalNumber);
        return list;
    }

    /// <summary>
    /// Copies one source level into the list level at the same index. The index comes from the file
    /// and is used directly on list.Levels. Missing attributes are set to fixed defaults instead of
    /// being left as they are.
    /// </summary>
    private void ConvertListLevel(List list, Level level)
    {
        int levelIndex = level.LevelIndex.Value;
        ListLevel listLevel = list.Levels[levelIndex];
        // Legal numbering is false unless the flag reads a value, in which case that value is
        // used.
        bool? isLegal = OnOffFlagReader.ReadFlag(level.IsLegalNumberingStyle);
        if (isLegal.HasValue)
        {
            listLevel.IsLegal = isLegal.Value;
        }
        else
        {
            listLevel.IsLegal = false;
        }
        if (level.NumberingSymbolRunProperties != null)
        {
            listLevel.NumberCharacterFormat = ReadCharacterFormat(level.NumberingSymbolRunProperties);
        }
        // Center and right are kept. Every other justification, and a missing one, gives Left.
        if (level.LevelJustification != null && level.LevelJustification.Val != null && level.LevelJustification.Val.HasValue)
        {
            switch (level.LevelJustification.Val.Value)
            {
                case var _ when level.LevelJustification.Val.Value == LevelJustificationValues.Center:
                    listLevel.NumberAlignment = ListNumberAlignment.Center;
                    break;
                case var _ when level.LevelJustification.Val.Value == LevelJustificationValues.Right:
                    listLevel.NumberAlignment = ListNumberAlignment.Right;
                    break;
                default:
                    listLevel.NumberAlignment = ListNumberAlignment.Left;
                    break;
            }
        }
        else
        {
            listLevel.NumberAlignment = ListNumberAlignment.Left;
        }
        if (level.LevelText != null && level.LevelText.Val != null && level.LevelText.Val.HasValue)
        {
            // The level text pattern is copied through unchanged as the number format string.
            listLevel.NumberFormat = level.LevelText.Val.Value;
        }
        if (level.NumberingFormat != null && level.NumberingFormat.Val != null && level.NumberingFormat.Val.HasValue)
        {
            // All the decimal variants listed, including full-width, half-width and enclosed
            // forms, collapse to plain Decimal. Any format not matched here, and a missing format,
            // becomes Bullet.
            switch (level.NumberingFormat.Val.Value)
            {
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.Decimal:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalFullWidth:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalFullWidth2:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalHalfWidth:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalEnclosedCircle:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalEnclosedFullstop:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalEnclosedParen:
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalEnclosedCircleChinese:
                    listLevel.NumberStyle = NumberStyle.Decimal;
                    break;
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.DecimalZero:
                    listLevel.NumberStyle = NumberStyle.DecimalZero;
                    break;
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.LowerLetter:
                    listLevel.NumberStyle = NumberStyle.LowerLetter;
                    break;
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.LowerRoman:
                    listLevel.NumberStyle = NumberStyle.LowerRoman;
                    break;
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.None:
                    listLevel.NumberStyle = NumberStyle.None;
                    break;
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.UpperLetter:
                    listLevel.NumberStyle = NumberStyle.UpperLetter;
                    break;
                case var _ when level.NumberingFormat.Val.Value == NumberFormatValues.UpperRoman:
                    listLevel.NumberStyle = NumberStyle.UpperRoman;
                    break;
                default:
                    listLevel.NumberStyle = NumberStyle.Bullet;
                    break;
            }
        }
        else
        {
            listLevel.NumberStyle = NumberStyle.Bullet;
        }
        if (level.PreviousParagraphProperties != null)
        {
            listLevel.ParagraphFormat = ReadParagraphFormat(level.PreviousParagraphProperties);
        }
        if (level.LevelRestart != null && level.LevelRestart.Val != null && level.LevelRestart.Val.HasValue)
        {
            // The source counts restart levels from 1 and ListDepth counts from 0, so a restart
            // value of 1 gives (ListDepth)0 and 3 gives (ListDepth)2.
            listLevel.RestartAfterLevel = (ListDepth)(level.LevelRestart.Val.Value - 1);
        }
        if (level.StartNumberingValue != null && level.StartNumberingValue.Val != null && level.StartNumberingValue.Val.HasValue)
        {
            listLevel.StartAt = level.StartNumberingValue.Val.Value;
        }
        // Tab and space are mapped directly, and any other suffix becomes Nothing. When the suffix
        // element is missing, the level gets Tab rather than Nothing.
        if (level.LevelSuffix != null && level.LevelSuffix.Val != null && level.LevelSuffix.Val.HasValue)
        {
            switch (level.LevelSuffix.Val.Value)
            {
                case var _ when level.LevelSuffix.Val.Value == LevelSuffixValues.Tab:
                    listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
                    break;
                case var _ when level.LevelSuffix.Val.Value == LevelSuffixValues.Space:
                    listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Space;
                    break;
                default:
                    listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Nothing;
                    break;
            }
        }
        else
        {
            listLevel.NumberTrailingCharacter = ListNumberTrailingCharacter.Tab;
        }
    }
    #endregion
}
