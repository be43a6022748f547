/*
 * Turns table, row and cell formatting from the Cyledex object model into Open XML wordprocessing
 * property elements. Each leaf builder reads one optional property through TryGetValue and returns
 * null when the property is absent or would add nothing, so callers attach only non-null results.
 * The container builders for rows, cells, and style or conditional formatting call these leaf
 * builders and return null themselves when no child element was produced, so no empty property
 * element is written. Lengths are converted to twips and written with the Dxa unit. Enum values
 * with no mapping throw an Exception whose message comes from ResourceStrings.
 */
using System;
using System.Globalization;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using TableCell = Cyledex.Documents.ObjectModel.Tables.TableCell;
using TableRow = Cyledex.Documents.ObjectModel.Tables.TableRow;
using TableWidth = Cyledex.Documents.ObjectModel.Tables.TableWidth;
using TableRowHeight = Cyledex.Documents.ObjectModel.Tables.TableRowHeight;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

sealed partial class DocumentConverter
{
	#region table formatting and structure inspection logic        

	/// <summary>
	/// Returns null when the format has no default cell padding or it is null. Left padding becomes
	/// StartMargin and right padding becomes EndMargin. Each side is written only if its own value
	/// is present.
	/// </summary>
	private TableCellMarginDefault BuildTableCellMargins(TableFormat tableFormat)
	{
		TableCellPadding cellPadding;
		if (!tableFormat.TryGetValue(TableFormat.DefaultCellPaddingProperty, out cellPadding) || 
			cellPadding == null)
			return null;

		TableCellMarginDefault cellMargin = new TableCellMarginDefault();
		Length paddingValue;
		if (cellPadding.TryGetValue(TableCellPadding.LeftPaddingProperty, out paddingValue))
			cellMargin.StartMargin = new StartMargin
				{ Type = TableWidthUnitValues.Dxa, Width = paddingValue.ToTwips().ToString(CultureInfo.InvariantCulture)};

		if (cellPadding.TryGetValue(TableCellPadding.TopPaddingProperty, out paddingValue))
			cellMargin.TopMargin = new TopMargin
				{ Type = TableWidthUnitValues.Dxa, Width = paddingValue.ToTwips().ToString(CultureInfo.InvariantCulture)};

		if (cellPadding.TryGetValue(TableCellPadding.RightPaddingProperty, out paddingValue))
			cellMargin.EndMargin = new EndMargin
				{ Type = TableWidthUnitValues.Dxa, Width = paddingValue.ToTwips().ToString(CultureInfo.InvariantCulture)};

		if (cellPadding.TryGetValue(TableCellPadding.BottomPaddingProperty, out paddingValue))
			cellMargin.BottomMargin = new BottomMargin
				{ Type = TableWidthUnitValues.Dxa, Width = paddingValue.ToTwips().ToString(CultureInfo.InvariantCulture)};

		// If none of the four sides was present, the margin element has no children and null is
		// returned rather than an empty element.
		if (cellMargin.ChildElements.Count > 0)
			return cellMargin;

		return null;
	}

	/// <summary>
	/// A missing CellSpacing value yields null. A present value is always written in twips as Dxa,
	/// including zero.
	/// </summary>
	private TableCellSpacing BuildTableCellSpacing(TableFormat tableFormat)
	{
		Length cellSpacing;
		if (!tableFormat.TryGetValue(TableFormat.CellSpacingProperty, out cellSpacing))
			return null;

		return new TableCellSpacing
			{
				Type = TableWidthUnitValues.Dxa,
				Width = cellSpacing.ToTwips().ToString(CultureInfo.InvariantCulture)
			};
	}

	/// <summary>
	/// The cast to int is needed because TableIndentation.Width is an integer value in the SDK,
	/// unlike the string widths used elsewhere in this file.
	/// </summary>
	private TableIndentation BuildTableIndentation(TableFormat tableFormat)
	{
		Length leftIndent;
		if (!tableFormat.TryGetValue(TableFormat.LeftIndentationProperty, out leftIndent))
			return null;

		return new TableIndentation
			{
				Type = TableWidthUnitValues.Dxa,
				Width = (int)leftIndent.ToTwips()
			};
	}

