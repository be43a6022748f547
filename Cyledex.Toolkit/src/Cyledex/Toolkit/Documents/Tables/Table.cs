/*
 * Models a table whose rows hold cells that may span several rows and columns, and lays them out
 * on demand into a rectangular grid. A single pass in InitRowsAndCells builds the grid, the row
 * and column index of every cell, and the column array. The grid and column accessors and the
 * cell-position lookups trigger that pass lazily, while Rows and GetRowSpanCount cache their own
 * results. OnDescendantChanged drops every cache whenever a row, cell or column changes, so each
 * one is rebuilt on next use. Normalize fills grid holes with filler cells and then makes sure
 * each cell has a paragraph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Represents Table object which can be added to documents, headers or footers.
	/// </summary>
	/// <remarks>
	/// <para>See <see cref="Table"/> object model below:</para>
	///  
	/// <code lang="none">
	/// Table
	/// |
	/// +- TableColumn(s)
	/// +- TableRow(s)
	///    |
	///    +- TableCell(s)
	///       |
	///       +- Element(s) (e.g. Paragraph)
	/// </code>
	/// </remarks>
	[ComVisible(true)]
	public partial class Table : CompositeElement
	{
		/// <summary>
		/// These layout caches are filled by InitRowsAndCells and cleared by OnDescendantChanged:
		/// the column array, the grid indexed [row, column], and each cell's row and column index.
		/// </summary>
		TableColumn[] columns;
		TableCell[,] cells;
		Dictionary<TableCell, int> rowIndexDictionary;
		Dictionary<TableCell, int> colIndexDictionary;
		static readonly PropertyKey<TableColumnCollection> ColumnsProperty = new PropertyKey<TableColumnCollection>(o => new TableColumnCollection(o));
		System.Collections.ObjectModel.ReadOnlyCollection<TableRow> rows;
		/// <summary>
		/// -1 means the repeated-row count has not been computed yet; InitRepeatedRows replaces it.
		/// </summary>
		int repeatedRows = -1;
		
		internal static readonly PropertyKey<TableStyle> StyleProperty = new PropertyKey<TableStyle>();
		internal static readonly PropertyKey<TableFormat> TableFormatProperty = new PropertyKey<TableFormat>();
		static internal readonly PropertyKey<TablePosition> PositionProperty = new PropertyKey<TablePosition>();
		static internal readonly PropertyKey<TableStyleConditionalFormattingUsage> ConditionalFormattingUsageProperty = new PropertyKey<TableStyleConditionalFormattingUsage>();

		public Table() : base(ElementQueries.RowBoundaryTypes) 
		{
			ConditionalFormattingUsage = TableStyleConditionalFormattingUsage.All;
		}

		public TableColumnCollection Columns
		{
			get { return GetValue(ColumnsProperty); }
			private set { base.SetValue(ColumnsProperty, value); }
		}
		
		internal TableColumn[] GetColumns()
		{
			if (columns == null)
				InitRowsAndCells();

			return columns;
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<TableRow> Rows
		{
			get
			{
				if (rows == null)
				{
					// The result is cached until a row, cell or column change clears it in
					// OnDescendantChanged.
					rows = PerformGammaSearch<TableRow>(ElementQueries.RowBoundaryTypes);
				}

				return rows;
			}
		}
		
		public TableFormat TableFormat
		{
			get { return GetOrCreate(TableFormatProperty); }
			set { base.SetValue(TableFormatProperty, value); }
		}
		
		public TableStyle Style
		{
			get { return GetValue(StyleProperty); }
			set { base.SetValue(StyleProperty, value); }
		}

		public TablePosition Position
		{
			get { return GetValue(PositionProperty); }
			set { base.SetValue(PositionProperty, value); }
		}
		
		public TableStyleConditionalFormattingUsage ConditionalFormattingUsage
		{
			get { return GetValue(ConditionalFormattingUsageProperty); }
			set { base.SetValue(ConditionalFormattingUsageProperty, value); }
		}

		internal TableCell[,] GetCellGrid()
		{
			if (cells == null)
				InitRowsAndCells();

			return cells;
		}

		internal int GetRowSpanCount()
		{
			if (repeatedRows == -1)
			{
				InitRepeatedRows();
			}

			return repeatedRows;
		}

		internal void GetCellPosition(TableCell cell, out int rowIndex, out int colIndex)
		{
			if (rowIndexDictionary == null)
				InitRowsAndCells();

			// Throws KeyNotFoundException for a cell that is not in this table. A child cell
			// merged into another cell reports that cell's position.
			rowIndex = rowIndexDictionary[cell];
			colIndex = colIndexDictionary[cell];
		}
		
		internal TableCell GetCellAt(int rowIndex, int colIndex)
		{
			// A row or column index past the end gives null instead of throwing, and so does an
			// empty grid slot. GetColumns runs first, so the cells field is built before it is
			// read.
			if(rowIndex >= Rows.Count || colIndex >= GetColumns().Length)
			{
				return null;
			}

			return cells[rowIndex, colIndex];
		}

		/// <summary>
		/// Places cells row by row, each at the first free column at or after the end of the
		/// previous cell. Example: row 0 holds A (RowSpan 2) and B, and row 1 holds C. A fills
		/// [0,0] and [1,0], B goes to [0,1], and C skips the taken [1,0] to land at [1,1].
		/// </summary>
		private void InitRowsAndCells()
		{
			rowIndexDictionary = new Dictionary<TableCell, int>();
			colIndexDictionary = new Dictionary<TableCell, int>();

			int r;
			int c;

			TableCell cell;
			Grid2D<TableCell> cells = new Grid2D<TableCell>(true);

			for (r = 0; r < Rows.Count; r++)
			{
				var row = Rows[r];

				c = 0;
				for (int i = 0; i < row.Cells.Count; i++)
				{
					cell = row.Cells[i];

					//find next unused column
					for (; cells[r, c] != null; c++)
					{
					}

					// If the same cell object appears twice, Dictionary.Add throws
					// ArgumentException.
					rowIndexDictionary.Add(cell, r);
					colIndexDictionary.Add(cell, c);

					DocumentObjectCollection<TableCell> mergedCells;
					// Cells merged into this one get the same row and column index, so
					// GetCellPosition and EnsureCellParagraphs see them too.
					if (cell.TryGetValue3(TableCell.ChildCellsProperty, out mergedCells) && mergedCells != null)
					{
						foreach (var nm in mergedCells)
						{
							rowIndexDictionary.Add(nm, r);
							colIndexDictionary.Add(nm, c);
						}
					}

					//handle vertical span
					for (int i1 = r; i1 < r + cell.RowSpan; i1++)
						for (int i2 = c; i2 < c + cell.ColumnSpan; i2++)
							cells[i1, i2] = cell;

					//handle horizontal span
					c += cell.ColumnSpan;
				}
			}

			this.cells = cells.ToArray();

			// The column array is sized from the grid's column count, so cell spans rather than
			// the Columns collection decide the width.
			columns = InitColumns(cells.GetColumnCount());
		}
		
		/// <summary>
		/// Uses the declared column at each index where one exists and a new auto-width column
		/// otherwise. For example, two declared columns and a three-wide grid give the two declared
		/// columns plus one new one. Declared columns beyond the grid width are left out.
		/// </summary>
		private TableColumn[] InitColumns(int colCount)
		{
			TableColumn[] columns = new TableColumn[colCount];

			for (int i = 0; i < colCount; i++)
			{
				if (Columns.Count >= i + 1)
				{
					columns[i] = Columns[i];
				}
				else
				{
					columns[i] = new TableColumn();
				}
			}

			return columns;
		}

		
		/// <summary>
		/// Counts the leading rows marked RepeatOnEachPage, and also counts a row that a cell from
		/// an earlier counted row spans into. Example: row 0 is marked and holds a cell with
		/// RowSpan 3, while rows 1 and 2 are not marked. The index becomes 3 after row 0, rows 1
		/// and 2 continue because i &lt; 3, and the result is 3. An unmarked first row gives 0.
		/// </summary>
		private void InitRepeatedRows()
		{
			int index = 0;
			for (int i = 0; i < Rows.Count && (i < index || Rows[i].TableRowFormat.RepeatOnEachPage); i++)
			{
				var row = Rows[i];
				for (int j = 0; j < row.Cells.Count; j++)
				{

					if (index < i + row.Cells[j].RowSpan)
						index = i + row.Cells[j].RowSpan;
				}
			}

			repeatedRows = index;
		}


		protected override void OnDescendantChanged(DocumentObject changedDescendant)
		{
			// Only changes to rows, cells or columns reset the layout caches; other descendant
			// changes leave them in place.
			if (changedDescendant is TableRow || changedDescendant is TableCell || changedDescendant is TableColumn)
			{
				rows = null;
				cells = null;
				columns = null;
				rowIndexDictionary = null;
				colIndexDictionary = null;
				repeatedRows = -1;
			}
		}
		
		public override string ToString()
		{
			// Width is the grid's column count and Height its row count, so this builds the grid
			// if it is not cached.
			return string.Format("Table, Width: {0}, Height: {1}", GetCellGrid().GetLength(1), GetCellGrid().GetLength(0));
		}
		
		internal void Normalize()
		{
			FillEmptyCells();
			EnsureCellParagraphs();
		}

		internal void FillEmptyCells()
		{
			if (cells == null)
				InitRowsAndCells();

			int row;
			int col;
			// Uses the grid snapshot taken before any cell is added, so the added cells do not
			// change which slots count as empty.
			var arr = cells;
			var columns = this.columns;

			for (row = 0; row < Rows.Count; row++)
			{
				var r = Rows[row];

				for (col = 0; col < columns.Length; col++)
				{
					// Each empty grid slot appends one single-column, auto-width filler cell to
					// the end of that row, not at the slot's position; e.g. a row with two empty
					// slots gains two cells.
					if (arr[row, col] == null)
					{
						r.Elements.Add(TableCell.CreateCell(1, new TableWidth?(TableWidth.Auto())));
					}
				}
			}
		}
		
		internal void EnsureCellParagraphs()
		{
			if (rowIndexDictionary == null)
				InitRowsAndCells();

			// The keys include merged child cells, so they also get a paragraph when
			// FindLastCellParagraph finds none.
			foreach (var c in rowIndexDictionary.Keys)
			{
				if (ElementQueries.FindLastCellParagraph(c) == null)
				{
					c.Elements.Add(new Paragraph());
				}
			}
		}
	}
}
