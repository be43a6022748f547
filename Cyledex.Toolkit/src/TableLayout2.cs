/*
 * Lays out a document table onto one or more canvases and returns the pieces as layout boxes.
 * OnLayoutStarting builds the row and cell records, resolves borders and column widths and fixes
 * each cell's X position and width. LayoutContent then lays out the rows, finishes one
 * CanvasLayout fragment per canvas the table touches, and retries when a fragment overlaps a
 * floating object. Each cell's content goes through the layouter, with PrepareCellCanvas as the
 * callback that places the cell canvas and records its box in that fragment. A break found in the
 * middle of a row is stored in pendingBreak and applied by truncating fragments and laying out
 * again from the break row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Geometry;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

#pragma warning disable CS1591

internal sealed partial class TableLayout2 : LayoutEngineBase
{
	/// <summary>
	/// The table being laid out; set once in the constructor and read by every layout step.
	/// </summary>
	private Table table;
	/// <summary>
	/// Per-table settings built by CalculateReferences: position, resolved format, table and inside
	/// borders, header row count, row records, collapsed border thicknesses and the left origin.
	/// </summary>
	private LayoutState state;
	/// <summary>
	/// Stays null unless borders collapse; InitializeRowHeights uses its presence to decide whether
	/// to seed row heights from the border thicknesses.
	/// </summary>
	private BorderGrid borderGrid;
	/// <summary>
	/// True when cell spacing is zero or negative. In that mode neighbouring cells share one
	/// resolved border drawn as separate lines, and no per-cell or per-table bordered boxes are
	/// created.
	/// </summary>
	private bool collapseBorders;
	private double cellSpacing;
	/// <summary>
	/// Lazily created cache of vertical room per child canvas, so the floating-object scan in
	/// GetMinMaxAvailableRunningYHelper runs once per canvas.
	/// </summary>
	private Dictionary<ChildCanvas, SizeRange> availableRangeCache;
	/// <summary>
	/// Cell records indexed by [row, column] over the whole grid; SkipOccupiedColumns treats a
	/// non-null slot as taken and skips it by that record's column span.
	/// </summary>
	private CellLayout[,] cellGrid;
	/// <summary>
	/// Resolved borders per grid slot, same shape as cellGrid; CalculateCollapsedBorderGrid and
	/// GetHorizontalBorderSegment read them by slot.
	/// </summary>
	private CellBorderSet[,] borderSets;
	/// <summary>
	/// Width of each grid column in points, from ColumnWidthSolver; column positions and fragment
	/// widths are sums over this array.
	/// </summary>
	private double[] columnWidths;
	/// <summary>
	/// Canvas current when layout started; GetCanvasForRow uses it for row 0 when no other canvas
	/// is mapped.
	/// </summary>
	private Canvas startCanvas;
	/// <summary>
	/// Set once LayoutContent returns the fragments; after that OnCanvasChanged stops restoring the
	/// recorded running Y.
	/// </summary>
	private bool layoutCompleted;
	/// <summary>
	/// Break requested while laying out a cell; LayoutRows checks it after each cell or row and
	/// applies it through ApplyPendingBreak, which clears it.
	/// </summary>
	private PageBreak2 pendingBreak;
	/// <summary>
	/// Set when a break moves the first body row to a new canvas; while true, a new fragment is not
	/// marked to repeat the header. PrepareCellCanvas clears it again.
	/// </summary>
	private bool suppressHeaderRepeat;
	/// <summary>
	/// One record per TableCell, shared with cellGrid, which refers to the same record from every
	/// slot the cell covers.
	/// </summary>
	private Dictionary<TableCell, CellLayout> cellLayouts = new Dictionary<TableCell, CellLayout>();
	/// <summary>
	/// Fragments of the table in canvas order. A non-floating table gets one per canvas; a floating
	/// table keeps a single fragment at index 0.
	/// </summary>
	private List<CanvasLayout> tableCanvases = new List<CanvasLayout>();
	/// <summary>
	/// Canvas chosen for each row index; filled by GetCanvasForRow, retargeted by breaks and
	/// multi-row cells, and cleared for later rows when a break is applied.
	/// </summary>
	private Dictionary<int, Canvas> rowCanvases = new Dictionary<int, Canvas>();
	/// <summary>
	/// Running Y recorded per canvas where the table begins there; OnCanvasChanged and the floating
	/// path restore it.
	/// </summary>
	private Dictionary<Canvas, double> canvasOffsets = new Dictionary<Canvas, double>();

	/// <summary>
	/// Only stores the table; all other state is built in OnLayoutStarting.
	/// </summary>
	public TableLayout2(LayoutEngineBase parent, Canvas canvas, Table element, CanvasContext previousPaginator) : base(parent, canvas, element, previousPaginator)
	{
		table = element;
	}

	/// <summary>
	/// Lays out all rows and returns either the fragments as boxes, an empty result for a floating
	/// table (which is placed through the layouter instead), or Pending when a page-level layout
	/// decision is still open.
	/// </summary>
	protected override LayoutResult LayoutContent()
	{
		// For a floating table in the body, any floating entry left for it by an earlier pass is
		// removed before the new one is added further down; repeating headers skip this.
		if (state.isFloating && GetContext().GetStoryType() == StoryType2.Body && !GetContext().IsRepeatingHeader())
		{
			CanvasLayout floatingTable = (CanvasLayout)GetContext().GetLayouter().FindFloatingElement(table);

			if (floatingTable != null)
			{
				GetContext().GetLayouter().RemoveFloatingElement(floatingTable);
			}
		}

		// Loops until no fragment overlaps a floating object, or stops early when layout becomes
		// pending.
		LayoutAllRows();

		// A pending state raised by a nested cell layout passes straight up so the caller can
		// retry.
		if (GetPageState().IsLayoutPending())
		{
			return LayoutResult.Pending();
		}

		// A floating table is placed by absolute position instead of in the flow.
		if (state.isFloating)
		{
			CanvasElement item = tableCanvases[0];

			// Restores the running Y recorded where the table started, so the flow behind a
			// floating table does not advance by its height.
			GetCanvas().RunningY = GetCanvasOffset(GetCanvas());

			PositionFloatingTable();

			GetContext().GetLayouter().AddFloatingElement(item);

			// When the layouter reports that the table belongs on another page, the result is
			// Pending so layout runs again.
			if (GetContext().GetLayouter().CheckFloatingPlacement(table, new CanvasElement[] { item }) == LayoutStatus.TableResidesAtAnotherPage)
			{
				return LayoutResult.Pending();
			}

			return LayoutResult.Full(new LayoutBox[0]);
		}

		// Marks the layout as finished before moving to the last fragment's canvas, so
		// OnCanvasChanged does not reset that canvas's running Y.
		layoutCompleted = true;
		// The content after the table continues on the canvas holding the table's last fragment.
		SetCanvas(tableCanvases[tableCanvases.Count - 1].GetCanvas());

		return LayoutResult.Full(tableCanvases.Cast<LayoutBox>().ToArray());
	}

	/// <summary>
	/// Prepares everything the row layout needs. The order matters: collapseBorders must exist
	/// before CalculateReferences, cell records before header marking and width solving, widths
	/// before the border grid, and the grid before row heights and X positions.
	/// </summary>
	protected override void OnLayoutStarting()
	{
		// May first move to the next canvas, so the start canvas and its offset are taken after
		// this call.
		PrepareStartCanvas();

		startCanvas = GetCanvas();
		SetCanvasOffset(startCanvas, startCanvas.RunningY);

		// Cell spacing in points decides the border model; for example a spacing of 2 keeps
		// separate borders, while 0 switches to collapsed borders.
		cellSpacing = table.TableFormat.CellSpacing.Points;
		collapseBorders = cellSpacing <= 0;

		// Creates state, which the grid loops, the solver and all later steps dereference.
		CalculateReferences();

		cellGrid = new CellLayout[table.Rows.Count, table.GetColumns().Length];
		borderSets = new CellBorderSet[table.Rows.Count, table.GetColumns().Length];

		// Places each cell in the first free column of its row, skipping slots already taken. For
		// example, if a row-spanning cell from the row above covers column 0 of row 1, the first
		// cell of row 1 lands in column 1.
		int i, j, n;
		TableRow row;
		TableCell cell;
		for (i = 0; i < table.Rows.Count; i++)
		{
			row = table.Rows[i];

			n = 0;
			for (j = 0; j < row.Cells.Count; j++)
			{
				SkipOccupiedColumns(i, j, ref n);

				cell = row.Cells[j];

				// Called with the grid position actually found, which can differ from the cell's
				// index in the row.
				CreateTableCellData(cell, i, n);

				// Moves past the columns this cell covers before looking for the next free slot.
				n += cell.ColumnSpan;
			}
		}

		// Needs every cell record to exist first.
		MarkHeaderCells();

		// Reads state, cellGrid and cellLayouts, so it runs after the records are built.
		ColumnWidthSolver solver = new ColumnWidthSolver(this);
		columnWidths = solver.ResolveColumnWidths();

		// The collapsed grid fills state.rowHeights, which InitializeRowHeights and
		// CalculateHorizontalPositions read.
		if (collapseBorders)
		{
			CalculateCollapsedBorderGrid();
		}

		InitializeRowHeights();

		CalculateHorizontalPositions();

		// Pushed here and popped in OnLayoutCompleted, bracketing nested layout with this table on
		// the context's floating stack.
		if (state.isFloating)
		{
			GetContext().GetFloatingTables().Push(table);
		}
	}

	/// <summary>
	/// Balances the push in OnLayoutStarting for floating tables.
	/// </summary>
	protected override void OnLayoutCompleted()
	{
		if (state.isFloating)
		{
			GetContext().GetFloatingTables().Pop();
		}
	}

	/// <summary>
	/// Advances column past slots already taken in this row, jumping by each record's column span.
	/// For example, a record spanning 2 at column 0 moves column to 2 in one step.
	/// </summary>
	private void SkipOccupiedColumns(int row, int cellIndex, ref int column)
	{
		while (column < table.GetColumns().Length)
		{
			CellLayout cellLayout = cellGrid[row, column];

			if (cellLayout == null)
			{
				return;
			}

			column = column + cellLayout.columnSpan;
		}

		// Raised when no free column is left for the cell at cellIndex in the given row.
		throw new Exception(string.Format(ResourceStrings2.DecodeString(1197441605), cellIndex, row));
	}

	/// <summary>
	/// Flags each cell that starts inside the header rows. When the header count covers every row,
	/// nothing is flagged, so a table made only of header rows behaves as plain body rows.
	/// </summary>
	private void MarkHeaderCells()
	{
		if (state.headerRowCount >= state.rows.Length)
		{
			return;
		}

		foreach (CellLayout cellLayout in cellLayouts.Values)
		{
			cellLayout.SetHeaderCell(cellLayout.startRow < state.headerRowCount);
		}
	}

	/// <summary>
	/// Builds state: the resolved table format and position, the table and row border sets with
	/// invisible borders dropped, their widths in separate mode, the header row count and one
	/// RowLayout per row. An empty table raises an exception.
	/// </summary>
	private void CalculateReferences()
	{
		if (table.Rows.Count == 0)
		{
			throw new Exception(ResourceStrings2.DecodeString(1197442012));
		}

		state = new LayoutState();

		TablePosition position;
		// A table without a position property gets the default position, which decides whether it
		// floats.
		if (!table.TryGetValue3<TablePosition>(Table.PositionProperty, out position))
		{
			position = default(TablePosition);
		}

		state.position = position;
		state.isFloating = position.IsFloating;
		state.tableFormat = GetContext().GetFormatProvider().GetTableFormat(table);

		// Borders are copied only when the format carries a border set; otherwise all stay null.
		if (state.tableFormat.Borders != null)
		{
			state.tableLeftBorder = state.tableFormat.Borders.Left;
			state.tableTopBorder = state.tableFormat.Borders.Top;
			state.tableRightBorder = state.tableFormat.Borders.Right;
			state.tableBottomBorder = state.tableFormat.Borders.Bottom;
			state.insideHorizontalBorder = state.tableFormat.Borders.InsideHorizontal;
			state.insideVerticalBorder = state.tableFormat.Borders.InsideVertical;
		}

		// Invisible borders become null so later code can test HasValue alone.
		if (state.tableLeftBorder.HasValue) { Border border = state.tableLeftBorder.Value; if (!border.IsVisible()) { state.tableLeftBorder = null; } }
		if (state.tableTopBorder.HasValue) { Border border = state.tableTopBorder.Value; if (!border.IsVisible()) { state.tableTopBorder = null; } }
		if (state.tableRightBorder.HasValue) { Border border = state.tableRightBorder.Value; if (!border.IsVisible()) { state.tableRightBorder = null; } }
		if (state.tableBottomBorder.HasValue) { Border border = state.tableBottomBorder.Value; if (!border.IsVisible()) { state.tableBottomBorder = null; } }
		if (state.insideHorizontalBorder.HasValue) { Border border = state.insideHorizontalBorder.Value; if (!border.IsVisible()) { state.insideHorizontalBorder = null; } }
		if (state.insideVerticalBorder.HasValue) { Border border = state.insideVerticalBorder.Value; if (!border.IsVisible()) { state.insideVerticalBorder = null; } }

		// In collapsed mode these widths stay 0, because border thickness is taken from
		// state.rowHeights and the border grid instead.
		if (collapseBorders == false)
		{
			state.tableLeftBorderWidth = state.tableLeftBorder?.Width.Points ?? 0;
			state.tableTopBorderWidth = state.tableTopBorder?.Width.Points ?? 0;
			state.tableRightBorderWidth = state.tableRightBorder?.Width.Points ?? 0;
			state.tableBottomBorderWidth = state.tableBottomBorder?.Width.Points ?? 0;
			state.insideHorizontalBorderWidth = state.insideHorizontalBorder?.Width.Points ?? 0;
			state.insideVerticalBorderWidth = state.insideVerticalBorder?.Width.Points ?? 0;
		}

		// Used as the number of header rows from the top of the table.
		state.headerRowCount = table.GetRowSpanCount();

		state.rows = new RowLayout[table.Rows.Count];

		int i;
		TableFormat rowTableFormat;

		for (i = 0; i < table.Rows.Count; i++)
		{
			// Per-row table format override, which can be null; RowLayout keeps it and
			// CalculateBorders prefers it over the table format.
			table.Rows[i].TryGetValue3<TableFormat>(TableRow.TableFormatOverridesProperty, out rowTableFormat);
			RowLayout rowLayout = new RowLayout(table.Rows[i], GetContext().GetFormatProvider().GetTableRowFormat(table.Rows[i]), rowTableFormat);

			state.rows[i] = rowLayout;

			if (rowTableFormat != null)
			{
				rowLayout.rowLeftBorder = rowTableFormat.Borders.Left;
				rowLayout.rowTopBorder = rowTableFormat.Borders.Top;
				rowLayout.rowRightBorder = rowTableFormat.Borders.Right;
				rowLayout.rowBottomBorder = rowTableFormat.Borders.Bottom;
				rowLayout.rowInsideHorizontalBorder = rowTableFormat.Borders.InsideHorizontal;
				rowLayout.rowInsideVerticalBorder = rowTableFormat.Borders.InsideVertical;
			}

			// Row borders follow the same rule as table borders: invisible ones become null.
			if (rowLayout.rowLeftBorder.HasValue) { Border border = rowLayout.rowLeftBorder.Value; if (!border.IsVisible()) { rowLayout.rowLeftBorder = null; } }
			if (rowLayout.rowTopBorder.HasValue) { Border border = rowLayout.rowTopBorder.Value; if (!border.IsVisible()) { rowLayout.rowTopBorder = null; } }
			if (rowLayout.rowRightBorder.HasValue) { Border border = rowLayout.rowRightBorder.Value; if (!border.IsVisible()) { rowLayout.rowRightBorder = null; } }
			if (rowLayout.rowBottomBorder.HasValue) { Border border = rowLayout.rowBottomBorder.Value; if (!border.IsVisible()) { rowLayout.rowBottomBorder = null; } }
			if (rowLayout.rowInsideHorizontalBorder.HasValue) { Border border = rowLayout.rowInsideHorizontalBorder.Value; if (!border.IsVisible()) { rowLayout.rowInsideHorizontalBorder = null; } }
			if (rowLayout.rowInsideVerticalBorder.HasValue) { Border border = rowLayout.rowInsideVerticalBorder.Value; if (!border.IsVisible()) { rowLayout.rowInsideVerticalBorder = null; } }

			if (collapseBorders == false)
			{
				rowLayout.rowLeftBorderWidth = rowLayout.rowLeftBorder?.Width.Points ?? 0;
				rowLayout.rowTopBorderWidth = rowLayout.rowTopBorder?.Width.Points ?? 0;
				rowLayout.rowRightBorderWidth = rowLayout.rowRightBorder?.Width.Points ?? 0;
				rowLayout.rowBottomBorderWidth = rowLayout.rowBottomBorder?.Width.Points ?? 0;
				rowLayout.rowInsideHorizontalBorderWidth = rowLayout.rowInsideHorizontalBorder?.Width.Points ?? 0;
				rowLayout.rowInsideVerticalBorderWidth = rowLayout.rowInsideVerticalBorder?.Width.Points ?? 0;
			}
		}
	}

	/// <summary>
	/// Fixes the table's left origin and each cell's content X and width from the column widths,
	/// spacing and borders.
	/// </summary>
	private void CalculateHorizontalPositions()
	{
		double indentation = table.TableFormat.LeftIndentation.Points;

		// Inside a cell, a negative indentation is clamped to 0.
		if (indentation < 0 && GetCanvas() is CellCanvas)
		{
			indentation = 0;
		}

		if (collapseBorders)
		{
			// only the first column border extends to the left
			double leftBorderWidth = borderGrid.verticalBorders[0, 0].HasValue ? borderGrid.verticalBorders[0, 0].Value.Width.Points : 0.0;

			state.originX = indentation + (leftBorderWidth / 2.0);
		}
		else
		{
			// In separate mode the whole left table border and one spacing lie before the first
			// column.
			state.originX = indentation + state.tableLeftBorderWidth + cellSpacing;
		}

		foreach (CellLayout cellLayout in cellLayouts.Values)
		{
			// Example: originX 10, widths [100, 120, 80], spacing 0 and no left border give a cell
			// in column 2 a leftX of 10 + 220 = 230.
			cellLayout.leftX = state.originX + GetColumnsWidth(0, cellLayout.startColumn - 1) + cellSpacing + cellLayout.GetBorders().leftBorderWidth;
			// The width starts from the first column only, minus spacing on both sides and the
			// cell's own left and right border widths.
			cellLayout.width = columnWidths[cellLayout.startColumn] - 2 * cellSpacing - cellLayout.GetBorders().leftBorderWidth - cellLayout.GetBorders().rightBorderWidth;

			if (cellLayout.columnSpan > 1)
			{
				// Spanned columns add their full widths; with widths [100, 120], a cell spanning
				// both gets 100 + 120 = 220 before deductions.
				cellLayout.width += GetColumnsWidth(cellLayout.startColumn + 1, cellLayout.startColumn + cellLayout.columnSpan - 1);
			}
		}
	}

	/// <summary>
	/// Fills a cell's border set for one grid slot. Each edge is set only on slots that lie on the
	/// cell's outer edge, picking from the cell format first, then the row override, then the table
	/// format. Edges inside the table use the inside border and edges on the table rim use the
	/// outer border.
	/// </summary>
	private void CalculateBorders(TableCell cell, TableCellFormat cellFormat, CellBorderSet borders, int startRow, int startColumn, int row, int column)
	{
		TableFormat rowTableFormat = state.rows[row].GetTableFormat2();

		// The left edge is resolved only for the cell's first column.
		if (column == startColumn)
		{
			// A visible cell border wins. A border marked IsWithoutTableBorder also stops the
			// fallback but leaves the edge empty.
			if (cellFormat.Borders.Left.IsVisible() || cellFormat.Borders.Left.IsWithoutTableBorder())
			{
				if (!cellFormat.Borders.Left.IsWithoutTableBorder())
				{
					borders.leftBorder = cellFormat.Borders.Left;
				}
			}
			else
			{
				// With no usable cell border, a row override with a visible or
				// IsWithoutTableBorder left border takes over; a cell not in column 0 then uses
				// the row's inside vertical border.
				if (rowTableFormat != null && (rowTableFormat.Borders.Left.IsVisible() || rowTableFormat.Borders.Left.IsWithoutTableBorder()))
				{
					if (column > 0)
					{
						if (rowTableFormat.Borders.InsideVertical.IsVisible())
						{
							borders.leftBorder = rowTableFormat.Borders.InsideVertical;
						}
					}
					else
					{
						if (rowTableFormat.Borders.Left.IsVisible())
						{
							borders.leftBorder = rowTableFormat.Borders.Left;
						}
					}
				}
				else if (column > 0)
				{
					if (state.tableFormat.Borders.InsideVertical.IsVisible())
					{
						borders.leftBorder = state.tableFormat.Borders.InsideVertical;
					}
				}
				else
				{
					if (state.tableFormat.Borders.Left.IsVisible())
					{
						borders.leftBorder = state.tableFormat.Borders.Left;
					}
				}
			}
		}

		// The top edge follows the same order, with inside horizontal borders for rows after the
		// first.
		if (row == startRow)
		{
			if (cellFormat.Borders.Top.IsVisible() || cellFormat.Borders.Top.IsWithoutTableBorder())
			{
				if (!cellFormat.Borders.Top.IsWithoutTableBorder())
				{
					borders.topBorder = cellFormat.Borders.Top;
				}
			}
			else
			{
				if (rowTableFormat != null && (rowTableFormat.Borders.Top.IsVisible() || rowTableFormat.Borders.Top.IsWithoutTableBorder()))
				{
					if (row > 0)
					{
						if (rowTableFormat.Borders.InsideHorizontal.IsVisible())
						{
							borders.topBorder = rowTableFormat.Borders.InsideHorizontal;
						}
					}
					else
					{
						if (rowTableFormat.Borders.Top.IsVisible())
						{
							borders.topBorder = rowTableFormat.Borders.Top;
						}
					}
				}
				else if (row > 0)
				{
					if (state.tableFormat.Borders.InsideHorizontal.IsVisible())
					{
						borders.topBorder = state.tableFormat.Borders.InsideHorizontal;
					}
				}
				else
				{
					if (state.tableFormat.Borders.Top.IsVisible())
					{
						borders.topBorder = state.tableFormat.Borders.Top;
					}
				}
			}
		}

		// The right edge is resolved on the last column the cell spans; the last table column uses
		// the right rim border.
		if (column == startColumn + cell.ColumnSpan - 1)
		{
			if (cellFormat.Borders.Right.IsVisible() || cellFormat.Borders.Right.IsWithoutTableBorder())
			{
				if (!cellFormat.Borders.Right.IsWithoutTableBorder())
				{
					borders.rightBorder = cellFormat.Borders.Right;
				}
			}
			else
			{
				if (rowTableFormat != null && (rowTableFormat.Borders.Right.IsVisible() || rowTableFormat.Borders.Right.IsWithoutTableBorder()))
				{
					if (column < table.GetColumns().Length - 1)
					{
						if (rowTableFormat.Borders.InsideVertical.IsVisible())
						{
							borders.rightBorder = rowTableFormat.Borders.InsideVertical;
						}
					}
					else
					{
						if (rowTableFormat.Borders.Right.IsVisible())
						{
							borders.rightBorder = rowTableFormat.Borders.Right;
						}
					}
				}
				else if (column < table.GetColumns().Length - 1)
				{
					if (state.tableFormat.Borders.InsideVertical.IsVisible())
					{
						borders.rightBorder = state.tableFormat.Borders.InsideVertical;
					}
				}
				else
				{
					if (state.tableFormat.Borders.Right.IsVisible())
					{
						borders.rightBorder = state.tableFormat.Borders.Right;
					}
				}
			}
		}

		// The bottom edge is resolved on the last row the cell spans; the last table row uses the
		// bottom rim border.
		if (row == startRow + cell.RowSpan - 1)
		{
			if (cellFormat.Borders.Bottom.IsVisible() || cellFormat.Borders.Bottom.IsWithoutTableBorder())
			{
				if (!cellFormat.Borders.Bottom.IsWithoutTableBorder())
				{
					borders.bottomBorder = cellFormat.Borders.Bottom;
				}
			}
			else
			{
				if (rowTableFormat != null && (rowTableFormat.Borders.Bottom.IsVisible() || rowTableFormat.Borders.Bottom.IsWithoutTableBorder()))
				{
					if (row < table.Rows.Count - 1)
					{
						if (rowTableFormat.Borders.InsideHorizontal.IsVisible())
						{
							borders.bottomBorder = rowTableFormat.Borders.InsideHorizontal;
						}
					}
					else
					{
						if (rowTableFormat.Borders.Bottom.IsVisible())
						{
							borders.bottomBorder = rowTableFormat.Borders.Bottom;
						}
					}
				}
				else if (row < table.Rows.Count - 1)
				{
					if (state.tableFormat.Borders.InsideHorizontal.IsVisible())
					{
						borders.bottomBorder = state.tableFormat.Borders.InsideHorizontal;
					}
				}
				else
				{
					if (state.tableFormat.Borders.Bottom.IsVisible())
					{
						borders.bottomBorder = state.tableFormat.Borders.Bottom;
					}
				}
			}
		}

		// Numeric widths are needed only in separate mode, where they offset the cell contents;
		// collapsed mode keeps them at 0.
		if (!collapseBorders)
		{
			borders.leftBorderWidth = borders.leftBorder?.Width.Points ?? 0;
			borders.topBorderWidth = borders.topBorder?.Width.Points ?? 0;
			borders.rightBorderWidth = borders.rightBorder?.Width.Points ?? 0;
			borders.bottomBorderWidth = borders.bottomBorder?.Width.Points ?? 0;
		}
	}

	/// <summary>
	/// Seeds each row's required height and copies it into each cell record's per-row array.
	/// </summary>
	private void InitializeRowHeights()
	{
		int i, j;

		for (i = 0; i < table.Rows.Count; i++)
		{
			RowLayout rowLayout = state.rows[i];

			// In collapsed mode the row first requires the thickness of its top border line.
			if (borderGrid != null)
			{
				rowLayout.SetRequiredHeight(state.rowHeights[i]);
			}

			// A non-Auto height rule replaces that value with the row's set height.
			if (rowLayout.GetRowFormat().Height.Rule != TableRowHeightRule.Auto)
			{
				rowLayout.SetRequiredHeight(rowLayout.GetRowFormat().Height.Value.Points);
			}
		}

		// Each cell keeps the required heights of the rows it spans, in order; LimitCellHeight
		// reads them for multi-row cells.
		foreach (CellLayout cellLayout in cellLayouts.Values)
		{
			cellLayout.SetRowHeights(new double[cellLayout.rowSpan]);

			for (j = 0; j < cellLayout.rowSpan; j++)
			{
				cellLayout.GetRowHeights()[j] = state.rows[j + cellLayout.startRow].GetRequiredHeight();
			}
		}
	}

	/// <summary>
	/// Returns the paragraphs and tables of a cell in order, or null when the cell has no elements.
	/// </summary>
	private List<Element> GetElements(TableCell tableCell)
	{
		if (tableCell.Elements.Count == 0)
		{
			return null;
		}

		List<Element> elements = new List<Element>();

		Element current = tableCell.Elements[0];

		while (current != null)
		{
			if (current is Paragraph || current is Table)
			{
				elements.Add(current);
			}

			// Each step asks for the next paragraph or table other than the current one and stops
			// at elements outside this cell; the loop ends when FindNext returns null.
			current = current.FindNext(e => (e is Paragraph || e is Table) && e != current,
				e => e.GetAncestorOrSelf<TableCell>() != tableCell,
				e => e is Paragraph || e is Table);
		}

		return elements;
	}

	/// <summary>
	/// The canvas holding the last fragment, or null before any fragment exists.
	/// </summary>
	public override Canvas ResolveCanvas()
	{
		if (tableCanvases.Count == 0)
		{
			return null;
		}

		return tableCanvases[tableCanvases.Count - 1].GetCanvas();
	}

	/// <summary>
	/// While the table is still being laid out, a change of canvas restores that canvas's recorded
	/// running Y, or 0 for a canvas with no record.
	/// </summary>
	protected override void OnCanvasChanged()
	{
		if (!layoutCompleted)
		{
			GetCanvas().RunningY = GetCanvasOffset(GetCanvas());
		}
	}

	/// <summary>
	/// Returns the vertical band usable on a canvas. A canvas that is not a child canvas gets 0 to
	/// its MaxHeight; child canvases are computed once and cached.
	/// </summary>
	private SizeRange GetMinMaxAvailableRunningY(Canvas canvas)
	{
		if (!(canvas is ChildCanvas))
		{
			return new SizeRange(0, canvas.MaxHeight);
		}

		if (availableRangeCache == null)
		{
			availableRangeCache = new Dictionary<ChildCanvas, SizeRange>();
		}

		if (!availableRangeCache.TryGetValue((ChildCanvas)canvas, out SizeRange range))
		{
			range = GetMinMaxAvailableRunningYHelper((ChildCanvas)canvas);

			availableRangeCache.Add((ChildCanvas)canvas, range);
		}

		return range;
	}

	/// <summary>
	/// Shrinks the band of a child canvas for floating objects that wrap text and cross its top or
	/// bottom edge, looking only when the page has a header or footer canvas. For example, with
	/// AbsoluteY 100 and MaxHeight 600, an object from 80 to 130 gives a minimum of 30, and one
	/// from 650 to 720 cuts 50 off the bottom, giving 30 to 550.
	/// </summary>
	private SizeRange GetMinMaxAvailableRunningYHelper(ChildCanvas canvas)
	{
		double minY = 0.0;
		double maxY = 0.0;

		PageCanvas pageCanvas = canvas.PageCanvas;

		if (pageCanvas.HeaderCanvas != null || pageCanvas.FooterCanvas != null)
		{
			List<CanvasElement> floatingElements = GetContext().GetLayouter().GetFloatingElements(pageCanvas);

			if (floatingElements != null)
			{
				for (int i = 0; i < floatingElements.Count; i++)
				{
					CanvasElement floatingElement = floatingElements[i];

					// Objects in front of or behind text, and objects nested in this table, do not
					// narrow the band.
					if (floatingElement.TextWrapping() != Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.InFrontOfText &&
						floatingElement.TextWrapping() != Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.BehindText &&
						table.IsAncestorOf(floatingElement.GetElement()) == false)
					{
						BoxGeometry bounds = floatingElement.GetBounds();
						SizeRange horizontalRange = new SizeRange(state.originX, double.MaxValue);

						// Only objects reaching right of the table's origin count.
						if (horizontalRange.Intersects(bounds.HorizontalRange()))
						{
							// floating object crosses the top edge of the canvas
							double top = canvas.AbsoluteY;
							if (bounds.Top() < top && bounds.Bottom() > top && bounds.Bottom() - top > minY)
							{
								minY = bounds.Bottom() - top;
							}

							// floating object crosses the bottom edge of the canvas
							double bottom = canvas.AbsoluteY + canvas.MaxHeight;
							if (bounds.Top() < bottom && bounds.Bottom() > bottom && bottom - bounds.Top() > maxY)
							{
								maxY = bottom - bounds.Top();
							}
						}
					}
				}
			}
		}

		// The largest intrusion at each edge is kept.
		return new SizeRange(minY, canvas.MaxHeight - maxY);
	}

	/// <summary>
	/// Lays out the rows, finishes the fragments, and repeats the whole pass while a fragment
	/// overlaps a floating object. DetectFloatingObjectOverlap has already moved the canvas and set
	/// a break in that case.
	/// </summary>
	private void LayoutAllRows()
	{
		while (true)
		{
			LayoutRows(table.Rows.Count);

			if (GetPageState().IsLayoutPending())
			{
				return;
			}

			FinalizeTableCanvases();

			if (DetectFloatingObjectOverlap() != LayoutStatus.OverlapsFloatingObject)
			{
				break;
			}

			// Fragments are rebuilt from scratch on the next pass.
			tableCanvases.Clear();
		}
	}

	/// <summary>
	/// Lays out the header rows again into the current fragment with the context in
	/// repeating-header mode, which LayoutRows and PrepareCellCanvas check; the mode is switched
	/// off again afterwards.
	/// </summary>
	private void LayoutHeaderRows()
	{
		GetContext().SetRepeatingHeader(true);

		LayoutRows(state.headerRowCount);

		GetContext().SetRepeatingHeader(false);
	}

	/// <summary>
	/// Lays out the first count rows. For each row it lays out single-row, left-to-right cells,
	/// then settles the row height, then lays out left-to-right cells spanning several rows.
	/// Rotated cells are laid out last over all rows, because their size depends on the final row
	/// heights. A break rewinds i to the break row instead of moving on.
	/// </summary>
	private void LayoutRows(int count)
	{
		TableRow row;
		TableCell cell;
		CellLayout cellLayout;
		int n;

		Canvas initialCanvas = GetCanvas();

		int i = 0;
		while (i < count)
		{
			row = table.Rows[i];

			// Stays true when the row has no single-row, left-to-right cell; ResolveRowHeight then
			// gives the row a default height.
			bool noSingleRowCells = true;
			bool hasRotatedText = false;
			bool restart = false;

			n = 0;
			for (int j = 0; j < row.Cells.Count; j++)
			{
				cell = row.Cells[j];
				cellLayout = cellLayouts[cell];

				if (cellLayout.cellFormat.TextDirection != TableCellTextDirection.LeftToRight)
				{
					hasRotatedText = true;
				}

				if (cellLayout.rowSpan == 1 && cellLayout.cellFormat.TextDirection == TableCellTextDirection.LeftToRight)
				{
					noSingleRowCells = false;

					if (!GetContext().IsRepeatingHeader())
					{
						// Outside header repetition each cell moves to the canvas mapped for its
						// row, and the tracker records it as the row's canvas before layout.
						SetCanvas(GetCanvasForRow(i));
						GetContext().GetCanvasTracker().RecordCanvases(row, GetCanvas(), GetCanvas());
					}

					LayoutCell(cell, i, n);

					if (GetPageState().IsLayoutPending())
					{
						return;
					}

					// A break raised by this cell stops the row. During header repetition the
					// current fragment is cleared back to row 0 instead.
					if (pendingBreak != null)
					{
						if (GetContext().IsRepeatingHeader())
						{
							RestartFromFirstRow(initialCanvas);
							return;
						}

						// Rewinds i to the break row and skips the rest of the row.
						ApplyPendingBreak(ref i);
						restart = true;
						break;
					}
				}

				n = n + cell.ColumnSpan;
			}

			if (restart)
			{
				continue;
			}

			// Single-row heights are settled before spanning cells are laid out, so those cells
			// find their rows' heights in the fragment.
			ResolveRowHeight(i, noSingleRowCells, hasRotatedText);

			// Finishing the row can raise a break, which rewinds i.
			if (pendingBreak != null)
			{
				ApplyPendingBreak(ref i);
				continue;
			}

			n = 0;
			for (int k = 0; k < row.Cells.Count; k++)
			{
				cell = row.Cells[k];
				cellLayout = cellLayouts[cell];

				if (cellLayout.rowSpan > 1 && cellLayout.cellFormat.TextDirection == TableCellTextDirection.LeftToRight)
				{
					if (!GetContext().IsRepeatingHeader())
					{
						SetCanvas(GetCanvasForRow(i));
					}

					LayoutCell(cell, i, n);

					if (GetPageState().IsLayoutPending())
					{
						return;
					}

					if (pendingBreak != null)
					{
						ApplyPendingBreak(ref i);
						restart = true;
						break;
					}
				}

				n = n + cell.ColumnSpan;
			}

			if (restart)
			{
				continue;
			}

			i++;
		}

		// Rotated cells are laid out in a final pass once every row's height is known.
		for (int r = 0; r < count; r++)
		{
			row = table.Rows[r];

			n = 0;
			for (int j = 0; j < row.Cells.Count; j++)
			{
				cell = row.Cells[j];

				if (cellLayouts[cell].cellFormat.TextDirection != TableCellTextDirection.LeftToRight)
				{
					if (!GetContext().IsRepeatingHeader())
					{
						SetCanvas(GetCanvasForRow(r));
					}

					LayoutCell(cell, r, n);
				}

				n = n + cell.ColumnSpan;
			}
		}
	}

	/// <summary>
	/// Returns the fragment for the canvas, creating it on first use. A floating table reuses its
	/// single fragment. A new fragment carries the table's bordered box in separate mode and starts
	/// below the current running Y, the floating-free band and the top border and spacing.
	/// </summary>
	private CanvasLayout GetOrCreateTableCanvas(Canvas canvas)
	{
		if (state.isFloating)
		{
			if (tableCanvases.Count > 0)
			{
				return tableCanvases[0];
			}
		}
		else
		{
			for (int i = 0; i < tableCanvases.Count; i++)
			{
				if (tableCanvases[i].GetCanvas() == canvas)
				{
					return tableCanvases[i];
				}
			}
		}

		BorderedElement border = null;

		if (!collapseBorders)
		{
			border = new BorderedElement(table, GetCanvas(), 0, GetCanvas().RunningY, 0, 0, state.tableLeftBorder, state.tableTopBorder, state.tableRightBorder, state.tableBottomBorder);
		}

		double y;

		if (state.isFloating)
		{
			y = 0;
		}
		else
		{
			SizeRange range = GetMinMaxAvailableRunningY(GetCanvas());

			// Example: running Y 40, band minimum 60, top border 1 and spacing 2 put the fragment
			// at Y 63.
			y = GetCanvas().RunningY > range.Min ? GetCanvas().RunningY : range.Min;
			y += state.tableTopBorderWidth + cellSpacing;
		}

		// Every fragment after the first repeats the header, unless the table has no header rows
		// or a break has suppressed it.
		bool repeatHeader = state.headerRowCount > 0 && !suppressHeaderRepeat && tableCanvases.Count > 0;

		CanvasLayout tableCanvas = new CanvasLayout(table, GetCanvas(), state.originX, y, border);
		tableCanvas.SetRepeatHeader(repeatHeader);
		tableCanvases.Add(tableCanvas);

		return tableCanvas;
	}

	/// <summary>
	/// Sets the height of a row in each fragment from row index firstIndex on, from the heights of
	/// cells ending on that row, the row's height rule and padding, and collapsed border thickness.
	/// For body rows in a child canvas it also records the row's first and last canvas and
	/// completes the row.
	/// </summary>
	private void ResolveRowHeight(int row, bool noSingleRowCells, bool hasRotatedText)
	{
		RowLayout rowLayout = state.rows[row];
		int firstIndex;
		TableRowHeight rowHeight;

		// The search for fragments starts at the current one during header repetition, at the
		// row's mapped canvas when there is one, and otherwise at the first fragment.
		if (GetContext().IsRepeatingHeader())
		{
			firstIndex = tableCanvases.IndexOf(GetOrCreateTableCanvas(GetCanvas()));
		}
		else if (rowCanvases.ContainsKey(row))
		{
			firstIndex = tableCanvases.IndexOf(FindTableCanvas(rowCanvases[row]));
		}
		else
		{
			// A row with rotated cells needs a fragment even when no cell has been laid out into
			// it yet.
			if (hasRotatedText)
			{
				GetOrCreateTableCanvas(GetCanvas());
			}

			firstIndex = 0;
		}

		for (int i = firstIndex; i < tableCanvases.Count; i++)
		{
			CanvasLayout tableCanvas = tableCanvases[i];
			double height = 0;
			double topPadding = 0;
			double bottomPadding = 0;
			bool rowPresent = hasRotatedText;

			for (int k = 0; k < tableCanvas.GetCells().Count; k++)
			{
				TableCellLayout cell = tableCanvas.GetCells()[k];

				if (cell.GetRowIndex() <= row && cell.GetRowIndex() + cell.GetColumnSpan() - 1 >= row)
				{
					rowPresent = true;
				}

				// Only cells whose last row, counted from GetRowIndex with GetColumnSpan, is this
				// row set its height; for longer cells the heights of earlier rows in the fragment
				// are subtracted.
				if (cell.GetRowIndex() + cell.GetColumnSpan() - 1 == row)
				{
					double cellHeight = cell.GetHeight() + cell.GetMinHeight();

					rowHeight = rowLayout.GetRowFormat().Height;
					// For Exact and AtLeast rules the largest top and bottom padding in the row is
					// collected, to be added to the set height.
					if (rowHeight.Rule == TableRowHeightRule.Exact || rowHeight.Rule == TableRowHeightRule.AtLeast)
					{
						TableCellPadding padding = cellLayouts[cell.GetTableCell()].cellFormat.Padding;

						if (topPadding < padding.Top.Points)
						{
							topPadding = padding.Top.Points;
						}

						if (bottomPadding < padding.Bottom.Points)
						{
							bottomPadding = padding.Bottom.Points;
						}
					}

					double lastRowHeight = cellHeight;

					if (cell.GetColumnSpan() > 1)
					{
						lastRowHeight -= tableCanvas.GetRowHeights().GetHeight(cell.GetRowIndex(), cell.GetRowIndex() + cell.GetColumnSpan() - 2);
					}

					if (height < lastRowHeight)
					{
						height = lastRowHeight;
					}
				}
			}

			if (rowPresent)
			{
				// In collapsed mode, content that is shorter than the row's border thickness gets
				// that thickness added.
				if (collapseBorders && height > 0 && height < state.rowHeights[row])
				{
					height += state.rowHeights[row];
				}

				rowHeight = rowLayout.GetRowFormat().Height;

				// AtLeast example: required 20, content 15 and collapsed border 0 give 20 plus the
				// collected top and bottom padding.
				if (rowHeight.Rule == TableRowHeightRule.AtLeast)
				{
					double borderHeight = collapseBorders ? state.rowHeights[row] : 0;

					if (height - borderHeight < rowLayout.GetRequiredHeight())
					{
						height = rowLayout.GetRequiredHeight() + topPadding + bottomPadding;

						if (collapseBorders)
						{
							height += state.rowHeights[row];
						}
					}
				}
				else if (rowHeight.Rule == TableRowHeightRule.Exact)
				{
					// Exact uses the required height plus the bottom padding, whatever the
					// content.
					height = rowLayout.GetRequiredHeight() + bottomPadding;
				}
				else if (noSingleRowCells)
				{
					// A row with no single-row, left-to-right cells and an Auto rule gets 400
					// twips, that is 20 points.
					height = Length.FromTwips(400).Points;
				}

				// The flag passed here is true only for header rows repeated in the body story.
				tableCanvas.GetRowHeights().SetHeight(row, height, GetContext().IsRepeatingHeader() && GetContext().GetStoryType() == StoryType2.Body);
			}
		}

		if (GetContext().GetStoryType() == StoryType2.Body && GetCanvas().GetAncestorCanvasOrSelf<ChildCanvas>() != null && !GetContext().IsRepeatingHeader())
		{
			// The row's canvases are found from the fragments that already give it a height; when
			// none does, the current canvas stands for both.
			Canvas firstCanvas = GetFirstCanvasForRow(row);
			Canvas lastCanvas = GetLastCanvasForRow(row);

			if (firstCanvas == null)
			{
				firstCanvas = lastCanvas = GetCanvas();
			}

			GetContext().GetCanvasTracker().RecordCanvases(rowLayout.GetRow(), firstCanvas, lastCanvas);
			CompleteRow(row, rowLayout, firstCanvas, lastCanvas);
		}
	}

	/// <summary>
	/// Completes each fragment: it adds placeholder cells, applies cell heights and vertical
	/// alignment, sets its size, applies table alignment, adds borders, and moves the canvas
	/// running Y below the table.
	/// </summary>
	private void FinalizeTableCanvases()
	{
		for (int i = 0; i < tableCanvases.Count; i++)
		{
			CanvasLayout tableCanvas = tableCanvases[i];

			// Missing cells are added first so every slot in the fragment gets a sized box and, in
			// separate mode, a border.
			CreateMissingCells(tableCanvas);
			ApplyCellHeights(tableCanvas);

			// The width is the sum of all columns; the height is the sum of the rows this fragment
			// holds.
			tableCanvas.SetWidth(GetColumnsWidth(0, table.GetColumns().Length - 1));
			tableCanvas.SetHeight(tableCanvas.GetRowHeights().GetHeight(0, table.Rows.Count - 1));

			ApplyHorizontalAlignment(tableCanvas);

			if (collapseBorders)
			{
				CreateCollapsedBorders(tableCanvas);
			}
			else
			{
				// In separate mode the table's bordered box surrounds the fragment by one cell
				// spacing on each side.
				BorderedElement border = tableCanvas.GetBorderBox();
				border.SetX(tableCanvas.GetX() - cellSpacing);
				border.SetY(tableCanvas.GetY() - cellSpacing);
				border.SetWidth(tableCanvas.GetWidth() + (2 * cellSpacing));
				border.SetHeight(tableCanvas.GetHeight() + (2 * cellSpacing));
			}

			tableCanvas.GetCanvas().RunningY = tableCanvas.GetY() + tableCanvas.GetHeight();

			// The space after the table holds the bottom border: in collapsed mode the thickness
			// of the line below the fragment's last row, otherwise the table's bottom border
			// width.
			if (collapseBorders)
			{
				int lastRow = tableCanvas.GetRowHeights().GetLastRow();
				tableCanvas.GetCanvas().RunningY += state.rowHeights[lastRow + 1];
			}
			else
			{
				tableCanvas.GetCanvas().RunningY += state.tableBottomBorderWidth;
			}
		}
	}

	/// <summary>
	/// Adds an empty cell box, with no layout cursor, for each cell that starts in a row of the
	/// fragment but was never laid out there, so its background and borders still appear.
	/// </summary>
	private void CreateMissingCells(CanvasLayout tableCanvas)
	{
		foreach (RowHeightEntry<int, double> entry in tableCanvas.GetRowHeights().GetEntries())
		{
			int row = entry.GetKey();

			int column = 0;
			while (column < table.GetColumns().Length)
			{
				CellLayout cellLayout = cellGrid[row, column];

				if (cellLayout != null && cellLayout.startColumn == column)
				{
					TableCellLayout cell = tableCanvas.GetCells().SingleOrDefault(c => c.GetElement() == cellLayout.cell);

					if (cell == null)
					{
						double y = GetRowY(tableCanvas, cellLayout.startRow) + cellLayout.GetBorders().topBorderWidth;
						BorderedElement border = null;

						if (collapseBorders == false)
						{
							border = new BorderedElement(cellLayout.cell,
											tableCanvas.GetCanvas(),
											cellLayout.leftX,
											y, cellLayout.width, 0.0,
											cellLayout.GetBorders().leftBorder,
											cellLayout.GetBorders().topBorder,
											cellLayout.GetBorders().rightBorder,
											cellLayout.GetBorders().bottomBorder);
						}

						cell = new TableCellLayout(cellLayout.cell,
											 tableCanvas.GetCanvas(),
											 cellLayout.leftX,
											 y,
											 cellLayout.width,
											 cellLayout.startRow,
											 cellLayout.startColumn,
											 cellLayout.rowSpan,
											 cellLayout.columnSpan,
											 null,
											 state.tableFormat,
											 cellLayout.cellFormat,
											 border,
											 false);

						// The same extents are used for cell boxes in PrepareCellCanvas;
						// GetMinHeight is later subtracted from row heights when cells are sized.
						cell.SetMaxHeight(2 * cellSpacing + cellLayout.GetBorders().leftBorderWidth + cellLayout.GetBorders().rightBorderWidth);
						cell.SetMinHeight(2 * cellSpacing + cellLayout.GetBorders().topBorderWidth + cellLayout.GetBorders().bottomBorderWidth);

						tableCanvas.GetCells().Add(cell);
					}
				}

				column += cellLayout.columnSpan;
			}
		}
	}

	/// <summary>
	/// Gives each cell in the fragment its final height from the row heights, resizes its border
	/// box, and moves its content down for center or bottom alignment.
	/// </summary>
	private void ApplyCellHeights(CanvasLayout tableCanvas)
	{
		List<TableCellLayout> cells = tableCanvas.GetCells();
		int cellsCount = cells.Count;

		int lastRow = tableCanvas.GetRowHeights().GetLastRow();

		foreach (RowHeightEntry<int, double> entry in tableCanvas.GetRowHeights().GetEntries())
		{
			int rowNumber = entry.GetKey();
			double rowHeight = entry.GetValue();

			for (int i = 0; i < cellsCount; i++)
			{
				TableCellLayout cell = cells[i];

				// A cell is sized on the row where the count from GetRowIndex plus GetColumnSpan
				// ends, or on the fragment's last row when that end lies beyond it.
				if ((cell.GetRowIndex() + cell.GetColumnSpan() - 1 == rowNumber) || ((cell.GetRowIndex() + cell.GetColumnSpan() - 1 > rowNumber) && (rowNumber == lastRow)))
				{
					if (cell.GetColumnSpan() == 1)
					{
						cell.SetHeight(rowHeight - cell.GetMinHeight());
					}
					else
					{
						cell.SetHeight(tableCanvas.GetRowHeights().GetHeight(cell.GetRowIndex(), cell.GetRowIndex() + cell.GetColumnSpan() - 1) - cell.GetMinHeight());
					}

					if (collapseBorders == false)
					{
						cell.GetBorders().SetHeight(cell.GetHeight());
					}

					CellLayout cellLayout = GetCellLayout(cell.GetRowIndex(), cell.GetColumnIndex());

					if (cell.GetLayoutCursor() != null)
					{
						if (cellLayout.cellFormat.VerticalAlignment == TableCellVerticalAlignment.Center)
						{
							// Center example: height 60, collapsed border 0, padding 4 and 4,
							// content 20 give an offset of (60 - 8 - 20) / 2 = 16. A negative
							// offset leaves the content where it is.
							double borderHeight = collapseBorders ? state.rowHeights[rowNumber] : 0.0;

							if (cellLayout.cellFormat.TextDirection == TableCellTextDirection.LeftToRight)
							{
								double offset = ((cell.GetHeight() - borderHeight) - cellLayout.cellFormat.Padding.Top.Points - cellLayout.cellFormat.Padding.Bottom.Points - cell.GetLayoutCursor().ContentHeight) / 2;
								if (offset > 0)
								{
									cell.GetLayoutCursor().Y += offset;
								}
							}
							else
							{
								// Rotated cells center within the offset given to their canvas
								// instead of the row height.
								cell.GetLayoutCursor().Y += (cell.GetLayoutCursor().GetOffset() - cell.GetLayoutCursor().ContentHeight) / 2;
							}

							// After the shift, a rotated cell's offset is set to its content
							// height.
							if (cell.GetCellFormat().TextDirection != TableCellTextDirection.LeftToRight)
							{
								cell.GetLayoutCursor().SetOffset(cell.GetLayoutCursor().ContentHeight);
							}
						}
						else if (cellLayout.cellFormat.VerticalAlignment == TableCellVerticalAlignment.Bottom)
						{
							double borderHeight = collapseBorders ? state.rowHeights[rowNumber] : 0.0;

							if (cellLayout.cellFormat.TextDirection == TableCellTextDirection.LeftToRight)
							{
								// Bottom example: with the numbers above the content moves down by
								// 32.
								double offset = (cell.GetHeight() - borderHeight) - cellLayout.cellFormat.Padding.Top.Points - cellLayout.cellFormat.Padding.Bottom.Points - cell.GetLayoutCursor().ContentHeight;
								if (offset > 0)
								{
									cell.GetLayoutCursor().Y += offset;
								}
							}
							else
							{
								cell.GetLayoutCursor().Y += cell.GetLayoutCursor().GetOffset() - cell.GetLayoutCursor().ContentHeight;
							}

							if (cell.GetCellFormat().TextDirection != TableCellTextDirection.LeftToRight)
							{
								cell.GetLayoutCursor().SetOffset(cell.GetLayoutCursor().ContentHeight);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shifts the fragment, its cells and their layout cursors for center or right table alignment;
	/// left and other values leave them unchanged. Example: canvas width 500 and table width 300
	/// give 100 for center and 200 for right.
	/// </summary>
	private void ApplyHorizontalAlignment(CanvasLayout tableCanvas)
	{
		double offset;

		switch (state.tableFormat.Alignment)
		{
			case TableHorizontalAlignment.Center:
				offset = ((GetCanvas().Width - tableCanvas.GetWidth()) / 2.0);
				break;
			case TableHorizontalAlignment.Right:
				offset = (GetCanvas().Width - tableCanvas.GetWidth());
				break;
			default:
				return;
		}

		tableCanvas.SetX(tableCanvas.GetX() + offset);
		for (int i = 0; i < tableCanvas.GetCells().Count; i++)
		{
			TableCellLayout cell = tableCanvas.GetCells()[i];
			cell.SetX(cell.GetX() + offset);
			if (tableCanvas.GetCells()[i].GetLayoutCursor() != null)
			{
				tableCanvas.GetCells()[i].GetLayoutCursor().X += offset;
			}
		}
	}

	/// <summary>
	/// Looks for a floating object that overlaps a fragment, from the last fragment back. On a hit
	/// the canvas running Y moves below the object, or to the next canvas when that leaves no room,
	/// and a break to row 0 is set. Tables inside floating tables or headers and footers are not
	/// checked.
	/// </summary>
	private LayoutStatus DetectFloatingObjectOverlap()
	{
		if (GetContext().IsInFloatingTable() || GetContext().IsInHeaderFooter())
		{
			return LayoutStatus.TableResidesAtCurrentPage;
		}

		for (int i = tableCanvases.Count - 1; i >= 0; i--)
		{
			CanvasLayout tableCanvas = tableCanvases[i];
			CanvasElement floatingElement = FindOverlappingFloatingObject(tableCanvas);

			if (floatingElement != null)
			{
				BoxGeometry bounds = floatingElement.GetBounds();
				// The running Y is set to the object's bottom, relative to the fragment's canvas,
				// and becomes the canvas's recorded start offset for the next pass.
				tableCanvas.GetCanvas().RunningY = tableCanvas.GetCanvas().GetRelativeY(bounds.Top() + bounds.Height());

				SetCanvasOffset(tableCanvas.GetCanvas(), tableCanvas.GetCanvas().RunningY);

				if (tableCanvas.GetCanvas().RunningY > GetMinMaxAvailableRunningY(tableCanvas.GetCanvas()).Max)
				{
					tableCanvas.SetCanvas(GetOwnerProvider().GetNextCanvas(tableCanvas.GetCanvas()));
				}

				// Row 0 with no canvas makes the next pass truncate all fragments and lay out from
				// the first row.
				pendingBreak = new PageBreak2(0, null);
				return LayoutStatus.OverlapsFloatingObject;
			}
		}

		return LayoutStatus.TableResidesAtCurrentPage;
	}

	/// <summary>
	/// Returns the first floating object on the fragment's page that wraps text, is neither this
	/// table nor inside it, and intersects the fragment's rectangle in canvas coordinates;
	/// otherwise null.
	/// </summary>
	private CanvasElement FindOverlappingFloatingObject(CanvasLayout tableCanvas)
	{
		List<CanvasElement> items = GetContext().GetLayouter().GetFloatingElements(tableCanvas.GetCanvas().PageCanvas);

		if (items != null)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (table != items[i].GetElement() &&
					items[i].TextWrapping() != Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.BehindText &&
					items[i].TextWrapping() != Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.InFrontOfText &&
					table.IsAncestorOf(items[i].GetElement()) == false)
				{
					BoxGeometry relativeBounds = tableCanvas.GetCanvas().GetRelativeRect(items[i].GetBounds());

					if (items[i].TextWrapping() == Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.TopAndBottom)
					{
						relativeBounds = new BoxGeometry(relativeBounds.Left(), relativeBounds.Top(), relativeBounds.Right(), relativeBounds.Bottom());
					}

					BoxGeometry tableBounds = tableCanvas.GetRectangle();

					if (relativeBounds.Intersects(tableBounds))
					{
						return items[i];
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Draws collapsed borders for one fragment as border lines. First it finds, at each corner
	/// where a border line meets a column line, the horizontal and vertical segments meeting there
	/// and how to join them. Then it walks the lines top to bottom, emitting horizontal segments
	/// per column and vertical segments per row.
	/// </summary>
	private void CreateCollapsedBorders(CanvasLayout tableCanvas)
	{
		RowHeightMap rowMap = tableCanvas.GetRowHeights();
		int lastRow = rowMap.GetLastRow();

		// One border line above each row in the fragment plus one below the last.
		int lineCount = tableCanvas.GetRowHeights().GetEntries().Count + 1;
		int columnCount = table.GetColumns().Length;
		int cornerCount = columnCount + 1;

		Border?[,] verticalBorders = new Border?[lineCount - 1, cornerCount];
		Border?[,] horizontalBorders = new Border?[lineCount, cornerCount - 1];
		double[,] endOffsets = new double[lineCount, cornerCount];
		double[,] startOffsets = new double[lineCount, cornerCount];
		double[,] verticalOffsets = new double[lineCount, cornerCount];

		for (int line = 0; line < lineCount; line++)
		{
			bool isHeaderLine;
			// Maps a border line to a table row and reports whether it is the line below repeated
			// header rows.
			int tableRow = rowMap.GetRowOfLine(line, out isHeaderLine);

			for (int corner = 0; corner < cornerCount; corner++)
			{
				Border? leftBorder = null;
				if (corner > 0)
				{
					// The segment left of the corner belongs to the previous column, the one right
					// of it to this column.
					leftBorder = GetHorizontalBorderSegment(line, lineCount, tableRow, isHeaderLine, corner - 1, corner);
					horizontalBorders[line, corner - 1] = leftBorder;
				}

				Border? upperBorder = null;
				if (line > 0)
				{
					// The vertical segment above the corner belongs to the row of the previous
					// line; the one below it belongs to this line's row.
					upperBorder = borderGrid.verticalBorders[rowMap.GetRowOfLine(line - 1), corner];
					verticalBorders[line - 1, corner] = upperBorder;
				}

				Border? rightBorder = null;
				if (corner < columnCount)
				{
					rightBorder = GetHorizontalBorderSegment(line, lineCount, tableRow, isHeaderLine, corner, corner);
					horizontalBorders[line, corner] = rightBorder;
				}

				Border? lowerBorder = null;
				if (line < lineCount - 1)
				{
					lowerBorder = borderGrid.verticalBorders[tableRow, corner];
					verticalBorders[line, corner] = lowerBorder;
				}

				double leftWidth = leftBorder?.Width.Points ?? 0;
				double upperWidth = upperBorder?.Width.Points ?? 0;
				double rightWidth = rightBorder?.Width.Points ?? 0;
				double lowerWidth = lowerBorder?.Width.Points ?? 0;

				// Where horizontal segments meet a vertical one, the wider horizontal side runs
				// through the corner. For example, with a vertical width of 2 and the left side
				// wider, the left segment reaches 1 point past the column line, the right segment
				// starts 1 point after it, and the vertical line below begins one left-segment
				// width lower.
				if (leftBorder.HasValue || rightBorder.HasValue)
				{
					double verticalWidth = lowerWidth > upperWidth ? lowerWidth : upperWidth;

					if (leftWidth > rightWidth)
					{
						endOffsets[line, corner] = -(verticalWidth / 2);
						startOffsets[line, corner] = verticalWidth / 2;
						verticalOffsets[line, corner] = leftWidth;
					}
					else
					{
						endOffsets[line, corner] = verticalWidth / 2;
						startOffsets[line, corner] = -(verticalWidth / 2);
						verticalOffsets[line, corner] = rightWidth;
					}
				}
				else
				{
					verticalOffsets[line, corner] = 0;
				}
			}
		}

		double y = tableCanvas.GetY();

		for (int line = 0; line < lineCount; line++)
		{
			int tableRow = rowMap.GetRowOfLine(line);
			// The line below the fragment's last row has no row of its own, so its height is 0.
			double rowHeight = tableRow <= lastRow ? rowMap.GetHeight(tableRow) : 0;

			double x = tableCanvas.GetX();

			for (int corner = 0; corner < cornerCount; corner++)
			{
				if (corner < cornerCount - 1)
				{
					Border? border = horizontalBorders[line, corner];
					if (border.HasValue)
					{
						// A segment covers its column minus the start adjustment at its own corner
						// and the end adjustment at the next corner.
						double length = columnWidths[corner] - startOffsets[line, corner] - endOffsets[line, corner + 1];

						BorderLine borderLine = new BorderLine(table, tableCanvas.GetCanvas(), x + startOffsets[line, corner], y, length, border.Value.Width.Points, border.Value);
						tableCanvas.GetBorderLines().Add(borderLine);
					}
				}

				if (line < lineCount - 1)
				{
					Border? border = verticalBorders[line, corner];
					if (border.HasValue)
					{
						double width = border.Value.Width.Points;

						// Vertical lines are centred on the column line and cover the row height,
						// less the space taken by the horizontal line at their top.
						BorderLine borderLine = new BorderLine(table, tableCanvas.GetCanvas(), x - width / 2, y + verticalOffsets[line, corner], width, rowHeight - verticalOffsets[line, corner], border.Value);
						tableCanvas.GetBorderLines().Add(borderLine);
					}
				}

				if (corner < cornerCount - 1)
				{
					x += columnWidths[corner];
				}
			}

			y += rowHeight;
		}
	}

	/// <summary>
	/// Chooses the horizontal border on one line of one column. Inner lines use the border grid,
	/// and the line below repeated header rows merges the last header row's bottom with this row's
	/// top. With banded rows, the first and last lines of a fragment take the cell's own top or
	/// bottom border, falling back to the table rim or the nearest set grid entry.
	/// </summary>
	private Border? GetHorizontalBorderSegment(int line, int lineCount, int tableRow, bool isHeaderLine, int column, int corner)
	{
		bool bandedRows = (table.ConditionalFormattingUsage & TableStyleConditionalFormattingUsage.BandedRows) != 0;

		if (line == 0)
		{
			if (!bandedRows)
			{
				// Without banded rows the fragment's first line uses the table's top rim border.
				return borderGrid.horizontalBorders[0, column];
			}

			if (borderGrid.horizontalBorderSet[tableRow, column])
			{
				Border? border = borderSets[tableRow, column].topBorder;

				if (!border.HasValue)
				{
					border = borderGrid.horizontalBorders[0, column];
				}

				return border;
			}

			// Moves upward to the nearest line whose entry belongs to two different cells; it
			// raises an exception when none is found.
			for (int r = tableRow - 1; r >= 0; r--)
			{
				if (borderGrid.horizontalBorderSet[r, column])
				{
					return borderGrid.horizontalBorders[r, column];
				}
			}

			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197441872), corner));
		}

		if (line == lineCount - 1)
		{
			if (!bandedRows)
			{
				return borderGrid.horizontalBorders[table.Rows.Count, column];
			}

			if (borderGrid.horizontalBorderSet[tableRow, column])
			{
				Border? border = borderSets[tableRow - 1, column].bottomBorder;

				if (!border.HasValue)
				{
					border = borderGrid.horizontalBorders[table.Rows.Count, column];
				}

				return border;
			}

			for (int r = tableRow + 1; r <= table.Rows.Count + 1; r++)
			{
				if (borderGrid.horizontalBorderSet[r, column])
				{
					return borderGrid.horizontalBorders[r, column];
				}
			}

			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197441248), corner));
		}

		// A repeated header joins the last header row to this row, which need not be next to it in
		// the table.
		if (isHeaderLine)
		{
			return ResolveSharedBorder(state.headerRowCount - 1, column, tableRow, column, out bool _);
		}

		return borderGrid.horizontalBorders[tableRow, column];
	}

	/// <summary>
	/// Returns the canvas mapped for a row, choosing and storing one on first use. Row 0 starts on
	/// startCanvas; other rows use the first fragment that already holds the row, or else the last
	/// canvas of the row above. If neither exists, an exception is raised.
	/// </summary>
	private Canvas GetCanvasForRow(int row)
	{
		Canvas canvas;

		if (!rowCanvases.TryGetValue(row, out canvas))
		{
			if (row == 0)
			{
				canvas = startCanvas;
			}
			else
			{
				canvas = GetFirstCanvasForRow(row);

				if (canvas == null)
				{
					canvas = GetLastCanvasForRow(row - 1);
				}

				if (canvas == null)
				{
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197441085), row));
				}
			}

			rowCanvases.Add(row, canvas);
		}

		return canvas;
	}

	/// <summary>
	/// Returns the running Y recorded for the canvas, or 0 when none was recorded.
	/// </summary>
	private double GetCanvasOffset(Canvas canvas)
	{
		if (canvasOffsets.TryGetValue(canvas, out double runningY))
		{
			return runningY;
		}

		return 0.0;
	}

	private void SetCanvasOffset(Canvas canvas, double offset)
	{
		canvasOffsets[canvas] = offset;
	}

	/// <summary>
	/// Clears the fragment for the canvas back to row 0 and drops the pending break; used when a
	/// repeated header cannot fit.
	/// </summary>
	private void RestartFromFirstRow(Canvas canvas)
	{
		CanvasLayout tableCanvas = GetOrCreateTableCanvas(canvas);
		TruncateFromRow(tableCanvas, 0);

		pendingBreak = null;
	}

	/// <summary>
	/// Applies pendingBreak. It moves row to the break row (a row index of -1 keeps it), truncates
	/// fragments from that row, retargets the row's canvas when the break names one, forgets
	/// canvases chosen for later rows, and resets the canvas tracker from that row.
	/// </summary>
	private void ApplyPendingBreak(ref int row)
	{
		if (pendingBreak.GetRowIndex() > -1)
		{
			row = pendingBreak.GetRowIndex();
		}

		if (!GetContext().IsRepeatingHeader())
		{
			// Outside header repetition every fragment is cut, from the last back, so cells of
			// later rows are gone everywhere.
			for (int i = tableCanvases.Count - 1; i >= 0; i--)
			{
				TruncateFromRow(tableCanvases[i], row);
			}
		}
		else
		{
			CanvasLayout tableCanvas = GetOrCreateTableCanvas(GetCanvas());
			TruncateFromRow(tableCanvas, row);
		}

		if (pendingBreak.GetCanvas() != null)
		{
			rowCanvases[row] = pendingBreak.GetCanvas();
		}

		// Later rows choose their canvas afresh through GetCanvasForRow.
		for (int i = row + 1; i < state.rows.Length; i++)
		{
			if (rowCanvases.ContainsKey(i))
			{
				rowCanvases.Remove(i);
			}
		}

		pendingBreak = null;

		GetContext().GetCanvasTracker().ResetFrom(state.rows[row].GetRow());
	}

	/// <summary>
	/// Removes a fragment's row heights and cells from the given row on, and releases the canvases
	/// of removed cells. When the fragment has no rows left, the last entry of tableCanvases is
	/// dropped.
	/// </summary>
	private void TruncateFromRow(CanvasLayout tableCanvas, int row)
	{
		tableCanvas.GetRowHeights().RemoveFrom(row);

		// Iterates backwards so removing by index does not skip cells.
		for (int i = tableCanvas.GetCells().Count - 1; i >= 0; i--)
		{
			TableCellLayout cell = tableCanvas.GetCells()[i];

			if (cell.GetRowIndex() >= row)
			{
				tableCanvas.GetCells().RemoveAt(i);

				if (cell.GetLayoutCursor() != null)
				{
					((TableCellCanvasProvider)cell.GetLayoutCursor().OwnerCanvasProvider).RemoveCanvas(cell.GetLayoutCursor());
				}
			}
		}

		if (tableCanvas.GetRowCount() == 0)
		{
			tableCanvases.RemoveAt(tableCanvases.Count - 1);
		}
	}

	private CellLayout GetCellLayout(int row, int column)
	{
		return cellGrid[row, column];
	}

	/// <summary>
	/// Flattens a grid position row by row; with 4 columns, row 2 and column 1 give 9.
	/// </summary>
	public int GetCellIndex(int row, int column)
	{
		return row * table.GetColumns().Length + column;
	}

	/// <summary>
	/// The first fragment in which the row has a height above 0, or null.
	/// </summary>
	private Canvas GetFirstCanvasForRow(int row)
	{
		for (int i = 0; i < tableCanvases.Count; i++)
		{
			if (tableCanvases[i].GetRowHeights().GetHeight(row) > 0)
			{
				return tableCanvases[i].GetCanvas();
			}
		}

		return null;
	}

	/// <summary>
	/// The last fragment in which the row has a height above 0, or null.
	/// </summary>
	private Canvas GetLastCanvasForRow(int row)
	{
		for (int i = tableCanvases.Count - 1; i >= 0; i--)
		{
			if (tableCanvases[i].GetRowHeights().GetHeight(row) > 0)
			{
				return tableCanvases[i].GetCanvas();
			}
		}

		return null;
	}

	/// <summary>
	/// Lays out one cell's elements through the layouter into a new cell canvas, with the cell, its
	/// visible solid background and its element list pushed on the context and popped afterwards in
	/// reverse order. If a keep-with-next chain is pending, a row break may be set. With nothing
	/// pending, the resulting boxes are sorted into the cell boxes.
	/// </summary>
	private void LayoutCell(TableCell cell, int row, int column)
	{
		CellLayout cellLayout = cellLayouts[cell];

		GetContext().GetCells().Push(cellLayout);

		Brush background = cellLayout.cellFormat.Background;
		bool backgroundPushed = false;

		if (background is SolidColorBrush)
		{
			SolidColorBrush solidColorBrush = (SolidColorBrush)background;

			if (solidColorBrush.Color.IsTransparent() == false)
			{
				// Only a solid, non-transparent background is pushed, and the flag makes sure the
				// pop below matches it.
				GetContext().GetBackgrounds().Push((Brush)solidColorBrush.Color);

				backgroundPushed = true;
			}
		}

		GetContext().GetCellElements().Push(cellLayout.GetElements());

		CellCanvas cellCanvas = CreateCellCanvas(cell, row, column);

		Dictionary<PageCanvas, List<LayoutBox>> boxesByPage = GetContext().GetLayouter().LayoutElements(cell.Elements, cell, cellCanvas);

		GetContext().GetCellElements().Pop();

		if (backgroundPushed)
		{
			GetContext().GetBackgrounds().Pop();
		}

		GetContext().GetCells().Pop();

		// A pending keep-with-next chain may become a break before this cell's row.
		if (GetPageState().IsLayoutPending())
		{
			HandleKeepWithNext(cellLayout);
		}

		if (GetPageState().IsLayoutPending())
		{
			return;
		}

		if (pendingBreak != null)
		{
			return;
		}

		// Boxes from all pages are joined, since each box is later matched to its cell box through
		// its own canvas.
		List<LayoutBox> boxes = boxesByPage.Values.SelectMany(b => b).ToList();

		ProcessCellBoxes(cell, boxes, ((TableCellCanvasProvider)cellCanvas.OwnerCanvasProvider).GetChildCanvases());
	}

	/// <summary>
	/// Creates the cell's canvas provider with the content width, which is the cell width less left
	/// and right padding, and PrepareCellCanvas as the callback for each canvas it adds; then it
	/// adds the first canvas on the current canvas.
	/// </summary>
	private CellCanvas CreateCellCanvas(TableCell cell, int row, int column)
	{
		CellLayout cellLayout = cellLayouts[cell];

		double width = cellLayout.width - cellLayout.cellFormat.Padding.Left.Points - cellLayout.cellFormat.Padding.Right.Points;

		TableCellCanvasProvider provider = new TableCellCanvasProvider(GetContext(), GetCanvas().OwnerCanvasProvider, cell, width, PrepareCellCanvas);

		return provider.AddCanvas(GetCanvas());
	}

	/// <summary>
	/// Places a new cell canvas and records its cell box. It moves to the parent canvas, gets or
	/// creates the fragment there, repeats the header rows first when the fragment asks for it and
	/// the cell is a body cell, and sets the canvas position and height limits. Rotated cells get a
	/// swapped canvas, and left-to-right cells have their height limited.
	/// </summary>
	private void PrepareCellCanvas(TableCellContext context)
	{
		TableCell cell = context.GetCell();
		CellLayout cellLayout = cellLayouts[cell];
		TableCellFormat cellFormat = cellLayout.cellFormat;

		SetCanvas(context.GetContext().ParentCanvas);

		CanvasLayout tableCanvas = GetOrCreateTableCanvas(GetCanvas());

		// The repeat flag is cleared before laying out the header, so the header's own cells do
		// not trigger it again.
		if (tableCanvas.IsRepeatHeader())
		{
			tableCanvas.SetRepeatHeader(false);

			if (cellLayout.startRow > state.headerRowCount - 1)
			{
				LayoutHeaderRows();
			}
		}

		suppressHeaderRepeat = false;

		double y = GetRowY(tableCanvas, cellLayout.startRow) + cellLayout.GetBorders().topBorderWidth;

		CellCanvas cellCanvas = context.GetContext();

		// In collapsed mode the content sits below the thickness of the border line above the row
		// and leaves room for the one below.
		double topBorderHeight = collapseBorders ? state.rowHeights[cellLayout.startRow] : 0;
		double bottomBorderHeight = collapseBorders ? state.rowHeights[cellLayout.startRow + 1] : 0;

		cellCanvas.X = cellLayout.leftX + cellFormat.Padding.Left.Points;
		cellCanvas.Y = y + cellFormat.Padding.Top.Points + topBorderHeight;

		if (state.isFloating)
		{
			cellCanvas.RowEquivalentMaxHeight = double.MaxValue;
			cellCanvas.MaxHeight = double.MaxValue;
		}
		else
		{
			// Example: a band maximum of 700 and a row Y of 600 leave 100; with a 1-point bottom
			// border, padding 5 and 5 and no collapsed borders, MaxHeight is 89.
			cellCanvas.RowEquivalentMaxHeight = GetMinMaxAvailableRunningY(GetCanvas()).Max - y;
			cellCanvas.MaxHeight = cellCanvas.RowEquivalentMaxHeight - cellLayout.GetBorders().bottomBorderWidth - cellFormat.Padding.Top.Points - cellFormat.Padding.Bottom.Points - topBorderHeight - bottomBorderHeight;
		}

		// A rotated cell gets a canvas whose width is the height of its spanned rows less padding
		// and top border, centred on the cell. Its original width is kept through SetOffset, and
		// its height is unlimited.
		if (cellFormat.TextDirection != TableCellTextDirection.LeftToRight)
		{
			double width = cellCanvas.Width;
			double rowsHeight = 0;

			for (int i = 0; i < cellLayout.rowSpan; i++)
			{
				if (tableCanvas.GetRowHeights().TryGetHeight(cellLayout.startRow + i, out double height))
				{
					rowsHeight += height;
				}
			}

			// Example: rows totalling 40 with padding 3 and 3 give a text width of 34.
			double textWidth = rowsHeight - (cellFormat.Padding.Top.Points + cellFormat.Padding.Bottom.Points + topBorderHeight);

			double centerX = cellLayout.leftX + (cellLayout.width / 2.0);
			double centerY = y + (rowsHeight / 2.0);

			// Padding offsets shift the centre toward the larger padding, and the sign flips for
			// top-to-bottom text.
			double offsetX = (cellFormat.Padding.Bottom.Points - cellFormat.Padding.Top.Points) / 2.0;
			if (cellFormat.TextDirection == TableCellTextDirection.TopToBottom)
			{
				offsetX = -offsetX;
			}

			double offsetY = (cellFormat.Padding.Left.Points - cellFormat.Padding.Right.Points) / 2.0;
			if (cellFormat.TextDirection == TableCellTextDirection.TopToBottom)
			{
				offsetY = -offsetY;
			}

			cellCanvas.X = centerX - (textWidth / 2.0) + offsetX;
			cellCanvas.Y = centerY - width / 2.0 + offsetY;
			cellCanvas.MaxHeight = double.MaxValue;
			cellCanvas.SetOffset(width);
			cellCanvas.Width = textWidth;
		}

		if (cellFormat.TextDirection == TableCellTextDirection.LeftToRight)
		{
			LimitCellHeight(cellLayout, cellCanvas);
		}

		BorderedElement border = null;

		if (!collapseBorders)
		{
			border = new BorderedElement(cell, GetCanvas(), cellLayout.leftX, y, cellLayout.width, 0, cellLayout.GetBorders().leftBorder, cellLayout.GetBorders().topBorder, cellLayout.GetBorders().rightBorder, cellLayout.GetBorders().bottomBorder);
		}

		// The last argument marks boxes created while headers are repeated.
		TableCellLayout cellBox = new TableCellLayout(cell, GetCanvas(), cellLayout.leftX, y, cellLayout.width, cellLayout.startRow, cellLayout.startColumn, cell.RowSpan, cell.ColumnSpan, cellCanvas, state.tableFormat, cellFormat, border, GetContext().IsRepeatingHeader());

		cellCanvas.SetCellBox(cellBox);

		cellBox.SetMaxHeight(2 * cellSpacing + cellLayout.GetBorders().leftBorderWidth + cellLayout.GetBorders().rightBorderWidth);
		cellBox.SetMinHeight(2 * cellSpacing + cellLayout.GetBorders().topBorderWidth + cellLayout.GetBorders().bottomBorderWidth);

		tableCanvas.GetCells().Add(cellBox);
	}

	/// <summary>
	/// Attaches the laid-out boxes to their cell boxes and then checks how the cell split across
	/// canvases. Header cells that split may need a break. A body cell whose first box holds
	/// nothing has its row, or the last row of its span, moved to the next canvas. Otherwise each
	/// cell box gets its height from its content plus padding.
	/// </summary>
	private void ProcessCellBoxes(TableCell cell, List<LayoutBox> boxes, CellCanvas[] canvases)
	{
		CellLayout cellLayout = cellLayouts[cell];

		// Associate the laid-out boxes with their cells
		for (int i = 0; i < boxes.Count; i++)
		{
			TableCellLayout cellBox = ((CellCanvas)boxes[i].GetCanvas()).GetCellBox();

			if (cellBox.GetChildren() == null)
			{
				cellBox.SetChildren(new List<LayoutBox>());
			}

			cellBox.GetChildren().Add(boxes[i]);
		}

		List<TableCellLayout> cellBoxes = canvases.Select(c => c.GetCellBox()).ToList();

		// A header cell running onto more than one canvas may force a break.
		if (cellLayout.IsHeaderCell() && cellBoxes.Count > 1)
		{
			pendingBreak = GetHeaderBreak(cellLayout, cellBoxes);

			if (pendingBreak != null)
			{
				return;
			}
		}

		// Content spread over several canvases with nothing on the first one means the cell did
		// not start where the row is.
		if (cellLayout.IsHeaderCell() == false && cellBoxes.Count > 1 && cellBoxes[0].GetChildren() == null)
		{
			if (cellLayout.rowSpan == 1)
			{
				CanvasLayout tableCanvas = FindTableCanvas(cellBoxes[0].GetCanvas());

				// When the fragment repeats headers and this is its first body row, or it has no
				// body row yet, the break keeps the current canvas and stops the next fragment
				// from repeating the header.
				if (tableCanvas.GetRowHeights().GetHeaderRowCount() > 0 && (cellLayout.startRow == tableCanvas.GetRowHeights().GetFirstBodyRow() || tableCanvas.GetRowHeights().GetFirstBodyRow() == -1))
				{
					pendingBreak = new PageBreak2(-1, cellBoxes[0].GetCanvas());
					suppressHeaderRepeat = true;

					return;
				}

				// Otherwise the row moves to the canvas where the content actually began.
				pendingBreak = new PageBreak2(-1, cellBoxes[1].GetCanvas());
				return;
			}

			// For a multi-row cell only the last spanned row moves to the second canvas, and no
			// break is raised.
			int lastRow = cellLayout.startRow + cellLayout.rowSpan - 1;
			rowCanvases[lastRow] = cellBoxes[1].GetCanvas();
		}

		for (int i = 0; i < cellBoxes.Count; i++)
		{
			// Height is the content's running Y plus vertical padding, plus the collapsed line
			// thickness above the start row.
			cellBoxes[i].SetHeight(cellBoxes[i].GetRunningY() + cellLayout.cellFormat.Padding.Top.Points + cellLayout.cellFormat.Padding.Bottom.Points);

			if (collapseBorders)
			{
				cellBoxes[i].SetHeight(cellBoxes[i].GetHeight() + state.rowHeights[cellLayout.startRow]);
			}
			else
			{
				cellBoxes[i].GetBorders().SetHeight(cellBoxes[i].GetHeight());
			}
		}
	}

	/// <summary>
	/// Picks a break for a header cell that ran onto another canvas. During header repetition it is
	/// row 0 on the same canvas. Otherwise it is the fragment's first body row, or the cell's own
	/// row, whichever the tracker reports has content before it on the same canvas, moved to the
	/// next canvas. When neither has such content, it returns null.
	/// </summary>
	private PageBreak2 GetHeaderBreak(CellLayout cellLayout, List<TableCellLayout> cellBoxes)
	{
		Canvas canvas = cellBoxes[0].GetCanvas();

		if (GetContext().IsRepeatingHeader())
		{
			return new PageBreak2(0, canvas);
		}

		CanvasLayout tableCanvas = FindTableCanvas(canvas);

		// GetFirstBodyRow() is −1 when the fragment has no body row yet.
		int row = tableCanvas.GetRowHeights().GetFirstBodyRow() == -1 ? cellLayout.startRow : tableCanvas.GetRowHeights().GetFirstBodyRow();
		int breakRow;

		if (GetContext().GetCanvasTracker().HasPrecedingOnSameCanvas(state.rows[row].GetRow()))
		{
			breakRow = row;
		}
		else if (row != cellLayout.startRow && GetContext().GetCanvasTracker().HasPrecedingOnSameCanvas(state.rows[cellLayout.startRow].GetRow()))
		{
			breakRow = cellLayout.startRow;
		}
		else
		{
			breakRow = -1;
		}

		if (breakRow > -1)
		{
			return new PageBreak2(breakRow, canvas.EnsureNextCanvas());
		}

		return null;
	}

	/// <summary>
	/// Example: fragment Y 50, spacing 2 and rows 0 and 1 at 20 and 30 put row 2 at 102.
	/// </summary>
	private double GetRowY(CanvasLayout tableCanvas, int row)
	{
		return tableCanvas.GetY() + cellSpacing + tableCanvas.GetRowHeights().GetHeight(0, row - 1);
	}

	/// <summary>
	/// Keeps a left-to-right cell within the room left on its canvas. For a single-row cell whose
	/// row needs more than that room, the required height is lowered to the room, or MaxHeight
	/// becomes 0 when the row already has content before it on this canvas and the cell has one
	/// canvas. For a multi-row cell, MaxHeight is cut to the rows that fit whole.
	/// </summary>
	private void LimitCellHeight(CellLayout cellLayout, CellCanvas cellCanvas)
	{
		if (cellLayout.rowSpan == 1)
		{
			if (state.rows[cellLayout.startRow].GetRequiredHeight() > cellCanvas.RowEquivalentMaxHeight)
			{
				if (GetContext().GetCanvasTracker().HasPrecedingOnSameCanvas(state.rows[cellLayout.startRow].GetRow()) &&
					((TableCellCanvasProvider)cellCanvas.OwnerCanvasProvider).GetChildCanvases().Length == 1)
				{
					cellCanvas.MaxHeight = 0;
					return;
				}

				state.rows[cellLayout.startRow].SetRequiredHeight(cellCanvas.RowEquivalentMaxHeight);
			}
		}
		else
		{
			double rowHeight;

			if (FindTableCanvas(cellCanvas.ParentCanvas).GetRowHeights().TryGetHeight(cellLayout.startRow, out rowHeight))
			{
				double height = rowHeight;

				// Example: a start row of 20, later rows of 30 and 30 and MaxHeight 60: 20 + 30
				// fits, adding another 30 does not, so MaxHeight becomes 50.
				for (int i = 1; i < cellLayout.GetRowHeights().Length; i++)
				{
					if (height + cellLayout.GetRowHeights()[i] > cellCanvas.MaxHeight)
					{
						cellCanvas.MaxHeight = height;
						return;
					}

					height += cellLayout.GetRowHeights()[i];
				}
			}
		}
	}

	/// <summary>
	/// Sums the columns from firstColumn to lastColumn inclusive; a range with lastColumn below
	/// firstColumn gives 0, which is the case for column 0 in CalculateHorizontalPositions.
	/// </summary>
	private double GetColumnsWidth(int firstColumn, int lastColumn)
	{
		double width = 0.0;

		for (int i = firstColumn; i <= lastColumn; i++)
		{
			width += columnWidths[i];
		}

		return width;
	}

	/// <summary>
	/// Linear search by canvas identity; returns null when no fragment is on that canvas.
	/// </summary>
	private CanvasLayout FindTableCanvas(Canvas canvas)
	{
		for (int i = 0; i < tableCanvases.Count; i++)
		{
			if (tableCanvases[i].GetCanvas() == canvas)
			{
				return tableCanvases[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first cell box in the fragment whose index ranges contain the position, or null.
	/// </summary>
	private TableCellLayout FindCellAt(CanvasLayout tableCanvas, int row, int column)
	{
		for (int i = 0; i < tableCanvas.GetCells().Count; i++)
		{
			TableCellLayout cell = tableCanvas.GetCells()[i];

			if (row >= cell.GetRowIndex() &&
				row <= (cell.GetRowIndex() + cell.GetColumnSpan() - 1) &&
				column >= cell.GetColumnIndex() &&
				column <= (cell.GetColumnIndex() + cell.GetRowSpan() - 1))
			{
				return cell;
			}
		}

		return null;
	}

	/// <summary>
	/// Builds the collapsed border grid: one horizontal entry per line and column and one vertical
	/// entry per row and column line. Rim entries come from the adjoining cell's border; inner
	/// entries merge the two sides through ResolveSharedBorder. The thickest horizontal border on
	/// each line is stored in state.rowHeights.
	/// </summary>
	private void CalculateCollapsedBorderGrid()
	{
		int i, j;

		// One entry per border line, which is one more than the number of rows.
		state.rowHeights = new double[table.Rows.Count + 1];

		BorderGrid grid;
		borderGrid = grid = new BorderGrid();

		grid.verticalBorderSet = new bool[table.Rows.Count, table.GetColumns().Length + 1];
		grid.horizontalBorderSet = new bool[table.Rows.Count + 1, table.GetColumns().Length];
		grid.verticalBorders = new Border?[table.Rows.Count, table.GetColumns().Length + 1];
		grid.horizontalBorders = new Border?[table.Rows.Count + 1, table.GetColumns().Length];

		for (i = 0; i <= table.Rows.Count; i++)
		{
			for (j = 0; j <= table.GetColumns().Length; j++)
			{
				if (j < table.GetColumns().Length)
				{
					// Set entries are reset to false by ResolveSharedBorder when both sides belong
					// to the same cell, which marks lines inside a spanning cell.
					grid.horizontalBorderSet[i, j] = true;

					if (i == 0)
					{
						grid.horizontalBorders[i, j] = borderSets[i, j].topBorder;
					}
					else if (i == table.Rows.Count)
					{
						grid.horizontalBorders[i, j] = borderSets[i - 1, j].bottomBorder;
					}
					else
					{
						grid.horizontalBorders[i, j] = ResolveSharedBorder(i - 1, j, i, j, out grid.horizontalBorderSet[i, j]);
					}

					if (grid.horizontalBorders[i, j].HasValue)
					{
						if (grid.horizontalBorders[i, j].Value.Width.Points > state.rowHeights[i])
						{
							state.rowHeights[i] = grid.horizontalBorders[i, j].Value.Width.Points;
						}
					}
				}

				if (i < table.Rows.Count)
				{
					grid.verticalBorderSet[i, j] = true;

					if (j == 0)
					{
						grid.verticalBorders[i, j] = borderSets[i, j].leftBorder;
					}
					else if (j == table.GetColumns().Length)
					{
						grid.verticalBorders[i, j] = borderSets[i, j - 1].rightBorder;
					}
					else
					{
						grid.verticalBorders[i, j] = ResolveSharedBorder(i, j - 1, i, j, out grid.verticalBorderSet[i, j]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Merges the borders two neighbouring grid slots have on their shared edge. The first slot's
	/// side is chosen by its direction from the second. A missing side gives way to the other;
	/// otherwise the lower Style value wins, then the greater width, then the darker colour. Slots
	/// of the same cell give null and report that no cells differ.
	/// </summary>
	private Border? ResolveSharedBorder(int row, int column, int row1, int column1, out bool differentCells)
	{
		Border? first;
		Border? second;
		Border? result;

		CellBorderSet borders = borderSets[row, column];
		CellBorderSet borders1 = borderSets[row1, column1];

		// The same border set on both slots means both lie inside one spanning cell, so no border
		// is drawn there.
		if (borders == borders1)
		{
			differentCells = false;
			return null;
		}

		// Direction picks the facing sides: right against left for horizontal neighbours, bottom
		// against top for vertical ones; diagonal pairs raise an exception.
		if (row == row1 && column < column1)
		{
			first = borders.rightBorder;
			second = borders1.leftBorder;
		}
		else if (row == row1 && column > column1)
		{
			first = borders.leftBorder;
			second = borders1.rightBorder;
		}
		else if (row < row1 && column == column1)
		{
			first = borders.bottomBorder;
			second = borders1.topBorder;
		}
		else if (row > row1 && column == column1)
		{
			first = borders.topBorder;
			second = borders1.bottomBorder;
		}
		else
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197441139), row, column, row1, column1));
		}

		if (first.HasValue == false)
		{
			result = second;
		}
		else if (second.HasValue == false)
		{
			result = first;
		}
		else
		{
			// if they are equal - any of them will do
			if (first == second)
			{
				result = first;
			}
			else if (first.Value.Style < second.Value.Style)
			{
				result = first;
			}
			else if (first.Value.Style > second.Value.Style)
			{
				result = second;
			}
			else if (first.Value.Width.Points > second.Value.Width.Points)
			{
				result = first;
			}
			else if (first.Value.Width.Points < second.Value.Width.Points)
			{
				result = second;
			}
			else
			{
				// R + B + 2G rates brightness, and the lower score wins; black, scoring 0, beats
				// white, scoring 1020. Equal scores keep the first.
				int score = first.Value.Color.R + first.Value.Color.B + 2 * first.Value.Color.G;
				int compare = second.Value.Color.R + second.Value.Color.B + 2 * second.Value.Color.G;

				if (score < compare)
				{
					result = first;
				}
				else if (score > compare)
				{
					result = second;
				}
				else
				{
					result = first;
				}
			}
		}

		// Reports whether the two slots belong to different cell records.
		differentCells = borders.cellInfo != borders1.cellInfo;
		return result;
	}

	/// <summary>
	/// Reacts only to a pending layout caused by a keep-with-next chain.
	/// </summary>
	private void HandleKeepWithNext(CellLayout cellLayout)
	{
		if (GetPageState().GetPendingLayout().GetReason() == PendingLayoutReason.KeepWithNextChain)
		{
			BreakBeforeRow(cellLayout);
		}
	}

	/// <summary>
	/// Turns a pending keep-with-next chain that starts at this cell's first paragraph into a break
	/// before the cell's row, clearing the pending layout. Row 0 has nothing above it and is left
	/// unchanged.
	/// </summary>
	private void BreakBeforeRow(CellLayout cellLayout)
	{
		if (cellLayout.startRow == 0)
		{
			return;
		}

		Paragraph firstParagraph = (Paragraph)cellLayout.cell.FindNext(cellLayout.cell, e => e is Paragraph, null, null);

		if (!ReferenceEquals(GetPageState().GetPendingLayout().GetElement(), firstParagraph))
		{
			return;
		}

		GetPageState().ClearPendingLayout();
		// The break row is the row above the cell's row.
		pendingBreak = new PageBreak2(cellLayout.startRow - 1, null);
	}

	/// <summary>
	/// When the last pending layout says this table's second floating placement was invalid, layout
	/// starts on the next canvas.
	/// </summary>
	private void PrepareStartCanvas()
	{
		if (GetPageState().GetLastPendingLayout() != null && GetPageState().GetLastPendingLayout().GetReason() == PendingLayoutReason.FloatingObjectSecondPlacementInvalid && ReferenceEquals(GetPageState().GetLastPendingLayout().GetElement(), table))
		{
			SetCanvas(GetOwnerProvider().GetNextCanvas(GetCanvas()));
		}
	}

	/// <summary>
	/// Horizontal placement runs first; both read the fragment's width and height, which were set
	/// when the fragments were finished.
	/// </summary>
	private void PositionFloatingTable()
	{
		PositionHorizontally();
		PositionVertically();
	}

	/// <summary>
	/// Sets the floating fragment's absolute X from the chosen base (column, margin or page) and
	/// either an offset or an alignment. Inside and outside alternate between left and right by
	/// page parity, and an unknown value raises an exception.
	/// </summary>
	private void PositionHorizontally()
	{
		TableHorizontalPosition position = state.position.HorizontalPosition;
		CanvasLayout tableCanvas = tableCanvases[0];
		Canvas canvas = tableCanvas.GetCanvas();
		Canvas columnCanvas;
		Canvas sectionCanvas;

		// A fragment directly on a section canvas uses it as both column and section.
		if (canvas is SectionCanvas)
		{
			columnCanvas = sectionCanvas = canvas;
		}
		else
		{
			columnCanvas = canvas;
			sectionCanvas = columnCanvas.GetAncestorCanvas<SectionCanvas2>();
		}

		double left, right;

		switch (position.PositioningBase)
		{
			case TableHorizontalPositionPositioningBase.Column:
				left = columnCanvas.AbsoluteX;
				right = columnCanvas.AbsoluteX + columnCanvas.Width;
				break;
			case TableHorizontalPositionPositioningBase.Margin:
				if (canvas is CellCanvas)
				{
					left = canvas.AbsoluteX;
					right = canvas.AbsoluteX + canvas.Width;
				}
				else
				{
					left = sectionCanvas.AbsoluteX;
					right = sectionCanvas.AbsoluteX + sectionCanvas.Width;
				}
				break;
			case TableHorizontalPositionPositioningBase.Page:
				left = 0;
				right = sectionCanvas.PageCanvas.Width;
				break;
			default:
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(TableHorizontalPositionPositioningBase), position.PositioningBase));
		}

		double x;

		// Offset example: a column at X 72 with offset 18 places the table at 90.
		if (position.Type == TableHorizontalPositionType.AbsoluteOffset)
		{
			x = left + position.Offset.Points;
		}
		else if (position.Type == TableHorizontalPositionType.Alignment)
		{
			switch (position.Alignment)
			{
				case TableHorizontalPositionAlignment.Left:
					x = left;
					break;
				case TableHorizontalPositionAlignment.Center:
					x = left + (right - left) / 2 - tableCanvas.GetWidth() / 2;
					break;
				case TableHorizontalPositionAlignment.Right:
					x = right - tableCanvas.GetWidth();
					break;
				case TableHorizontalPositionAlignment.Inside:
					// Inside puts the table on the left on even page indexes and on the right on
					// odd ones; Outside does the reverse.
					x = GetCanvas().PageCanvas.PageIndex % 2 == 0 ? left : right - tableCanvas.GetWidth();
					break;
				case TableHorizontalPositionAlignment.Outside:
					x = GetCanvas().PageCanvas.PageIndex % 2 == 1 ? left : right - tableCanvas.GetWidth();
					break;
				default:
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(TableHorizontalPositionPositioningBase), position.PositioningBase));
			}
		}
		else
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(TableHorizontalPositionType), position.Type));
		}

		tableCanvas.SetAbsoluteX(x);
	}

	/// <summary>
	/// Sets the floating fragment's absolute Y from the chosen base (margin, page or paragraph) and
	/// an offset or alignment. Inside a cell canvas, alignment resolves to the top; an unknown
	/// value raises an exception.
	/// </summary>
	private void PositionVertically()
	{
		TableVerticalPosition position = state.position.VerticalPosition;
		CanvasLayout tableCanvas = tableCanvases[0];
		Canvas columnCanvas;
		Canvas sectionCanvas;

		if (tableCanvas.GetCanvas() is SectionCanvas)
		{
			columnCanvas = sectionCanvas = tableCanvas.GetCanvas();
		}
		else
		{
			columnCanvas = tableCanvas.GetCanvas();
			sectionCanvas = columnCanvas.GetAncestorCanvas<SectionCanvas2>();
		}

		double top, bottom;

		switch (position.PositioningBase)
		{
			case TableVerticalPositionPositioningBase.Margin:
				// Inside a cell, the margin base collapses to the canvas top.
				if (columnCanvas is CellCanvas)
				{
					top = bottom = columnCanvas.AbsoluteY;
				}
				else
				{
					top = sectionCanvas.AbsoluteY;
					bottom = sectionCanvas.AbsoluteY + sectionCanvas.MaxHeight;
				}
				break;
			case TableVerticalPositionPositioningBase.Page:
				top = 0;
				bottom = sectionCanvas.ParentCanvas.MaxHeight;
				break;
			case TableVerticalPositionPositioningBase.Paragraph:
				// The paragraph base is the absolute Y of the running position where the table
				// started on this canvas.
				top = GetCanvas().GetAbsoluteY(GetCanvasOffset(GetCanvas()));
				bottom = top;
				break;
			default:
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(TableVerticalPositionPositioningBase), position.PositioningBase));
		}

		double y;

		if (position.Type == TableVerticalPositionType.AbsoluteOffset)
		{
			y = top + position.Offset.Points;
		}
		else if (position.Type == TableVerticalPositionType.Alignment)
		{
			if (columnCanvas is CellCanvas)
			{
				y = top;
			}
			else
			{
				switch (position.Alignment)
				{
					case TableVerticalPositionAlignment.Top:
						y = top;
						break;
					case TableVerticalPositionAlignment.Center:
						// Center example: top 0, bottom 700 and table height 100 give 300.
						y = top + (bottom - top) / 2 - tableCanvas.GetHeight() / 2;
						break;
					case TableVerticalPositionAlignment.Bottom:
						y = bottom - tableCanvas.GetHeight();
						break;
					case TableVerticalPositionAlignment.Inside:
						y = GetCanvas().PageCanvas.PageIndex % 2 == 0 ? top : bottom - tableCanvas.GetHeight();
						break;
					case TableVerticalPositionAlignment.Outside:
						y = GetCanvas().PageCanvas.PageIndex % 2 == 1 ? top : bottom - tableCanvas.GetHeight();
						break;
					default:
						throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(TableVerticalPositionAlignment), position.Alignment));
				}
			}
		}
		else
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(TableVerticalPositionType), position.Type));
		}

		tableCanvas.SetAbsoluteY(y);
	}

	/// <summary>
	/// A requested break: the row to restart from, where -1 keeps the current row, and the canvas
	/// the row should move to, where null keeps the current mapping.
	/// </summary>
	private sealed class PageBreak2
	{
		private int rowIndex;
		private Canvas canvas;

		public PageBreak2(int rowIndex, Canvas canvas)
		{
			SetRowIndex(rowIndex);
			SetCanvas(canvas);
		}

		public int GetRowIndex()
		{
			return rowIndex;
		}

		private void SetRowIndex(int value)
		{
			rowIndex = value;
		}

		public Canvas GetCanvas()
		{
			return canvas;
		}

		private void SetCanvas(Canvas value)
		{
			canvas = value;
		}
	}

	/// <summary>
	/// The resolved borders of one cell at one grid slot, with the widths that offset content in
	/// separate mode; the widths stay 0 when borders collapse.
	/// </summary>
	public sealed class CellBorderSet
	{
		/// <summary>
		/// The cell the set belongs to; ResolveSharedBorder compares it to tell whether two slots
		/// belong to different cells.
		/// </summary>
		public CellLayout cellInfo;
		private int rowIndex;
		private int columnIndex;
		public Border? leftBorder;
		public Border? topBorder;
		public Border? rightBorder;
		public Border? bottomBorder;
		public double leftBorderWidth;
		public double topBorderWidth;
		public double rightBorderWidth;
		public double bottomBorderWidth;

		public CellBorderSet(CellLayout cellInfo, int row, int column)
		{
			this.cellInfo = cellInfo;
			SetRowIndex(row);
			SetColumnIndex(column);
		}

		public int GetRowIndex()
		{
			return rowIndex;
		}

		private void SetRowIndex(int value)
		{
			rowIndex = value;
		}

		public int GetColumnIndex()
		{
			return columnIndex;
		}

		private void SetColumnIndex(int value)
		{
			columnIndex = value;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197441553), GetRowIndex(), GetColumnIndex());
		}
	}

	private sealed partial class LayoutState
	{
		/// <summary>
		/// Copied from the table position; switches layout to the single, absolutely placed
		/// fragment path.
		/// </summary>
		public bool isFloating;
		public TablePosition position;
		/// <summary>
		/// Rows at the top treated as header rows, repeated on later fragments.
		/// </summary>
		public int headerRowCount;
		public Border? tableLeftBorder;
		public Border? tableTopBorder;
		public Border? tableRightBorder;
		public Border? tableBottomBorder;
		public Border? insideHorizontalBorder;
		public Border? insideVerticalBorder;
		public double tableLeftBorderWidth;
		public double tableTopBorderWidth;
		public double tableRightBorderWidth;
		public double tableBottomBorderWidth;
		public double insideHorizontalBorderWidth;
		public double insideVerticalBorderWidth;
		/// <summary>
		/// One record per table row, in table order.
		/// </summary>
		public RowLayout[] rows;
		/// <summary>
		/// Collapsed mode only: the thickest horizontal border per border line, with one more entry
		/// than there are rows; it is added to row heights and used to offset cell content.
		/// </summary>
		public double[] rowHeights;
		/// <summary>
		/// X of the first column line, including indentation and the left border or spacing.
		/// </summary>
		public double originX;
	}

	/// <summary>
	/// Collapsed borders: vertical entries are [row, column line] with one more column line than
	/// columns; horizontal entries are [border line, column] with one more line than rows.
	/// </summary>
	private sealed class BorderGrid
	{
		/// <summary>
		/// False where both sides of the edge belong to one cell.
		/// </summary>
		public bool[,] verticalBorderSet;
		public bool[,] horizontalBorderSet;
		public Border?[,] verticalBorders;
		public Border?[,] horizontalBorders;
	}

	private sealed partial class RowLayout
	{
		private TableRow row;
		/// <summary>
		/// Height the row must at least reach: the collapsed border thickness or the set height at
		/// first, possibly lowered by LimitCellHeight.
		/// </summary>
		private double requiredHeight;
		public Border? rowLeftBorder;
		public Border? rowTopBorder;
		public Border? rowRightBorder;
		public Border? rowBottomBorder;
		public Border? rowInsideHorizontalBorder;
		public Border? rowInsideVerticalBorder;
		public double rowLeftBorderWidth;
		public double rowTopBorderWidth;
		public double rowRightBorderWidth;
		public double rowBottomBorderWidth;
		public double rowInsideHorizontalBorderWidth;
		public double rowInsideVerticalBorderWidth;

		/// <summary>
		/// Keeps the row, its resolved row format and its table format override, which may be null.
		/// </summary>
		public RowLayout(TableRow row, TableRowFormat rowFormat, TableFormat tableFormat)
		{
			SetRow(row);
			SetRowFormat(rowFormat);
			SetTableFormat2(tableFormat);
		}

		public TableRow GetRow()
		{
			return row;
		}

		private void SetRow(TableRow value)
		{
			row = value;
		}

		public TableRowFormat GetRowFormat()
		{
			return rowFormat;
		}

		private void SetRowFormat(TableRowFormat value)
		{
			rowFormat = value;
		}

		public TableFormat GetTableFormat2()
		{
			return tableFormat;
		}

		private void SetTableFormat2(TableFormat value)
		{
			tableFormat = value;
		}

		public double GetRequiredHeight()
		{
			return requiredHeight;
		}

		public void SetRequiredHeight(double value)
		{
			requiredHeight = value;
		}
	}

	public sealed partial class CellLayout
	{
		/// <summary>
		/// Maps a cell to its grid position, span, resolved borders, horizontal placement, header
		/// flag, spanned row heights and element list.
		/// </summary>
		public TableCell cell;
		public int startRow;
		public int startColumn;
		public int rowSpan;
		public int columnSpan;
		private CellBorderSet borders;
		/// <summary>
		/// Content X: origin plus the preceding columns, spacing and left border width.
		/// </summary>
		public double leftX;
		/// <summary>
		/// Content width across the spanned columns, less spacing and the cell's left and right
		/// border widths.
		/// </summary>
		public double width;
		private bool isHeaderCell;
		/// <summary>
		/// Required heights of the spanned rows, copied by InitializeRowHeights.
		/// </summary>
		private double[] rowHeights;
		private List<Element> elements;

		public CellLayout(TableCell cell)
		{
			this.cell = cell;
		}

		public CellBorderSet GetBorders()
		{
			return borders;
		}

		public void SetBorders(CellBorderSet value)
		{
			borders = value;
		}

		public bool IsHeaderCell()
		{
			return isHeaderCell;
		}

		public void SetHeaderCell(bool value)
		{
			isHeaderCell = value;
		}

		public double[] GetRowHeights()
		{
			return rowHeights;
		}

		public void SetRowHeights(double[] value)
		{
			rowHeights = value;
		}

		public List<Element> GetElements()
		{
			return elements;
		}

		public void SetElements(List<Element> value)
		{
			elements = value;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings2.DecodeString(1197441663), startRow, startColumn);
		}
	}

	private sealed partial class ColumnWidthSolver
	{
		/// <summary>
		/// The layout whose state, cellGrid and cellLayouts the solver reads.
		/// </summary>
		private TableLayout2 owner;
		private double[] columnWidths;

		public ColumnWidthSolver(TableLayout2 owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// With automatic resize on, widths come from cell preferred-width constraints when they
		/// can be solved; otherwise, or with resize off, DistributeColumnWidths sets them.
		/// </summary>
		public double[] ResolveColumnWidths()
		{
			if (owner.state.tableFormat.AutomaticallyResizeToFitContents)
			{
				bool resolved;
				TryResolveAutoFitWidths(out resolved);

				if (!resolved)
				{
					DistributeColumnWidths();
				}
			}
			else
			{
				DistributeColumnWidths();
			}

			return columnWidths;
		}

		/// <summary>
		/// Solves column widths from preferred-width constraints. Each column starts with the range
		/// 0 to infinity, and ApplyConstraints narrows the ranges until every column is fixed. When
		/// a round changes nothing, the first open bounded range is fixed at its midpoint. The
		/// result is scaled to the table's preferred width when one resolves.
		/// </summary>
		private void TryResolveAutoFitWidths(out bool resolved)
		{
			TableWidth preferredWidth = owner.state.tableFormat.PreferredWidth;
			double? tableWidth = preferredWidth.ResolveAgainst(owner.GetCanvas().Width);

			int[] firstColumns, lastColumns;
			double[] widths;
			CollectWidthConstraints(out firstColumns, out lastColumns, out widths);

			// Without any constraints the caller falls back to distribution.
			if (widths.Length == 0)
			{
				resolved = false;
				return;
			}

			double minWidth = Length.FromPoints(0).Points;
			int columnCount = owner.cellGrid.GetLength(1);

			SizeRange[] ranges = new SizeRange[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				ranges[i] = new SizeRange(minWidth, double.PositiveInfinity);
			}

			int resolvedCount = 0;
			while (true)
			{
				bool changed;
				ApplyConstraints(columnCount, minWidth, firstColumns, lastColumns, widths, ranges, ref resolvedCount, out changed);

				if (resolvedCount == ranges.Length)
				{
					break;
				}

				if (!changed)
				{
					// fix the first still open bounded range at its middle
					bool fixedOne = false;

					// Midpoint example: a column ranging from 40 to 120 is fixed at 80.
					for (int c = 0; c < ranges.Length; c++)
					{
						if (!ranges[c].IsFixed && !double.IsInfinity(ranges[c].Max))
						{
							double middle = (ranges[c].Min + ranges[c].Max) / 2;
							ranges[c] = new SizeRange(middle, middle);
							resolvedCount++;
							fixedOne = true;
							break;
						}
					}

					// When every open range is unbounded, no midpoint exists and the solver gives
					// up.
					if (!fixedOne)
					{
						resolved = false;
						return;
					}
				}
			}

			columnWidths = new double[owner.table.GetColumns().Length];

			double total = 0;
			for (int d = 0; d < ranges.Length; d++)
			{
				columnWidths[d] = ranges[d].Min;
				total += columnWidths[d];
			}

			// Example: columns totalling 300 and a table width of 450 give scale 1.5, so a
			// 100-point column becomes 150.
			if (tableWidth.HasValue && tableWidth.Value != total)
			{
				double scale = tableWidth.Value / total;

				for (int g = 0; g < ranges.Length; g++)
				{
					columnWidths[g] *= scale;
				}
			}

			resolved = true;
		}

		/// <summary>
		/// Selects cells with a non-Auto preferred width as constraints on their column ranges. If
		/// the selected cells leave columns uncovered and the table has a width, one more
		/// constraint spans all columns with that width.
		/// </summary>
		private void CollectWidthConstraints(out int[] firstColumns, out int[] lastColumns, out double[] widths)
		{
			TableWidth preferredWidth = owner.state.tableFormat.PreferredWidth;
			double? tableWidth = preferredWidth.ResolveAgainst(owner.GetCanvas().Width);
			int columnCount = owner.cellGrid.GetLength(1);

			double availableWidth = tableWidth ?? owner.GetCanvas().Width;

			// Narrow spans come first, and wider preferred widths first within a span, so
			// single-column widths are chosen before spanning cells.
			CellLayout[] cells = owner.cellLayouts.Values
				.Where(c => c.cellFormat.PreferredWidth.Rule != TableWidthRule.Auto)
				.OrderBy(c => c.columnSpan)
				.ThenByDescending(c => c.cellFormat.PreferredWidth.ResolveAgainst(availableWidth).Value)
				.ToArray();

			List<CellLayout> selected = new List<CellLayout>();
			bool[] covered = new bool[columnCount];
			int coveredCount = 0;

			// A cell is kept only if it covers a column no earlier cell covered. Example: with
			// three columns and cells col0=100, col2=80 and col0-1=250, all three are kept, and
			// the last one covers column 1.
			foreach (CellLayout cell in cells)
			{
				bool added = false;

				for (int i = cell.startColumn; i < cell.startColumn + cell.columnSpan; i++)
				{
					if (!covered[i])
					{
						covered[i] = true;
						coveredCount++;

						if (!added)
						{
							selected.Add(cell);
							added = true;
						}
					}
				}

				if (coveredCount == columnCount)
				{
					break;
				}
			}

			int count = selected.Count;
			if (coveredCount < columnCount && tableWidth.HasValue)
			{
				count++;
			}

			firstColumns = new int[count];
			lastColumns = new int[count];
			widths = new double[count];

			for (int d = 0; d < selected.Count; d++)
			{
				firstColumns[d] = selected[d].startColumn;
				lastColumns[d] = selected[d].startColumn + selected[d].columnSpan - 1;
				widths[d] = selected[d].cellFormat.PreferredWidth.ResolveAgainst(availableWidth).Value;
			}

			if (coveredCount < columnCount && tableWidth.HasValue)
			{
				firstColumns[count - 1] = 0;
				lastColumns[count - 1] = columnCount - 1;
				widths[count - 1] = tableWidth.Value;
			}
		}

		/// <summary>
		/// Runs each constraint once over the current ranges. For every open column in the
		/// constraint's span it bounds the column by the width minus what the other spanned columns
		/// can take. It reports whether any range changed, counts columns that become fixed, and
		/// raises an exception when the bounds cannot be met.
		/// </summary>
		private void ApplyConstraints(int columnCount, double minWidth, int[] firstColumns, int[] lastColumns, double[] widths, SizeRange[] ranges, ref int resolvedCount, out bool changed)
		{
			changed = false;

			for (int i = 0; i < widths.Length; i++)
			{
				// A snapshot of the ranges taken before this constraint, so bounds within one
				// constraint are computed from the same values.
				SizeRange[] spanRanges = new SizeRange[columnCount];

				for (int n = firstColumns[i]; n <= lastColumns[i]; n++)
				{
					spanRanges[n] = ranges[n];
				}

				for (int j = firstColumns[i]; j <= lastColumns[i]; j++)
				{
					if (!spanRanges[j].IsFixed)
					{
						double othersMin = 0;
						double othersMax = 0;

						// A single-column constraint has no other columns, so both sums stay 0 and
						// the column is fixed at the width.
						if (firstColumns[i] < lastColumns[i])
						{
							for (int l = firstColumns[i]; l <= lastColumns[i]; l++)
							{
								if (l != j)
								{
									othersMin += spanRanges[l].Min;

									if (!double.IsInfinity(othersMax))
									{
										if (!double.IsInfinity(spanRanges[l].Max))
										{
											othersMax += spanRanges[l].Max;
										}
										else
										{
											othersMax = double.PositiveInfinity;
										}
									}
								}
							}
						}

						// With the others' maximum finite, the lower bound is the width minus that
						// maximum; when it is infinite the lower bound is minWidth. Example: width
						// 250 with the other column fixed at 100 gives 150.
						double lower = !double.IsInfinity(othersMax) || othersMax < minWidth ? widths[i] - othersMax : minWidth;
						// The upper bound leaves the others their minimums; in the example above
						// 250 - 100 = 150, fixing the column at 150.
						double upper = widths[i] - othersMin;

						SizeRange range = ranges[j].Intersect(new SizeRange(lower, upper));

						// An empty intersection means the preferred widths conflict.
						if (range.IsEmpty)
						{
							throw new Exception(ResourceStrings2.DecodeString(1197441598));
						}

						if (ranges[j] != range)
						{
							changed = true;
						}

						ranges[j] = range;

						if (ranges[j].IsFixed)
						{
							resolvedCount = resolvedCount + 1;
						}

						// Stops as soon as every column is fixed.
						if (resolvedCount == ranges.Length)
						{
							break;
						}
					}
				}

				if (resolvedCount == ranges.Length)
				{
					break;
				}
			}
		}
	}
}