	/// <summary>
	/// Left, Center and Right map directly. Any other alignment value falls back to Left instead of
	/// throwing, unlike the width and position builders.
	/// </summary>
	private TableJustification BuildTableJustification(TableFormat tableFormat)
	{
		TableHorizontalAlignment horAlignment;
		if (!tableFormat.TryGetValue(TableFormat.AlignmentProperty, out horAlignment))
			return null;

		TableRowAlignmentValues alignmentValue;
		switch (horAlignment)
		{
			case TableHorizontalAlignment.Left:
				alignmentValue = TableRowAlignmentValues.Left;
				break;
			case TableHorizontalAlignment.Center:
				alignmentValue = TableRowAlignmentValues.Center;
				break;
			case TableHorizontalAlignment.Right:
				alignmentValue = TableRowAlignmentValues.Right;
				break;
			default:
				alignmentValue = TableRowAlignmentValues.Left;
				break;
		}

		return new TableJustification
		{
			Val = alignmentValue,
		};
	}

	/// <summary>
	/// Fixed layout is written only when AutomaticallyResize is present and explicitly false. A
	/// missing value or true returns null, leaving the layout to the consumer's default.
	/// </summary>
	private DocumentFormat.OpenXml.Wordprocessing.TableLayout BuildTableLayout(TableFormat tableFormat)
	{
		bool autoFit;
		if (tableFormat.TryGetValue(TableFormat.AutomaticallyResizeProperty, out autoFit) == false ||
			autoFit)
			return null;

		return new DocumentFormat.OpenXml.Wordprocessing.TableLayout
		{
			//See Section 17.7.6.2, Autofit Layout
			//fixed indicates table's layout should be fixed and determined by desired geometry of tblGrid element
			//autofit indicates table's layout should be determined by its contents
			Type = TableLayoutValues.Fixed,
		};
	}

	/// <summary>
	/// The stored integer is copied unchanged into the column band size. Null is returned only when
	/// the property is missing.
	/// </summary>
	private TableStyleColumnBandSize BuildColumnBandSize(TableFormat tableFormat)
	{
		int value;
		if (tableFormat.TryGetValue(TableFormat.ColumnBandSizeProperty, out value) == false)
			return null;

		TableStyleColumnBandSize styleColumnBandSize =
			new TableStyleColumnBandSize();

		styleColumnBandSize.Val = value;
		return styleColumnBandSize;
	}

	/// <summary>
	/// Same as the column variant: the row band size integer is passed through as is.
	/// </summary>
	private TableStyleRowBandSize BuildRowBandSize(TableFormat tableFormat)
	{
		int value;
		if (tableFormat.TryGetValue(
			TableFormat.RowBandSizeProperty, out value) == false)
			return null;

		TableStyleRowBandSize styleRowBandSize = new TableStyleRowBandSize();

		styleRowBandSize.Val = value;
		return styleRowBandSize;
	}

	/// <summary>
	/// Auto returns null, so no width element is written for it. Fixed treats Value as points and
	/// converts them to twips. Percentage multiplies by 50: a Value of 80 gives the string "4000"
	/// with type Pct.
	/// </summary>
	private Wordprocessing.TableWidth BuildTableWidth(TableFormat tableFormat)
	{
		TableWidth tableWidth;
		if (!tableFormat.TryGetValue(TableFormat.PreferredWidthProperty, out tableWidth))
			return null;

		switch (tableWidth.Rule)
		{
			case TableWidthRule.Auto:
				return null;

			case TableWidthRule.Fixed:
				return new Wordprocessing.TableWidth
				{
					Type = TableWidthUnitValues.Dxa,
					Width = Length.FromPoints(tableWidth.Value).ToTwips().ToString(CultureInfo.InvariantCulture)
				};

			case TableWidthRule.Percentage:
				double percentValue =
					tableWidth.Value * 50d;
				return new Wordprocessing.TableWidth
				{
					Type = TableWidthUnitValues.Pct,
					Width = percentValue.ToString(CultureInfo.InvariantCulture)
				};

			default:
				// A rule value outside the three handled cases throws. The message receives both
				// the enum type and the offending value.
				throw new Exception(string.Format(ResourceStrings.GetString("Ex_UnknownTableWidthRule_2"),
					typeof (TableWidthRule), tableWidth.Rule));
		}
	}

