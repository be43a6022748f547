/*
 * Lays a table out onto one or more canvases as RowBlock boxes: one per canvas the table reaches,
 * or a single one when the table floats. PrepareLayout resolves table and row borders, places
 * every cell on a row-by-column grid and solves column widths. When cell spacing is not positive
 * it also builds a shared border grid, and it then seeds row heights and cell x positions.
 * ArrangeElements runs DoLayoutInternal, which lays out cell contents row by row, commits each
 * row's height into every block, arranges the blocks and repeats when a floating object overlaps
 * one. A cell that splits across canvases, or a keep-with-next chain, leaves a PageBreakRequest in
 * pendingRebuildInfo; AddToRebuild_ then clears state from a restart row and the row loop runs
 * that row again. The block list lay, the row-to-canvas pins in firstBodyRowInCanvas and the
 * per-canvas y values in cLastY are shared by all these steps, and FinishLayout pops what
 * PrepareLayout pushed for a floating table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;

#region TableRenderer

internal sealed partial class TableLayout2 : TableLayoutBase
{

	#region Fields

	private Table table;
	/// <summary>
	/// Table-wide resolved state, created by InitFormatting_ during PrepareLayout; every later step
	/// reads it, so nothing here may run before PrepareLayout.
	/// </summary>
	private LayoutState2 formatting;
	/// <summary>
	/// Shared edge grid built only by BuildBorders when autoFit is true; it stays null otherwise,
	/// and CalcRowHeights_ tests it for null to decide whether RowMinHeights exist.
	/// </summary>
	private BorderGrid conditionalFmt;
	/// <summary>
	/// True when cell spacing is zero or negative. In that mode borders are drawn once per grid
	/// edge by RenderBorders and their thickness goes into RowMinHeights; otherwise each cell and
	/// the table get their own BorderCanvas and border widths shrink the cell boxes.
	/// </summary>
	private bool autoFit;
	/// <summary>
	/// Cell spacing in points, added on each side of every cell, so a cell loses 2 * spacing of its
	/// column width.
	/// </summary>
	private double spacing;
	/// <summary>
	/// Lazily created cache of the free vertical band per CanvasBlock, filled by
	/// GetBodyConstraintForCanvas and never cleared while this object lives.
	/// </summary>
	private Dictionary<CanvasBlock, VerticalRange> pageConstraints;
	/// <summary>
	/// Grid indexed [row, grid column]; FindCurrentUncoveredCell treats a non-null slot as taken
	/// and skips ColumnSpan columns from it, and AddMissingCells only acts where a slot's layout
	/// has StartColumn equal to that column.
	/// </summary>
	private CellLayout[,] tCells;
	/// <summary>
	/// Border data per grid slot, read by BuildBorders, CalcBSBoundary, GetTopEdge and
	/// GetBottomEdge.
	/// </summary>
	private CellBorders[,] currentCellsInfo;
	/// <summary>
	/// One width per grid column from ColumnWidthSolver; TotalSpanWidth and RenderBorders index it
	/// by column.
	/// </summary>
	private double[] columnWidths;
	/// <summary>
	/// The canvas current when PrepareLayout began; CanvasForRowIndex uses it for row 0.
	/// </summary>
	private Canvas prevC;
	/// <summary>
	/// Set once a non-floating layout has finished; before that SyncRunningY keeps putting the
	/// canvas RunningY back to the value saved in cLastY.
	/// </summary>
	private bool column_first_alloc;
	/// <summary>
	/// Non-null means a restart was requested; AddToRebuild_ and FinishNewRebuildingPhase consume
	/// it and set it back to null, and LayoutCell returns early while it is set.
	/// </summary>
	private PageBreakRequest pendingRebuildInfo;
	/// <summary>
	/// Set by post_commit when the restart targets the first fragment's canvas; while true,
	/// CanvasToRender does not flag the new block for header rows. PlaceCellCanvas clears it.
	/// </summary>
	private bool rebuildFirstCell;
	private Dictionary<TableCell, CellLayout> cellLayouts = new Dictionary<TableCell, CellLayout>();
	/// <summary>
	/// Blocks in creation order; the last one is the current block, and ResetRenderingStateHelper
	/// may drop it when it becomes empty.
	/// </summary>
	private List<RowBlock> lay = new List<RowBlock>();
	/// <summary>
	/// Row index to the canvas where that row must start; AddToRebuild_ pins the restart row and
	/// forgets every later row.
	/// </summary>
	private Dictionary<int, Canvas> firstBodyRowInCanvas = new Dictionary<int, Canvas>();
	/// <summary>
	/// Saved RunningY per canvas; reads through cLastYValue fall back to 0 for a canvas never
	/// recorded.
	/// </summary>
	private Dictionary<Canvas, double> cLastY = new Dictionary<Canvas, double>();
	#endregion

	#region Constructor

	public TableLayout2(TableLayoutBase pipeline,
				Canvas c,
				Table table,
				LayoutContext re_table) : base(pipeline, c, table, re_table)
	{
		this.table = table;
	}

	#endregion

	#region Layout

	/// <summary>
	/// Runs the layout and returns the boxes to place in flow; a floating table returns none and
	/// goes through aaeu().znl() instead.
	/// </summary>
	protected override LayoutResult ArrangeElements()
	{
		// For a floating table in the body story, when aaeu().zoe() is false, a RowBlock that hze
		// still holds for this table is handed to hzg before layout runs again.
		if (formatting.IsFloating && aaeu().znw() == StoryLocation.Body && !aaeu().zoe())
		{
			RowBlock l = (RowBlock)aaeu().znl().hze(this.table);
			if (l != null)
			{
				aaeu().znl().hzg(l);
			}
		}

		DoLayoutInternal();

		// When aaev().hpb() reports true, the pass ends with LayoutResult.lpn() and no boxes.
		if (aaev().hpb()) return LayoutResult.lpn();

		if (formatting.IsFloating)
		{
			// A floating table only ever has lay[0], because CanvasToRender always returns the
			// first block for it.
			PositionedObject l = lay[0];

			// RunningY goes back to the value saved before the table, which the Paragraph-based
			// vertical position in EnsureFloatingVerticalPosition_ reads through cLastYValue.
			aaeq().RunningY = cLastYValue(aaeq());
			EnsureFloatingPosition();
			aaeu().znl().hzf(l);

			// A SecondStageRequired answer from hzj turns into lpn() instead of a result with
			// boxes.
			if (aaeu().znl().hzj(this.table, new PositionedObject[] { l }) == BreakResult.SecondStageRequired)
			{
				return LayoutResult.lpn();
			}

			return LayoutResult.lpl(new LayoutBox[0]);
		}

		// From here on SyncRunningY leaves RunningY alone, and aaer receives the canvas of the
		// last block, where the table ended.
		column_first_alloc = true;
		aaer(lay[lay.Count - 1].etz());

		return LayoutResult.lpl(lay.Cast<LayoutBox>().ToArray());
	}

	#endregion

	#region Setup

	/// <summary>
	/// Order matters: InitFormatting_ must run before the grid is built, the grid before
	/// MarkHeaderCells and the width solver, BuildBorders before CalcRowHeights_ (which reads
	/// RowMinHeights), and PrepareSizes last, since it needs columnWidths and, in autoFit mode,
	/// conditionalFmt.
	/// </summary>
	protected override void PrepareLayout()
	{
		EnsureFloatingRestart();
		prevC = aaeq();
		// The starting y of the first canvas is saved so SyncRunningY and the Paragraph vertical
		// base can return to it after layout moves RunningY.
		setCurrentCLastYValue(prevC, prevC.RunningY);

		spacing = table.TableFormat.CellSpacing.Points;
		autoFit = spacing <= 0;

		InitFormatting_();

		// Both grids are sized rows by grid columns from GetColumns(), not by the number of cells
		// in a row, so spans leave slots filled from other rows.
		tCells = new CellLayout[table.Rows.Count, table.GetColumns().Length];
		currentCellsInfo = new CellBorders[table.Rows.Count, table.GetColumns().Length];

		// c counts cells within the row while col is the grid column; col skips slots taken by
		// cells spanning down from earlier rows and then moves past this cell's own span. Example:
		// if the row above has a cell at column 0 with ColumnSpan 2 reaching down into this row,
		// this row's first cell lands at col 2.
		for (int r = 0; r < table.Rows.Count; r++)
		{
			TableRow row = table.Rows[r];
			int col = 0;

			for (int c = 0; c < row.Cells.Count; c++)
			{
				FindCurrentUncoveredCell(r, c, ref col);

				TableCell cell = row.Cells[c];
				CreateCellInfo(cell, r, col);

				col += cell.ColumnSpan;
			}
		}

		MarkHeaderCells();

		ColumnWidthSolver solver = new ColumnWidthSolver(this);
		columnWidths = solver.ComputeColumnWidths();

		if (autoFit) BuildBorders();

		CalcRowHeights_();
		PrepareSizes();

		// Pushed for floating tables only; FinishLayout pops it under the same condition, keeping
		// the stack balanced.
		if (formatting.IsFloating) aaeu().zog().Push(table);
	}

	protected override void FinishLayout()
	{
		if (formatting.IsFloating) aaeu().zog().Pop();
	}

	/// <summary>
	/// Advances col to the first free slot of row r, jumping by the ColumnSpan of each occupying
	/// layout; if the row runs out of grid columns, it throws with the cell index c and row r.
	/// </summary>
	private void FindCurrentUncoveredCell(int r, int c, ref int col)
	{
		while (col < table.GetColumns().Length)
		{
			CellLayout covering = tCells[r, col];
			if (covering == null) return;

			col += covering.ColumnSpan;
		}

		throw new Exception(String.Format(ResourceStrings.hwa(1626264931), c, r));
	}

	private void MarkHeaderCells()
	{
		// When header rows cover every row, no cell is marked as continued.
		if (formatting.HeaderRowCount >= formatting.RowLayouts.Length) return;

		// A cell is marked continued exactly when it starts in a header row; with 2 header rows,
		// cells with StartRow 0 or 1 get true and all others false. post_commit uses this flag to
		// pick the commit_together path.
		foreach (CellLayout cellLayout in cellLayouts.Values)
		{
			cellLayout.SetContinued(cellLayout.StartRow < formatting.HeaderRowCount);
		}
	}

	#endregion

	#region InitFormatting

	private void InitFormatting_()
	{
		// A table with no rows throws here, before any other state is built.
		if (table.Rows.Count == 0)
		{
			throw new Exception(ResourceStrings.hwa(1626265084));
		}

		formatting = new LayoutState2();

		TablePosition pos;
		// With no stored TablePosition the table is laid out in the main text flow, so IsFloating
		// comes from MainTextFlow().
		if (!table.TryGetValue<TablePosition>(Table.PositionKey, out pos))
			pos = TablePosition.MainTextFlow();

		formatting.Position = pos;
		formatting.IsFloating = pos.IsFloating;

		formatting.Format = aaeu().zoa().GetTableFormat(table);

		// When the format has no Borders object, all six table edges stay null.
		if (formatting.Format.Borders != null)
		{
			formatting.TableLeftBorder = formatting.Format.Borders.Left;
			formatting.TableTopBorder = formatting.Format.Borders.Top;
			formatting.TableRightBorder = formatting.Format.Borders.Right;
			formatting.TableBottomBorder = formatting.Format.Borders.Bottom;

			formatting.TableInsideHorizontalBorder = formatting.Format.Borders.InsideHorizontal;
			formatting.TableInsideVerticalBorder = formatting.Format.Borders.InsideVertical;
		}

		// Every edge for which abox() is false is cleared to null, so later code can test HasValue
		// alone.
		if (formatting.TableLeftBorder.HasValue)
		{
			if (!formatting.TableLeftBorder.Value.abox())
				formatting.TableLeftBorder = null;
		}
		if (formatting.TableTopBorder.HasValue)
		{
			if (!formatting.TableTopBorder.Value.abox())
				formatting.TableTopBorder = null;
		}
		if (formatting.TableRightBorder.HasValue)
		{
			if (!formatting.TableRightBorder.Value.abox())
				formatting.TableRightBorder = null;
		}
		if (formatting.TableBottomBorder.HasValue)
		{
			if (!formatting.TableBottomBorder.Value.abox())
				formatting.TableBottomBorder = null;
		}
		if (formatting.TableInsideHorizontalBorder.HasValue)
		{
			if (!formatting.TableInsideHorizontalBorder.Value.abox())
				formatting.TableInsideHorizontalBorder = null;
		}
		if (formatting.TableInsideVerticalBorder.HasValue)
		{
			if (!formatting.TableInsideVerticalBorder.Value.abox())
				formatting.TableInsideVerticalBorder = null;
		}

		// Widths are recorded only when spacing is positive; in autoFit mode they stay 0 and
		// border thickness is carried by RowMinHeights instead.
		if (!this.autoFit)
		{
			formatting.TableLeftWidth = formatting.TableLeftBorder.HasValue ? formatting.TableLeftBorder.Value.Width.Points : 0;
			formatting.TableTopWidth = formatting.TableTopBorder.HasValue ? formatting.TableTopBorder.Value.Width.Points : 0;
			formatting.TableRightWidth = formatting.TableRightBorder.HasValue ? formatting.TableRightBorder.Value.Width.Points : 0;
			formatting.TableBottomWidth = formatting.TableBottomBorder.HasValue ? formatting.TableBottomBorder.Value.Width.Points : 0;
			formatting.TableInsideHorizontalWidth = formatting.TableInsideHorizontalBorder.HasValue ? formatting.TableInsideHorizontalBorder.Value.Width.Points : 0;
			formatting.TableInsideVerticalWidth = formatting.TableInsideVerticalBorder.HasValue ? formatting.TableInsideVerticalBorder.Value.Width.Points : 0;
		}

		formatting.HeaderRowCount = table.GetHeaderRowCount();
		formatting.RowLayouts = new RowLayout[table.Rows.Count];
		for (int r = 0; r < table.Rows.Count; r++)
		{
			TableFormat rf;
			// rf stays null when the row has no override, which leaves all six row edges null.
			table.Rows[r].TryGetValue<TableFormat>(TableRow.adri, out rf);

			// Each row gets its row format from aaeu().zoa() and the optional override
			// TableFormat, which GetCellFormatting_ reads back through GetTableFormat2.
			RowLayout rfi = new RowLayout(table.Rows[r], aaeu().zoa().GetTableRowFormat(table.Rows[r]), rf);
			formatting.RowLayouts[r] = rfi;
			if (rf != null)
			{
				rfi.LeftBorder = rf.Borders.Left;
				rfi.TopBorder = rf.Borders.Top;
				rfi.RightBorder = rf.Borders.Right;
				rfi.BottomBorder = rf.Borders.Bottom;

				rfi.InsideHorizontalBorder = rf.Borders.InsideHorizontal;
				rfi.InsideVerticalBorder = rf.Borders.InsideVertical;
			}

			// The same filtering as for the table edges: an edge for which abox() is false becomes
			// null.
			if (rfi.LeftBorder.HasValue)
			{
				if (!rfi.LeftBorder.Value.abox())
					rfi.LeftBorder = null;
			}
			if (rfi.TopBorder.HasValue)
			{
				if (!rfi.TopBorder.Value.abox())
					rfi.TopBorder = null;
			}
			if (rfi.RightBorder.HasValue)
			{
				if (!rfi.RightBorder.Value.abox())
					rfi.RightBorder = null;
			}
			if (rfi.BottomBorder.HasValue)
			{
				if (!rfi.BottomBorder.Value.abox())
					rfi.BottomBorder = null;
			}

			if (rfi.InsideHorizontalBorder.HasValue)
			{
				if (!rfi.InsideHorizontalBorder.Value.abox())
					rfi.InsideHorizontalBorder = null;
			}
			if (rfi.InsideVerticalBorder.HasValue)
			{
				if (!rfi.InsideVerticalBorder.Value.abox())
					rfi.InsideVerticalBorder = null;
			}

			if (!this.autoFit)
			{
				rfi.LeftWidth = rfi.LeftBorder.HasValue ? rfi.LeftBorder.Value.Width.Points : 0;
				rfi.TopWidth = rfi.TopBorder.HasValue ? rfi.TopBorder.Value.Width.Points : 0;
				rfi.RightWidth = rfi.RightBorder.HasValue ? rfi.RightBorder.Value.Width.Points : 0;
				rfi.BottomWidth = rfi.BottomBorder.HasValue ? rfi.BottomBorder.Value.Width.Points : 0;
				rfi.InsideHorizontalWidth = rfi.InsideHorizontalBorder.HasValue ? rfi.InsideHorizontalBorder.Value.Width.Points : 0;
				rfi.InsideVerticalWidth = rfi.InsideVerticalBorder.HasValue ? rfi.InsideVerticalBorder.Value.Width.Points : 0;
			}
		}
	}

	#endregion

	#region Locations & Number Formatting

	/// <summary>
	/// Computes the table's content origin and every cell's x and width. Example: ContentX 10,
	/// columns [100, 50, 80], a cell at column 1 with ColumnSpan 2, spacing 2, left and right edges
	/// 1: LeftX = 10 + 100 + 2 + 1 = 113 and CellWidth = 50 - 4 - 1 - 1 + 80 = 124.
	/// </summary>
	private void PrepareSizes()
	{
		double indent = table.TableFormat.LeftIndentation.Points;

		// Inside a table cell canvas a negative indent is clamped to 0.
		if (indent < 0 && aaeq() is TableCellCanvas)
		{
			indent = 0;
		}

		if (autoFit)
		{
			// In autoFit mode only half of the top-left vertical edge is allowed for, since a
			// shared line is centred on the grid line; otherwise the full left border width plus
			// spacing is allowed for.
			double cellW = conditionalFmt.VerticalEdges[0, 0].HasValue ? conditionalFmt.VerticalEdges[0, 0].Value.Width.Points : 0;
			formatting.ContentX = indent + cellW / 2;
		}
		else
		{
			formatting.ContentX = indent + formatting.TableLeftWidth + spacing;
		}

		foreach (CellLayout rr in cellLayouts.Values)
		{
			// For StartColumn 0, TotalSpanWidth(0, -1) sums nothing and yields 0.
			rr.LeftX = formatting.ContentX + TotalSpanWidth(0, rr.StartColumn - 1) + spacing + rr.GetBorders().LeftEdgeWidth;
			rr.CellWidth = columnWidths[rr.StartColumn] - 2 * spacing - rr.GetBorders().LeftEdgeWidth - rr.GetBorders().RightEdgeWidth;
			if (rr.ColumnSpan > 1)
			{
				rr.CellWidth += TotalSpanWidth(rr.StartColumn + 1, rr.StartColumn + rr.ColumnSpan - 1);
			}
		}

	}

	/// <summary>
	/// Resolves the outer edges of grid slot (row, col) for a cell that starts at (ri, ci); only a
	/// slot on the cell's first column gets LeftEdge, first row TopEdge, last column RightEdge and
	/// last row BottomEdge.
	/// </summary>
	private void GetCellFormatting_(TableCell cell, TableCellFormat fmt, CellBorders rcfi, int ri, int ci, int row, int col)
	{
		TableFormat tf = formatting.RowLayouts[row].GetTableFormat2();

		//border=cell_border->row_border->table_border
		if (col == ci)
		{
			// When abox() or abow() is true for the cell's own edge, the cell decides alone; if
			// abow() is true no edge is set, even when the row or the table defines one.
			if (fmt.Borders.Left.abox() || fmt.Borders.Left.abow())
			{
				if (!fmt.Borders.Left.abow())
				{
					rcfi.LeftEdge = fmt.Borders.Left;
				}
			}
			else if (tf != null && (tf.Borders.Left.abox() || tf.Borders.Left.abow()))
			{
				// The row override is tested on its outer edge, but an interior column takes the
				// row's InsideVertical edge and only column 0 takes its Left edge.
				if (col > 0)
				{
					if (tf.Borders.InsideVertical.abox())
						rcfi.LeftEdge = tf.Borders.InsideVertical;
				}
				else
				{
					if (tf.Borders.Left.abox())
						rcfi.LeftEdge = tf.Borders.Left;
				}
			}
			else
			{
				// Same choice from the table format: InsideVertical between columns and Left at
				// the outer side, each used only when abox() is true.
				if (col > 0)
				{
					if (formatting.Format.Borders.InsideVertical.abox())
						rcfi.LeftEdge = formatting.Format.Borders.InsideVertical;
				}
				else
				{
					if (formatting.Format.Borders.Left.abox())
						rcfi.LeftEdge = formatting.Format.Borders.Left;
				}
			}
		}

		if (ri == row)
		{
			if (fmt.Borders.Top.abox() || fmt.Borders.Top.abow())
			{
				if (!fmt.Borders.Top.abow())
				{
					rcfi.TopEdge = fmt.Borders.Top;
				}
			}
			else if (tf != null && (tf.Borders.Top.abox() || tf.Borders.Top.abow()))
			{
				if (row > 0)
				{
					if (tf.Borders.InsideHorizontal.abox())
						rcfi.TopEdge = tf.Borders.InsideHorizontal;
				}
				else
				{
					if (tf.Borders.Top.abox())
						rcfi.TopEdge = tf.Borders.Top;
				}
			}
			else
			{
				if (row > 0)
				{
					if (formatting.Format.Borders.InsideHorizontal.abox())
						rcfi.TopEdge = formatting.Format.Borders.InsideHorizontal;
				}
				else
				{
					if (formatting.Format.Borders.Top.abox())
						rcfi.TopEdge = formatting.Format.Borders.Top;
				}
			}
		}

		// The right side is resolved on the cell's last spanned column, and the outer Right edge
		// is used only on the last grid column.
		if (col == ci + cell.ColumnSpan - 1)
		{
			if (fmt.Borders.Right.abox() || fmt.Borders.Right.abow())
			{
				if (!fmt.Borders.Right.abow())
				{
					rcfi.RightEdge = fmt.Borders.Right;
				}
			}
			else if (tf != null && (tf.Borders.Right.abox() || tf.Borders.Right.abow()))
			{
				if (col < table.GetColumns().Length - 1)
				{
					if (tf.Borders.InsideVertical.abox())
						rcfi.RightEdge = tf.Borders.InsideVertical;
				}
				else
				{
					if (tf.Borders.Right.abox())
						rcfi.RightEdge = tf.Borders.Right;
				}
			}
			else
			{
				if (col < table.GetColumns().Length - 1)
				{
					if (formatting.Format.Borders.InsideVertical.abox())
						rcfi.RightEdge = formatting.Format.Borders.InsideVertical;
				}
				else
				{
					if (formatting.Format.Borders.Right.abox())
						rcfi.RightEdge = formatting.Format.Borders.Right;
				}
			}
		}

		// The bottom side is resolved on the cell's last spanned row, and the outer Bottom edge is
		// used only on the table's last row.
		if (row == ri + cell.RowSpan - 1)
		{
			if (fmt.Borders.Bottom.abox() || fmt.Borders.Bottom.abow())
			{
				if (!fmt.Borders.Bottom.abow())
				{
					rcfi.BottomEdge = fmt.Borders.Bottom;
				}
			}
			else if (tf != null && (tf.Borders.Bottom.abox() || tf.Borders.Bottom.abow()))
			{
				if (row < table.Rows.Count - 1)
				{
					if (tf.Borders.InsideHorizontal.abox())
						rcfi.BottomEdge = tf.Borders.InsideHorizontal;
				}
				else
				{
					if (tf.Borders.Bottom.abox())
						rcfi.BottomEdge = tf.Borders.Bottom;
				}
			}
			else
			{
				if (row < table.Rows.Count - 1)
				{
					if (formatting.Format.Borders.InsideHorizontal.abox())
						rcfi.BottomEdge = formatting.Format.Borders.InsideHorizontal;
				}
				else
				{
					if (formatting.Format.Borders.Bottom.abox())
						rcfi.BottomEdge = formatting.Format.Borders.Bottom;
				}
			}
		}

		// In autoFit mode the edge widths stay 0, so cell boxes are not shrunk by borders.
		if (!autoFit)
		{
			rcfi.LeftEdgeWidth = rcfi.LeftEdge.HasValue ? rcfi.LeftEdge.Value.Width.Points : 0;
			rcfi.TopEdgeWidth = rcfi.TopEdge.HasValue ? rcfi.TopEdge.Value.Width.Points : 0;
			rcfi.RightEdgeWidth = rcfi.RightEdge.HasValue ? rcfi.RightEdge.Value.Width.Points : 0;
			rcfi.BottomEdgeWidth = rcfi.BottomEdge.HasValue ? rcfi.BottomEdge.Value.Width.Points : 0;
		}
	}

	//calc row heights
	private void CalcRowHeights_()
	{
		// Content height starts at the row's thickest top line in autoFit mode and is replaced by
		// the row's stated height whenever its rule is not Auto; Auto rows outside autoFit keep 0.
		for (int r = 0; r < table.Rows.Count; r++)
		{
			RowLayout cPiRi = this.formatting.RowLayouts[r];
			if (conditionalFmt != null)
			{
				cPiRi.SetContentHeight(formatting.RowMinHeights[r]);
			}
			if (cPiRi.GetRowFormat().Height.Rule != TableRowHeightRule.Auto)
			{
				cPiRi.SetContentHeight(cPiRi.GetRowFormat().Height.Value.Points);
			}
		}

		// Each cell copies the content heights of its spanned rows; CalcCMaxHeight_ reads them for
		// spanning cells.
		foreach (CellLayout c in cellLayouts.Values)
		{
			c.SetRowHeights(new double[c.RowSpan]);
			for (int i = 0; i < c.RowSpan; i++)
			{
				c.GetRowHeights()[i] = formatting.RowLayouts[i + c.StartRow].GetContentHeight();
			}
		}
	}

	/// <summary>
	/// Returns null for a cell with no elements; otherwise gathers Paragraph and Table elements,
	/// following aclf with the three predicates until it returns null.
	/// </summary>
	private List<Element> CollectPlainElements(TableCell cell)
	{
		if (cell.Elements.Count == 0)
		{
			return null;
		}

		List<Element> elements = new List<Element>();
		Element current = cell.Elements[0];
		while (current != null)
		{
			if (current is Paragraph || current is Table)
			{
				elements.Add(current);
			}

			current = current.aclf(
				e => (e is Paragraph || e is Table) && !ReferenceEquals(e, current),
				e => !ReferenceEquals(e.GetAncestorOrSelf<TableCell>(), cell),
				e => e is Paragraph || e is Table);
		}

		return elements;
	}

	#endregion

	#region Rendering

	/// <summary>
	/// Returns null before any block exists, else the canvas of the last block.
	/// </summary>
	public override Canvas GetCurrentCanvas()
	{
		return lay.Count == 0 ? null : lay[lay.Count - 1].etz();
	}

	/// <summary>
	/// Until ArrangeElements sets column_first_alloc, the current canvas's RunningY goes back to
	/// its saved value, or to 0 if none was saved.
	/// </summary>
	protected override void SyncRunningY()
	{
		if (!column_first_alloc)
		{
			aaeq().RunningY = cLastYValue(aaeq());
		}
	}

	/// <summary>
	/// Only a CanvasBlock gets a header/footer-reduced band, cached per canvas; any other canvas
	/// gets the full band from 0 to MaxHeight.
	/// </summary>
	private VerticalRange GetBodyConstraintForCanvas(Canvas c)
	{
		if (!(c is CanvasBlock))
		{
			return new VerticalRange(0, c.MaxHeight);
		}

		if (pageConstraints == null) pageConstraints = new Dictionary<CanvasBlock, VerticalRange>();
		VerticalRange cc;
		if (!pageConstraints.TryGetValue((CanvasBlock)c, out cc))
		{
			cc = GetBodyConstraint((CanvasBlock)c);
			pageConstraints.Add((CanvasBlock)c, cc);
		}
		return cc;
	}

	/// <summary>
	/// Shrinks the band from the top and the bottom by the floats on the page that cross the canvas
	/// edges, ignoring floats in front of or behind text and those whose etx() passes table.aciw.
	/// </summary>
	private VerticalRange GetBodyConstraint(CanvasBlock pc)
	{
		double minTop = 0, minBottom = 0;

		PageCanvas pageCanvas = pc.PageCanvas;

		//floating objects in headers and footers
		if (pageCanvas.HeaderCanvas != null || pageCanvas.FooterCanvas != null)
		{
			List<PositionedObject> fl = aaeu().znl().hzb(pageCanvas);

			if (fl != null)
			{
				for (int fi = 0; fi < fl.Count; fi++)
				{
					PositionedObject r = fl[fi];
					//skip self and text behind/in front
					if (r.__n85d3eef6384c3933f360f9da() != TextWrappingStyle.InFrontOfText &&
						r.__n85d3eef6384c3933f360f9da() != TextWrappingStyle.BehindText &&
						!this.table.aciw(r.etx()))
					{
						LayoutRect rbds = r.__n1720c0a71626d1f29cf3f215();

						VerticalRange CP = new VerticalRange(formatting.ContentX, Double.MaxValue);
						if (CP.uaf(rbds.rwk()))
						{
							// Example: with canvas AbsoluteY 100, a float whose rwb() is 80 and
							// rwd() is 130 crosses the top, so minTop becomes 30; only the largest
							// crossing at each edge is kept.
							double t = pc.AbsoluteY;

							if (rbds.rwb() < t && rbds.rwd() > t && rbds.rwd() - t > minTop)
								minTop = rbds.rwd() - t;

							// Example: with MaxHeight 600 the bottom is at 700; a float with rwb()
							// 680 and rwd() 720 gives minBottom 20, so the band becomes 30 to 580.
							double b = pc.AbsoluteY + pc.MaxHeight;

							if (rbds.rwb() < b && rbds.rwd() > b && b - rbds.rwb() > minBottom)
								minBottom = b - rbds.rwb();
						}
					}
				}
			}
		}

		return new VerticalRange(minTop, pc.MaxHeight - minBottom);
	}

	/// <summary>
	/// Repeats full layout while CheckFloatingOverlaps answers Restart; that call has already moved
	/// the canvas RunningY below the float and left a request pending, which the next pass
	/// consumes.
	/// </summary>
	private void DoLayoutInternal()
	{
		while (true)
		{
			LayoutCellsAndBorders(table.Rows.Count);

			if (aaev().hpb())
				return;

			ArrangeBlocks();

			if (CheckFloatingOverlaps() != BreakResult.Restart) break;

			lay.Clear();
		}
	}

	/// <summary>
	/// Lays out only the header rows between zof(true) and zof(false); PlaceCellCanvas calls it so
	/// that a flagged block starting with a body cell first receives the header rows.
	/// </summary>
	private void EnterNewRebuildingPhase()
	{
		aaeu().zof(true);
		LayoutCellsAndBorders(formatting.HeaderRowCount);
		aaeu().zof(false);
	}

	/// <summary>
	/// Lays out rows 0 to rows - 1 in three stages: single-row horizontal cells, then the row
	/// height commit, then horizontal cells spanning several rows. Spanning cells wait because
	/// CalcCMaxHeight_ reads their start row's committed height. A pending rebuild makes
	/// AddToRebuild_ move r and sets retryRow, so the same or an earlier row runs again without r
	/// being advanced.
	/// </summary>
	private void LayoutCellsAndBorders(int rows)
	{
		Canvas startCanvas = aaeq();
		int r = 0;
		bool retryRow = false;
		while (retryRow || r < rows)
		{
			retryRow = false;
			TableRow row = table.Rows[r];
			bool onlySpanningCells = true;
			bool hasVerticalText = false;
			bool restart = false;
			int col = 0;
			for (int cn = 0; cn < row.Cells.Count; cn++)
			{
				TableCell cell = row.Cells[cn];
				CellLayout rr = cellLayouts[cell];

				// Any vertical-text cell marks the row, so CommitRowHeight stores a height for it
				// even without a horizontal element.
				if (rr.Format.TextDirection != TableCellTextDirection.Horizontal)
				{
					hasVerticalText = true;
				}

				if (rr.RowSpan == 1 && rr.Format.TextDirection == TableCellTextDirection.Horizontal)
				{
					onlySpanningCells = false;

					if (!aaeu().zoe())
					{
						// Outside aaeu().zoe(), each cell's row is bound to its start canvas
						// first, and that canvas is reported to znq().iyt for the row.
						aaer(CanvasForRowIndex(r));
						aaeu().znq().iyt(row, aaeq(), aaeq());
					}

					LayoutCell(cell, r, col);

					if (aaev().hpb())
						return;

					if (pendingRebuildInfo != null)
					{
						// When aaeu().zoe() is true, a request ends the header-only pass at once
						// through FinishNewRebuildingPhase instead of rewinding rows.
						if (aaeu().zoe())
						{
							FinishNewRebuildingPhase(startCanvas);
							return;
						}

						AddToRebuild_(ref r);
						restart = true;
						break;
					}
				}

				col += cell.ColumnSpan;
			}

			if (restart)
			{
				retryRow = true;
				continue;
			}

			// Heights are committed before the spanning cells are laid out, since their maximum
			// height depends on the start row's stored height.
			CommitRowHeight(r, onlySpanningCells, hasVerticalText);

			if (pendingRebuildInfo != null)
			{
				AddToRebuild_(ref r);
				retryRow = true;
				continue;
			}

			col = 0;
			for (int cn = 0; cn < row.Cells.Count; cn++)
			{
				TableCell cell = row.Cells[cn];
				CellLayout rr = cellLayouts[cell];

				if (rr.RowSpan > 1 && rr.Format.TextDirection == TableCellTextDirection.Horizontal)
				{
					if (!aaeu().zoe())
						aaer(CanvasForRowIndex(r));

					LayoutCell(cell, r, col);

					if (aaev().hpb())
						return;

					if (pendingRebuildInfo != null)
					{
						AddToRebuild_(ref r);
						restart = true;
						break;
					}
				}
				col += cell.ColumnSpan;
			}

			if (restart)
			{
				retryRow = true;
				continue;
			}

			r++;
		}

		// Vertical-text cells come last because PlaceCellCanvas sizes them from the summed
		// committed heights of their rows, which exist only after the loop above.
		for (int r2 = 0; r2 < rows; r2++)
		{
			TableRow row = table.Rows[r2];
			int col = 0;
			for (int cn = 0; cn < row.Cells.Count; cn++)
			{
				TableCell cell = row.Cells[cn];
				if (cellLayouts[cell].Format.TextDirection != TableCellTextDirection.Horizontal)
				{
					if (!aaeu().zoe())
					{
						aaer(CanvasForRowIndex(r2));
					}
					LayoutCell(cell, r2, col);
				}
				col += cell.ColumnSpan;
			}
		}
	}

	/// <summary>
	/// Returns the block for canvas c, creating and appending one if needed; a floating table
	/// always reuses lay[0]. A new block starts at max(RunningY, band top) plus top border width
	/// and spacing. Example: RunningY 40, band top 30, border 1.5, spacing 2 gives 43.5.
	/// </summary>
	private RowBlock CanvasToRender(Canvas c)
	{
		if (formatting.IsFloating)
		{
			if (lay.Count > 0) return lay[0];
		}
		else
		{
			for (int i = 0; i < lay.Count; i++)
			{
				if (lay[i].etz() == c) return lay[i];
			}
		}

		BorderCanvas border = null;
		if (!autoFit)
		{
			border = new BorderCanvas(table, aaeq(), 0, aaeq().RunningY, 0, 0,
				formatting.TableLeftBorder, formatting.TableTopBorder, formatting.TableRightBorder, formatting.TableBottomBorder);
		}

		double initialRunningY;
		if (formatting.IsFloating)
		{
			initialRunningY = 0;
		}
		else
		{
			VerticalRange bc = GetBodyConstraintForCanvas(aaeq());
			initialRunningY = aaeq().RunningY > bc.uab() ? aaeq().RunningY : bc.uab();
			initialRunningY += formatting.TableTopWidth + spacing;
		}

		// The block is flagged through idf only when the table has header rows, it is not the
		// first block, and the restart did not target the first fragment; PlaceCellCanvas reads
		// the flag through ide().
		bool isFirstUsed = formatting.HeaderRowCount > 0 && !rebuildFirstCell && lay.Count > 0;

		RowBlock l = new RowBlock(table, aaeq(), formatting.ContentX, initialRunningY, border);
		l.idf(isFirstUsed);
		lay.Add(l);
		return l;
	}

	/// <summary>
	/// Stores row r's height in each block from a start index onward. In rebuild mode the current
	/// canvas's block is used, a pinned row uses its canvas's block, and otherwise every block is
	/// scanned from 0.
	/// </summary>
	private void CommitRowHeight(int r, bool onlySpanningCells, bool hasVerticalText)
	{
		RowLayout rowLayout = formatting.RowLayouts[r];
		int startIndex;

		if (aaeu().zoe())
		{
			startIndex = lay.IndexOf(CanvasToRender(aaeq()));
		}
		else if (firstBodyRowInCanvas.ContainsKey(r))
		{
			startIndex = lay.IndexOf(FindRowBlock(firstBodyRowInCanvas[r]));
		}
		else
		{
			if (hasVerticalText)
			{
				// Called only for its side effect of creating the current canvas's block, so a
				// vertical-text row gets a block before any of its cells is placed.
				CanvasToRender(aaeq());
			}
			startIndex = 0;
		}

		for (int i = startIndex; i < lay.Count; i++)
		{
			RowBlock l = lay[i];
			double height = 0;
			double topPadding = 0;
			double bottomPadding = 0;
			bool rowPresent = hasVerticalText;

			for (int k = 0; k < l.ida().Count; k++)
			{
				CellElement element = l.ida()[k];
				// An element's last row is its start row qul() plus qup() - 1; only elements
				// ending at r set the height.
				int lastRow = element.qul() + element.qup() - 1;

				if (element.qul() <= r && lastRow >= r)
				{
					rowPresent = true;
				}

				if (lastRow == r)
				{
					double cellHeight = element.eul() + element.qve();
					TableRowHeightRule rule = rowLayout.GetRowFormat().Height.Rule;
					// Paddings are only collected for Exact and AtLeast rows, where the stated
					// height is content height and the largest paddings are added back.
					if (rule == TableRowHeightRule.Exact || rule == TableRowHeightRule.AtLeast)
					{
						TableCellPadding padding = cellLayouts[element.quk()].Format.Padding;
						if (topPadding < padding.Top.Points)
						{
							topPadding = padding.Top.Points;
						}
						if (bottomPadding < padding.Bottom.Points)
						{
							bottomPadding = padding.Bottom.Points;
						}
					}

					// A spanning element's height is reduced by its earlier rows already stored in
					// this block. Example: rows 2 to 3, element height 80, row 2 stored as 30
					// gives 50 for row 3.
					if (element.qup() > 1)
					{
						cellHeight -= l.idh().SumRange(element.qul(), lastRow - 1);
					}

					if (height < cellHeight)
					{
						height = cellHeight;
					}
				}
			}

			if (rowPresent)
			{
				// In autoFit mode a measured height below the row's border line gets the border
				// thickness added.
				if (autoFit && height > 0 && height < formatting.RowMinHeights[r])
				{
					height += formatting.RowMinHeights[r];
				}

				TableRowHeightRule heightRule = rowLayout.GetRowFormat().Height.Rule;
				// AtLeast example outside autoFit: content height 40, measured 25, paddings 3 and
				// 4 give 47; a measured height of 40 or more is kept.
				if (heightRule == TableRowHeightRule.AtLeast)
				{
					double borderHeight = autoFit ? formatting.RowMinHeights[r] : 0;
					if (height - borderHeight < rowLayout.GetContentHeight())
					{
						height = rowLayout.GetContentHeight() + topPadding + bottomPadding;
						if (autoFit)
						{
							height += formatting.RowMinHeights[r];
						}
					}
				}
				else if (heightRule == TableRowHeightRule.Exact)
				{
					height = rowLayout.GetContentHeight() + bottomPadding;
				}
				else if (onlySpanningCells)
				{
					height = Length.acsu(400).Points;
				}

				l.idh().SetValue(r, height, aaeu().zoe() && aaeu().znw() == StoryLocation.Body);
			}
		}

		// For body-story layout outside rebuild mode, the first and last canvases holding r are
		// reported to znq().iyt and passed to UpdateRowPlacement; if no block stores the row, the
		// current canvas is used for both.
		if (aaeu().znw() == StoryLocation.Body && aaeq().GetAncestorCanvasOrSelf<CanvasBlock>() != null && !aaeu().zoe())
		{
			Canvas first = FirstUsedCanvasForRow(r);
			Canvas last = LastUsedCanvasForRow(r);
			if (first == null)
			{
				first = last = aaeq();
			}
			aaeu().znq().iyt(rowLayout.GetRow(), first, last);
			UpdateRowPlacement(r, rowLayout, first, last);
		}
	}

	/// <summary>
	/// Finalises every block: adds empty cells, aligns contents, sets size, applies horizontal
	/// alignment and then borders, and moves the canvas RunningY below the block. Borders come
	/// after AlignBlock so they read the shifted eub().
	/// </summary>
	private void ArrangeBlocks()
	{
		for (int i = 0; i < lay.Count; i++)
		{
			RowBlock l = lay[i];
			AddMissingCells(l);
			AlignCellContents(l);
			l.euk(TotalSpanWidth(0, table.GetColumns().Length - 1));
			l.eum(l.idh().SumRange(0, table.Rows.Count - 1));
			AlignBlock(l);

			if (autoFit)
			{
				RenderBorders(l);
			}
			else
			{
				// Outside autoFit the table BorderCanvas is sized to the block grown by spacing on
				// every side.
				BorderCanvas border = l.idc();
				border.euc(l.eub() - spacing);
				border.eue(l.eud() - spacing);
				border.euk(l.euj() + 2 * spacing);
				border.eum(l.eul() + 2 * spacing);
			}

			l.etz().RunningY = l.eud() + l.eul();
			if (autoFit)
			{
				// In autoFit mode the line below the last stored row is added to RunningY;
				// otherwise the table bottom border width is.
				int lastRow = l.idh().GetGapEnd();
				l.etz().RunningY += formatting.RowMinHeights[lastRow + 1];
			}
			else
			{
				l.etz().RunningY += formatting.TableBottomWidth;
			}
		}
	}

	/// <summary>
	/// Gives every cell of each stored row an element in this block, even when its content was
	/// placed in another block, such as a spanning cell started on an earlier canvas. Such elements
	/// have no content canvas, and their y is measured from the cell's StartRow in this block.
	/// </summary>
	private void AddMissingCells(RowBlock l)
	{
		foreach (IndexedHeight<int, double> entry in l.idh().GetEntries())
		{
			int row = entry.wyf();
			int column = 0;
			while (column < table.GetColumns().Length)
			{
				CellLayout cellLayout = tCells[row, column];
				if (cellLayout != null && cellLayout.StartColumn == column)
				{
					CellElement element = l.ida().SingleOrDefault(x => ReferenceEquals(x.etx(), cellLayout.Cell));
					if (element == null)
					{
						double y = RowTop(l, cellLayout.StartRow) + spacing + cellLayout.GetBorders().TopEdgeWidth;
						BorderCanvas cellBorder = null;
						if (!autoFit)
						{
							cellBorder = new BorderCanvas(cellLayout.Cell, l.etz(), cellLayout.LeftX, y, cellLayout.CellWidth, 0,
								cellLayout.GetBorders().LeftEdge,
								cellLayout.GetBorders().TopEdge,
								cellLayout.GetBorders().RightEdge,
								cellLayout.GetBorders().BottomEdge);
						}

						element = new CellElement(cellLayout.Cell, l.etz(), cellLayout.LeftX, y, cellLayout.CellWidth,
							cellLayout.StartRow, cellLayout.StartColumn, cellLayout.RowSpan, cellLayout.ColumnSpan, null,
							formatting.Format, cellLayout.Format, cellBorder, false);
						// The same horizontal and vertical allowances as in PlaceCellCanvas: 2 *
						// spacing plus both edge widths.
						element.qvh(2 * spacing + cellLayout.GetBorders().LeftEdgeWidth + cellLayout.GetBorders().RightEdgeWidth);
						element.qvf(2 * spacing + cellLayout.GetBorders().TopEdgeWidth + cellLayout.GetBorders().BottomEdgeWidth);
						l.ida().Add(element);
					}
				}
				column += cellLayout.ColumnSpan;
			}
		}
	}

	/// <summary>
	/// Sets each element's height from the stored rows and then moves its content down for Center
	/// or Bottom alignment. A cell extending past the block's last stored row is closed off on that
	/// row.
	/// </summary>
	private void AlignCellContents(RowBlock l)
	{
		List<CellElement> cells = l.ida();
		int count = cells.Count;
		int lastRow = l.idh().GetGapEnd();

		foreach (IndexedHeight<int, double> entry in l.idh().GetEntries())
		{
			int row = entry.wyf();
			double rowHeight = entry.wyg();

			for (int i = 0; i < count; i++)
			{
				CellElement sc = cells[i];
				int cellLastRow = sc.qul() + sc.qup() - 1;

				if (cellLastRow == row || cellLastRow > row && row == lastRow)
				{
					if (sc.qup() == 1)
					{
						// Height is the row height, or the sum of spanned rows, minus the
						// element's qve() allowance.
						sc.eum(rowHeight - sc.qve());
					}
					else
					{
						sc.eum(l.idh().SumRange(sc.qul(), cellLastRow) - sc.qve());
					}

					if (!autoFit)
					{
						sc.qva().eum(sc.eul());
					}

					CellLayout cellLayout = GetCellLayout(sc.qul(), sc.qun());

					if (sc.qut() != null)
					{
						if (cellLayout.Format.VerticalAlignment == TableCellVerticalAlignment.Center)
						{
							double vVal = autoFit ? formatting.RowMinHeights[row] : 0;

							if (cellLayout.Format.TextDirection == TableCellTextDirection.Horizontal)
							{
								// Free space is the height minus the border line (autoFit), the
								// paddings and the content height. Example: 60 - 0 - 2 - 2 - 30 =
								// 26; Center moves content by 13, Bottom by 26, and content is
								// never moved up.
								double gdVal = (sc.eul() - vVal - cellLayout.Format.Padding.Top.Points - cellLayout.Format.Padding.Bottom.Points - sc.qut().ContentHeight) / 2;

								if (gdVal > 0)
									sc.qut().Y += gdVal;
							}
							else
							{
								// Vertical text is centred using mhk() against ContentHeight, and
								// afterwards mhl receives ContentHeight.
								sc.qut().Y += (sc.qut().mhk() - sc.qut().ContentHeight) / 2;
							}

							if (sc.quy().TextDirection != TableCellTextDirection.Horizontal)
							{
								sc.qut().mhl(sc.qut().ContentHeight);
							}
						}
						else if (cellLayout.Format.VerticalAlignment == TableCellVerticalAlignment.Bottom)
						{
							double zVal = autoFit ? formatting.RowMinHeights[row] : 0;

							if (cellLayout.Format.TextDirection == TableCellTextDirection.Horizontal)
							{
								double dh = sc.eul() - zVal - cellLayout.Format.Padding.Top.Points -
									cellLayout.Format.Padding.Bottom.Points - sc.qut().ContentHeight;
								if (dh > 0)
									sc.qut().Y += dh;
							}
							else
							{
								sc.qut().Y += sc.qut().mhk() - sc.qut().ContentHeight;
							}

							if (sc.quy().TextDirection != TableCellTextDirection.Horizontal)
							{
								sc.qut().mhl(sc.qut().ContentHeight);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Left and any other alignment leave the block unchanged. Example: canvas width 500, block
	/// width 300: Center shifts by 100, Right by 200, applied to the block, its cell elements and
	/// their content canvases.
	/// </summary>
	private void AlignBlock(RowBlock l)
	{
		double offset;
		switch (formatting.Format.Alignment)
		{
			case TableHorizontalAlignment.Center:
				offset = (aaeq().Width - l.euj()) / 2;
				break;
			case TableHorizontalAlignment.Right:
				offset = aaeq().Width - l.euj();
				break;
			default:
				return;
		}

		l.euc(l.eub() + offset);
		for (int i = 0; i < l.ida().Count; i++)
		{
			CellElement element = l.ida()[i];
			element.euc(element.eub() + offset);
			if (l.ida()[i].qut() != null)
			{
				l.ida()[i].qut().X += offset;
			}
		}
	}

	/// <summary>
	/// Skipped when aaeu().zoc() or zoh() is true. Otherwise the last block overlapped by a float
	/// has its canvas RunningY moved below the float and saved, and a row 0 restart is requested.
	/// If that y passes the band bottom, eua receives the result of aaes().
	/// </summary>
	private BreakResult CheckFloatingOverlaps()
	{
		if (aaeu().zoc() || aaeu().zoh())
		{
			return BreakResult.None;
		}

		for (int i = lay.Count - 1; i >= 0; i--)
		{
			RowBlock l = lay[i];
			PositionedObject overlapping = FindOverlappingFloat(l);
			if (overlapping != null)
			{
				LayoutRect bounds = overlapping.__n1720c0a71626d1f29cf3f215();
				l.etz().RunningY = l.etz().GetRelativeY(bounds.rwb() + bounds.rwf());
				setCurrentCLastYValue(l.etz(), l.etz().RunningY);
				if (l.etz().RunningY > GetBodyConstraintForCanvas(l.etz()).uac())
				{
					l.eua(aaes().__nf2be218798669a481209c3c4(l.etz()));
				}
				pendingRebuildInfo = new PageBreakRequest(0, null);
				return BreakResult.Restart;
			}
		}

		return BreakResult.None;
	}

	/// <summary>
	/// Returns the first float on the block's page that is not this table, wraps neither behind nor
	/// in front of text, fails table.aciw, and whose rectangle, taken relative to the canvas, meets
	/// the block rectangle from euq() under rwj.
	/// </summary>
	private PositionedObject FindOverlappingFloat(RowBlock l)
	{
		List<PositionedObject> floats = aaeu().znl().hzb(l.etz().PageCanvas);
		if (floats != null)
		{
			for (int i = 0; i < floats.Count; i++)
			{
				if (!ReferenceEquals(table, floats[i].etx()) &&
					floats[i].__n85d3eef6384c3933f360f9da() != TextWrappingStyle.BehindText &&
					floats[i].__n85d3eef6384c3933f360f9da() != TextWrappingStyle.InFrontOfText &&
					!table.aciw(floats[i].etx()))
				{
					LayoutRect rect = l.etz().GetRelativeRect(floats[i].__n1720c0a71626d1f29cf3f215());
					if (floats[i].__n85d3eef6384c3933f360f9da() == TextWrappingStyle.TopAndBottom)
					{
						rect = new LayoutRect(rect.rwa(), rect.rwb(), rect.rwc(), rect.rwd());
					}
					LayoutRect blockRect = l.euq();
					if (rect.rwj(blockRect))
					{
						return floats[i];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Draws shared borders in autoFit mode: a horizontal line per stored row plus one, split per
	/// column, and a vertical line per grid vertex for each stored row. At each vertex the thicker
	/// horizontal side wins, and the insets let it reach across half of the thicker vertical line.
	/// </summary>
	private void RenderBorders(RowBlock l)
	{
		BorderGrid grid = conditionalFmt;
		SparseSeries heights = l.idh();
		int lastStoredRow = heights.GetGapEnd();
		int lineCount = l.idh().GetEntries().Count + 1;
		int rowLimit = table.Rows.Count + 1;
		int vertexCount = table.GetColumns().Length + 1;
		Border?[,] verticals = new Border?[lineCount - 1, vertexCount];
		Border?[,] horizontals = new Border?[lineCount, vertexCount - 1];
		double[,] endInsets = new double[lineCount, vertexCount];
		double[,] startInsets = new double[lineCount, vertexCount];
		double[,] lineWidths = new double[lineCount, vertexCount];

		for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
		{
			bool isRepeated;
			// ToStorageIndex maps a line to its table row; isRepeated is passed to
			// GetHorizontalEdge, which then takes the edge below the last header row.
			int row = heights.ToStorageIndex(lineIndex, out isRepeated);
			for (int v = 0; v < vertexCount; v++)
			{
				Border? before = null;
				if (v > 0)
				{
					before = GetHorizontalEdge(lineIndex, lineCount, row, v - 1, v, isRepeated, rowLimit);
					horizontals[lineIndex, v - 1] = before;
				}

				Border? above = null;
				if (lineIndex > 0)
				{
					int previousRow = heights.ToStorageIndex(lineIndex - 1);
					above = grid.VerticalEdges[previousRow, v];
					verticals[lineIndex - 1, v] = above;
				}

				Border? after = null;
				if (v < table.GetColumns().Length)
				{
					after = GetHorizontalEdge(lineIndex, lineCount, row, v, v, isRepeated, rowLimit);
					horizontals[lineIndex, v] = after;
				}

				Border? below = null;
				if (lineIndex < lineCount - 1)
				{
					below = grid.VerticalEdges[row, v];
					verticals[lineIndex, v] = below;
				}

				double beforeWidth = before.HasValue ? before.Value.Width.Points : 0;
				double aboveWidth = above.HasValue ? above.Value.Width.Points : 0;
				double afterWidth = after.HasValue ? after.Value.Width.Points : 0;
				double belowWidth = below.HasValue ? below.Value.Width.Points : 0;

				if (before.HasValue || after.HasValue)
				{
					// Example: left segment 1, right segment 2, verticals 1.5 above and 0.5 below:
					// the right wins, the left segment ends 0.75 short, the right one starts 0.75
					// early, and vertical lines there start 2 below the line.
					double verticalWidth = belowWidth > aboveWidth ? belowWidth : aboveWidth;
					if (beforeWidth > afterWidth)
					{
						endInsets[lineIndex, v] = -(verticalWidth / 2);
						startInsets[lineIndex, v] = verticalWidth / 2;
						lineWidths[lineIndex, v] = beforeWidth;
					}
					else
					{
						endInsets[lineIndex, v] = verticalWidth / 2;
						startInsets[lineIndex, v] = -(verticalWidth / 2);
						lineWidths[lineIndex, v] = afterWidth;
					}
				}
				else
				{
					lineWidths[lineIndex, v] = 0;
				}
			}
		}

		double y = l.eud();
		for (int lineIndex = 0; lineIndex < lineCount; lineIndex++)
		{
			int row = heights.ToStorageIndex(lineIndex);
			double rowHeight = row <= lastStoredRow ? heights.GetValue(row) : 0;

			double x = l.eub();
			for (int v = 0; v < vertexCount; v++)
			{
				//horizontal borders
				if (v < vertexCount - 1)
				{
					Border? horizontal = horizontals[lineIndex, v];
					if (horizontal.HasValue)
					{
						// A segment runs from vertex v to v + 1, so it uses this vertex's start
						// inset and the next vertex's end inset.
						double length = columnWidths[v] - startInsets[lineIndex, v] - endInsets[lineIndex, v + 1];
						double thickness = horizontal.Value.Width.Points;
						BorderLine bv = new BorderLine(table, l.etz(), x + startInsets[lineIndex, v], y, length, thickness, horizontal.Value);
						l.idb().Add(bv);
					}
				}

				//vertical borders
				if (lineIndex < lineCount - 1)
				{
					Border? vertical = verticals[lineIndex, v];
					if (vertical.HasValue)
					{
						double thickness = vertical.Value.Width.Points;
						// Vertical lines are centred on x and start below the horizontal line's
						// thickness, which is subtracted from their length.
						double length = rowHeight - lineWidths[lineIndex, v];
						BorderLine pf = new BorderLine(table, l.etz(), x - thickness / 2, y + lineWidths[lineIndex, v], thickness, length, vertical.Value);
						l.idb().Add(pf);
					}
				}

				if (v < vertexCount - 1)
				{
					x += columnWidths[v];
				}
			}

			y += rowHeight;
		}
	}

	/// <summary>
	/// The first line takes GetTopEdge, the last GetBottomEdge, a repeated line the boundary under
	/// the last header row, and any other line the grid's precomputed edge.
	/// </summary>
	private Border? GetHorizontalEdge(int lineIndex, int lineCount, int row, int column, int vertex, bool isRepeated, int rowLimit)
	{
		if (lineIndex == 0)
		{
			return GetTopEdge(row, column, vertex);
		}

		if (lineIndex == lineCount - 1)
		{
			return GetBottomEdge(row, column, vertex, rowLimit);
		}

		if (isRepeated)
		{
			bool dimmed;
			return CalcBSBoundary(formatting.HeaderRowCount - 1, column, row, column, out dimmed);
		}

		return conditionalFmt.HorizontalEdges[row, column];
	}

	/// <summary>
	/// Without the BandedRows flag the table's first line is used; otherwise a slot with a set edge
	/// uses the cell's own top edge, falling back to the first line. An unset slot lies inside a
	/// spanning cell, so the search climbs to that cell's top and throws if no row sets an edge.
	/// </summary>
	private Border? GetTopEdge(int row, int column, int vertex)
	{
		if ((table.ConditionalFormattingUsage & TableStyleConditionalFormattingUsage.BandedRows) == 0)
		{
			return conditionalFmt.HorizontalEdges[0, column];
		}

		if (conditionalFmt.HorizontalEdgeSet[row, column])
		{
			Border? edge = currentCellsInfo[row, column].TopEdge;
			if (!edge.HasValue)
			{
				edge = conditionalFmt.HorizontalEdges[0, column];
			}
			return edge;
		}

		for (int r = row - 1; r >= 0; r--)
		{
			if (conditionalFmt.HorizontalEdgeSet[r, column])
			{
				return conditionalFmt.HorizontalEdges[r, column];
			}
		}

		throw new Exception(String.Format(ResourceStrings.hwa(1626265208), vertex));
	}

	/// <summary>
	/// Mirror of GetTopEdge for the block's last line: it uses the bottom edge of the row above, or
	/// searches downward for the nearest set edge and throws when none is found.
	/// </summary>
	private Border? GetBottomEdge(int row, int column, int vertex, int rowLimit)
	{
		if ((table.ConditionalFormattingUsage & TableStyleConditionalFormattingUsage.BandedRows) == 0)
		{
			return conditionalFmt.HorizontalEdges[table.Rows.Count, column];
		}

		if (conditionalFmt.HorizontalEdgeSet[row, column])
		{
			Border? edge = currentCellsInfo[row - 1, column].BottomEdge;
			if (!edge.HasValue)
			{
				edge = conditionalFmt.HorizontalEdges[table.Rows.Count, column];
			}
			return edge;
		}

		for (int r = row + 1; r <= rowLimit; r++)
		{
			if (conditionalFmt.HorizontalEdgeSet[r, column])
			{
				return conditionalFmt.HorizontalEdges[r, column];
			}
		}

		throw new Exception(String.Format(ResourceStrings.hwa(1626265096), vertex));
	}

	/// <summary>
	/// Cached per row: row 0 uses the starting canvas, another row the first block storing a height
	/// for it, else the last block storing the previous row; it throws when neither exists.
	/// </summary>
	private Canvas CanvasForRowIndex(int r)
	{
		Canvas containingCanvas;

		if (!firstBodyRowInCanvas.TryGetValue(r, out containingCanvas))
		{
			if (r == 0)
			{
				containingCanvas = prevC;
			}
			else
			{
				containingCanvas = FirstUsedCanvasForRow(r);

				if (containingCanvas == null)
				{
					containingCanvas = LastUsedCanvasForRow(r - 1);
				}

				if (containingCanvas == null)
				{
					throw new Exception(String.Format(ResourceStrings.hwa(1626265307), r));
				}
			}

			firstBodyRowInCanvas.Add(r, containingCanvas);
		}

		return containingCanvas;
	}

	private double cLastYValue(Canvas c)
	{
		double cLY;
		if (cLastY.TryGetValue(c, out cLY))
			return cLY;

		return 0;
	}

	private void setCurrentCLastYValue(Canvas c, double y)
	{
		cLastY[c] = y;
	}

	/// <summary>
	/// Removes every row and element from canvas c's block and drops the request.
	/// </summary>
	private void FinishNewRebuildingPhase(Canvas c)
	{
		RowBlock l = CanvasToRender(c);
		ResetRenderingStateHelper(l, 0);
		pendingRebuildInfo = null;
	}

	/// <summary>
	/// A restart row of -1 keeps r as it is. State from r on is cleared in every block, or only in
	/// the current one in rebuild mode. r is pinned to the request's canvas, later rows are
	/// unpinned, and the row is reported to znq().iyu.
	/// </summary>
	private void AddToRebuild_(ref int r)
	{
		if (pendingRebuildInfo.GetRestartRow() > -1)
		{
			r = pendingRebuildInfo.GetRestartRow();
		}

		if (!aaeu().zoe())
		{
			for (int i = lay.Count - 1; i >= 0; i--)
			{
				ResetRenderingStateHelper(lay[i], r);
			}
		}
		else
		{
			RowBlock l = CanvasToRender(aaeq());
			ResetRenderingStateHelper(l, r);
		}

		if (pendingRebuildInfo.GetRestartCanvas() != null)
		{
			firstBodyRowInCanvas[r] = pendingRebuildInfo.GetRestartCanvas();
		}

		for (int i = r + 1; i < formatting.RowLayouts.Length; i++)
		{
			if (firstBodyRowInCanvas.ContainsKey(i))
			{
				firstBodyRowInCanvas.Remove(i);
			}
		}

		pendingRebuildInfo = null;
		aaeu().znq().iyu(formatting.RowLayouts[r].GetRow());
	}

	/// <summary>
	/// Removes stored heights from row ci on and every element starting at or after ci, handing
	/// each content canvas back to its provider's aaae. When idg() reaches 0, the last entry of lay
	/// is removed.
	/// </summary>
	private void ResetRenderingStateHelper(RowBlock l, int ci)
	{
		l.idh().RemoveFrom(ci);
		for (int j = l.ida().Count - 1; j >= 0; --j)
		{
			CellElement cio = l.ida()[j];
			if (cio.qul() < ci)
				continue;

			l.ida().RemoveAt(j);

			if (cio.qut() != null)
			{
				((CanvasProvider)cio.qut().OwnerCanvasProvider).aaae(cio.qut());
			}
		}
		if (l.idg() == 0)
			lay.RemoveAt(lay.Count - 1);
	}

	private CellLayout GetCellLayout(int row, int column)
	{
		return tCells[row, column];
	}

	/// <summary>
	/// Row-major index: row 2, column 3 in a 5-column table gives 13.
	/// </summary>
	public int GetCellIndex(int row, int col)
	{
		return row * table.GetColumns().Length + col;
	}

	/// <summary>
	/// The first block storing a positive height for r, or null; LastUsedCanvasForRow scans the
	/// same way from the end.
	/// </summary>
	private Canvas FirstUsedCanvasForRow(int r)
	{
		for (int i = 0; i < lay.Count; ++i)
		{
			if (lay[i].idh().GetValue(r) > 0.0) return lay[i].etz();
		}
		return null;
	}

	private Canvas LastUsedCanvasForRow(int r)
	{
		for (int i = lay.Count - 1; i >= 0; --i)
		{
			if (lay[i].idh().GetValue(r) > 0.0) return lay[i].etz();
		}

		return null;
	}

	/// <summary>
	/// Pushes the cell layout, a solid background colour when abwg() is false, and the element
	/// list, lays the cell's elements out through hyl, then pops in reverse order. Keep-with-next
	/// is checked on an abort, and post_commit runs only when neither an abort nor a restart is
	/// pending.
	/// </summary>
	private void LayoutCell(TableCell currentCell, int row, int column)
	{
		CellLayout rr = cellLayouts[currentCell];
		aaeu().zoj().Push(rr);

		Brush background = rr.Format.Background;
		bool colorPushed = false;
		if (background is SolidColorBrush)
		{
			if (!((SolidColorBrush)background).Color.abwg())
			{
				aaeu().zok().Push((Brush)((SolidColorBrush)background).Color);
				colorPushed = true;
			}
		}

		aaeu().zol().Push(rr.GetElements());
		TableCellCanvas cellCanvas = CreateCellCanvas(currentCell, row, column);
		Dictionary<PageCanvas, List<LayoutBox>> pages = aaeu().znl().hyl(currentCell.Elements, currentCell, cellCanvas);
		aaeu().zol().Pop();
		if (colorPushed)
		{
			aaeu().zok().Pop();
		}
		aaeu().zoj().Pop();

		if (aaev().hpb())
		{
			CheckKeepWithNext(rr);
		}

		if (aaev().hpb())
			return;

		if (pendingRebuildInfo != null)
			return;

		List<LayoutBox> sp = pages.Values.SelectMany(k => k).ToList();
		post_commit(currentCell, sp, ((CanvasProvider)cellCanvas.OwnerCanvasProvider).aaaa());
	}

	private TableCellCanvas CreateCellCanvas(TableCell currentCell, int row, int column)
	{
		CellLayout rr = cellLayouts[currentCell];
		// Content width is the cell width minus left and right padding; PlaceCellCanvas is the
		// callback given to the provider, and aaac yields the first canvas.
		double width = rr.CellWidth - rr.Format.Padding.Left.Points - rr.Format.Padding.Right.Points;
		CanvasProvider provider = new CanvasProvider(aaeu(), aaeq().OwnerCanvasProvider, currentCell, width,
			new Action<CellLayoutContext>(PlaceCellCanvas));
		return provider.aaac(aaeq());
	}

	/// <summary>
	/// Places one content canvas in the block of its parent canvas and records a CellElement for it
	/// there. A flagged block gets the header rows first when the cell is a body cell.
	/// </summary>
	private void PlaceCellCanvas(CellLayoutContext fli)
	{
		TableCell cell = fli.efp();
		CellLayout rr = cellLayouts[cell];
		TableCellFormat cellFormat = rr.Format;

		aaer(fli.efr().ParentCanvas);
		RowBlock l = CanvasToRender(aaeq());

		if (l.ide())
		{
			l.idf(false);

			if (rr.StartRow > formatting.HeaderRowCount - 1)
			{
				EnterNewRebuildingPhase();
			}
		}

		rebuildFirstCell = false;
		double mxr = RowTop(l, rr.StartRow) + rr.GetBorders().TopEdgeWidth;
		TableCellCanvas ccc = fli.efr();

		// In autoFit mode the lines above and below the start row push the content down and reduce
		// the room for it.
		double textDirAddBefore = autoFit ? formatting.RowMinHeights[rr.StartRow] : 0;
		double textDirAddAfter = autoFit ? formatting.RowMinHeights[rr.StartRow + 1] : 0;

		ccc.X = rr.LeftX + cellFormat.Padding.Left.Points;
		ccc.Y = mxr + cellFormat.Padding.Top.Points + textDirAddBefore;

		if (formatting.IsFloating)
		{
			ccc.RowEquivalentMaxHeight = Double.MaxValue;
			ccc.MaxHeight = Double.MaxValue;
		}
		else
		{
			// Room is measured from the cell top to the band bottom, then reduced by the bottom
			// edge, paddings and border lines; a floating table has no limit.
			ccc.RowEquivalentMaxHeight = GetBodyConstraintForCanvas(aaeq()).uac() - mxr;
			ccc.MaxHeight = ccc.RowEquivalentMaxHeight - rr.GetBorders().BottomEdgeWidth - cellFormat.Padding.Top.Points - cellFormat.Padding.Bottom.Points
				- textDirAddBefore - textDirAddAfter;
		}

		//if text direction is set to vertical, calc controller width here
		if (rr.Format.TextDirection != TableCellTextDirection.Horizontal)
		{
			// For vertical text the canvas is turned: its width becomes the spanned rows' height
			// minus paddings, it is centred in the cell, and mhl receives the old width. Example:
			// rows 30 + 30, paddings 2 and 4 give a width of 54.
			double numTd = ccc.Width;

			double everySingleHeight = 0;
			for (int i = 0; i < rr.RowSpan; ++i)
			{
				double xHeight;
				if (l.idh().TryGetValue(rr.StartRow + i, out xHeight))
				{
					everySingleHeight += xHeight;
				}
			}

			double priceWidth = everySingleHeight - (cellFormat.Padding.Top.Points + cellFormat.Padding.Bottom.Points + textDirAddBefore);

			double cellPartialX = rr.LeftX + rr.CellWidth / 2;
			double cellPartialY = mxr + everySingleHeight / 2;

			// The padding offsets change sign for TopToBottom so that the padding stays on the
			// side it belongs to after rotation.
			double cpxo = (cellFormat.Padding.Bottom.Points - cellFormat.Padding.Top.Points) / 2;
			if (cellFormat.TextDirection == TableCellTextDirection.TopToBottom)
				cpxo = -cpxo;
			double cpyo = (cellFormat.Padding.Left.Points - cellFormat.Padding.Right.Points) / 2;
			if (cellFormat.TextDirection == TableCellTextDirection.TopToBottom)
				cpyo = -cpyo;

			ccc.X = cellPartialX - priceWidth / 2 + cpxo;
			ccc.Y = cellPartialY - numTd / 2 + cpyo;
			ccc.MaxHeight = Double.MaxValue;
			ccc.mhl(numTd);
			ccc.Width = priceWidth;
		}

		if (rr.Format.TextDirection == TableCellTextDirection.Horizontal)
		{
			CalcCMaxHeight_(rr, ccc);
		}

		BorderCanvas cellBorder = null;
		if (!autoFit)
		{
			cellBorder = new BorderCanvas(cell, aaeq(),
				rr.LeftX,
				mxr,
				rr.CellWidth, 0,
				rr.GetBorders().LeftEdge,
				rr.GetBorders().TopEdge,
				rr.GetBorders().RightEdge,
				rr.GetBorders().BottomEdge);
		}

		CellElement cell_rect = new CellElement(
			cell,
			aaeq(),
			rr.LeftX, mxr, rr.CellWidth, rr.StartRow, rr.StartColumn, cell.RowSpan, cell.ColumnSpan, ccc, formatting.Format,
			cellFormat, cellBorder, aaeu().zoe());

		// The canvas is linked to its element, which post_commit later reads back through mhi().
		ccc.mhj(cell_rect);

		cell_rect.qvh(spacing * 2 + rr.GetBorders().LeftEdgeWidth + rr.GetBorders().RightEdgeWidth);
		cell_rect.qvf(spacing * 2 + rr.GetBorders().TopEdgeWidth + rr.GetBorders().BottomEdgeWidth);

		l.ida().Add(cell_rect);
	}

	/// <summary>
	/// Attaches each laid-out box to its fragment's element, then decides whether the split forces
	/// a restart, and finally sets each fragment's height from quv() plus paddings.
	/// </summary>
	private void post_commit(TableCell cell, List<LayoutBox> sp, TableCellCanvas[] spcnl)
	{
		CellLayout rr = cellLayouts[cell];
		List<CellElement> linkedTableCells;

		for (int i = 0; i < sp.Count; i++)
		{
			CellElement lz = ((TableCellCanvas)sp[i].etz()).mhi();

			if (lz.qvi() == null)
				lz.qvj(new List<LayoutBox>());

			lz.qvi().Add(sp[i]);
		}

		linkedTableCells = spcnl.Select(n => n.mhi()).ToList();

		// A header cell that splits across canvases goes to commit_together, which may request a
		// restart.
		if (rr.IsContinued() && linkedTableCells.Count > 1)
		{
			pendingRebuildInfo = commit_together(rr, linkedTableCells);

			if (pendingRebuildInfo != null)
			{
				return;
			}
		}
		else if (!rr.IsContinued() && linkedTableCells.Count > 1 && linkedTableCells[0].qvi() == null)
		{
			// A single-row body cell whose first fragment got no boxes restarts either on the
			// first canvas, with rebuildFirstCell set, or on the second; -1 keeps the current row
			// as the restart row.
			if (rr.RowSpan == 1)
			{
				RowBlock l = FindRowBlock(linkedTableCells[0].etz());
				if (l.idh().GetBaseCount() > 0 &&
					(rr.StartRow == l.idh().GetGapStart()
					 || l.idh().GetGapStart() == -1))
				{
					Canvas first = linkedTableCells[0].etz();

					pendingRebuildInfo = new PageBreakRequest(-1, first);
					rebuildFirstCell = true;
					return;
				}
				else
				{
					Canvas second = linkedTableCells[1].etz();

					pendingRebuildInfo = new PageBreakRequest(-1, second);
					return;
				}
			}

			// A spanning cell does not restart; its last spanned row is pinned to the second
			// fragment's canvas instead.
			int tRow = rr.StartRow + rr.RowSpan - 1;
			firstBodyRowInCanvas[tRow] = linkedTableCells[1].etz();
		}

		for (int ci = 0; ci < linkedTableCells.Count; ci++)
		{
			linkedTableCells[ci].eum(linkedTableCells[ci].quv() + rr.Format.Padding.Top.Points + rr.Format.Padding.Bottom.Points);

			if (autoFit)
			{
				// In autoFit mode the start row's line is added; otherwise the cell's BorderCanvas
				// gets the same height.
				linkedTableCells[ci].eum(linkedTableCells[ci].eul() + formatting.RowMinHeights[rr.StartRow]);
			}
			else
			{
				linkedTableCells[ci].qva().eum(linkedTableCells[ci].eul());
			}
		}
	}

	/// <summary>
	/// In rebuild mode it asks for a restart at row 0 on the first fragment's canvas. Otherwise it
	/// tries the block's gap start row (or the cell's start row when the gap start is -1), then the
	/// cell's start row, and returns null when znq().iyv accepts neither.
	/// </summary>
	private PageBreakRequest commit_together(CellLayout rr, List<CellElement> linkedTableCells)
	{
		Canvas c = linkedTableCells[0].etz();
		c.GetAncestorCanvasOrSelf<CanvasBlock>();

		if (aaeu().zoe())
		{
			return new PageBreakRequest(0, c);
		}

		int destinationRow, desiredRow;
		RowBlock l = FindRowBlock(c);

		if (l.idh().GetGapStart() == -1)
			desiredRow = rr.StartRow;
		else
			desiredRow = l.idh().GetGapStart();
		TableRow tableRow = formatting.RowLayouts[desiredRow].GetRow();

		if (aaeu().znq().iyv(tableRow))
		{
			destinationRow = desiredRow;
		}
		else
		{
			//try to keep tow together
			if (desiredRow != rr.StartRow && aaeu().znq().iyv(formatting.RowLayouts[rr.StartRow].GetRow()))
			{
				destinationRow = rr.StartRow;
			}
			else
			{
				destinationRow = -1;
			}
		}

		if (destinationRow > -1)
		{
			return new PageBreakRequest(destinationRow, c.EnsureNextCanvas());
		}

		return null;
	}

	/// <summary>
	/// Example: block y 100, spacing 2, stored rows 20 and 25: row 2 starts at 147.
	/// </summary>
	private double RowTop(RowBlock l, int row)
	{
		return l.eud() + spacing + l.idh().SumRange(0, row - 1);
	}

	/// <summary>
	/// A single-row cell taller than its room either gets MaxHeight 0, when iyv holds and the
	/// provider has one canvas, or has its row content height cut to the room. A spanning cell's
	/// MaxHeight is capped at the longest run of rows that fits. Example: start row 40, next rows
	/// 30 and 50, MaxHeight 100 gives 70.
	/// </summary>
	private void CalcCMaxHeight_(CellLayout cellLayout, TableCellCanvas cv)
	{
		if (cellLayout.RowSpan == 1)
		{
			if (formatting.RowLayouts[cellLayout.StartRow].GetContentHeight() > cv.RowEquivalentMaxHeight)
			{
				if (aaeu().znq().iyv(formatting.RowLayouts[cellLayout.StartRow].GetRow()) &&
					((CanvasProvider)cv.OwnerCanvasProvider).aaaa().Length == 1)
				{
					cv.MaxHeight = 0;
					return;
				}

				formatting.RowLayouts[cellLayout.StartRow].SetContentHeight(cv.RowEquivalentMaxHeight);
			}
		}
		else
		{
			double priceHeight;
			if (FindRowBlock(cv.ParentCanvas).idh().TryGetValue(cellLayout.StartRow, out priceHeight))
			{
				double actualPriceHeight = priceHeight;
				for (int i = 1; i < cellLayout.GetRowHeights().Length; ++i)
				{
					if (actualPriceHeight + cellLayout.GetRowHeights()[i] > cv.MaxHeight)
					{
						cv.MaxHeight = actualPriceHeight;
						return;
					}

					actualPriceHeight += cellLayout.GetRowHeights()[i];
				}
			}
		}
	}

	/// <summary>
	/// Inclusive sum; when to is less than from the result is 0.
	/// </summary>
	private double TotalSpanWidth(int from, int to)
	{
		double total = 0;
		for (int i = from; i <= to; i++)
		{
			total += columnWidths[i];
		}
		return total;
	}

	private RowBlock FindRowBlock(Canvas c)
	{
		for (int i = 0; i < lay.Count; i++)
		{
			if (lay[i].etz() == c)
			{
				return lay[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the element whose row and column spans both cover the slot, or null.
	/// </summary>
	private CellElement FindCellElementAt(RowBlock l, int row, int column)
	{
		for (int i = 0; i < l.ida().Count; i++)
		{
			CellElement element = l.ida()[i];
			if (row >= element.qul() && row <= element.qul() + element.qup() - 1 &&
				column >= element.qun() && column <= element.qun() + element.qur() - 1)
			{
				return element;
			}
		}
		return null;
	}

	private void CheckKeepWithNext(CellLayout cellLayout)
	{
		if (aaev().hpc().rst() == KeepMode.KeepWithNextChain)
		{
			RestartBeforeKeptRow(cellLayout);
		}
	}

	/// <summary>
	/// Requests a restart on the previous row only when the kept paragraph reported by hpc().rsr()
	/// is the cell's first paragraph; row 0 has no previous row, so nothing happens there.
	/// </summary>
	private void RestartBeforeKeptRow(CellLayout cellLayout)
	{
		if (cellLayout.StartRow == 0)
		{
			return;
		}

		Paragraph firstParagraph = (Paragraph)cellLayout.Cell.aclf((CompositeElement)cellLayout.Cell, c => c is Paragraph, null, null);
		if (!ReferenceEquals(aaev().hpc().rsr(), firstParagraph))
		{
			return;
		}

		aaev().hpg();
		pendingRebuildInfo = new PageBreakRequest(cellLayout.StartRow - 1, null);
	}

	/// <summary>
	/// When the pending keep state is FloatingObjectSecondPlacementInvalid for this table, layout
	/// begins on the canvas returned by aaes().
	/// </summary>
	private void EnsureFloatingRestart()
	{
		if (aaev().hpd() != null && aaev().hpd().rst() == KeepMode.FloatingObjectSecondPlacementInvalid && ReferenceEquals(aaev().hpd().rsr(), table))
		{
			aaer(aaes().__nf2be218798669a481209c3c4(aaeq()));
		}
	}

	private void EnsureFloatingPosition()
	{
		EnsureFloatingHorizontalPosition_();
		EnsureFloatingVerticalPosition_();
	}

	/// <summary>
	/// Picks a hosting span by positioning base, then the left x by offset or alignment. Inside
	/// uses the left side on even page indexes and Outside on odd ones. Example: margin 72 to 540,
	/// block 200, Center gives 72 + 234 - 100 = 206.
	/// </summary>
	private void EnsureFloatingHorizontalPosition_()
	{
		double hostingRect_LeftX;
		double hostingRect_RightX;
		Canvas hostingCanvas;
		Canvas oBodyCanvas;
		TableHorizontalPosition fi = formatting.Position.HorizontalPosition;

		RowBlock l = lay[0];
		Canvas blockCanvas = l.etz();

		if (blockCanvas is PageRootCanvas)
		{
			oBodyCanvas = hostingCanvas = blockCanvas;
		}
		else
		{
			oBodyCanvas = blockCanvas;
			hostingCanvas = oBodyCanvas.GetAncestorCanvas<AncestorCanvas>();
		}

		TableHorizontalPositionPositioningBase positioningBase = fi.PositioningBase;
		switch (positioningBase)
		{
			case TableHorizontalPositionPositioningBase.Column:
				hostingRect_LeftX = oBodyCanvas.AbsoluteX;
				hostingRect_RightX = oBodyCanvas.AbsoluteX + oBodyCanvas.Width;
				break;
			case TableHorizontalPositionPositioningBase.Margin:
				if (blockCanvas is TableCellCanvas)
				{
					hostingRect_LeftX = blockCanvas.AbsoluteX;
					hostingRect_RightX = blockCanvas.AbsoluteX + blockCanvas.Width;
				}
				else
				{
					hostingRect_LeftX = hostingCanvas.AbsoluteX;
					hostingRect_RightX = hostingCanvas.AbsoluteX + hostingCanvas.Width;
				}
				break;
			case TableHorizontalPositionPositioningBase.Page:
				hostingRect_LeftX = 0;
				hostingRect_RightX = hostingCanvas.PageCanvas.Width;
				break;
			default:
				throw new Exception(String.Format(ResourceStrings.hwa(1626210961),
					typeof(TableHorizontalPositionPositioningBase), positioningBase));
		}

		double xl;
		switch (fi.Type)
		{
			case TableHorizontalPositionType.Absolute:
				xl = hostingRect_LeftX + fi.Offset.Points;
				break;
			case TableHorizontalPositionType.Alignment:
				switch (fi.Alignment)
				{
					case TableHorizontalPositionAlignment.Left:
						xl = hostingRect_LeftX;
						break;
					case TableHorizontalPositionAlignment.Center:
						xl = hostingRect_LeftX + (hostingRect_RightX - hostingRect_LeftX) / 2 - l.euj() / 2;
						break;
					case TableHorizontalPositionAlignment.Right:
						xl = hostingRect_RightX - l.euj();
						break;
					case TableHorizontalPositionAlignment.Inside:
						xl = aaeq().PageCanvas.PageIndex % 2 == 0 ? hostingRect_LeftX : hostingRect_RightX - l.euj();
						break;
					case TableHorizontalPositionAlignment.Outside:
						xl = aaeq().PageCanvas.PageIndex % 2 == 1 ? hostingRect_LeftX : hostingRect_RightX - l.euj();
						break;
					default:
						throw new Exception(String.Format(ResourceStrings.hwa(1626210961),
							typeof(TableHorizontalPositionPositioningBase), fi.PositioningBase));
				}
				break;
			default:
				throw new Exception(String.Format(ResourceStrings.hwa(1626210961),
					typeof(TableHorizontalPositionType), fi.Type));
		}

		l.idi(xl);
	}

	/// <summary>
	/// Vertical counterpart: Paragraph base uses the y saved before the table, converted to
	/// absolute. Inside a table cell canvas the margin span collapses to the canvas top, and every
	/// alignment resolves to that top.
	/// </summary>
	private void EnsureFloatingVerticalPosition_()
	{
		double hostingRect_TopY;
		double hostingRect_BottomY;
		double yCoordinate;
		Canvas hostingCanvas;
		Canvas oBodyCanvas;
		TableVerticalPosition fi = formatting.Position.VerticalPosition;

		RowBlock l = lay[0];

		if (l.etz() is PageRootCanvas)
		{
			oBodyCanvas = hostingCanvas = l.etz();
		}
		else
		{
			oBodyCanvas = l.etz();
			hostingCanvas = oBodyCanvas.GetAncestorCanvas<AncestorCanvas>();
		}

		switch (fi.PositioningBase)
		{
			case TableVerticalPositionPositioningBase.Margin:
				{
					if (oBodyCanvas is TableCellCanvas)
					{
						hostingRect_TopY = hostingRect_BottomY = oBodyCanvas.AbsoluteY;
					}
					else
					{
						hostingRect_TopY = hostingCanvas.AbsoluteY;
						hostingRect_BottomY = hostingCanvas.AbsoluteY + hostingCanvas.MaxHeight;
					}
					break;
				}
			case TableVerticalPositionPositioningBase.Page:
				hostingRect_TopY = 0;
				hostingRect_BottomY = hostingCanvas.ParentCanvas.MaxHeight;
				break;
			case TableVerticalPositionPositioningBase.Paragraph:
				hostingRect_TopY = aaeq().GetAbsoluteY(this.cLastYValue(aaeq()));
				hostingRect_BottomY = hostingRect_TopY;
				break;
			default:
				throw new Exception(String.Format(ResourceStrings.hwa(1626210961),
					typeof(TableVerticalPositionPositioningBase), fi.PositioningBase));
		}

		switch (fi.Type)
		{
			case TableVerticalPositionType.Absolute:
				yCoordinate = hostingRect_TopY + fi.Offset.Points;
				break;
			case TableVerticalPositionType.Alignment:

				if (oBodyCanvas is TableCellCanvas)
				{
					yCoordinate = hostingRect_TopY;
				}
				else
				{
					switch (fi.Alignment)
					{
						case TableVerticalPositionAlignment.Top:
							yCoordinate = hostingRect_TopY;
							break;
						case TableVerticalPositionAlignment.Center:
							yCoordinate = hostingRect_TopY + (hostingRect_BottomY - hostingRect_TopY) / 2 - l.eul() / 2;
							break;
						case TableVerticalPositionAlignment.Bottom:
							yCoordinate = hostingRect_BottomY - l.eul();
							break;
						case TableVerticalPositionAlignment.Inside:
							yCoordinate = aaeq().PageCanvas.PageIndex % 2 == 0 ? hostingRect_TopY : hostingRect_BottomY - l.eul();
							break;
						case TableVerticalPositionAlignment.Outside:
							yCoordinate = aaeq().PageCanvas.PageIndex % 2 == 1 ? hostingRect_TopY : hostingRect_BottomY - l.eul();
							break;
						default:
							throw new Exception(String.Format(ResourceStrings.hwa(1626210961),
								typeof(TableVerticalPositionAlignment), fi.Alignment));
					}

				}
				break;
			default:
				throw new Exception(String.Format(ResourceStrings.hwa(1626210961),
					typeof(TableVerticalPositionType), fi.Type));
		}

		l.idj(yCoordinate);
	}

	#endregion

	#region Initialization

	/// <summary>
	/// Builds (rows + 1) horizontal lines and (columns + 1) vertical lines. Outer edges come
	/// straight from the cells, inner ones from CalcBSBoundary, which clears the set flag inside a
	/// spanning cell. RowMinHeights[r] records the thickest edge on line r.
	/// </summary>
	private void BuildBorders()
	{
		formatting.RowMinHeights = new double[table.Rows.Count + 1];

		conditionalFmt = new BorderGrid();

		BorderGrid tf = conditionalFmt;

		tf.VerticalEdgeSet = new bool[table.Rows.Count, table.GetColumns().Length + 1];
		tf.HorizontalEdgeSet = new bool[table.Rows.Count + 1, table.GetColumns().Length];
		tf.VerticalEdges = new Border?[table.Rows.Count, table.GetColumns().Length + 1];
		tf.HorizontalEdges = new Border?[table.Rows.Count + 1, table.GetColumns().Length];

		for (int r = 0; r <= table.Rows.Count; ++r)
		{
			for (int c = 0; c <= table.GetColumns().Length; ++c)
			{
				if (c < table.GetColumns().Length)
				{
					tf.HorizontalEdgeSet[r, c] = true;

					if (r == 0)
					{
						tf.HorizontalEdges[r, c] = currentCellsInfo[r, c].TopEdge;
					}
					else if (r == table.Rows.Count)
					{
						tf.HorizontalEdges[r, c] = currentCellsInfo[r - 1, c].BottomEdge;
					}
					else
					{
						tf.HorizontalEdges[r, c] = CalcBSBoundary(r - 1, c, r, c, out tf.HorizontalEdgeSet[r, c]);
					}

					if (tf.HorizontalEdges[r, c].HasValue)
					{
						if (tf.HorizontalEdges[r, c].Value.Width.Points > formatting.RowMinHeights[r])
							formatting.RowMinHeights[r] = tf.HorizontalEdges[r, c].Value.Width.Points;
					}
				}

				if (r < table.Rows.Count)
				{
					tf.VerticalEdgeSet[r, c] = true;

					if (c == 0)
					{
						tf.VerticalEdges[r, c] = currentCellsInfo[r, c].LeftEdge;
					}
					else if (c == table.GetColumns().Length)
					{
						tf.VerticalEdges[r, c] = currentCellsInfo[r, c - 1].RightEdge;
					}
					else
					{
						tf.VerticalEdges[r, c] = CalcBSBoundary(r, c - 1, r, c, out tf.VerticalEdgeSet[r, c]);
					}
				}
			}
		}
	}

	/// <summary>
	/// Resolves the edge shared by two slots. It returns null when both slots have the same border
	/// object, and throws when the slots are not side by side or one above the other.
	/// </summary>
	private Border? CalcBSBoundary(int br, int bc, int ar, int ac, out bool dim)
	{
		// Handle the difference between two boundaries.
		//
		// case 1: left of
		//    -|x-
		//
		// case 2: right of
		//    -x|-
		//
		// case 3: top of 
		// 
		//    -x-
		//    --- 
		// 
		// case 4: bottom of
		//
		//    ---
		//    -x-
		CellBorders beforeCell = currentCellsInfo[br, bc];
		CellBorders afterCell = currentCellsInfo[ar, ac];

		if (ReferenceEquals(beforeCell, afterCell))
		{
			dim = false;
			return null;
		}

		Border? bd;
		Border? ad;

		if (br == ar && bc < ac)
		{
			// Case 1
			bd = beforeCell.RightEdge;
			ad = afterCell.LeftEdge;
		}
		else if (br == ar && bc > ac)
		{
			// Case 2
			bd = beforeCell.LeftEdge;
			ad = afterCell.RightEdge;
		}
		else if (br < ar && bc == ac)
		{
			// Case 3
			bd = beforeCell.BottomEdge;
			ad = afterCell.TopEdge;
		}
		else if (br > ar && bc == ac)
		{
			// Case 4
			bd = beforeCell.TopEdge;
			ad = afterCell.BottomEdge;
		}
		else
		{
			throw new Exception(String.Format(ResourceStrings.hwa(1626265241), br, bc, ar, ac));
		}

		// If one is null then return the other.
		Border? better;
		// When both sides have an edge, the lower Style value wins, then the greater width, then
		// the lower colour weight, and on a full tie the before side wins.
		if (!bd.HasValue)
		{
			better = ad;
		}
		else if (!ad.HasValue)
		{
			better = bd;
		}
		else
		{
			if (bd == ad)
			{
				better = bd;
			}
			else
			{
				if (bd.Value.Style < ad.Value.Style)
				{
					better = bd;
				}
				else if (bd.Value.Style > ad.Value.Style)
				{
					better = ad;
				}
				else
				{
					if (bd.Value.Width.Points > ad.Value.Width.Points)
					{
						better = bd;
					}
					else if (bd.Value.Width.Points < ad.Value.Width.Points)
					{
						better = ad;
					}
					else
					{
						// Weight is R + B + 2G. Example: (0, 0, 0) weighs 0 and (255, 0, 0) weighs
						// 255, so the first wins.
						int wbd = bd.Value.Color.R + bd.Value.Color.B + 2 * bd.Value.Color.G;
						int wad = ad.Value.Color.R + ad.Value.Color.B + 2 * ad.Value.Color.G;

						// Lowest weight wins.
						if (wbd < wad)
						{
							better = bd;
						}
						else if (wbd > wad)
						{
							better = ad;
						}
						else
						{
							better = bd;
						}
					}
				}
			}
		}

		// The flag is false only when both slots belong to the same CellLayout, meaning the line
		// runs through a spanning cell.
		dim = !ReferenceEquals(beforeCell.Layout, afterCell.Layout);

		return better;
	}

	#endregion

	#region InternalTypes

	/// <summary>
	/// Vertical arrays are rows by (columns + 1) and horizontal arrays (rows + 1) by columns; the
	/// set flags mark the edges that are real cell boundaries.
	/// </summary>
	private sealed class BorderGrid
	{
		public bool[,] VerticalEdgeSet;
		public bool[,] HorizontalEdgeSet;
		public Border?[,] VerticalEdges;
		public Border?[,] HorizontalEdges;
	}

	/// <summary>
	/// A restart row of -1 tells AddToRebuild_ to keep the current row, and a null canvas leaves
	/// row pins as they are.
	/// </summary>
	private sealed class PageBreakRequest
	{
		private int restartRow;
		private Canvas restartCanvas;

		public PageBreakRequest(int row, Canvas canvas)
		{
			SetRestartRow(row);
			SetRestartCanvas(canvas);
		}

		public int GetRestartRow()
		{
			return restartRow;
		}

		private void SetRestartRow(int row)
		{
			restartRow = row;
		}

		public Canvas GetRestartCanvas()
		{
			return restartCanvas;
		}

		private void SetRestartCanvas(Canvas canvas)
		{
			restartCanvas = canvas;
		}
	}

	private sealed partial class ColumnWidthSolver
	{
		private TableLayout2 owner;
		private double[] widths;

		public ColumnWidthSolver(TableLayout2 owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// When the format asks to fit contents, TryFitColumns is tried first and
		/// ComputeDefaultWidths is used when it fails; otherwise ComputeDefaultWidths is used
		/// directly.
		/// </summary>
		public double[] ComputeColumnWidths()
		{
			if (owner.formatting.Format.AutomaticallyResizeToFitContents)
			{
				bool fitted;
				TryFitColumns(out fitted);

				if (!fitted)
				{
					ComputeDefaultWidths();
				}
			}
			else
			{
				ComputeDefaultWidths();
			}

			return widths;
		}

		/// <summary>
		/// Narrows every column's range to [0, infinity) and then through AdjustBounds until all
		/// ranges count as filled. When nothing changes, the first open column with a finite
		/// maximum is fixed at its midpoint; with none left, fitting fails. The widths are then
		/// scaled to the preferred table width, e.g. 100 and 150 with a preferred 500 become 200
		/// and 300.
		/// </summary>
		private void TryFitColumns(out bool fitted)
		{
			TableWidth preferredWidth = owner.formatting.Format.PreferredWidth;
			double? tableWidth = preferredWidth.adtw(owner.aaeq().Width);
			int[] startColumns, endColumns;
			double[] groupWidths;
			CollectWidthGroups(out startColumns, out endColumns, out groupWidths);
			if (groupWidths.Length == 0)
			{
				fitted = false;
				return;
			}

			double minWidth = Length.FromPoints(0.0).Points;
			int columnCount = owner.tCells.GetLength(1);
			VerticalRange[] bounds = new VerticalRange[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				bounds[i] = new VerticalRange(minWidth, double.PositiveInfinity);
			}

			int filledIn = 0;
			bool allFilled = false;
			while (true)
			{
				bool changed;
				AdjustBounds(columnCount, minWidth, startColumns, endColumns, groupWidths, bounds, ref filledIn, out changed);
				if (filledIn == bounds.Length)
				{
					allFilled = true;
					break;
				}

				if (!changed)
				{
					bool fixedOne = false;
					for (int i = 0; i < bounds.Length; i++)
					{
						if (!bounds[i].uaa() && !double.IsInfinity(bounds[i].uac()))
						{
							double mean = (bounds[i].uab() + bounds[i].uac()) / 2;
							bounds[i] = new VerticalRange(mean, mean);
							filledIn++;
							fixedOne = true;
							break;
						}
					}

					if (!fixedOne)
					{
						break;
					}
				}
			}

			if (!allFilled)
			{
				fitted = false;
				return;
			}

			widths = new double[owner.table.GetColumns().Length];
			double total = 0.0;
			for (int i = 0; i < bounds.Length; i++)
			{
				widths[i] = bounds[i].uab();
				total += widths[i];
			}

			if (tableWidth.HasValue && tableWidth.Value != total)
			{
				double rate = tableWidth.Value / total;
				for (int i = 0; i < bounds.Length; i++)
				{
					widths[i] *= rate;
				}
			}

			fitted = true;
		}

		/// <summary>
		/// Takes the cells with a non-Auto preferred width, narrowest span first and widest width
		/// first within a span, and keeps each that covers a new column. Example: A on column 0, B
		/// on columns 0 to 1, and column 2 uncovered with a preferred table width give the groups
		/// A, B and one group for all columns.
		/// </summary>
		private void CollectWidthGroups(out int[] startColumns, out int[] endColumns, out double[] groupWidths)
		{
			TableWidth preferredWidth = owner.formatting.Format.PreferredWidth;
			double? tableWidth = preferredWidth.adtw(owner.aaeq().Width);
			int columnCount = owner.tCells.GetLength(1);
			double availableWidth = tableWidth.HasValue ? tableWidth.GetValueOrDefault() : owner.aaeq().Width;

			CellLayout[] definers = owner.cellLayouts.Values
				.Where(x => x.Format.PreferredWidth.Rule != TableWidthRule.Auto)
				.OrderBy(x => x.ColumnSpan)
				.ThenByDescending(x => x.Format.PreferredWidth.adtw(availableWidth).Value)
				.ToArray();

			List<CellLayout> groups = new List<CellLayout>();
			bool[] covered = new bool[columnCount];
			int coveredCount = 0;
			foreach (CellLayout cellLayout in definers)
			{
				bool added = false;
				for (int i = cellLayout.StartColumn; i < cellLayout.StartColumn + cellLayout.ColumnSpan; i++)
				{
					if (!covered[i])
					{
						covered[i] = true;
						coveredCount++;
						if (!added)
						{
							groups.Add(cellLayout);
							added = true;
						}
					}
				}

				if (coveredCount == columnCount)
				{
					break;
				}
			}

			int count = groups.Count;
			if (coveredCount < columnCount && tableWidth.HasValue)
				count++;
			startColumns = new int[count];
			endColumns = new int[count];
			groupWidths = new double[count];
			for (int i = 0; i < groups.Count; i++)
			{
				startColumns[i] = groups[i].StartColumn;
				endColumns[i] = groups[i].StartColumn + groups[i].ColumnSpan - 1;
				groupWidths[i] = groups[i].Format.PreferredWidth.adtw(availableWidth).Value;
			}

			if (coveredCount < columnCount && tableWidth.HasValue)
			{
				startColumns[count - 1] = 0;
				endColumns[count - 1] = columnCount - 1;
				groupWidths[count - 1] = tableWidth.Value;
			}
		}

		/// <summary>
		/// For each open column of a group, the group width minus the other columns' maximum and
		/// minimum sums gives a new range, intersected with the current one; an empty result
		/// throws. Example: group 0 to 1 of 250 with column 1 at [150, 150] gives column 0 [100,
		/// 100].
		/// </summary>
		private void AdjustBounds(int columnCount, double minWidth, int[] startColumns, int[] endColumns, double[] groupWidths,
								  VerticalRange[] bounds, ref int filledIn, out bool changed)
		{
			changed = false;
			int groupCount = groupWidths.Length;
			for (int i = 0; i < groupCount; i++)
			{
				VerticalRange[] groupBounds = new VerticalRange[columnCount];
				for (int n = startColumns[i]; n <= endColumns[i]; n++)
				{
					groupBounds[n] = bounds[n];
				}

				for (int j = startColumns[i]; j <= endColumns[i]; j++)
				{
					if (groupBounds[j].uaa())
					{
						continue;
					}

					double restMin = 0.0;
					double restMax = 0.0;
					if (startColumns[i] < endColumns[i])
					{
						for (int k = startColumns[i]; k <= endColumns[i]; k++)
						{
							if (k == j)
								continue;
							restMin += groupBounds[k].uab();
							if (!double.IsInfinity(restMax))
							{
								if (!double.IsInfinity(groupBounds[k].uac()))
									restMax += groupBounds[k].uac();
								else
									restMax = double.PositiveInfinity;
							}
						}
					}

					// An infinite rest maximum leaves the lower bound at minWidth; a one-column
					// group has nothing else, so its range collapses to the group width.
					double min = !double.IsInfinity(restMax) || restMax < minWidth ? groupWidths[i] - restMax : minWidth;
					double max = groupWidths[i] - restMin;
					VerticalRange adjusted = bounds[j].uae(new VerticalRange(min, max));
					if (adjusted.tzz())
					{
						throw new Exception(ResourceStrings.hwa(1626264798));
					}

					if (bounds[j] != adjusted)
					{
						changed = true;
					}

					bounds[j] = adjusted;

					if (bounds[j].uaa())
					{
						filledIn = filledIn + 1;
					}

					if (filledIn == bounds.Length)
					{
						break;
					}
				}

				if (filledIn == bounds.Length)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Per-row data; contentHeight is set by CalcRowHeights_ and may be cut by CalcCMaxHeight_.
	/// </summary>
	private sealed class RowLayout
	{
		private TableRow row;
		private TableRowFormat rowFormat;
		private TableFormat tableFormat;
		private double contentHeight;
		public Border? LeftBorder;
		public Border? TopBorder;
		public Border? RightBorder;
		public Border? BottomBorder;
		public Border? InsideHorizontalBorder;
		public Border? InsideVerticalBorder;
		public double LeftWidth;
		public double TopWidth;
		public double RightWidth;
		public double BottomWidth;
		public double InsideHorizontalWidth;
		public double InsideVerticalWidth;

		public RowLayout(TableRow row, TableRowFormat rowFormat, TableFormat tableFormat)
		{
			SetRow(row);
			SetRowFormat(rowFormat);
			SetTableFormat(tableFormat);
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

		private void SetTableFormat(TableFormat value)
		{
			tableFormat = value;
		}

		public double GetContentHeight()
		{
			return contentHeight;
		}

		public void SetContentHeight(double value)
		{
			contentHeight = value;
		}
	}

	/// <summary>
	/// RowMinHeights exists only in autoFit mode, with one entry per horizontal line (rows + 1),
	/// indexed like HorizontalEdges.
	/// </summary>
	private sealed class LayoutState2
	{
		public bool IsFloating;
		public TablePosition Position;
		public TableFormat Format;
		public int HeaderRowCount;
		public Border? TableLeftBorder;
		public Border? TableTopBorder;
		public Border? TableRightBorder;
		public Border? TableBottomBorder;
		public Border? TableInsideHorizontalBorder;
		public Border? TableInsideVerticalBorder;
		public double TableLeftWidth;
		public double TableTopWidth;
		public double TableRightWidth;
		public double TableBottomWidth;
		public double TableInsideHorizontalWidth;
		public double TableInsideVerticalWidth;
		public RowLayout[] RowLayouts;
		public double[] RowMinHeights;
		public double ContentX;
	}

	/// <summary>
	/// Border data for one grid slot; CalcBSBoundary compares the Layout references of two slots to
	/// tell whether they belong to the same cell.
	/// </summary>
	public sealed class CellBorders
	{
		public CellLayout Layout;
		private int rowIndex;
		private int columnIndex;
		public Border? LeftEdge;
		public Border? TopEdge;
		public Border? RightEdge;
		public Border? BottomEdge;
		public double LeftEdgeWidth;
		public double TopEdgeWidth;
		public double RightEdgeWidth;
		public double BottomEdgeWidth;

		public CellBorders(CellLayout layout, int row, int column)
		{
			Layout = layout;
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
			return String.Format(ResourceStrings.hwa(1626264759), GetRowIndex(), GetColumnIndex());
		}
	}

	/// <summary>
	/// Per-cell data: StartRow and StartColumn place it on the grid, PrepareSizes sets LeftX and
	/// CellWidth, and CalcRowHeights_ fills its row heights.
	/// </summary>
	public sealed class CellLayout
	{
		public TableCell Cell;
		public int StartRow;
		public int StartColumn;
		public int RowSpan;
		public int ColumnSpan;
		public TableCellFormat Format;
		private CellBorders borders;
		public double LeftX;
		public double CellWidth;
		private bool continued;
		private double[] rowHeights;
		private List<Element> elements;

		public CellLayout(TableCell cell)
		{
			Cell = cell;
		}

		public CellBorders GetBorders()
		{
			return borders;
		}

		public void SetBorders(CellBorders value)
		{
			borders = value;
		}

		public bool IsContinued()
		{
			return continued;
		}

		public void SetContinued(bool value)
		{
			continued = value;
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
			return String.Format(ResourceStrings.hwa(1626264733), StartRow, StartColumn);
		}
	}

	#endregion
}
#endregion
