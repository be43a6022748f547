/*
 * Lays a table's rows and cells out on a grid and caches what layout asks for: the row list, a
 * cell grid, the column objects, each cell's row and column index, and the number of header rows.
 * BuildCellGrid fills the grid, the index maps and the column array together, and each getter
 * builds them on first use. OnDescendantChanged clears all of them when a row, cell or column
 * below the table changes. NormalizeTable uses the grid to add cells to rows that are short and to
 * give each cell a paragraph.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Tables
{
	[ComVisible(true)]
	public partial class Table : CompositeElement
	{
		public Table()
			: base(StoryTypes.tof)
		{
			ConditionalFormattingUsage = TableStyleConditionalFormattingUsage.All;
		}

		public TableColumnCollection Columns
		{
			private set
			{
				acjl(Table.ColumnsKey, value);
			}
		}

		internal TableColumn[] GetColumns()
		{
			if (this.columns == null)
			{
				this.BuildCellGrid();
			}
			return this.columns;
		}

		public ReadOnlyCollection<TableRow> Rows
		{
			get
			{
				if (this.rows == null)
				{
					// Rows are found once through PerformGammaSearch with StoryTypes.tof and kept
					// until a row, cell or column changes.
					this.rows = PerformGammaSearch<TableRow>(StoryTypes.tof);
				}
				return this.rows;
			}
		}

		public TableFormat TableFormat
		{
			set
			{
				acjl(Table.adnm, value);
			}
		}

		public TableStyle Style
		{
			set
			{
				acjl(Table.StyleKey, value);
			}
		}

		public TablePosition Position
		{
			set
			{
				acjl(Table.PositionKey, value);
			}
		}

		public TableStyleConditionalFormattingUsage ConditionalFormattingUsage
		{
			set
			{
				acjl(Table.ConditionalFormattingUsageKey, value);
			}
		}

		internal TableCell[,] GetCellGrid()
		{
			if (this.cellGrid == null)
			{
				this.BuildCellGrid();
			}
			return this.cellGrid;
		}

		internal int GetHeaderRowCount()
		{
			if (this.headerRowCount == -1)
			{
				this.ComputeHeaderRowCount();
			}
			return this.headerRowCount;
		}

		internal void GetCellIndices(TableCell cell, out int rowIndex, out int columnIndex)
		{
			if (this.cellRowIndices == null)
			{
				this.BuildCellGrid();
			}
			// A cell that is not indexed here, either in a row or in a merged list, makes the
			// dictionary lookup throw KeyNotFoundException.
			rowIndex = this.cellRowIndices[cell];
			columnIndex = this.cellColumnIndices[cell];
		}

		internal TableCell GetCellAt(int rowIdx, int cellIdx)
		{
			// GetColumns builds the grid when needed, so cellGrid is set by the time it is
			// indexed. Indices at or past the row count or column count give null instead of an
			// error.
			if (rowIdx >= Rows.Count || cellIdx >= this.GetColumns().Length)
			{
				return null;
			}
			return this.cellGrid[rowIdx, cellIdx];
		}

		private void BuildCellGrid()
		{
			this.cellRowIndices = new Dictionary<TableCell, int>();
			this.cellColumnIndices = new Dictionary<TableCell, int>();
			SparseGrid<TableCell> grid = new SparseGrid<TableCell>(true);
			for (int i = 0; i < Rows.Count; i++)
			{
				TableRow tableRow = Rows[i];
				int columnIndex = 0;
				for (int j = 0; j < tableRow.Cells.Count; j++)
				{
					TableCell tableCell = tableRow.Cells[j];
					// Skips slots already taken by row spans from rows above. For example, if row
					// 0 holds A with RowSpan 2 and then B, and row 1 holds C, then A fills (0,0)
					// and (1,0), B goes to (0,1), and C skips (1,0) and lands at (1,1).
					while (grid[i, columnIndex] != null)
					{
						columnIndex++;
					}
					this.cellRowIndices.Add(tableCell, i);
					this.cellColumnIndices.Add(tableCell, columnIndex);
					// Cells listed under TableCell.adoq share the position of the cell that lists
					// them. A cell that appears twice across the rows and these lists makes Add
					// throw ArgumentException.
					if (tableCell.TryGetValue<DocumentObjectCollection<TableCell>>(TableCell.adoq, out var mergedCells) && mergedCells != null)
					{
						foreach (TableCell item in mergedCells)
						{
							this.cellRowIndices.Add(item, i);
							this.cellColumnIndices.Add(item, columnIndex);
						}
					}
					// Every slot covered by the cell's row and column spans points back to the
					// cell; the skip above and FillEmptyCells both read these slots.
					for (int k = i; k < i + tableCell.RowSpan; k++)
					{
						for (int l = columnIndex; l < columnIndex + tableCell.ColumnSpan; l++)
						{
							grid[k, l] = tableCell;
						}
					}
					columnIndex += tableCell.ColumnSpan;
				}
			}
			this.cellGrid = grid.gtk();
			// The column count comes from the grid, not from the Columns collection.
			this.columns = this.CreateColumnArray(grid.gte());
		}

		private TableColumn[] CreateColumnArray(int numColumns)
		{
			TableColumn[] array = new TableColumn[numColumns];
			for (int i = 0; i < numColumns; i++)
			{
				// Columns from the Columns collection are used as far as they go; grid columns
				// beyond them get new TableColumn objects that are not added to that collection.
				if (Columns.Count >= i + 1)
				{
					array[i] = Columns[i];
				}
				else
				{
					array[i] = new TableColumn();
				}
			}
			return array;
		}

		private void ComputeHeaderRowCount()
		{
			int headerRows = 0;
			// Counting stops at the first row that neither repeats on each page nor lies inside a
			// row span started by an earlier header row. For example, a repeating row 0 with a
			// cell of RowSpan 2 makes the count 2, so row 1 is included even without the flag. If
			// row 0 does not repeat, the result is 0.
			for (int i = 0; i < Rows.Count && (i < headerRows || Rows[i].TableRowFormat.RepeatOnEachPage); i++)
			{
				TableRow tableRow = Rows[i];
				for (int j = 0; j < tableRow.Cells.Count; j++)
				{
					if (headerRows < i + tableRow.Cells[j].RowSpan)
					{
						headerRows = i + tableRow.Cells[j].RowSpan;
					}
				}
			}
			this.headerRowCount = headerRows;
		}

		protected override void OnDescendantChanged(DocumentObject changedDescendant)
		{
			// Only row, cell and column changes reset the caches; other descendant changes leave
			// them in place.
			if (changedDescendant is TableRow || changedDescendant is TableCell || changedDescendant is TableColumn)
			{
				this.rows = null;
				this.cellGrid = null;
				this.columns = null;
				this.cellRowIndices = null;
				this.cellColumnIndices = null;
				this.headerRowCount = -1;
			}
		}

		public override string ToString()
		{
			// Formats the grid's column count (dimension 1) before its row count (dimension 0).
			return string.Format(StringLookup.hwa(1626292050), this.GetCellGrid().GetLength(1), this.GetCellGrid().GetLength(0));
		}

		internal void NormalizeTable()
		{
			this.FillEmptyCells();
			this.EnsureCellsHaveParagraphs();
		}

		internal void FillEmptyCells()
		{
			if (this.cellGrid == null)
			{
				this.BuildCellGrid();
			}
			// Works on local references to the grid and columns, so the loop keeps the grid it
			// started with even if adding cells clears the fields.
			TableCell[,] grid = this.cellGrid;
			TableColumn[] gridColumns = this.columns;
			for (int i = 0; i < Rows.Count; i++)
			{
				TableRow tableRow = Rows[i];
				for (int j = 0; j < gridColumns.Length; j++)
				{
					if (grid[i, j] == null)
					{
						// Each empty slot adds one cell, made by TableCell.ados with 1 and an
						// automatic width, at the end of that row's elements rather than at column
						// j.
						tableRow.Elements.Add(TableCell.ados(1, TableWidth.Auto()));
					}
				}
			}
		}

		internal void EnsureCellsHaveParagraphs()
		{
			if (this.cellRowIndices == null)
			{
				this.BuildCellGrid();
			}
			// Walks every indexed cell, merged ones included, and adds a new Paragraph to any cell
			// for which StoryTypes.tov returns null.
			foreach (TableCell cell in this.cellRowIndices.Keys)
			{
				if (StoryTypes.tov(cell) == null)
				{
					cell.Elements.Add(new Paragraph());
				}
			}
		}

		private TableColumn[] columns;

		private TableCell[,] cellGrid;

		private Dictionary<TableCell, int> cellRowIndices;

		private Dictionary<TableCell, int> cellColumnIndices;

		private static readonly PropertyKey<TableColumnCollection> ColumnsKey;

		private ReadOnlyCollection<TableRow> rows;

		/// <summary>
		/// -1 means not yet computed; GetHeaderRowCount fills it on demand.
		/// </summary>
		private int headerRowCount = -1;

		internal static readonly PropertyKey<TableStyle> StyleKey;

		internal static readonly PropertyKey<TablePosition> PositionKey;

		internal static readonly PropertyKey<TableStyleConditionalFormattingUsage> ConditionalFormattingUsageKey;
	}
}