	/// <summary>
	/// Maps a floating table position into tblpPr attributes, horizontal first and then vertical.
	/// Every switch throws on an unmapped value, so the caller gets either a complete element or an
	/// exception.
	/// </summary>
	private TablePositionProperties BuildTablePositionProperties(TablePosition tablePosition)
	{
		TablePositionProperties tablePositionProperties = new TablePositionProperties();

		switch (tablePosition.HorizontalPosition.PositioningBase)
		{
			// Column-based horizontal positioning is written as the Text anchor. There is no
			// Column value among the Open XML anchors.
			case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionPositioningBase.Column:
				tablePositionProperties.HorizontalAnchor = HorizontalAnchorValues.Text;
				break;
			case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionPositioningBase.Margin:
				tablePositionProperties.HorizontalAnchor = HorizontalAnchorValues.Margin;
				break;
			case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionPositioningBase.Page:
				tablePositionProperties.HorizontalAnchor = HorizontalAnchorValues.Page;
				break;
			default:
				throw new Exception(string.Format(
					ResourceStrings.GetString("Ex_UnknownTableHorizontalPositioningBase_1"),
					tablePosition.HorizontalPosition.PositioningBase));
		}

		switch (tablePosition.HorizontalPosition.Type)
		{
			case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionType.AbsoluteOffset:
				// An absolute offset sets only the X coordinate and leaves the X alignment unset.
				// The points are converted to twips, truncated to int, and then one is added.
				tablePositionProperties.TablePositionX = (int)Length.FromPoints(tablePosition.HorizontalPosition.Offset).ToTwips() + 1;
				break;
			// Alignment mode sets only TablePositionXAlignment. All five alignments have a
			// matching Open XML value.
			case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionType.Alignment:
				switch (tablePosition.HorizontalPosition.Alignment)
				{
					case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Center:
						tablePositionProperties.TablePositionXAlignment = 
							HorizontalAlignmentValues.Center;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Inside:
						tablePositionProperties.TablePositionXAlignment = 
							HorizontalAlignmentValues.Inside;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Left:
						tablePositionProperties.TablePositionXAlignment = 
							HorizontalAlignmentValues.Left;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Outside:
						tablePositionProperties.TablePositionXAlignment = 
							HorizontalAlignmentValues.Outside;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.HorizontalPositionAlignment.Right:
						tablePositionProperties.TablePositionXAlignment = 
							HorizontalAlignmentValues.Right;
						break;
					default:
						throw new Exception(string.Format(
							ResourceStrings.GetString("Ex_UnknownTableHorizontalPositionAlignment_1"),
							tablePosition.HorizontalPosition.Alignment));
				}
				break;
			default:
				throw new Exception(string.Format(
					ResourceStrings.GetString("Ex_UnknownTableHorizontalPositionType_1"),
					tablePosition.HorizontalPosition.Type));
		}


		switch (tablePosition.VerticalPosition.PositioningBase)
		{
			// Paragraph-based vertical positioning is likewise written as the Text anchor.
			case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionPositioningBase.Paragraph:
				tablePositionProperties.VerticalAnchor = VerticalAnchorValues.Text;
				break;
			case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionPositioningBase.Margin:
				tablePositionProperties.VerticalAnchor = VerticalAnchorValues.Margin;
				break;
			case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionPositioningBase.Page:
				tablePositionProperties.VerticalAnchor = VerticalAnchorValues.Page;
				break;
			default:
				throw new Exception(string.Format(
					ResourceStrings.GetString("Ex_UnknownTableVerticalPositioningBase_1"),
					tablePosition.VerticalPosition.PositioningBase));
		}

		switch (tablePosition.VerticalPosition.Type)
		{
			case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionType.AbsoluteOffset:
				// Mirrors the horizontal case: the Y offset is truncated twips plus one, and no Y
				// alignment is written.
				tablePositionProperties.TablePositionY = (int)Length.FromPoints(tablePosition.VerticalPosition.Offset).ToTwips() + 1;
				break;
			case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionType.Alignment:
				// The vertical alignments are Top, Center, Bottom, Inside and Outside. Left or
				// Right would reach the default branch and throw.
				switch (tablePosition.VerticalPosition.Alignment)
				{
					case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Center:
						tablePositionProperties.TablePositionYAlignment = 
							VerticalAlignmentValues.Center;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Inside:
						tablePositionProperties.TablePositionYAlignment = 
							VerticalAlignmentValues.Inside;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Bottom:
						tablePositionProperties.TablePositionYAlignment = 
							VerticalAlignmentValues.Bottom;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Outside:
						tablePositionProperties.TablePositionYAlignment = 
							VerticalAlignmentValues.Outside;
						break;
					case Cyledex.Documents.ObjectModel.Shapes.VerticalPositionAlignment.Top:
						tablePositionProperties.TablePositionYAlignment = 
							VerticalAlignmentValues.Top;
						break;
					default:
						throw new Exception(string.Format(
							ResourceStrings.GetString("Ex_UnknownTableVerticalPositionAlignment_1"),
							tablePosition.VerticalPosition.Alignment));
				}
				break;
			default:
				throw new Exception(string.Format(
					ResourceStrings.GetString("Ex_UnknownTableVerticalPositioningType_1"),
					tablePosition.VerticalPosition.Type));
		}

		return tablePositionProperties;
	}

