using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TableLayout : ElementLayout
{
	private Cyledex.Documents.ObjectModel.Tables.Table table;
	private Dictionary<Cyledex.Documents.ObjectModel.Tables.TableRow, Cyledex.Documents.ObjectModel.Tables.TableRowFormat> rowFormats = new Dictionary<Cyledex.Documents.ObjectModel.Tables.TableRow, Cyledex.Documents.ObjectModel.Tables.TableRowFormat>();
	private Dictionary<Cyledex.Documents.ObjectModel.Tables.TableCell, CellInfo> cellInfos = new Dictionary<Cyledex.Documents.ObjectModel.Tables.TableCell, CellInfo>();
	private TableLayoutState state;
	private BorderGrid borderGrid;
	private bool collapseBorders;
	private double cellSpacing;
	private double[] columnWidths;
	private List<TableSegment> segments = new List<TableSegment>();
	private LayoutNode startNode;
	private Dictionary<int, LayoutNode> rowNodes = new Dictionary<int, LayoutNode>();
	private PendingBreak pendingBreak;
	private int forcedBreakRow;
	private bool keepChainBroken;

	public TableLayout(ElementLayout parent, LayoutNode node, Cyledex.Documents.ObjectModel.Tables.Table table, LayoutContext context)
	  : base(parent, node, table, context)
	{
		this.table = table;
	}

	public override LayoutResult DoLayout()
	{
		Prepare();
		LayoutRows();
		if (GetController().IsRetryLayoutingRequired())
		{
			return LayoutResult.CreateRetryLayoutingRequired();
		}
		SetArea(segments[segments.Count - 1].GetArea());
		return LayoutResult.CreateSuccessful(segments.Cast<ChildItem>().ToArray<ChildItem>());
	}

	#region Preparation
	private void Prepare()
	{
		// remember the node at which the table starts
		startNode = GetArea();

		// set table wide properties
		cellSpacing = table.TableFormat.CellSpacing.Points;
		// Collapsed mode is chosen from the raw spacing, so zero or negative spacing both share
		// borders; every width, position and border-line path below branches on this flag.
		collapseBorders = cellSpacing <= 0;  // without cell spacing adjacent borders are shared

		// process borders
		InitTableBorders();  // process table borders
		InitColumnWidths();  // get preferred column widths

		// process rows: set row and cell formats
		int i;
		for (i = 0; i < table.Rows.Count; i++)
		{
			Cyledex.Documents.ObjectModel.Tables.TableRow rowItem = table.Rows[i];
			rowFormats.Add(rowItem, rowItem.TableRowFormat);
			int logColIndex = 0;
			for (int j = 0; j < rowItem.Cells.Count; j++)
			{
				SkipSpannedColumns(i, j, ref logColIndex);
				Cyledex.Documents.ObjectModel.Tables.TableCell cellItem = rowItem.Cells[j];
				AddCellInfo(cellItem, i, logColIndex);
				logColIndex += cellItem.ColumnSpan;
			}
		}
		// Must run after every cell has a CellInfo, because GetCellInfo scans all cells, and
		// before InitRowHeights and CalculateCellPositions, which read rowMinHeights and
		// borderGrid.
		if (collapseBorders) BuildBorderGrid(); //build border info for overlapping

		// set the minimal row heights
		InitRowHeights();

		// calculate the horizontal position and width of each cell
		CalculateCellPositions();

		// if the table starts a keep-with-next chain, remember the row from which it is moved to a new node
		PrepareForcedBreak();
	}

	/// <summary> Get the preferred column widths. </summary>
	private void InitColumnWidths()
	{
		columnWidths = new double[table.Columns.Count];
		for (int i = 0; i < table.Columns.Count; i++)
			columnWidths[i] = table.Columns[i].PreferredWidth.Value;
	}

	private void SkipSpannedColumns(int row, int cell, ref int colIndex)
	{
		// Takes a copy of the cells added so far, so only cells from earlier rows and earlier
		// cells of this row can occupy a column; a cell that spans down is found here for each
		// later row it covers.
		CellInfo[] cellArray = new CellInfo[this.cellInfos.Values.Count];
		this.cellInfos.Values.CopyTo(cellArray, 0);
		while (colIndex < table.Columns.Count)
		{
			bool skip = false;
			for (int x = 0; x < cellArray.Length; x++)
			{
				// A column is taken when a known cell starts at it and its row span covers this
				// row; the index jumps by that cell's column span and the scan restarts, because
				// several spanning cells may sit side by side.
				if (cellArray[x].startColumn == colIndex && row >= cellArray[x].startRow && row <= cellArray[x].startRow + cellArray[x].rowSpan - 1)
				{
					colIndex = colIndex + cellArray[x].columnSpan;
					skip = true;
					break;
				}
			}
			if (skip == false)
				return;
		}
		// Reached when every column from colIndex onward is already taken by a cell spanning from
		// an earlier row, so the row has more cells than free columns.
		throw new Exception(string.Format(StringTable.azt(-527945254), cell, row));
	}

	/// <summary>Get the values of predefined table borders and the row settings</summary>
	private void InitTableBorders()
	{
		// An empty table is rejected here, and later code relies on it: rows[0] in FinishSegments
		// and BuildBorderLines, and the keep chain scan in PrepareForcedBreak.
		if (table.Rows.Count == 0)
			throw new Exception(StringTable.azt(-527945135));

		state = new TableLayoutState();
		state.tableFormat = Cyledex.Documents.ObjectModel.Format.CreateResolvedFormat<Cyledex.Documents.ObjectModel.Tables.TableFormat>(table, Cyledex.Documents.ObjectModel.CharacterFormatResolveMode.Normal);
		if (state.tableFormat.Borders != null)
		{
			state.leftBorder = state.tableFormat.Borders.Left;
			state.topBorder = state.tableFormat.Borders.Top;
			state.rightBorder = state.tableFormat.Borders.Right;
			state.bottomBorder = state.tableFormat.Borders.Bottom;
			state.insideHorizontalBorder = state.tableFormat.Borders.InsideHorizontal;
			state.insideVerticalBorder = state.tableFormat.Borders.InsideVertical;
		}
		// A border for which IsVisible() is false is treated as absent, so in separated mode it adds no
		// width.
		if (state.leftBorder.HasValue && !state.leftBorder.Value.IsVisible())
			state.leftBorder = null;
		if (state.topBorder.HasValue && !state.topBorder.Value.IsVisible())
			state.topBorder = null;
		if (state.rightBorder.HasValue && !state.rightBorder.Value.IsVisible())
			state.rightBorder = null;
		if (state.bottomBorder.HasValue && !state.bottomBorder.Value.IsVisible())
			state.bottomBorder = null;
		if (state.insideHorizontalBorder.HasValue && !state.insideHorizontalBorder.Value.IsVisible())
			state.insideHorizontalBorder = null;
		if (state.insideVerticalBorder.HasValue && !state.insideVerticalBorder.Value.IsVisible())
			state.insideVerticalBorder = null;
		// In collapsed mode all stored border widths stay 0, because the space for shared lines
		// comes from rowMinHeights and the border grid instead.
		if (collapseBorders == false)
		{
			state.leftBorderWidth = state.leftBorder != null ? state.leftBorder.Value.Width.Points : 0;
			state.topBorderWidth = state.topBorder != null ? state.topBorder.Value.Width.Points : 0;
			state.rightBorderWidth = state.rightBorder != null ? state.rightBorder.Value.Width.Points : 0;
			state.bottomBorderWidth = state.bottomBorder != null ? state.bottomBorder.Value.Width.Points : 0;
			state.insideHorizontalWidth = state.insideHorizontalBorder != null ? state.insideHorizontalBorder.Value.Width.Points : 0;
			state.insideVerticalWidth = state.insideVerticalBorder != null ? state.insideVerticalBorder.Value.Width.Points : 0;
		}

		// get rows and check if they keep with the next one
		state.rowLayouts = new RowLayout[table.Rows.Count];
		for (int i = 0; i < table.Rows.Count; i++)
		{
			bool keepWithNext = IsKeepWithNextRow(i);
			state.rowLayouts[i] = new RowLayout(table.Rows[i], keepWithNext);
		}
	}

	/// <summary> Calculate the horizontal position and the width of each cell </summary>
	private void CalculateCellPositions()
	{
		//  Evaluate start position of the table content
		if (collapseBorders == true)
		{
			//  shared borders: the content starts in the middle of the left border
			double x = borderGrid.verticalBorders[0, 0].HasValue ? borderGrid.verticalBorders[0, 0].Value.Width.Points : 0;
			// Only the resolved left border of the first row decides the offset, and only half of
			// it, because a shared line is centred on the column edge; a 2 pt left border puts the
			// content 1 pt in from the indentation.
			state.contentLeft = table.TableFormat.LeftIndentation.Points + x / 2;
		}
		else
		{
			state.contentLeft = table.TableFormat.LeftIndentation.Points + state.leftBorderWidth + cellSpacing;
		}

		// finally get horizontal offset and width of each cell
		foreach (CellInfo cellInfo in cellInfos.Values)
		{
			// Left edge = content start + widths of the columns before this one + spacing + own
			// left border; for startColumn 0, GetColumnsWidth(0, -1) returns 0.
			cellInfo.left = state.contentLeft + GetColumnsWidth(0, cellInfo.startColumn - 1) + cellSpacing + cellInfo.leftBorderWidth;
			// Spacing is taken off both sides of each cell, so with 100 pt columns, 2 pt spacing
			// and 1 pt borders the width is 100 - 4 - 1 - 1 = 94; the extra spanned columns are
			// then added whole.
			cellInfo.width = columnWidths[cellInfo.startColumn] - 2 * cellSpacing - cellInfo.leftBorderWidth - cellInfo.rightBorderWidth;
			if (cellInfo.columnSpan > 1)
				cellInfo.width += GetColumnsWidth(cellInfo.startColumn + 1, cellInfo.startColumn + cellInfo.columnSpan - 1);
		}
	}

	/// <summary> Create the cell information and get the cell borders. </summary>
	private void AddCellInfo(Cyledex.Documents.ObjectModel.Tables.TableCell cellItem, int rowIndex, int colIndex)
	{
		CellInfo cellinfo = new CellInfo(cellItem);
		cellInfos.Add(cellItem, cellinfo);
		cellinfo.startRow = rowIndex;
		cellinfo.startColumn = colIndex;
		cellinfo.rowSpan = cellItem.RowSpan;
		cellinfo.columnSpan = cellItem.ColumnSpan;
		cellinfo.cellFormat = Cyledex.Documents.ObjectModel.Format.CreateResolvedFormat<Cyledex.Documents.ObjectModel.Tables.TableCellFormat>(cellItem, Cyledex.Documents.ObjectModel.CharacterFormatResolveMode.Normal);
		var borders = cellinfo.cellFormat.Borders;
		// Border widths are filled only in separated mode; in collapsed mode they stay 0 and the
		// grid resolves which neighbour's border is drawn.
		if (borders.Left.IsVisible())
			cellinfo.leftBorder = borders.Left;
		if (borders.Top.IsVisible())
			cellinfo.topBorder = borders.Top;
		if (borders.Right.IsVisible())
			cellinfo.rightBorder = borders.Right;
		if (borders.Bottom.IsVisible())
			cellinfo.bottomBorder = borders.Bottom;

		if (collapseBorders == false)
		{
			cellinfo.leftBorderWidth = cellinfo.leftBorder != null ? cellinfo.leftBorder.Value.Width.Points : 0;
			cellinfo.topBorderWidth = cellinfo.topBorder != null ? cellinfo.topBorder.Value.Width.Points : 0;
			cellinfo.rightBorderWidth = cellinfo.rightBorder != null ? cellinfo.rightBorder.Value.Width.Points : 0;
			cellinfo.bottomBorderWidth = cellinfo.bottomBorder != null ? cellinfo.bottomBorder.Value.Width.Points : 0;
		}

		// A cell with no elements stores null, not an empty list.
		cellinfo.SetElements(CollectCellElements(cellItem));
	}

	/// <summary>Set the minimal row heights and copy them to the cells</summary>
	private void InitRowHeights()
	{
		//  first set the minimal row heights
		for (int i = 0; i < table.Rows.Count; i++)
		{
			RowLayout trowinfo = state.rowLayouts[i];
			// borderGrid is not null only in collapsed mode; the thickest line above the row
			// becomes its starting height, and a fixed height rule then overrides it.
			if (borderGrid != null)
				trowinfo.SetHeight(state.rowMinHeights[i]);
			if (trowinfo.GetRowFormat().Height.Rule != Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule.Auto)
				trowinfo.SetHeight(trowinfo.GetRowFormat().Height.Value.Points);
		}
		foreach (CellInfo cInfo in cellInfos.Values.ToList<CellInfo>())
		{
			cInfo.SetHeights(new double[cInfo.rowSpan]);
			for (int j = 0; j < cInfo.rowSpan; j++)
			{
				// Each cell keeps a copy of the minimal heights of every row it spans;
				// LimitContentHeight reads them to stop content at a row edge.
				cInfo.GetHeights()[j] = state.rowLayouts[j + cInfo.startRow].GetHeight();
			}
		}
	}

	/// <summary>Collect the paragraphs and tables that belong directly to the cell</summary>
	/// <param name="currentCell"></param>
	/// <returns></returns>
	private List<Cyledex.Documents.ObjectModel.Element> CollectCellElements(Cyledex.Documents.ObjectModel.Tables.TableCell currentCell)
	{
		if (currentCell.Elements.Count == 0)
			return null;

		List<Cyledex.Documents.ObjectModel.Element> elemstoprocess = new List<Cyledex.Documents.ObjectModel.Element>();
		Cyledex.Documents.ObjectModel.Element el = currentCell.Elements[0];
		while (el != null)
		{
			if (el is Cyledex.Documents.ObjectModel.Paragraph || el is Cyledex.Documents.ObjectModel.Tables.Table)
				elemstoprocess.Add(el);
			// Moves to the next paragraph or table whose nearest cell is still this cell; the
			// second predicate stops the walk as soon as it leaves the cell, so elements of nested
			// tables are not collected twice.
			el = el.FindNext(p => (p is Cyledex.Documents.ObjectModel.Paragraph || p is Cyledex.Documents.ObjectModel.Tables.Table) && p != el, p => p.FindAncestorOrSelf<Cyledex.Documents.ObjectModel.Tables.TableCell>() != currentCell, p => p is Cyledex.Documents.ObjectModel.Paragraph || p is Cyledex.Documents.ObjectModel.Tables.Table);
		}
		return elemstoprocess;
	}
	#endregion

	#region Splitting

	/// <summary>Splits the table and lays out its rows</summary>
	private void LayoutRows()
	{
		int rwCount = 0;
		// rwCount does not only increase: ApplyPendingBreak can set it back to an earlier row to
		// lay out again on a new node, so this is a while loop and not a for loop.
		while (rwCount < table.Rows.Count)
		{
			Cyledex.Documents.ObjectModel.Tables.TableRow rowData = table.Rows[rwCount];
			bool restartRow = false;
			int colIndex = 0;
			for (int cCount = 0; cCount < rowData.Cells.Count; cCount++)
			{
				Cyledex.Documents.ObjectModel.Tables.TableCell spCell = rowData.Cells[cCount];
				CellInfo colItem = cellInfos[spCell];
				// Cells with a single row are laid out first, so the row height is known before
				// cells spanning down are placed against it.
				if (colItem.rowSpan == 1)
				{
					SetArea(GetRowNode(rwCount));
					LayoutCell(spCell, rwCount, colIndex);
					if (GetController().IsRetryLayoutingRequired())
						return;

					//Check if the current cell is splitted
					if (pendingBreak != null)
					{
						// A split cell aborts the row; the layout from the break row on is
						// removed, and the row is restarted on the break node without
						// incrementing.
						ApplyPendingBreak(ref rwCount);
						restartRow = true;
						break;
					}
				}
				colIndex += spCell.ColumnSpan;
			}
			if (restartRow)
				continue;

			// Row heights must be known before the split and keep checks, which look at where the
			// row begins and ends.
			UpdateRowHeights(rwCount);

			// check if the row has to be moved to the next node
			if (CheckRowSplit(rwCount) || CheckKeepWithNextBreak(rwCount))
			{
				ApplyPendingBreak(ref rwCount);
				continue;
			}

			//Add the elements of the cell spanning vertically      
			colIndex = 0;
			for (int cCount = 0; cCount < rowData.Cells.Count; cCount++)
			{
				Cyledex.Documents.ObjectModel.Tables.TableCell spCell = rowData.Cells[cCount];
				CellInfo colItem = cellInfos[spCell];
				// Cells spanning several rows are laid out at their first row, after that row's
				// height is set, so LimitContentHeight can use it.
				if (colItem.rowSpan > 1)
				{
					SetArea(GetRowNode(rwCount));
					LayoutCell(spCell, rwCount, colIndex);
					if (GetController().IsRetryLayoutingRequired())
						return;
					//Check if the current RowSpan cell is splitted
					if (pendingBreak != null)
					{
						ApplyPendingBreak(ref rwCount);
						restartRow = true;
						break;
					}
				}
				colIndex += spCell.ColumnSpan;
			}
			if (restartRow)
				continue;
			rwCount++;
		}

		// Draw the column borders
		FinishSegments();
	}

	/// <summary>Get the table segment for the node, or create a new one at the current position</summary>
	private TableSegment GetOrCreateSegment(LayoutNode page)
	{
		// Segments are keyed by node; at most one segment exists for each node.
		for (int trCount = 0; trCount < segments.Count; trCount++)
			if (segments[trCount].GetArea() == page)
				return segments[trCount];

		// create new table segment 
		SegmentFrame topz = null;
		if (collapseBorders == false)
			topz = new SegmentFrame(table, GetArea(), 0, GetArea().GetCurrentY(), 0, 0, state.leftBorder, state.topBorder, state.rightBorder, state.bottomBorder);
		// The first row's content starts below the current node position, the table top border
		// width (0 in collapsed mode) and one cell spacing.
		double schx = GetArea().GetCurrentY() + state.topBorderWidth + cellSpacing;
		TableSegment newItem = new TableSegment(table, GetArea(), state.contentLeft, schx, topz);
		segments.Add(newItem);
		return newItem;
	}

	/// <summary>Calculate the height of the row in each segment</summary>
	private void UpdateRowHeights(int rwCount)
	{
		int startIndex;
		// Scanning starts at the segment of the row's node; earlier segments cannot hold the row.
		// A row with no node yet starts at the first segment.
		if (rowNodes.ContainsKey(rwCount))
			startIndex = segments.IndexOf(FindSegment(rowNodes[rwCount]));
		else
			startIndex = 0;

		RowLayout tri = state.rowLayouts[rwCount];
		for (int tr = startIndex; tr < segments.Count; tr++)
		{
			TableSegment thisTableGraph = segments[tr];
			double height = 0;
			for (int cCount = 0; cCount < thisTableGraph.GetCells().Count; cCount++)
			{
				CellFragment lbp = thisTableGraph.GetCells()[cCount];
				// Only fragments whose span ends at this row set its height; a cell spanning down
				// is placed in full at its last row.
				if (lbp.GetStartRow() + lbp.GetRowSpan() - 1 == rwCount)
				{
					// Content height plus vertical padding; for a spanning cell the heights of the
					// rows above its last row are taken off, leaving only what this row must hold.
					double colHeight = lbp.GetVerticalExtent() + lbp.GetVerticalPadding();
					if (height < colHeight)
					{
						height = colHeight;
						//Adjust the height by reducing the rows under the current column which spans vertically
						if (lbp.GetRowSpan() > 1)
							height -= GetRowsHeight(thisTableGraph, lbp.GetStartRow(), lbp.GetStartRow() + lbp.GetRowSpan() - 2);
					}
				}
			}

			// In collapsed mode a row with content gets the top line thickness added once,
			// matching the increase given to the cell in DistributeCellContent.
			if (collapseBorders == true && height > 0 && height < state.rowMinHeights[rwCount])
				height += state.rowMinHeights[rwCount];

			thisTableGraph.GetRowHeights()[rwCount] = height;

			// An AtLeast height only raises the measured height; an Exact height replaces it, even
			// when the content is taller.
			if (tri.GetRowFormat().Height.Rule == Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule.AtLeast)
			{
				if (thisTableGraph.GetRowHeights()[rwCount] < tri.GetHeight())
					thisTableGraph.GetRowHeights()[rwCount] = tri.GetHeight();
			}
			else if (tri.GetRowFormat().Height.Rule == Cyledex.Documents.ObjectModel.Tables.TableRowHeightRule.Exact)
				thisTableGraph.GetRowHeights()[rwCount] = tri.GetHeight();

			//if the height of the cell is empty then all the other segments will be empty as well
			if (height == 0)
				return;
		}
	}

	/// <summary>Complete each segment: missing cell fragments, cell heights, size, borders and background</summary>
	private void FinishSegments()
	{
		foreach (TableSegment item in segments)
		{
			// Rows with a height of 0 are not in this segment; the first and last rows with height
			// bound the fragments created and sized below.
			int[] rows = item.GetRowHeights().Where(p => p.Value > 0).Select(p => p.Key).ToArray();
			int rowBegin = rows[0];
			int rowEnd = rows[rows.Length - 1];
			CreateMissingCellFragments(item, rowBegin, rowEnd);
			ApplyCellHeights(item, rowBegin, rowEnd);
			// Every segment is as wide as all columns and as tall as every row height it stores;
			// rows of other segments are 0 there.
			item.SetHorizontalExtent(GetColumnsWidth(0, table.Columns.Count - 1));
			item.SetVerticalExtent(GetRowsHeight(item, 0, table.Rows.Count - 1));
			if (collapseBorders)
				BuildBorderLines(item);  // build cell borders 
			else
			{
				// set table background
				SegmentFrame tempBack = item.GetFrame();
				// In separated mode the table frame is grown by one spacing on every side around
				// the cells.
				tempBack.SetOffsetX(item.GetOffsetX() - cellSpacing);
				tempBack.SetOffsetY(item.GetOffsetY() - cellSpacing);
				tempBack.SetHorizontalExtent(item.GetHorizontalExtent() + 2 * cellSpacing);
				tempBack.SetVerticalExtent(item.GetVerticalExtent() + 2 * cellSpacing);
			}

			// The node position moves past this segment so content that follows starts below the
			// table part.
			item.GetArea().SetCurrentY(item.GetOffsetY() + item.GetVerticalExtent());

			// calculate the position of the next table part. 
			if (collapseBorders == true)
			{
				int lastRow = item.GetRowHeights().Last(p => p.Value > 0).Key;
				LayoutNode page = item.GetArea();
				// Adds the thickness of the line under the last row; rowMinHeights has Rows.Count
				// + 1 entries, so the line index lastRow + 1 is always in range.
				page.SetCurrentY(page.GetCurrentY() + state.rowMinHeights[lastRow + 1]);
			}
			else
			{
				LayoutNode page = item.GetArea();
				page.SetCurrentY(page.GetCurrentY() + state.bottomBorderWidth);
			}
		}
	}

	/// <summary> Create the fragments of the cells that have no fragment in the segment yet</summary>
	private void CreateMissingCellFragments(TableSegment thisCurrentTable, int rowBegin, int rowEnd)
	{
		for (int row = rowBegin; row <= rowEnd; row++)
		{
			for (int column = 0; column < table.Columns.Count; )
			{
				// Finds the cell covering this row and column; a spanning cell found from a later
				// row is the same CellInfo, so a fragment is made only once.
				CellInfo col = cellInfos.Values.SingleOrDefault(ac => ac.startColumn == column && ac.startRow <= row && ac.startRow + ac.rowSpan - 1 >= row);

				if (col != null)
				{
					// A cell that has content on another node only gets an empty fragment here, so
					// its background and borders still cover the row in this segment.
					CellFragment panel = thisCurrentTable.GetCells().SingleOrDefault(p => p.GetElement() == col.cell);

					if (panel == null)
					{
						double schy = GetRowTop(thisCurrentTable, col.startRow) + col.topBorderWidth;
						SegmentFrame overlap = null;
						if (collapseBorders == false)
							overlap = new SegmentFrame(col.cell, thisCurrentTable.GetArea(), col.left, schy, col.width, 0, col.leftBorder, col.topBorder, col.rightBorder, col.bottomBorder);
						panel = new CellFragment(col.cell, thisCurrentTable.GetArea(),
						  col.left, schy, col.width, col.startRow, col.startColumn, col.rowSpan, col.columnSpan, null, state.tableFormat, col.cellFormat, overlap);
						panel.SetHorizontalPadding(2 * cellSpacing + col.leftBorderWidth + col.rightBorderWidth); // horizontal padding (left + right) 
						panel.SetVerticalPadding(2 * cellSpacing + col.topBorderWidth + col.bottomBorderWidth); // vertical padding (top + bottom)
						thisCurrentTable.GetCells().Add(panel);
					}
				}
				// col is never null here, since every row and column is covered by a cell after
				// Prepare; the step jumps over the whole column span.
				column += col.columnSpan;
			}
		}
	}

	/// <summary> To each cell in the segment set the height relative to its row span and align its content vertically</summary>
	private void ApplyCellHeights(TableSegment thisCurrentTable, int rowBegin, int rowEnd)
	{
		for (int i = rowBegin; i <= rowEnd; i++)
		{
			for (int x = 0; x < thisCurrentTable.GetCells().Count; x++)
			{
				CellFragment paraElement = thisCurrentTable.GetCells()[x];
				//Check if the current cell ends at this row or goes on past the last row of the segment so we should set the height
				if (paraElement.GetStartRow() + paraElement.GetRowSpan() - 1 == i || (paraElement.GetStartRow() + paraElement.GetRowSpan() - 1 > i && i == rowEnd))
				{
					if (paraElement.GetRowSpan() == 1)
						paraElement.SetVerticalExtent(thisCurrentTable.GetRowHeights()[i] - paraElement.GetVerticalPadding());//Set the entire row height, if the cell don`t span vertically
					else
						paraElement.SetVerticalExtent(GetRowsHeight(thisCurrentTable, paraElement.GetStartRow(), paraElement.GetStartRow() + paraElement.GetRowSpan() - 1) - paraElement.GetVerticalPadding());

					if (collapseBorders == false)
						paraElement.GetFrame().SetVerticalExtent(paraElement.GetVerticalExtent()); // the cell frame follows the cell height
					CellInfo forPadd = GetCellInfo(paraElement.GetStartRow(), paraElement.GetStartColumn());

					if (paraElement.GetContent() != null)
					{
						if (forPadd.cellFormat.VerticalAlignment == Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Center)
						{
							TextBoxElement panelGraph = paraElement.GetContent();
							// Centered content moves down by half of the free height; with a 60 pt
							// cell and 20 pt content it moves 20 pt.
							panelGraph.SetTop(panelGraph.GetTop() + (paraElement.GetVerticalExtent() - paraElement.GetContent().GetCurrentY()) / 2);
						}
						else if (forPadd.cellFormat.VerticalAlignment == Cyledex.Documents.ObjectModel.Tables.TableCellVerticalAlignment.Bottom)
						{
							TextBoxElement panelGraph = paraElement.GetContent();
							panelGraph.SetTop(panelGraph.GetTop() + (paraElement.GetVerticalExtent() - paraElement.GetContent().GetCurrentY()));
						}
					}
				}
			}
		}
	}

	/// <summary> Build the border lines of the segment from the resolved cell borders</summary>
	private void BuildBorderLines(TableSegment thisCurrentTable)
	{
		BorderGrid borders = borderGrid;
		var rowKeys = thisCurrentTable.GetRowHeights().Where(p => p.Value > 0).Select(p => p.Key);
		int[] rows = rowKeys.ToArray<int>();
		int firstRow = rows[0];
		int lastRow = rows[rows.Length - 1];
		// One horizontal line above each row and one below the last, so n rows give n + 1 lines
		// and n + 1 columns give n + 2 vertical lines.
		int numLines = lastRow - firstRow + 2; // horizontal border lines of the rows in the segment
		int numCols = table.Columns.Count + 1; // vertical border lines

		Cyledex.Documents.ObjectModel.Border?[,] verticalBorders = new Cyledex.Documents.ObjectModel.Border?[numLines - 1, numCols]; // vertical border pieces between two horizontal lines
		Cyledex.Documents.ObjectModel.Border?[,] horizontalBorders = new Cyledex.Documents.ObjectModel.Border?[numLines, numCols - 1]; // horizontal border pieces between two vertical lines
		// shifts at each junction to accommodate for uneven border widths
		double[,] endShifts = new double[numLines, numCols];
		double[,] startShifts = new double[numLines, numCols];
		double[,] verticalShifts = new double[numLines, numCols];

		for (int rw = 0; rw < numLines; rw++)
		{
			int lineRow = firstRow + rw;
			for (int cl = 0; cl < numCols; cl++)
			{
				Cyledex.Documents.ObjectModel.Border? leftBorder = null;
				Cyledex.Documents.ObjectModel.Border? topBorder = null;
				Cyledex.Documents.ObjectModel.Border? rightBorder = null;
				Cyledex.Documents.ObjectModel.Border? bottomBorder = null;

				if (cl > 0)  // not first column
				{
					// A segment that starts inside a merged cell has no line at its top edge; the
					// nearest resolved line above is drawn so the cell closes on the new page.
					if (rw == 0 && !borders.horizontalEdgeFlags[lineRow, cl - 1]) // line inside a merged cell: take the nearest border line above
					{
						int prevRow = lineRow - 1;
						for ( ; prevRow >= 0; prevRow--)
						{
							if (borders.horizontalEdgeFlags[prevRow, cl - 1])
							{
								leftBorder = borders.horizontalBorders[prevRow, cl - 1];
								break;
							}
						}
						if (prevRow < 0)
							throw new Exception(string.Format(StringTable.azt(-527945200), cl));
					}
					else if (rw == numLines - 1 && !borders.horizontalEdgeFlags[lineRow, cl - 1]) // line inside a merged cell: take the nearest border line below
					{
						int nextRow = lineRow + 1;
						// nextRow can reach Rows.Count, the line under the last row, which exists
						// because the grid has Rows.Count + 1 lines.
						for ( ; nextRow <= table.Rows.Count; nextRow++)
						{
							if (borders.horizontalEdgeFlags[nextRow, cl - 1])
							{
								leftBorder = borders.horizontalBorders[nextRow, cl - 1];
								break;
							}
						}
						if (nextRow > table.Rows.Count)
							throw new Exception(string.Format(StringTable.azt(-527945046), cl));
					}
					else
						leftBorder = borders.horizontalBorders[lineRow, cl - 1];
					horizontalBorders[rw, cl - 1] = leftBorder;
				}

				if (rw > 0)  // not first line
				{
					topBorder = borders.verticalBorders[lineRow - 1, cl];
					verticalBorders[rw - 1, cl] = topBorder;
				}
				if (cl < table.Columns.Count)    // not last column
				{
					if (rw == 0 && !borders.horizontalEdgeFlags[lineRow, cl]) // line inside a merged cell: take the nearest border line above
					{
						int prevRow = lineRow - 1;
						for ( ; prevRow >= 0; prevRow--)
						{
							if (borders.horizontalEdgeFlags[prevRow, cl])
							{
								rightBorder = borders.horizontalBorders[prevRow, cl];
								break;
							}
						}
						if (prevRow < 0)
							throw new Exception(string.Format(StringTable.azt(-527945200), cl));
					}
					else if (rw == numLines - 1 && !borders.horizontalEdgeFlags[lineRow, cl]) // line inside a merged cell: take the nearest border line below
					{
						int nextRow = lineRow + 1;
						for ( ; nextRow <= table.Rows.Count; nextRow++)
						{
							if (borders.horizontalEdgeFlags[nextRow, cl])
							{
								rightBorder = borders.horizontalBorders[nextRow, cl];
								break;
							}
						}
						if (nextRow > table.Rows.Count)
							throw new Exception(string.Format(StringTable.azt(-527945046), cl));
					}
					else
						rightBorder = borders.horizontalBorders[lineRow, cl];

					horizontalBorders[rw, cl] = rightBorder;
				}
				if (rw < numLines - 1)  //not last line
				{
					bottomBorder = borders.verticalBorders[lineRow, cl];
					verticalBorders[rw, cl] = bottomBorder;
				}

				double leftWidth = leftBorder.HasValue ? leftBorder.Value.Width.Points : 0;
				double topWidth = topBorder.HasValue ? topBorder.Value.Width.Points : 0;
				double rightWidth = rightBorder.HasValue ? rightBorder.Value.Width.Points : 0;
				double bottomWidth = bottomBorder.HasValue ? bottomBorder.Value.Width.Points : 0;

				// At a junction with a horizontal line, the vertical line is moved down by the
				// thicker horizontal width and the horizontal pieces are shifted by half the
				// vertical width so they meet without overlap.
				if (leftBorder.HasValue || rightBorder.HasValue)
				{
					// Both the vertical piece above and the one below count, so the thicker one
					// decides the width of the gap.
					double vWidth = bottomWidth > topWidth ? bottomWidth : topWidth;   // width of the vertical line at the junction
					if (leftWidth > rightWidth)
					{
						endShifts[rw, cl] = -(vWidth / 2);
						startShifts[rw, cl] = vWidth / 2;
						verticalShifts[rw, cl] = leftWidth;
					}
					else
					{
						endShifts[rw, cl] = vWidth / 2;
						startShifts[rw, cl] = -(vWidth / 2);
						verticalShifts[rw, cl] = rightWidth;
					}
				}
				else
					verticalShifts[rw, cl] = 0;
			}
		}
		double rowTop = thisCurrentTable.GetOffsetY();

		double columnLeft;

		for (int rw = 0; rw < numLines; rw++)
		{
			int thisRow = firstRow + rw;
			double rowHeight = 0;
			if (thisRow <= lastRow)
				rowHeight = thisCurrentTable.GetRowHeights()[thisRow];
			columnLeft = thisCurrentTable.GetOffsetX();
			for (int cl = 0; cl < numCols; cl++)
			{
				if (cl < numCols - 1)
				{
					Cyledex.Documents.ObjectModel.Border? thisBorder = horizontalBorders[rw, cl];
					if (thisBorder.HasValue)
					{
						// The piece runs the column width, minus the shift at its start and the
						// shift at the junction to its right.
						double length = columnWidths[cl] - startShifts[rw, cl] - endShifts[rw, cl + 1];
						double thickness = thisBorder.Value.Width.Points;
						BorderLine horizontalStroke = new BorderLine(table, thisCurrentTable.GetArea(), columnLeft + startShifts[rw, cl], rowTop, length, thickness, thisBorder.Value);
						thisCurrentTable.GetBorderLines().Add(horizontalStroke);
					}
				}
				if (rw < numLines - 1)
				{
					Cyledex.Documents.ObjectModel.Border? thisBorder = verticalBorders[rw, cl];
					if (thisBorder.HasValue)
					{
						double thickness = thisBorder.Value.Width.Points;
						double length = rowHeight - verticalShifts[rw, cl];
						// Vertical lines are centred on the column edge, half their thickness on
						// each side.
						BorderLine verticalStroke = new BorderLine(table, thisCurrentTable.GetArea(), columnLeft - thickness / 2, rowTop + verticalShifts[rw, cl], thickness, length, thisBorder.Value);
						thisCurrentTable.GetBorderLines().Add(verticalStroke);
					}
				}
				if (cl < numCols - 1)
					columnLeft += columnWidths[cl];
			}
			rowTop += rowHeight;
		}
	}

	/// <summary>
	/// Resolves the node for the specified row and uses a new node where the row has to start on one.
	/// </summary>
	/// <param name="tableRowIndex">Index of the table row.</param>
	/// <returns></returns>
	private LayoutNode GetRowNode(int tableRowIndex)
	{
		// only get the node, if it has not been determined yet.
		if (!rowNodes.TryGetValue(tableRowIndex, out LayoutNode tableVAnchor))
		{
			// Row 0 always starts where the table starts; later rows start on the first node that
			// already shows them, or failing that the last node of the row before.
			if (tableRowIndex == 0)
				tableVAnchor = startNode;
			else
			{
				tableVAnchor = FindFirstAreaWithRow(tableRowIndex);
				if (tableVAnchor == null)
					tableVAnchor = FindLastAreaWithRow(tableRowIndex - 1);
				if (tableVAnchor == null)
					throw new Exception(string.Format(StringTable.azt(-527944833), tableRowIndex));
			}
			// The first row of a trailing keep-with-next chain is moved to a new node taken from
			// the current one.
			if (forcedBreakRow == tableRowIndex)
				tableVAnchor = GetFlow().MoveToNextArea(GetArea());

			// add row node to dictionary
			rowNodes.Add(tableRowIndex, tableVAnchor);
		}
		return tableVAnchor;
	}

	/// <summary>Undo the layout from the break row on and continue it on the break node</summary>
	private void ApplyPendingBreak(ref int rwCount)
	{
		// A break row of -1 keeps rwCount and only restarts the current row on the break node.
		if (pendingBreak.GetBreakRow() > (-1))
			rwCount = pendingBreak.GetBreakRow();

		for (int trCount = segments.Count - 1; trCount >= 0; trCount--)
		{
			TableSegment thisTableGraph = segments[trCount];
			// All row heights and fragments from the break row on are cleared from every segment, and
			// emptied segments are dropped, so the rows can be laid out again from scratch.
			foreach (int row in thisTableGraph.GetRowHeights().Keys.ToList())
				if (row >= rwCount)
					thisTableGraph.GetRowHeights()[row] = 0;
			for (int colCount = thisTableGraph.GetCells().Count - 1; colCount >= 0; colCount--)
			{
				CellFragment pairtem = thisTableGraph.GetCells()[colCount];
				if (pairtem.GetStartRow() >= rwCount)
				{
					thisTableGraph.GetCells().RemoveAt(colCount);
					// The cell's fragment map is cleared as well, so a new layout does not find
					// stale fragments.
					cellInfos[(Cyledex.Documents.ObjectModel.Tables.TableCell)pairtem.GetElement()].fragments.Clear();
				}
			}
			if (thisTableGraph.GetCells().Count == 0)
				segments.RemoveAt(trCount);
		}

		rowNodes[rwCount] = pendingBreak.GetBreakArea();

		//Clear the nodes of the following rows because they have to be recalculated
		for (int colCount = rwCount + 1; colCount < state.rowLayouts.Length; colCount++)
		{
			if (rowNodes.ContainsKey(colCount))
				rowNodes.Remove(colCount);
		}
		pendingBreak = null;
	}
	#endregion

	#region Additional methods
	private CellInfo GetCellInfo(int rowIndex, int colIndex)
	{
		CellInfo result = null;
		// Returns the cell whose span covers the position; the exception means the grid has a
		// hole.
		foreach (CellInfo mapItem in cellInfos.Values)
			if (rowIndex >= mapItem.startRow && rowIndex <= mapItem.startRow + mapItem.rowSpan - 1 && colIndex >= mapItem.startColumn && colIndex <= mapItem.startColumn + mapItem.columnSpan - 1)
			{
				result = mapItem;
				break;
			}

		if (result == null)
			throw new Exception(string.Format(StringTable.azt(-527944903), rowIndex, colIndex));
		return result;
	}

	public LayoutNode FindFirstAreaWithRow(int tableRow)
	{
		for (int i = 0; i < segments.Count; i++)
			if (segments[i].GetRowHeight(tableRow) > 0)
				return segments[i].GetArea();
		return null;
	}

	public LayoutNode FindLastAreaWithRow(int itemNum)
	{
		for (int i = segments.Count - 1; i >= 0; i--)
			if (segments[i].GetRowHeight(itemNum) > 0)
				return segments[i].GetArea();
		return null;
	}

	/// <summary>Lay out the cell content with the cell background and elements pushed and distribute the result to the cell fragments</summary>
	private void LayoutCell(Cyledex.Documents.ObjectModel.Tables.TableCell spCell, int rwCount, int colIndex)
	{
		// set new cell background for rendering
		Cyledex.Documents.ObjectModel.Brush tempBrush = cellInfos[spCell].cellFormat.Background;
		bool pushAuxBrush = false;
		if (tempBrush is Cyledex.Documents.ObjectModel.SolidColorBrush)
		{
			if (((Cyledex.Documents.ObjectModel.SolidColorBrush)tempBrush).Color.IsTransparent() == false)
			{
				GetContext().GetBackgroundStack().Push(((Cyledex.Documents.ObjectModel.SolidColorBrush)tempBrush).Color);
				pushAuxBrush = true;
			}
		}
		// The cell background and elements are pushed for the content layout and popped after it,
		// in reverse order.
		GetContext().GetContainerStack().Push(cellInfos[spCell].GetElements());

		// get cell content size and evaluate how many elements fit on the node
		TextBoxElement tableStackPanel = LayoutCellContent(spCell, rwCount, colIndex);
		Dictionary<SectionPage, List<ChildItem>> resultElements = GetContext().GetDocumentLayout().LayoutElements(spCell.Elements, tableStackPanel);

		// restore current cell background
		GetContext().GetContainerStack().Pop();
		if (pushAuxBrush)
			GetContext().GetBackgroundStack().Pop();

		// The check runs after the pops, so the stacks stay balanced when the layout stops.
		if (GetController().IsRetryLayoutingRequired())
			return;

		List<ChildItem> lista = resultElements.Values.SelectMany<List<ChildItem>, ChildItem>(e => e).ToList<ChildItem>();

		// set each cell height & distribute its content to the fragments of the corresponding nodes
		DistributeCellContent(spCell, lista);
	}

	/// <summary>
	/// Lays out the cell content and creates a cell fragment for each node it is placed on.
	/// </summary>
	/// <param name="spCell"></param>
	/// <param name="rwCount"></param>
	/// <param name="colind"></param>
	/// <returns></returns>
	private TextBoxElement LayoutCellContent(Cyledex.Documents.ObjectModel.Tables.TableCell spCell, int rwCount, int colind)
	{
		CellInfo cinfo = cellInfos[spCell];

		// The content width is the cell width minus left and right padding.
		double width = cinfo.width - cinfo.cellFormat.Padding.Left.Points - cinfo.cellFormat.Padding.Right.Points;
		//Splitting the content to elements relative to the available width 
		CellContentLayouter rspn = new CellContentLayouter(GetContext(), GetArea().GetOwner(), spCell, width, delegate (CellLayoutContext constructEventArg)
		{
			Cyledex.Documents.ObjectModel.Tables.TableCell cell = constructEventArg.GetCell();
			CellInfo info = cellInfos[cell];
			Cyledex.Documents.ObjectModel.Tables.TableCellFormat cellFormat = info.cellFormat;
			// The callback runs once for each node the content reaches; each call creates a new
			// fragment and, if needed, a segment there.
			SetArea(constructEventArg.GetContent().GetParent());
			TableSegment tableItem = GetOrCreateSegment(GetArea());  // get segment for current node (create if it doesn't exist)
			double schy = GetRowTop(tableItem, info.startRow) + info.topBorderWidth;
			TextBoxElement yq = constructEventArg.GetContent();
			// In collapsed mode the content starts below the line above the row, whose thickness
			// is the row's minimal height.
			double topLineWidth = collapseBorders ? state.rowMinHeights[info.startRow] : 0;
			yq.SetLeft(info.left + info.cellFormat.Padding.Left.Points);
			yq.SetTop(schy + info.cellFormat.Padding.Top.Points + topLineWidth);
			// The available height runs from the cell top down to the node's limit, less border,
			// padding and the top line.
			yq.SetHeight(GetArea().GetHeight() - schy - info.bottomBorderWidth - info.cellFormat.Padding.Top.Points - info.cellFormat.Padding.Bottom.Points - topLineWidth);
			LimitContentHeight(info, yq);
			SegmentFrame frame = null;
			if (collapseBorders == false) frame = new SegmentFrame(cell, GetArea(), info.left, schy, info.width, 0, info.leftBorder, info.topBorder, info.rightBorder, info.bottomBorder);
			CellFragment panel = new CellFragment(cell, GetArea(),
			  info.left, schy, info.width,
			  info.startRow, info.startColumn, cell.RowSpan, cell.ColumnSpan, yq, state.tableFormat, cellFormat, frame);
			panel.SetHorizontalPadding(2 * cellSpacing + info.leftBorderWidth + info.rightBorderWidth);
			panel.SetVerticalPadding(2 * cellSpacing + info.topBorderWidth + info.bottomBorderWidth);
			info.fragments.Add(yq, panel);  // add panel to the list
			tableItem.GetCells().Add(panel);
		});
		return rspn.CreateFirstArea(GetArea());
	}

	/// <summary>Iterate the elements and set the cell height</summary>
	private void DistributeCellContent(Cyledex.Documents.ObjectModel.Tables.TableCell spCell, List<ChildItem> model)
	{
		CellInfo cinfo = cellInfos[spCell];
		for (int trCount = 0; trCount < model.Count; trCount++)
		{
			CellFragment graphEl = cinfo.fragments[model[trCount].GetArea() as TextBoxElement];
			if (graphEl.GetItems() == null)
				graphEl.SetItems(new List<ChildItem>());
			graphEl.GetItems().Add(model[trCount]);
		}

		List<CellFragment> spliited = cinfo.fragments.Values.ToList<CellFragment>();
		// nothing was placed into the first fragment: continue the row on the next node
		if (spliited.Count > 1 && spliited[0].GetItems() == null)
		{
			LayoutNode page = spliited[1].GetArea();
			pendingBreak = new PendingBreak(-1, page);
		}
		else
		{
			for (int i = 0; i < spliited.Count; i++)
			{
				CellFragment spEl = spliited[i];
				// The fragment height is content height plus top and bottom padding, and in
				// collapsed mode the top line as well.
				spEl.SetVerticalExtent(spEl.GetContentHeight() + cinfo.cellFormat.Padding.Top.Points + cinfo.cellFormat.Padding.Bottom.Points); // add top padding and bottom padding

				if (collapseBorders)
					spEl.SetVerticalExtent(spEl.GetVerticalExtent() + state.rowMinHeights[cinfo.startRow]); // add the width of the top border line

				if (collapseBorders == false)
					spEl.GetFrame().SetVerticalExtent(spEl.GetVerticalExtent());  // the cell frame follows the cell height
			}
		}
	}
	#endregion

	#region Helping methods
	/// <summary>Top of the given row within the segment</summary>
	private double GetRowTop(TableSegment thisCurrentTable, int rowBegin)
	{
		// The row top is segment top + spacing + heights of earlier rows in this segment; rows
		// absent from it count 0.
		return thisCurrentTable.GetOffsetY() + cellSpacing + GetRowsHeight(thisCurrentTable, 0, rowBegin - 1);
	}

	private void LimitContentHeight(CellInfo cinfo, TextBoxElement el)
	{
		if (cinfo.rowSpan == 1)
		{
			// A single-row cell whose row is taller than the space left gets no space on this
			// node, so it moves on whole.
			if (state.rowLayouts[cinfo.startRow].GetHeight() > el.GetHeight())
				el.SetHeight(0);
		}
		else
		{
			double col_y;
			// A spanning cell is cut at the last row edge that still fits, so a part never ends
			// inside a row.
			if (FindSegment(el.GetParent()).GetRowHeights().TryGetValue(cinfo.startRow, out col_y))
			{
				double len = col_y;
				for (int i = 1; i < cinfo.GetHeights().Length; i++)
				{
					if (len + cinfo.GetHeights()[i] > el.GetHeight())
					{ el.SetHeight(len); break; }
					len += cinfo.GetHeights()[i];
				}
			}
		}
	}

	/// <summary>Sum of the heights of the given rows in the segment; missing rows are added with zero height</summary>
	private double GetRowsHeight(TableSegment thisCurrentTable, int rowBegin, int rowEnd)
	{
		double tlen = 0;
		for (int rc = rowBegin; rc <= rowEnd; rc++)
		{
			double tmplen;
			// Missing rows are added with height 0, so reading heights fills the segment's row
			// map.
			if (thisCurrentTable.GetRowHeights().TryGetValue(rc, out tmplen) == false)
			{
				tmplen = 0;
				thisCurrentTable.GetRowHeights().Add(rc, tmplen);
			}
			tlen += tmplen;
		}
		return tlen;
	}
	/// <summary>Total width of the given columns</summary>
	private double GetColumnsWidth(int columnBegin, int columnEnd)
	{
		double arrLength = 0;
		for (int i = columnBegin; i <= columnEnd; i++)
			arrLength += columnWidths[i];
		return arrLength;
	}

	private TableSegment FindSegment(LayoutNode page)
	{
		for (int i = 0; i < segments.Count; i++)
			if (segments[i].GetArea() == page)
				return segments[i];
		return null;
	}

	/// <summary>Build cell border priority tables and get the adjacent borders</summary>
	private void BuildBorderGrid()
	{

		// Conflict table to resolve border width and alignment
		state.rowMinHeights = new double[table.Rows.Count + 1];

		BorderGrid conflictTable = borderGrid = new BorderGrid();
		// Vertical edges: one per row, one more than columns. Horizontal edges: one per column,
		// one more than rows.
		conflictTable.verticalEdgeFlags = new bool[table.Rows.Count, table.Columns.Count + 1];
		conflictTable.horizontalEdgeFlags = new bool[table.Rows.Count + 1, table.Columns.Count];
		conflictTable.verticalBorders = new Cyledex.Documents.ObjectModel.Border?[table.Rows.Count, table.Columns.Count + 1];
		conflictTable.horizontalBorders = new Cyledex.Documents.ObjectModel.Border?[table.Rows.Count + 1, table.Columns.Count];

		int x;
		int y;

		for (x = 0; x <= table.Rows.Count; x++)
		{
			//  rows
			for (y = 0; y <= table.Columns.Count; y++)
			{
				//  columns
				if (y < table.Columns.Count)
				{
					//  columns top/bottom borders
					conflictTable.horizontalEdgeFlags[x, y] = true;
					if (x == 0)
						//  top table borders
						conflictTable.horizontalBorders[x, y] = GetCellInfo(x, y).topBorder;
					else if (x == table.Rows.Count)
						//  bottom table borders
						conflictTable.horizontalBorders[x, y] = GetCellInfo(x - 1, y).bottomBorder;
					else
						conflictTable.horizontalBorders[x, y] = ResolveBorder(x - 1, y, x, y, out conflictTable.horizontalEdgeFlags[x, y]);
					// The thickest resolved line above each row becomes that row's minimal height,
					// used as the top line space.
					if (conflictTable.horizontalBorders[x, y] != null && conflictTable.horizontalBorders[x, y].Value.Width.Points > state.rowMinHeights[x])
						state.rowMinHeights[x] = conflictTable.horizontalBorders[x, y].Value.Width.Points;
				}
				if (x < table.Rows.Count)
				{
					//  rows right/left borders
					conflictTable.verticalEdgeFlags[x, y] = true;
					if (y == 0)
						//  left table borders
						conflictTable.verticalBorders[x, y] = GetCellInfo(x, y).leftBorder;
					else if (y == table.Columns.Count)
						//  right table borders
						conflictTable.verticalBorders[x, y] = GetCellInfo(x, y - 1).rightBorder;
					else
						conflictTable.verticalBorders[x, y] = ResolveBorder(x, y - 1, x, y, out conflictTable.verticalEdgeFlags[x, y]);
				}
			}
		}
	}

	private Cyledex.Documents.ObjectModel.Border? ResolveBorder(int tr1, int tc1, int tr2, int tc2, out bool isEdge)
	{
		Cyledex.Documents.ObjectModel.Border? result;
		CellInfo cell1 = GetCellInfo(tr1, tc1);
		CellInfo cell2 = GetCellInfo(tr2, tc2);
		// Two positions inside the same merged cell have no edge between them; the false flag
		// tells BuildBorderLines to look for a line above or below.
		if (cell1 == cell2)
		{
			//  both positions belong to the same merged cell: no border between them
			isEdge = false;
			return null;
		}
		Cyledex.Documents.ObjectModel.Border? normalBorder;
		Cyledex.Documents.ObjectModel.Border? otherBorder;
		if (tr1 == tr2 && tc1 == tc2 - 1)
		{
			//  horizontal
			normalBorder = cell1.rightBorder;
			otherBorder = cell2.leftBorder;
		}
		else if (tr1 == tr2 && tc1 == tc2 + 1)
		{
			//  horizontal
			normalBorder = cell1.leftBorder;
			otherBorder = cell2.rightBorder;
		}
		else if (tr1 == tr2 - 1 && tc1 == tc2)
		{
			//  vertical
			normalBorder = cell1.bottomBorder;
			otherBorder = cell2.topBorder;
		}
		else if (tr1 == tr2 + 1 && tc1 == tc2)
		{
			//  vertical
			normalBorder = cell1.topBorder;
			otherBorder = cell2.bottomBorder;
		}
		else
		{
			throw new Exception(string.Format(StringTable.azt(-527944708), tr1, tc1, tr2, tc2));
		}
		if (normalBorder == null)
		{
			result = otherBorder;
		}
		else if (otherBorder == null)
		{
			result = normalBorder;
		}
		else
		{
			if (normalBorder == otherBorder)
			{
				//  both same
				result = normalBorder;
			}
			else if (normalBorder.Value.Style < otherBorder.Value.Style)
			{
				result = normalBorder;
			}
			else if (normalBorder.Value.Style > otherBorder.Value.Style)
			{
				result = otherBorder;
			}
			else if (normalBorder.Value.Width.Points > otherBorder.Value.Width.Points)
			{
				result = normalBorder;
			}
			else if (normalBorder.Value.Width.Points < otherBorder.Value.Width.Points)
			{
				result = otherBorder;
			}
			else if ((normalBorder.Value.Color.R + normalBorder.Value.Color.B + 2 * normalBorder.Value.Color.G) < 
				(otherBorder.Value.Color.R + otherBorder.Value.Color.B + 2 * otherBorder.Value.Color.G))
			{
				result = normalBorder;
			}
			else if ((normalBorder.Value.Color.R + normalBorder.Value.Color.B + 2 * normalBorder.Value.Color.G) > (otherBorder.Value.Color.R + otherBorder.Value.Color.B + 2 * otherBorder.Value.Color.G))
			{
				result = otherBorder;
			}
			else
			{
				result = normalBorder;
			}
		}
		isEdge = true;
		return result;
	}

	/// <summary>Checks if the row keeps with the next one</summary>
	/// <param name="tableIndex"></param>
	/// <returns> Returns true if the first paragraph of the row's first cell keeps with the next one, otherwise returns false.</returns>
	private bool IsKeepWithNextRow(int tableIndex)
	{
		// The row's keep setting comes from the first paragraph of its first cell only.
		Cyledex.Documents.ObjectModel.Tables.TableCell firstCell = table.GetCellGrid()[tableIndex, 0];
		Cyledex.Documents.ObjectModel.Paragraph firstParagraph = ElementFilters.GetFirstParagraph(firstCell);
		return GetContext().GetFormatResolver().GetParagraphFormat(firstParagraph).KeepWithNext;
	}
	/// <summary>If the table starts a keep-with-next chain, remember the first of its trailing chained rows, which will start on a new node</summary>
	private void PrepareForcedBreak()
	{
		LayoutItem parent = GetController().GetRestartRequest();
		if (parent != null && parent.Context() == RestartReason.KeepWithNextChain && parent.StartElement() == table && keepChainBroken == false)
		{
			// Walks back from the last row while the row before keeps with the next, giving the
			// first row of the trailing chain; with no chain it is the last row.
			int pos = state.rowLayouts.Length - 1;
			for (; pos > 0; pos--)
			{
				if (state.rowLayouts[pos - 1].GetKeepWithNext() == false)
					break;
			}
			forcedBreakRow = pos;
		}
		else
			forcedBreakRow = -1;
	}

	/// <summary>If the rows chained to this one by keep-with-next start on another node, break before the chain</summary>
	private bool CheckKeepWithNextBreak(int start)
	{
		if (start == 0 || state.rowLayouts[start - 1].GetKeepWithNext() == false)
			return false;

		int pos = start - 1;
		for (; pos > 0; pos--)
		{
			if (state.rowLayouts[pos - 1].GetKeepWithNext() == false)
				break;
		}
		// The chain already starts on the same node as this row, so nothing moves.
		if (rowNodes[pos] == rowNodes[start])
			return false;    // no page-break

		// set which part need to be rendered on next node
		LayoutNode newP = rowNodes[start];
		// The break goes back to the first row of the chain, so the whole chain moves to the node
		// where this row is.
		pendingBreak = new PendingBreak(pos, newP);
		return true;
	}
	/// <summary>A keep-with-next row that is split across nodes is moved to the node where it ends</summary>
	private bool CheckRowSplit(int rowIndex)
	{
		if (state.rowLayouts[rowIndex].GetKeepWithNext() == false)
			return false;
		LayoutNode currentPage = FindFirstAreaWithRow(rowIndex);
		if (currentPage == null)
			return false;
		LayoutNode nextPage = FindLastAreaWithRow(rowIndex);
		if (nextPage == null)
			return false;

		// A keep row that starts on one node and ends on another is moved whole to the later node.
		if (currentPage == nextPage)
			return false;  // row starts and ends on the same node 

		LayoutNode page = nextPage;
		pendingBreak = new PendingBreak(rowIndex, page);
		return true;
	}
	#endregion

	#region Inner classes
	/// <summary>To support the page-split in needed places</summary>
	private sealed class PendingBreak
	{
		private int breakRow;
		private LayoutNode breakArea;

		public PendingBreak(int breakRow, LayoutNode breakArea)
		{
			SetBreakRow(breakRow);
			SetBreakArea(breakArea);
		}

		/// <summary>The index of the row from which the layout continues on the new node, or -1 to keep the current row</summary>
		public int GetBreakRow()
		{
			return this.breakRow;
		}

		private void SetBreakRow(int value)
		{
			this.breakRow = value;
		}

		/// <summary>Node on which the layout continues</summary>
		public LayoutNode GetBreakArea()
		{
			return this.breakArea;
		}

		private void SetBreakArea(LayoutNode value)
		{
			this.breakArea = value;
		}
	}

	/// <summary>Row format, height and keep-with-next setting of a row</summary>
	private sealed class RowLayout
	{
		private Cyledex.Documents.ObjectModel.Tables.TableRow row;
		private Cyledex.Documents.ObjectModel.Tables.TableRowFormat rowFormat;
		private double height;
		private bool keepWithNext;

		public RowLayout(Cyledex.Documents.ObjectModel.Tables.TableRow row, bool keepWithNext)
		{
			SetRow(row);
			SetKeepWithNext(keepWithNext);
			SetRowFormat(Cyledex.Documents.ObjectModel.Format.CreateResolvedFormat<Cyledex.Documents.ObjectModel.Tables.TableRowFormat>(row, Cyledex.Documents.ObjectModel.CharacterFormatResolveMode.Normal));
		}

		public Cyledex.Documents.ObjectModel.Tables.TableRow GetRow()
		{
			return this.row;
		}

		private void SetRow(Cyledex.Documents.ObjectModel.Tables.TableRow value)
		{
			this.row = value;
		}

		public Cyledex.Documents.ObjectModel.Tables.TableRowFormat GetRowFormat()
		{
			return this.rowFormat;
		}

		private void SetRowFormat(Cyledex.Documents.ObjectModel.Tables.TableRowFormat value)
		{
			this.rowFormat = value;
		}

		public double GetHeight()
		{
			return this.height;
		}

		public void SetHeight(double value)
		{
			this.height = value;
		}

		public bool GetKeepWithNext()
		{
			return this.keepWithNext;
		}

		public void SetKeepWithNext(bool value)
		{
			this.keepWithNext = value;
		}
	}

	/// <summary>Inner class for storing the information about each cell</summary>
	private sealed class CellInfo
	{
		public Cyledex.Documents.ObjectModel.Tables.TableCell cell;
		public int startRow;
		public int startColumn;
		public int rowSpan;
		public int columnSpan;
		public Cyledex.Documents.ObjectModel.Tables.TableCellFormat cellFormat;
		public Cyledex.Documents.ObjectModel.Border? leftBorder;
		public Cyledex.Documents.ObjectModel.Border? topBorder;
		public Cyledex.Documents.ObjectModel.Border? rightBorder;
		public Cyledex.Documents.ObjectModel.Border? bottomBorder;
		public double leftBorderWidth;
		public double topBorderWidth;
		public double rightBorderWidth;
		public double bottomBorderWidth;
		public double left;
		public double width;
		private double[] heights;
		private List<Cyledex.Documents.ObjectModel.Element> elements;
		public Dictionary<TextBoxElement, CellFragment> fragments = new Dictionary<TextBoxElement, CellFragment>();

		public CellInfo(Cyledex.Documents.ObjectModel.Tables.TableCell cellItem)
		{
			this.cell = cellItem;
		}

		public double[] GetHeights()
		{
			return this.heights;
		}

		public void SetHeights(double[] value)
		{
			this.heights = value;
		}

		public List<Cyledex.Documents.ObjectModel.Element> GetElements()
		{
			return this.elements;
		}

		public void SetElements(List<Cyledex.Documents.ObjectModel.Element> value)
		{
			this.elements = value;
		}

		public override string ToString()
		{
			return string.Format(StringTable.azt(-527945232), this.startRow, this.startColumn);
		}
	}

	/// <summary>Auxiliary class to store the table format, table borders, row information and the content start</summary>
	private sealed class TableLayoutState
	{
		public Cyledex.Documents.ObjectModel.Tables.TableFormat tableFormat;
		public Cyledex.Documents.ObjectModel.Border? leftBorder;
		public Cyledex.Documents.ObjectModel.Border? topBorder;
		public Cyledex.Documents.ObjectModel.Border? rightBorder;
		public Cyledex.Documents.ObjectModel.Border? bottomBorder;
		public Cyledex.Documents.ObjectModel.Border? insideHorizontalBorder;
		public Cyledex.Documents.ObjectModel.Border? insideVerticalBorder;
		public double leftBorderWidth;
		public double topBorderWidth;
		public double rightBorderWidth;
		public double bottomBorderWidth;
		public double insideHorizontalWidth;
		public double insideVerticalWidth;
		public RowLayout[] rowLayouts;
		public double[] rowMinHeights;
		public double contentLeft;
	}

	/// <summary>To store the settings needed for table border conflict resolving</summary>
	private sealed class BorderGrid
	{
		public bool[,] verticalEdgeFlags;
		public bool[,] horizontalEdgeFlags;
		public Cyledex.Documents.ObjectModel.Border?[,] verticalBorders;
		public Cyledex.Documents.ObjectModel.Border?[,] horizontalBorders;
	}
	#endregion
}
