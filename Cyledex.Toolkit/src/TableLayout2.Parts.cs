using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

internal sealed partial class TableLayout2
{
	/// <summary>
	/// Registers a cell at its grid position: its layout covers every position it spans, each
	/// position gets the borders the cell has there, and the cell's own border set takes the four
	/// outer sides.
	/// </summary>
	private void CreateTableCellData(TableCell cell, int row, int column)
	{
		CellLayout cellLayout = new CellLayout(cell)
		{
			startRow = row,
			startColumn = column,
			rowSpan = cell.RowSpan,
			columnSpan = cell.ColumnSpan,
			cellFormat = GetContext().GetFormatProvider().GetTableCellFormat(cell),
		};
		cellLayout.SetElements(GetElements(cell));
		cellLayouts.Add(cell, cellLayout);

		int lastRow = row + cell.RowSpan - 1;
		int lastColumn = column + cell.ColumnSpan - 1;
		for (int r = row; r <= lastRow; r++)
		{
			for (int c = column; c <= lastColumn; c++)
			{
				cellGrid[r, c] = cellLayout;
				borderSets[r, c] = new CellBorderSet(cellLayout, r, c);
				CalculateBorders(cell, cellLayout.cellFormat, borderSets[r, c], row, column, r, c);
			}
		}

		CellBorderSet borders = new CellBorderSet(cellLayout, row, column);
		CalculateBorders(cell, cellLayout.cellFormat, borders, row, column, row, column);
		CalculateBorders(cell, cellLayout.cellFormat, borders, row, column, row, lastColumn);
		CalculateBorders(cell, cellLayout.cellFormat, borders, row, column, lastRow, column);
		cellLayout.SetBorders(borders);
	}

	/// <summary>
	/// A row that is complete on its canvases counts as laid out from its first canvas on.
	/// </summary>
	private void CompleteRow(int row, RowLayout rowLayout, Canvas firstCanvas, Canvas lastCanvas)
	{
		GetContext().GetCalcLayoutManager().StartLayout(rowLayout.GetRow(), firstCanvas, lastCanvas);
	}

	private sealed partial class LayoutState
	{
		public TableFormat tableFormat;
	}

	private sealed partial class RowLayout
	{
		private TableRowFormat rowFormat;
		private TableFormat tableFormat;
	}

	public sealed partial class CellLayout
	{
		public TableCellFormat cellFormat;
	}

	private sealed partial class ColumnWidthSolver
	{
		/// <summary>
		/// Each column takes its preferred width, resolved against the table width; the columns
		/// without one share what is left.
		/// </summary>
		private void DistributeColumnWidths()
		{
			double available = owner.state.tableFormat.PreferredWidth.ResolveAgainst(owner.GetCanvas().Width) ?? owner.GetCanvas().Width;
			TableColumn[] columns = owner.table.GetColumns();
			columnWidths = new double[columns.Length];
			double used = 0;
			int open = 0;
			for (int i = 0; i < columns.Length; i++)
			{
				double? width = columns[i].PreferredWidth.ResolveAgainst(available);
				columnWidths[i] = width ?? 0;
				used += columnWidths[i];
				if (!width.HasValue)
					open++;
			}
			for (int i = 0; i < columns.Length; i++)
			{
				if (!columns[i].PreferredWidth.ResolveAgainst(available).HasValue)
					columnWidths[i] = System.Math.Max(0, available - used) / open;
			}
		}
	}
}