	/// <summary>
	/// Returns null when the row carries no format or a null format. Otherwise it collects the
	/// non-null results of the CantSplit, header and height builders in that order.
	/// </summary>
	private TableRowProperties BuildTableRowProperties(TableRow tableRow)
	{
		TableRowFormat tableRowFormat;
		if (!tableRow.TryGetValue(TableRow.TableRowFormatProperty, out tableRowFormat) ||
			tableRowFormat == null)
			return null;

		TableRowProperties tableRowProperties = new TableRowProperties();

		CantSplit cantSplit = BuildCantSplit(tableRowFormat);
		if (cantSplit != null)
			tableRowProperties.AppendChild(cantSplit);

		TableHeader tableHeader = BuildTableHeader(tableRowFormat);
		if (tableHeader != null)
			tableRowProperties.AppendChild(tableHeader);

		Wordprocessing.TableRowHeight tableRowHeight = BuildRowHeight(tableRowFormat);
		if (tableRowHeight != null)
			tableRowProperties.AppendChild(tableRowHeight);

		// A format whose properties produce no elements still yields null, so the row gets no
		// empty trPr.
		return tableRowProperties.ChildElements.Count > 0 
			? tableRowProperties : null;
	}

	/// <summary>
	/// Applies the same three row builders as BuildTableRowProperties, but for table style
	/// conditional formatting. The format is dereferenced without a null check, so callers must
	/// pass a non-null format.
	/// </summary>
	private TableStyleConditionalFormattingTableRowProperties BuildConditionalRowProperties(
		TableRowFormat tableRowFormat)
	{
		TableStyleConditionalFormattingTableRowProperties conditionalProperties =
			new TableStyleConditionalFormattingTableRowProperties();

		CantSplit cantSplit = BuildCantSplit(tableRowFormat);
		if (cantSplit != null)
			conditionalProperties.AppendChild(cantSplit);

		TableHeader tableHeader = BuildTableHeader(tableRowFormat);
		if (tableHeader != null)
			conditionalProperties.AppendChild(tableHeader);

		Wordprocessing.TableRowHeight tableRowHeight = BuildRowHeight(tableRowFormat);
		if (tableRowHeight != null)
			conditionalProperties.AppendChild(tableRowHeight);

		return conditionalProperties.ChildElements.Count > 0 
			? conditionalProperties : null;
	}

	/// <summary>
	/// CantSplit is produced only when AllowBreakAcrossPages is present and false. Both true and a
	/// missing value yield null, so no element is written.
	/// </summary>
	private CantSplit BuildCantSplit(TableRowFormat rowFormat)
	{
		bool splitRowAcrossPages;
		if (!rowFormat.TryGetValue(
			TableRowFormat.AllowBreakAcrossPagesProperty, out splitRowAcrossPages))
			return null;

		if (splitRowAcrossPages == true)
			return null;

		return new CantSplit();
	}

	/// <summary>
	/// Auto writes only the height rule with no value. AtLeast writes only the twip value. Exact
	/// writes both. Twips are cast to uint, so the height is expected to be non-negative.
	/// </summary>
	private Wordprocessing.TableRowHeight BuildRowHeight(TableRowFormat rowFormat)
	{
		TableRowHeight tableRowHeight;
		if (!rowFormat.TryGetValue(
			TableRowFormat.HeightProperty, out tableRowHeight))
			return null;

		switch (tableRowHeight.Rule)
		{
			case TableRowHeightRule.Auto:
				return new Wordprocessing.TableRowHeight { HeightType = HeightRuleValues.Auto };
			case TableRowHeightRule.AtLeast:
				return new Wordprocessing.TableRowHeight { Val = (uint)tableRowHeight.Value.ToTwips() };
			case TableRowHeightRule.Exact:
				return new Wordprocessing.TableRowHeight { Val = (uint)tableRowHeight.Value.ToTwips(),
					HeightType = HeightRuleValues.Exact };

			default:
				// Any other rule throws, with the enum type and value as message arguments.
				throw new Exception(string.Format(
					ResourceStrings.GetString("Ex_UnknownTableRowHeightRule_2"),
					typeof (TableRowHeightRule), tableRowHeight.Rule));
		}
	}

