/*
 * Converts table, row and cell formatting from the object model into Open XML wordprocessing
 * property elements, and registers list numbering definitions. Each property helper reads one
 * value with TryGetProperty and returns null when it is not set, so callers can assign the result
 * straight into an element slot or skip it. The row, cell, style and conditional builders combine
 * these helpers and return null when nothing was added, so no empty property element is written.
 * Fixed lengths are written in twips with the Dxa unit, and numbers are formatted with the
 * invariant culture so the output does not depend on the thread culture. CreateNumbering shares
 * the abstractNums and numberingInstances collections, which are keyed by list, and derives new
 * ids from their current counts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentWriter
{
	/// <summary>
	/// Returns null when no cell spacing is set, so no spacing element is written; otherwise the
	/// width is written in twips as an invariant-culture string with the Dxa unit.
	/// </summary>
	TableCellSpacing CreateTableCellSpacing(Cyledex.Documents.ObjectModel.Tables.TableFormat format)
	{
		Length cellSpacing;

		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableFormat.CellSpacingProperty, out cellSpacing))
			return null;

		return new TableCellSpacing()
		{
			Width = cellSpacing.ToTwips().ToString(CultureInfo.InvariantCulture),
			Type = TableWidthUnitValues.Dxa
		};
	}

	/// <summary>
	/// Unlike cell spacing, TableIndentation takes an integer width, so the twips value is cast to
	/// int instead of being formatted as a string.
	/// </summary>
	TableIndentation CreateTableIndentation(Cyledex.Documents.ObjectModel.Tables.TableFormat format)
	{
		Length indentaiton;

		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableFormat.LeftIndentationProperty, out indentaiton))
			return null;

		return new TableIndentation()
		{
			Width = (int)indentaiton.ToTwips(),
			Type = TableWidthUnitValues.Dxa
		};
	}

	/// <summary>
	/// Maps the object-model alignment to the row alignment values; any value other than Left,
	/// Center or Right falls back to Left instead of throwing.
	/// </summary>
	TableJustification CreateTableJustification(Cyledex.Documents.ObjectModel.Tables.TableFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableHorizontalAlignment hAlign;

		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableFormat.AlignmentProperty, out hAlign))
			return null;

		TableRowAlignmentValues value;

		switch (hAlign)
		{
			case Cyledex.Documents.ObjectModel.Tables.TableHorizontalAlignment.Left:
				value = TableRowAlignmentValues.Left;
				break;
			case Cyledex.Documents.ObjectModel.Tables.TableHorizontalAlignment.Center:
				value = TableRowAlignmentValues.Center;
				break;
			case Cyledex.Documents.ObjectModel.Tables.TableHorizontalAlignment.Right:
				value = TableRowAlignmentValues.Right;
				break;
			default:
				value = TableRowAlignmentValues.Left;
				break;
		}

		return new TableJustification() { Val = value };
	}

	/// <summary>
	/// The column band size is copied as is, and null is returned when it is unset.
	/// </summary>
	TableStyleColumnBandSize CreateColumnBandSize(Cyledex.Documents.ObjectModel.Tables.TableFormat format)
	{
		int value;

		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableFormat.ColumnBandSizeProperty, out value))
			return null;

		return new TableStyleColumnBandSize() { Val = value };
	}

	/// <summary>
	/// The row band size is copied as is, and null is returned when it is unset.
	/// </summary>
	TableStyleRowBandSize CreateRowBandSize(Cyledex.Documents.ObjectModel.Tables.TableFormat format)
	{
		int value;

		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableFormat.RowBandSizeProperty, out value))
			return null;

		return new TableStyleRowBandSize() { Val = value };
	}

	/// <summary>
	/// Returns null both when the preferred width is unset and when its rule is Auto, so an auto
	/// width writes no element at all.
	/// </summary>
	TableWidth CreateTableWidth(Cyledex.Documents.ObjectModel.Tables.TableFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableWidth width;

		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableFormat.PreferredWidthProperty, out width))
			return null;


		switch (width.Rule)
		{
			case Cyledex.Documents.ObjectModel.Tables.TableWidthRule.Auto:
				return null;
			// The value is read as points and turned into twips, for example 72 points becomes
			// 1440 twips.
			case Cyledex.Documents.ObjectModel.Tables.TableWidthRule.Fixed:
				return new TableWidth()
				{
					Type = TableWidthUnitValues.Dxa,
					Width = Length.FromPoints(width.Value).ToTwips().ToString(CultureInfo.InvariantCulture)
				};
			// The value is written with a percent sign and the Pct unit, for example 50 becomes
			// "50%".
			case Cyledex.Documents.ObjectModel.Tables.TableWidthRule.Percentage:
				return new TableWidth()
				{
					Type = TableWidthUnitValues.Pct,
					Width = width.Value.ToString(CultureInfo.InvariantCulture) + "%"
				};
			// A rule value outside Auto, Fixed and Percentage stops the conversion with an
			// exception.
			default:
				throw new Exception(string.Format("Unexpected {0} '{1}'. Conversion to OpenXml format failed.", typeof(Cyledex.Documents.ObjectModel.Tables.TableWidthRule), width.Rule));
		}
	}

	/// <summary>
	/// Returns null when the row has no format or a null format; height is the only row setting
	/// carried over, and an empty result also gives null so that no empty row properties element is
	/// emitted.
	/// </summary>
	TableRowProperties CreateTableRowProperties(Cyledex.Documents.ObjectModel.Tables.TableRow row)
	{
		Cyledex.Documents.ObjectModel.Tables.TableRowFormat format;
		if (!row.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableRow.TableRowFormatProperty, out format) || format == null)
			return null;

		var props = new TableRowProperties();
		var height = CreateTableRowHeight(format);
		if (height != null)
			props.AppendChild(height);

		if (props.ChildElements.Count > 0)
			return props;
		return null;
	}

	/// <summary>
	/// Builds the row part of a table style's conditional formatting from the same height helper as
	/// normal rows, returning null when no height is set.
	/// </summary>
	TableStyleConditionalFormattingTableRowProperties CreateConditionalRowProperties(Cyledex.Documents.ObjectModel.Tables.TableRowFormat row)
	{
		var props = new TableStyleConditionalFormattingTableRowProperties();

		var height = CreateTableRowHeight(row);
		if (height != null)
			props.AppendChild(height);

		if (props.ChildElements.Count > 0)
			return props;
		return null;
	}

	/// <summary>
	/// Auto writes only the auto rule with no height value; AtLeast writes only the value and
	/// leaves the rule unset, which Open XML treats as at-least; Exact writes both the value and
	/// the exact rule.
	/// </summary>
	TableRowHeight CreateTableRowHeight(Cyledex.Documents.ObjectModel.Tables.TableRowFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableRowHeight height;
		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableRowFormat.HeightProperty, out height))
			return null;

		switch (height.Rule)
		{
			case Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule.Auto:
				return new TableRowHeight() { HeightType = HeightRuleValues.Auto };
			case Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule.AtLeast:
				return new TableRowHeight() { Val = (uint)height.Value.ToTwips() };
			case Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule.Exact:
				return new TableRowHeight() { Val = (uint)height.Value.ToTwips(), HeightType = HeightRuleValues.Exact };
			// Any other height rule stops the conversion with an exception.
			default:
				throw new Exception(string.Format("Unexpected {0} '{1}'. Conversion to OpenXml format failed.", typeof(Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule), height.Rule));
		}
	}

	/// <summary>
	/// Each helper returns null for an unset value, so assigning it leaves that child absent; the
	/// ChildElements check then drops the whole element when nothing was set. A borders object with
	/// no sides set still yields a non-null TableCellBorders, and that alone makes the result
	/// non-empty.
	/// </summary>
	TableCellProperties CreateTableCellProperties(Cyledex.Documents.ObjectModel.Tables.TableCell cell)
	{
		Cyledex.Documents.ObjectModel.Tables.TableCellFormat format;
		if (!cell.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCell.TableCellFormatProperty, out format) || format == null)
			return null;

		var props = new TableCellProperties();

		props.GridSpan = CreateGridSpan(cell);
		props.Shading = CreateShading(format);
		props.TableCellMargin = CreateCellMargin(format);
		props.TableCellBorders = CreateCellBorders(format);
		props.TableCellVerticalAlignment = CreateCellVerticalAlignment(format);
		props.TableCellWidth = CreateCellWidth(format);
		props.VerticalMerge = CreateVerticalMerge(cell);

		if (props.ChildElements.Count > 0)
			return props;
		return null;
	}

	/// <summary>
	/// Style-level cell properties carry only shading from the cell format, and the result is null
	/// without it.
	/// </summary>
	StyleTableCellProperties CreateStyleCellProperties(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		var props = new StyleTableCellProperties();

		props.Shading = CreateShading(format);

		if (props.ChildElements.Count > 0)
			return props;
		return null;
	}

	/// <summary>
	/// Conditional-format cell properties also carry only shading, and the result is null without
	/// it.
	/// </summary>
	TableStyleConditionalFormattingTableCellProperties CreateConditionalCellProperties(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		var props = new TableStyleConditionalFormattingTableCellProperties();

		props.Shading = CreateShading(format);

		if (props.ChildElements.Count > 0)
			return props;
		return null;
	}

	/// <summary>
	/// A grid span is written only when the column span is greater than 1, for example 3 gives
	/// GridSpan 3; a span of 1 or an unset span writes nothing.
	/// </summary>
	GridSpan CreateGridSpan(Cyledex.Documents.ObjectModel.Tables.TableCell cell)
	{
		int colSpan;

		if (cell.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCell.ColSpanProperty, out colSpan))
		{
			if (colSpan > 1)
				return new GridSpan() { Val = colSpan };
		}
		return null;
	}

	/// <summary>
	/// A row span greater than 1 marks this cell with Restart, the start of a vertical merge; a
	/// span of 1 or an unset span writes no merge element.
	/// </summary>
	VerticalMerge CreateVerticalMerge(Cyledex.Documents.ObjectModel.Tables.TableCell cell)
	{
		int rowSpan;

		if (cell.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCell.RowSpanProperty, out rowSpan))
		{
			if (rowSpan > 1)
				return new VerticalMerge() { Val = MergedCellValues.Restart };
		}
		return null;
	}

	/// <summary>
	/// Returns null when the background is unset or null.
	/// </summary>
	DocumentFormat.OpenXml.Wordprocessing.Shading CreateShading(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		Brush fill;
		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellFormat.BackgroundProperty, out fill) || fill == null)
			return null;

		var color = GetColor(fill);

		// An automatic color gives a clear pattern with no Fill attribute; any other color is
		// written as a hex RGB fill.
		if (color.IsAutomatic())
			return new DocumentFormat.OpenXml.Wordprocessing.Shading()
			{
				Val = ShadingPatternValues.Clear
			};
		else
			return new DocumentFormat.OpenXml.Wordprocessing.Shading()
			{
				Val = ShadingPatternValues.Clear,
				Fill = GetColor(fill).ToHexRgbString()
			};
	}

	/// <summary>
	/// Each side of the padding is copied on its own, in twips with the Dxa unit; a padding object
	/// with no sides set yields null rather than an empty margin.
	/// </summary>
	TableCellMargin CreateCellMargin(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableCellPadding padding;
		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellFormat.PaddingProperty, out padding) || padding == null)
			return null;

		var margin = new TableCellMargin();

		Length leftPadding;
		if (padding.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellPadding.LeftPaddingProperty, out leftPadding))
			margin.LeftMargin = new LeftMargin() { Type = TableWidthUnitValues.Dxa, Width = leftPadding.ToTwips().ToString(CultureInfo.InvariantCulture) };

		Length topPadding;
		if (padding.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellPadding.TopPaddingProperty, out topPadding))
			margin.TopMargin = new TopMargin() { Type = TableWidthUnitValues.Dxa, Width = topPadding.ToTwips().ToString(CultureInfo.InvariantCulture) };

		Length rightPadding;
		if (padding.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellPadding.RightPaddingProperty, out rightPadding))
			margin.RightMargin = new RightMargin() { Type = TableWidthUnitValues.Dxa, Width = rightPadding.ToTwips().ToString(CultureInfo.InvariantCulture) };

		Length bottomPadding;
		if (padding.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellPadding.BottomPaddingProperty, out bottomPadding))
			margin.BottomMargin = new BottomMargin() { Type = TableWidthUnitValues.Dxa, Width = bottomPadding.ToTwips().ToString(CultureInfo.InvariantCulture) };

		if (margin.ChildElements.Count > 0)
			return margin;
		return null;
	}

	/// <summary>
	/// Returns null only when the borders property is missing or null; otherwise an element is
	/// returned even if no side is set.
	/// </summary>
	TableCellBorders CreateCellBorders(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableCellBorders borders;
		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellFormat.BordersProperty, out borders) || borders == null)
			return null;

		var res = new TableCellBorders();

		// Each side is written only when it was set on the borders object, so unset sides stay
		// absent in the output.
		if (borders.IsPropertySet(Cyledex.Documents.ObjectModel.Tables.TableCellBorders.LeftBorderProperty))
		{
			res.LeftBorder = new LeftBorder();
			ApplyBorder(borders.Left, Length.Zero, res.LeftBorder);
		}
		if (borders.IsPropertySet(Cyledex.Documents.ObjectModel.Tables.TableCellBorders.TopBorderProperty))
		{
			res.TopBorder = new TopBorder();
			ApplyBorder(borders.Top, Length.Zero, res.TopBorder);
		}
		if (borders.IsPropertySet(Cyledex.Documents.ObjectModel.Tables.TableCellBorders.RightBorderProperty))
		{
			res.RightBorder = new RightBorder();
			ApplyBorder(borders.Right, Length.Zero, res.RightBorder);
		}
		if (borders.IsPropertySet(Cyledex.Documents.ObjectModel.Tables.TableCellBorders.BottomBorderProperty))
		{
			res.BottomBorder = new BottomBorder();
			ApplyBorder(borders.Bottom, Length.Zero, res.BottomBorder);
		}
		if (borders.IsPropertySet(Cyledex.Documents.ObjectModel.Tables.TableCellBorders.InsideHorizontalBorderProperty))
		{
			res.InsideHorizontalBorder = new InsideHorizontalBorder();
			ApplyBorder(borders.InsideHorizontal, Length.Zero, res.InsideHorizontalBorder);
		}
		if (borders.IsPropertySet(Cyledex.Documents.ObjectModel.Tables.TableCellBorders.InsideVerticalBorderProperty))
		{
			res.InsideVerticalBorder = new InsideVerticalBorder();
			ApplyBorder(borders.InsideVertical, Length.Zero, res.InsideVerticalBorder);
		}

		return res;
	}

	/// <summary>
	/// Top, Center and Bottom map one to one; any other value stops the conversion with an
	/// exception.
	/// </summary>
	TableCellVerticalAlignment CreateCellVerticalAlignment(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment vAlign;
		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellFormat.VerticalAlignmentProperty, out vAlign))
			return null;

		switch (vAlign)
		{
			case Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Top:
				return new TableCellVerticalAlignment() { Val = TableVerticalAlignmentValues.Top };
			case Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Center:
				return new TableCellVerticalAlignment() { Val = TableVerticalAlignmentValues.Center };
			case Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Bottom:
				return new TableCellVerticalAlignment() { Val = TableVerticalAlignmentValues.Bottom };
			default:
				throw new Exception(string.Format("Unexpected {0} '{1}'. Conversion to OpenXml format failed.", typeof(Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment), vAlign));
		}
	}

	/// <summary>
	/// Follows the same rules as the table width: an unset width or an Auto rule gives null, Fixed
	/// converts points to twips, and Percentage appends a percent sign.
	/// </summary>
	TableCellWidth CreateCellWidth(Cyledex.Documents.ObjectModel.Tables.TableCellFormat format)
	{
		Cyledex.Documents.ObjectModel.Tables.TableWidth width;
		if (!format.TryGetProperty(Cyledex.Documents.ObjectModel.Tables.TableCellFormat.PreferredWidthProperty, out width))
			return null;

		switch (width.Rule)
		{
			case Cyledex.Documents.ObjectModel.Tables.TableWidthRule.Auto:
				return null;
			case Cyledex.Documents.ObjectModel.Tables.TableWidthRule.Fixed:
				return new TableCellWidth()
				{
					Type = TableWidthUnitValues.Dxa,
					Width = Length.FromPoints(width.Value).ToTwips().ToString(CultureInfo.InvariantCulture)
				};
			case Cyledex.Documents.ObjectModel.Tables.TableWidthRule.Percentage:
				return new TableCellWidth()
				{
					Type = TableWidthUnitValues.Pct,
					Width = width.Value.ToString(CultureInfo.InvariantCulture) + "%"
				};
			default:
				throw new Exception(string.Format("Unexpected {0} '{1}'. Conversion to OpenXml format failed.", typeof(Cyledex.Documents.ObjectModel.Tables.TableWidthRule), width.Rule));
		}
	}

	/// <summary>
	/// Creates one abstract numbering definition and one numbering instance for the list and
	/// records both under that list for later lookups.
	/// </summary>
	NumberingInstance CreateNumbering(List list)
	{
		var abstractNumberingId = new AbstractNum();
		// The id is the count before the add, so abstract ids start at 0: the first list gets 0
		// and the second gets 1.
		abstractNumberingId.AbstractNumberId = abstractNums.Count;
		this.abstractNums.Add(list, abstractNumberingId);

		// Levels are appended in the order list.Levels returns them.
		foreach (ListLevel ilvl in list.Levels)
		{
			Level level = CreateLevel(ilvl);
			abstractNumberingId.AppendChild(level);
		}

		// Instance ids are one-based: the first list gets NumberID 1 pointing to abstract id 0,
		// and the second gets 2 pointing to 1.
		var numberingInstance = new NumberingInstance()
		{
			NumberID = (this.numberingInstances.Count + 1),
			AbstractNumId = new AbstractNumId() { Val = abstractNumberingId.AbstractNumberId }
		};
		this.numberingInstances.Add(list, numberingInstance);
		return numberingInstance;
	}
}
