/*
 * Converts the toolkit's table, row and cell formatting into Open XML Wordprocessing property
 * elements. Most builders read one property with TryGetValue3 and return null when it is unset, or
 * when its value needs no element (automatic width, allowed row breaks, a span of 1). Callers can
 * then assign or append the result without checking. Lengths are converted to twips and written as
 * Dxa values, and numeric strings use the invariant culture. Container builders collect child
 * elements and return null when none were produced. An enum value with no mapping throws an
 * Exception built from Strings.UnexpectedItemValue.
 */
using System;
using Cyledex.Toolkit;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentElementConverter
{
    /// <summary>
    /// Builds the table-level default cell margins from the padding stored under
    /// inheritedCellPaddingFormatPropertyCache. It returns null when no padding is stored, or when
    /// the padding sets none of its four sides.
    /// </summary>
    private Wordprocessing.TableCellMarginDefault BuildCellMarginDefault(TableFormat format)
    {
        if (!format.TryGetValue3<TableCellPadding>(TableFormat.inheritedCellPaddingFormatPropertyCache, out var padding) || padding == null)
            return null;

        var result = new Wordprocessing.TableCellMarginDefault();

        // Left padding is written as StartMargin and right padding as EndMargin, so both are
        // logical start/end margins. Each side is optional. For example, a 5 pt left padding
        // becomes a StartMargin of "100" Dxa, since a twip is 1/20 point.
        if (padding.TryGetValue3(TableCellPadding.LeftProperty, out Length left))
        {
            int value = left.ToTwips();
            result.StartMargin = new Wordprocessing.StartMargin { Type = Wordprocessing.TableWidthUnitValues.Dxa, Width = value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
        }

        if (padding.TryGetValue3(TableCellPadding.TopProperty, out Length top))
        {
            int value = top.ToTwips();
            result.TopMargin = new Wordprocessing.TopMargin { Type = Wordprocessing.TableWidthUnitValues.Dxa, Width = value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
        }

        if (padding.TryGetValue3(TableCellPadding.RightProperty, out Length right))
        {
            int value = right.ToTwips();
            result.EndMargin = new Wordprocessing.EndMargin { Type = Wordprocessing.TableWidthUnitValues.Dxa, Width = value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
        }

        if (padding.TryGetValue3(TableCellPadding.BottomProperty, out Length bottom))
        {
            int value = bottom.ToTwips();
            result.BottomMargin = new Wordprocessing.BottomMargin { Type = Wordprocessing.TableWidthUnitValues.Dxa, Width = value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
        }

        // A padding object with no sides set leaves the element empty, and null is returned so
        // that no empty tblCellMar is emitted.
        if (result.ChildElements.Count > 0)
            return result;
        return null;
    }

    /// <summary>
    /// Cell spacing is emitted only when explicitly set. The twip value is written as an
    /// invariant-culture string with Dxa units.
    /// </summary>
    private Wordprocessing.TableCellSpacing BuildCellSpacing(TableFormat format)
    {
        if (!format.TryGetValue3<Length>(TableFormat.CellSpacingProperty, out var spacing))
            return null;

        return new Wordprocessing.TableCellSpacing() { Width = new DocumentFormat.OpenXml.StringValue(spacing.ToTwips().ToString(System.Globalization.CultureInfo.InvariantCulture)), Type = Wordprocessing.TableWidthUnitValues.Dxa };
    }

    /// <summary>
    /// Unlike the width builders, this one assigns the twip count to Width directly as an integer
    /// rather than as a string.
    /// </summary>
    private Wordprocessing.TableIndentation BuildTableIndentation(TableFormat format)
    {
        if (!format.TryGetValue3<Length>(TableFormat.LeftIndentationProperty, out var indent))
            return null;

        return new Wordprocessing.TableIndentation() { Width = indent.ToTwips(), Type = Wordprocessing.TableWidthUnitValues.Dxa };
    }

    private Wordprocessing.TableJustification BuildTableJustification(TableFormat format)
    {
        // No element is produced when alignment is unset.
        if (!format.TryGetValue3<TableHorizontalAlignment>(TableFormat.AlignmentProperty, out var alignment))
            return null;

        Wordprocessing.TableRowAlignmentValues value;
        switch (alignment)
        {
            case TableHorizontalAlignment.Left:
                value = Wordprocessing.TableRowAlignmentValues.Left;
                break;
            case TableHorizontalAlignment.Center:
                value = Wordprocessing.TableRowAlignmentValues.Center;
                break;
            case TableHorizontalAlignment.Right:
                value = Wordprocessing.TableRowAlignmentValues.Right;
                break;
            // Any alignment other than Left, Center or Right falls back to Left instead of
            // throwing.
            default:
                value = Wordprocessing.TableRowAlignmentValues.Left;
                break;
        }

        return new Wordprocessing.TableJustification() { Val = value };
    }

    private Wordprocessing.TableLayout BuildTableLayout(TableFormat format)
    {
        // Returns null both when the property is absent and when it is true, because only an
        // explicit false produces an element. That element is a Fixed layout.
        if (!format.TryGetValue3<bool>(TableFormat.AutomaticallyResizeToFitContentsProperty, out var value) || value)
            return null;

        return new Wordprocessing.TableLayout() { Type = Wordprocessing.TableLayoutValues.Fixed };
    }

    private Wordprocessing.TableStyleColumnBandSize BuildColumnBandSize(TableFormat format)
    {
        // The band size is copied unchanged, so a stored 2 becomes Val = 2.
        if (!format.TryGetValue3<int>(TableFormat.ColumnBandSizeProperty, out var bandSize))
            return null;

        return new Wordprocessing.TableStyleColumnBandSize { Val = bandSize };
    }

    private Wordprocessing.TableStyleRowBandSize BuildRowBandSize(TableFormat format)
    {
        // This works the same way as the column band size, but for rows.
        if (!format.TryGetValue3<int>(TableFormat.RowBandSizeProperty, out var bandSize))
            return null;

        return new Wordprocessing.TableStyleRowBandSize { Val = bandSize };
    }

    private Wordprocessing.TableWidth BuildTableWidth(TableFormat format)
    {
        if (!format.TryGetValue3<TableWidth>(TableFormat.PreferredWidthProperty, out var width))
            return null;

        // Returns null when no preferred width is set, and also for the Auto rule.
        switch (width.Rule)
        {
            case TableWidthRule.Auto:
                return null; //automatic width is default
            case TableWidthRule.Fixed:
                // For the Fixed rule, width.Value is treated as points. For example, 72 pt becomes
                // 1440 twips, written as "1440" Dxa.
                int value = Length.FromPoints(width.Value).ToTwips();
                return new Wordprocessing.TableWidth() { Type = Wordprocessing.TableWidthUnitValues.Dxa, Width = value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            case TableWidthRule.Percentage:
                // Pct widths are written in fiftieths of a percent, so width.Value is multiplied
                // by 50. For example, 80 (percent) becomes "4000" and 100 becomes "5000".
                double percentage1 = width.Value * 50;
                return new Wordprocessing.TableWidth() { Type = Wordprocessing.TableWidthUnitValues.Pct, Width = percentage1.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            default:
                throw new Exception(string.Format(Strings.UnexpectedItemValue, typeof(TableWidthRule), width.Rule));
        }
    }

    /// <summary>
    /// Builds floating-table positioning from both axes of the position, and it never returns null.
    /// For each axis the anchor comes first, followed by either an absolute offset or a named
    /// alignment. Any value with no mapping throws.
    /// </summary>
    private Wordprocessing.TablePositionProperties BuildTablePositionProperties(TablePosition position)
    {
        var result = new Wordprocessing.TablePositionProperties();

        var h = position.HorizontalPosition;

        switch (h.PositioningBase)
        {
            // Positioning against a Column maps to the Text anchor.
            case TableHorizontalPositionPositioningBase.Column:
                result.HorizontalAnchor = Wordprocessing.HorizontalAnchorValues.Text;
                break;
            case TableHorizontalPositionPositioningBase.Margin:
                result.HorizontalAnchor = Wordprocessing.HorizontalAnchorValues.Margin;
                break;
            case TableHorizontalPositionPositioningBase.Page:
                result.HorizontalAnchor = Wordprocessing.HorizontalAnchorValues.Page;
                break;
            default:
                throw new Exception(string.Format(Strings.UnexpectedItemValue, h.PositioningBase));
        }

        switch (h.Type)
        {
            case TableHorizontalPositionType.AbsoluteOffset:
                // The written X position is one twip more than the converted offset. For example,
                // a 36 pt offset gives 720 + 1 = 721.
                result.TablePositionX = h.Offset.ToTwips() + 1;
                break;
            // In the Alignment case, no TablePositionX is set; only the alignment is written.
            case TableHorizontalPositionType.Alignment:
                switch (h.Alignment)
                {
                    case TableHorizontalPositionAlignment.Center:
                        result.TablePositionXAlignment = Wordprocessing.HorizontalAlignmentValues.Center;
                        break;
                    case TableHorizontalPositionAlignment.Inside:
                        result.TablePositionXAlignment = Wordprocessing.HorizontalAlignmentValues.Inside;
                        break;
                    case TableHorizontalPositionAlignment.Left:
                        result.TablePositionXAlignment = Wordprocessing.HorizontalAlignmentValues.Left;
                        break;
                    case TableHorizontalPositionAlignment.Outside:
                        result.TablePositionXAlignment = Wordprocessing.HorizontalAlignmentValues.Outside;
                        break;
                    case TableHorizontalPositionAlignment.Right:
                        result.TablePositionXAlignment = Wordprocessing.HorizontalAlignmentValues.Right;
                        break;
                    default:
                        throw new Exception(string.Format(Strings.UnexpectedItemValue, h.Alignment));
                }
                break;
            default:
                throw new Exception(string.Format(Strings.UnexpectedItemValue, h.Type));
        }

        var v = position.VerticalPosition;

        switch (v.PositioningBase)
        {
            // Positioning against a Paragraph maps to the Text vertical anchor.
            case TableVerticalPositionPositioningBase.Paragraph:
                result.VerticalAnchor = Wordprocessing.VerticalAnchorValues.Text;
                break;
            case TableVerticalPositionPositioningBase.Margin:
                result.VerticalAnchor = Wordprocessing.VerticalAnchorValues.Margin;
                break;
            case TableVerticalPositionPositioningBase.Page:
                result.VerticalAnchor = Wordprocessing.VerticalAnchorValues.Page;
                break;
            default:
                throw new Exception(string.Format(Strings.UnexpectedItemValue, v.PositioningBase));
        }

        switch (v.Type)
        {
            case TableVerticalPositionType.AbsoluteOffset:
                // As for the horizontal offset, one twip is added. For example, a 10 pt offset
                // gives 200 + 1 = 201.
                result.TablePositionY = v.Offset.ToTwips() + 1;
                break;
            case TableVerticalPositionType.Alignment:
                switch (v.Alignment)
                {
                    case TableVerticalPositionAlignment.Center:
                        result.TablePositionYAlignment = Wordprocessing.VerticalAlignmentValues.Center;
                        break;
                    case TableVerticalPositionAlignment.Inside:
                        result.TablePositionYAlignment = Wordprocessing.VerticalAlignmentValues.Inside;
                        break;
                    case TableVerticalPositionAlignment.Bottom:
                        result.TablePositionYAlignment = Wordprocessing.VerticalAlignmentValues.Bottom;
                        break;
                    case TableVerticalPositionAlignment.Outside:
                        result.TablePositionYAlignment = Wordprocessing.VerticalAlignmentValues.Outside;
                        break;
                    case TableVerticalPositionAlignment.Top:
                        result.TablePositionYAlignment = Wordprocessing.VerticalAlignmentValues.Top;
                        break;
                    default:
                        throw new Exception(string.Format(Strings.UnexpectedItemValue, v.Alignment));
                }
                break;
            default:
                throw new Exception(string.Format(Strings.UnexpectedItemValue, v.Type));
        }

        return result;
    }

    /// <summary>
    /// Returns null when the row has no TableRowFormat, or when none of the three child builders
    /// produces an element. The children are appended in a fixed order: CantSplit, then
    /// TableHeader, then TableRowHeight.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableRowProperties BuildTableRowProperties(TableRow row)
    {
        if (!row.TryGetValue3<TableRowFormat>(TableRow.RowFormat, out var format) || format == null)
            return null;

        var result = new DocumentFormat.OpenXml.Wordprocessing.TableRowProperties();
        var allowRowSplit = BuildCantSplit(format);
        if (allowRowSplit != null)
            result.AppendChild<DocumentFormat.OpenXml.Wordprocessing.CantSplit>(allowRowSplit);

        var repeatAsHeaderRow = BuildTableHeader(format);
        if (repeatAsHeaderRow != null)
            result.AppendChild<DocumentFormat.OpenXml.Wordprocessing.TableHeader>(repeatAsHeaderRow);

        var rowHeight = BuildTableRowHeight(format);
        if (rowHeight != null)
            result.AppendChild<DocumentFormat.OpenXml.Wordprocessing.TableRowHeight>(rowHeight);

        if (result.ChildElements.Count > 0)
            return result;

        return null;
    }

    /// <summary>
    /// Uses the same three builders and order as BuildTableRowProperties, but for a table style's
    /// conditional formatting. The format is passed in directly and is not checked for null.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableRowProperties BuildConditionalTableRowProperties(TableRowFormat format)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableRowProperties();
        var allowRowSplit = BuildCantSplit(format);
        if (allowRowSplit != null)
            result.AppendChild<DocumentFormat.OpenXml.Wordprocessing.CantSplit>(allowRowSplit);

        var repeatAsHeaderRow = BuildTableHeader(format);
        if (repeatAsHeaderRow != null)
            result.AppendChild<DocumentFormat.OpenXml.Wordprocessing.TableHeader>(repeatAsHeaderRow);

        var rowHeight = BuildTableRowHeight(format);
        if (rowHeight != null)
            result.AppendChild<DocumentFormat.OpenXml.Wordprocessing.TableRowHeight>(rowHeight);

        if (result.ChildElements.Count > 0)
            return result;

        return null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.CantSplit BuildCantSplit(TableRowFormat format)
    {
        // No element is produced when the row-break setting is absent.
        if (!format.TryGetValue3<bool>(TableRowFormat.AllowRowBreaksProperty, out var value))
            return null;

        // Allowing breaks needs no element.
        if (value) //Default: true
            return null;

        //Forbid: CantSplit = true
        return new DocumentFormat.OpenXml.Wordprocessing.CantSplit();
    }

    /// <summary>
    /// Auto writes only HeightType = Auto with no value. AtLeast writes only Val and leaves
    /// HeightType unset. Exact writes both. The twip count is cast to uint, so 12 pt becomes Val =
    /// 240.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableRowHeight BuildTableRowHeight(TableRowFormat format)
    {
        if (!format.TryGetValue3<TableRowHeight>(TableRowFormat.RowHeightProperty, out var height))
            return null;

        switch (height.Rule)
        {
            case TableRowHeightRule.Auto:
                return new DocumentFormat.OpenXml.Wordprocessing.TableRowHeight { HeightType = DocumentFormat.OpenXml.Wordprocessing.HeightRuleValues.Auto };
            case TableRowHeightRule.AtLeast:
                return new DocumentFormat.OpenXml.Wordprocessing.TableRowHeight { Val = (uint)height.Value.ToTwips() };
            case TableRowHeightRule.Exact:
                return new DocumentFormat.OpenXml.Wordprocessing.TableRowHeight { Val = (uint)height.Value.ToTwips(), HeightType = DocumentFormat.OpenXml.Wordprocessing.HeightRuleValues.Exact };
            default:
                throw new Exception(string.Format(Strings.UnexpectedItemValue, typeof(TableRowHeightRule), height.Rule));
        }
    }

    private DocumentFormat.OpenXml.Wordprocessing.TableHeader BuildTableHeader(TableRowFormat format)
    {
        // Absent means no element. True writes a bare TableHeader, which switches the setting on.
        // False writes TableHeader with Val = Off, so the element is kept but explicitly turned
        // off.
        if (!format.TryGetValue3<bool>(TableRowFormat.RepeatAsHeaderRowProperty, out var value))
            return null;

        if (value) //Default: false
            return new DocumentFormat.OpenXml.Wordprocessing.TableHeader();

        //Forbid: Value = OnOff.Off
        return new DocumentFormat.OpenXml.Wordprocessing.TableHeader { Val = DocumentFormat.OpenXml.Wordprocessing.OnOffOnlyValues.Off };
    }

    /// <summary>
    /// GridSpan and VerticalMerge come from the cell itself, so they are built even when the cell
    /// has no format. The remaining children are built only when a TableCellFormat is present. Each
    /// property assignment that receives null adds no child, so the final count reflects only the
    /// elements that were produced. If nothing was produced, the method returns null.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableCellProperties BuildTableCellProperties(TableCell cell)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.TableCellProperties();

        result.GridSpan = BuildGridSpan(cell);
        result.VerticalMerge = BuildVerticalMerge(cell);

        if (cell.TryGetValue3<TableCellFormat>(TableCell.TableCellFormatProperty, out var format) && format != null)
        {
            result.Shading = BuildShading(format);
            result.TableCellMargin = ConvertCellPadding(format);
            result.TableCellBorders = ConvertCellBorders(format);
            result.TableCellVerticalAlignment = ConvertCellVerticalAlignment(format);
            result.TableCellWidth = ConvertCellWidth(format);
            result.TextDirection = ConvertCellTextDirection(format);
        }

        if (result.ChildElements.Count > 0)
            return result;

        return null;
    }

    /// <summary>
    /// Style-level cell properties carry only shading, and the method returns null when no shading
    /// is set.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties BuildStyleTableCellProperties(TableCellFormat format)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.StyleTableCellProperties();
        result.Shading = BuildShading(format);
        if (result.ChildElements.Count > 0)
            return result;

        return null;
    }

    /// <summary>
    /// This works the same as BuildStyleTableCellProperties, but produces the
    /// conditional-formatting element type.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableCellProperties BuildConditionalTableCellProperties(TableCellFormat format)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.TableStyleConditionalFormattingTableCellProperties();
        result.Shading = BuildShading(format);
        if (result.ChildElements.Count > 0)
            return result;

        return null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.GridSpan BuildGridSpan(TableCell cell)
    {
        // A span of 1 or less, or no span at all, yields no GridSpan. For example, a span of 3
        // gives Val = 3.
        if (cell.TryGetValue3<int>(TableCell.ColumnSpanProperty, out var value) && value > 1) //Span = 1 == default value.
            return new DocumentFormat.OpenXml.Wordprocessing.GridSpan { Val = value };
        return null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.VerticalMerge BuildVerticalMerge(TableCell cell)
    {
        // Only a cell whose RowSpan is greater than 1 gets VerticalMerge = Restart. This method
        // never produces a continue marker; it only marks the cell that begins the merge.
        if (cell.TryGetValue3<int>(TableCell.RowSpanProperty, out var span) && span > 1) //Span = 1 == default value.
            return new DocumentFormat.OpenXml.Wordprocessing.VerticalMerge { Val = DocumentFormat.OpenXml.Wordprocessing.MergedCellValues.Restart };
        return null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Shading BuildShading(TableCellFormat format)
    {
        // Returns null when no brush is stored, or when the stored brush is null.
        if (!format.TryGetValue3<Brush>(TableCellFormat.ShadingProperty, out var brush) || brush == null)
            return null;

        var color = GetBrushColor(brush);
        // A transparent color produces a Clear pattern with no Fill. Any other color produces only
        // a Fill, written as a hex string without alpha.
        if (color.IsTransparent())
            return new DocumentFormat.OpenXml.Wordprocessing.Shading { Val = DocumentFormat.OpenXml.Wordprocessing.ShadingPatternValues.Clear };
        return new DocumentFormat.OpenXml.Wordprocessing.Shading { Fill = GetBrushColor(brush).ToHexNoAlpha() };
    }
}