	/// <summary>
	/// True writes a bare TableHeader element. False writes one with Val set to Off, so an explicit
	/// false is kept in the output rather than being dropped.
	/// </summary>
	private TableHeader BuildTableHeader(TableRowFormat rowFormat)
	{
		bool headingRow;
		if (!rowFormat.TryGetValue(TableRowFormat.RepeatOnEachPageProperty, out headingRow))
			return null;

		if (headingRow == true)
			return new TableHeader();
		
		return new TableHeader { Val = OnOffOnlyValues.Off };
	}

	/// <summary>
	/// The grid span and vertical merge come from the cell itself and are set even when the cell
	/// has no format. The format-based properties are added only when a non-null format exists.
	/// Builders that return null leave their child absent.
	/// </summary>
	private TableCellProperties BuildTableCellProperties(TableCell tableCell)
	{
		TableCellProperties tableCellProperties = new TableCellProperties();

		tableCellProperties.GridSpan = BuildGridSpan(tableCell);
		tableCellProperties.VerticalMerge = BuildVerticalMerge(tableCell);

		TableCellFormat tableCellFormat;
		if (tableCell.TryGetValue(
			TableCell.TableCellFormatProperty, out tableCellFormat) && 
			tableCellFormat != null)
		{
			tableCellProperties.Shading = BuildShading(tableCellFormat);
			tableCellProperties.TableCellMargin = CreateCellMargin(tableCellFormat);
			tableCellProperties.TableCellBorders = CreateCellBorders(tableCellFormat);
			tableCellProperties.TableCellVerticalAlignment = CreateCellVerticalAlignment(tableCellFormat);
			tableCellProperties.TableCellWidth = CreateCellWidth(tableCellFormat);
			tableCellProperties.TextDirection = CreateTextDirection(tableCellFormat);
		}

		// A cell with no span, no merge and no effective formatting returns null instead of an
		// empty tcPr.
		return tableCellProperties.ChildElements.Count > 0 
			? tableCellProperties : null;
	}

	/// <summary>
	/// Only the background shading is carried into a style's cell properties. Null is returned when
	/// the format has no usable background.
	/// </summary>
	private StyleTableCellProperties BuildStyleCellProperties(TableCellFormat tableCellFormat)
	{
		StyleTableCellProperties styleTableCellProperties = 
			new StyleTableCellProperties();

		styleTableCellProperties.Shading = BuildShading(tableCellFormat);
		return styleTableCellProperties.ChildElements.Count > 0 
			? styleTableCellProperties : null;
	}

	/// <summary>
	/// Same shading-only mapping as BuildStyleCellProperties, but wrapped in the conditional
	/// formatting cell properties element.
	/// </summary>
	private TableStyleConditionalFormattingTableCellProperties BuildConditionalCellProperties(TableCellFormat tableCellFormat)
	{
		TableStyleConditionalFormattingTableCellProperties styleTableCellProperties = 
			new TableStyleConditionalFormattingTableCellProperties();

		styleTableCellProperties.Shading = BuildShading(tableCellFormat);
		return styleTableCellProperties.ChildElements.Count > 0 
			? styleTableCellProperties : null;
	}

	/// <summary>
	/// Only spans greater than one produce a GridSpan. A span of one, zero or a missing value
	/// yields null, since one column is the default.
	/// </summary>
	private GridSpan BuildGridSpan(TableCell tableCell)
	{
		int span;
		if (tableCell.TryGetValue(TableCell.ColumnSpanProperty, out span) && span > 1)
			return new GridSpan
			{
				Val = span,
			};

		return null;
	}

	private VerticalMerge BuildVerticalMerge(TableCell tableCell)
	{
		int span;
		// Only spans above one mark the cell as the start of a vertical merge; a span of
		// zero, one or a missing value yields no merge element.
		if (tableCell.TryGetValue(TableCell.RowSpanProperty, out span) && span > 1)
			return new VerticalMerge
			{
				Val = MergedCellValues.Restart
			};

		return null;
	}

	/// <summary>
	/// A missing or null background yields null. A transparent brush color yields Clear shading
	/// with no Fill, and any other color is written as a hex Fill.
	/// </summary>
	private Shading BuildShading(TableCellFormat cellFormat)
	{
		Brush shadingBrush;
		if (!cellFormat.TryGetValue(
			TableCellFormat.BackgroundProperty, out shadingBrush) || 
			shadingBrush == null)
			return null;

		if (GetBrushColor(shadingBrush).IsTransparent())
			return new Shading { Val = ShadingPatternValues.Clear };

		return new Shading { Val = ShadingPatternValues.Clear, Fill = GetBrushColor(shadingBrush).ToHexString() };
	}
	#endregion
}
