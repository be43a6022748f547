using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Table made of rows of cells. Rows, columns and the cell grid are cached, and the caches are
    /// cleared when a row or cell changes.
    /// </summary>
    public class Table : CompositeElement
	{
		/// <summary>
		/// Cached array of the table columns
		/// </summary>
		private TableColumn[] cachedColumns;

		/// <summary>
		/// Cached matrix holding TableCell objects with position identical as that in the table
		/// </summary>
		private TableCell[,] cachedCellMatrix;

		/// <summary>
		/// Dictionary where the key is a TableCell instance as it appears in the table, and the value is the zero-based row number in the table, where the cell appears.
		/// </summary>
		private Dictionary<TableCell, int> cellToRowNumberDictionary;

		/// <summary>
		/// Dictionary where the key is a TableCell instance as it appears in the table, and the value is the zero-based column number in the table, where the cell starts.
		/// </summary>
		private Dictionary<TableCell, int> cellToColumnNumberDictionary;

		/// <summary>
		/// The column collection is created for the owning document the first time it is needed.
		/// </summary>
		private static readonly PropertyKey<TableColumnCollection> ColumnsPropData = CreateProperty<Table, TableColumnCollection>(p => p.Columns, (doc) => new TableColumnCollection(doc), PropertyKind.Normal);

		private ReadOnlyCollection<TableRow> rows;

		internal static readonly PropertyKey<TableFormat> TableFormatKey = CreateProperty<Table, TableFormat>(p => p.TableFormat, (doc) => new TableFormat(), PropertyKind.TreeNode);

		internal static readonly PropertyKey<TableStyle> StylePropData = CreateProperty<Table, TableStyle>(p => p.Style, PropertyKind.Reference);

        internal static readonly PropertyKey<TableStyleConditionalFormattingUsage> ConditionalFormattingUsageKey = CreateProperty<Table, TableStyleConditionalFormattingUsage>(p => p.ConditionalFormattingUsage);

        public Table()
            : base(ElementFilters.RowContentTypes)
        {
            // New tables apply every conditional formatting option of their style.
            ConditionalFormattingUsage = TableStyleConditionalFormattingUsage.All;
        }

		/// <summary>
		/// Gets the table columns
		/// </summary>
		public TableColumnCollection Columns {
			get { return GetValue(ColumnsPropData); }
			private set { SetValue(ColumnsPropData, value); }
		}

		/// <summary>
		/// Gets or sets the table format
		/// </summary>
		public TableFormat TableFormat {
			get { return GetValue(TableFormatKey); }
			set { SetValue(TableFormatKey, value); }
		}

		/// <summary>
		/// Gets or sets the table style
		/// </summary>
		public TableStyle Style {
			get { return GetValue(StylePropData); }
			set { SetValue(StylePropData, value); }
		}

        /// <summary>
        /// Gets or sets conditional formatting usage settings for this table.
        /// </summary>
        public TableStyleConditionalFormattingUsage ConditionalFormattingUsage
        {
            get { return GetValue(ConditionalFormattingUsageKey); }
            set { SetValue(ConditionalFormattingUsageKey, value); }
        }

        /// <summary>
		/// Returns a array of table columns
		/// </summary>
		/// <returns>Table columns</returns>
		internal TableColumn[] GetColumnCache()
		{
			// Returns null until the cache has been built by GetCellGrid, GetCellPosition, GetCellAt,
			// FillMissingCells or EnsureCellParagraphs, and again after any row or cell change.
			return cachedColumns;
		}

		/// <summary>
		/// Gets the table rows
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<TableRow> Rows
		{
			get
			{
				// Kept until a row or cell change clears it.
				if (this.rows == null)
					this.rows = PerformGammaSearch<TableRow>(ElementFilters.RowContentTypes);

				return this.rows;
			}
		}

        /// <summary>
        /// Gets a two-dimensional TableCell matrix which has the same dimensions as the table in the document.
        /// </summary>
        /// <returns>A two-dimensional TableCell matrix.</returns>
        internal TableCell[,] GetCellGrid()
        {
            if (cachedCellMatrix == null) InitializeElementCache();

            return cachedCellMatrix;
        }

        /// <summary>
        /// Returns the row index and column index of a table cell object.
        /// </summary>
        /// <param name="tableCell">The table cell for which to look up row index and column index</param>
        /// <param name="rowIndex">The row index of the cell</param>
        /// <param name="columnIndex">The column index of the cell</param>
        internal void GetCellPosition(TableCell tableCell, out int rowIndex, out int columnIndex)
        {
            if (cellToRowNumberDictionary == null) InitializeElementCache();

            // A cell that is not part of this table throws KeyNotFoundException.
            rowIndex = cellToRowNumberDictionary[tableCell];
            columnIndex = cellToColumnNumberDictionary[tableCell];
        }

		/// <summary>
		/// Gets the table cell at the specified row and column indexes.
		/// </summary>
		/// <param name="rowIndex">The row index of the cell.</param>
		/// <param name="columnIndex">The column index of the cell.</param>
		/// <returns></returns>
		internal TableCell GetCellAt(int rowIndex, int columnIndex)
		{
			// Only the upper bounds are checked; indexes past the last row or column return null.
			// The cell matrix and column cache are built first if they are not cached.
			if (cachedCellMatrix == null) InitializeElementCache();
			if (rowIndex >= Rows.Count || columnIndex >= GetColumnCache().Length)
				return null;

			return cachedCellMatrix[rowIndex, columnIndex];
		}

        /// <summary>
        /// Initializes the element cache used to cache part of the table model.
        /// </summary>
        private void InitializeElementCache()
        {
            // Places each cell in a Rows.Count by Columns.Count grid. A spanning cell fills every
            // slot it covers, but appears once in each dictionary. Spans must fit inside the grid,
            // and a cell instance must not appear twice, or Add throws.
            cellToRowNumberDictionary = new Dictionary<TableCell, int>();
            cellToColumnNumberDictionary = new Dictionary<TableCell, int>();

            cachedColumns = new TableColumn[Columns.Count];
            for(int i = 0;i<Columns.Count;i++)
                cachedColumns[i] = Columns[i];

            cachedCellMatrix = new TableCell[Rows.Count, Columns.Count];

            for (int rowCounter = 0; rowCounter < Rows.Count; rowCounter++)
            {
                TableRow tableRow = Rows[rowCounter];
                int nextAvailableColumnCounter = 0;
                for (int cellCounter = 0; cellCounter < tableRow.Cells.Count; cellCounter++)
				{
                    var tableCell = tableRow.Cells[cellCounter];

                    // Skips slots already taken by a cell spanning down from an earlier row.
                    // Example: if row 0 starts with a cell of RowSpan 2, the first cell of row 1
                    // lands in column 1.
                    while (cachedCellMatrix[rowCounter, nextAvailableColumnCounter] != null)
                        nextAvailableColumnCounter++;

                    cellToRowNumberDictionary.Add(tableCell, rowCounter);
                    cellToColumnNumberDictionary.Add(tableCell, nextAvailableColumnCounter);

                    for (var innerRowCounter = rowCounter; innerRowCounter < (rowCounter + tableCell.RowSpan); innerRowCounter++)
                    {
                        for (var innerColumnCounter = nextAvailableColumnCounter;
                            innerColumnCounter < (nextAvailableColumnCounter + tableCell.ColumnSpan);
                            innerColumnCounter++)
                        {
                            cachedCellMatrix[innerRowCounter, innerColumnCounter] = tableCell;
                        }
                    }

                    // The next cell starts after this cell's full column span.
                    nextAvailableColumnCounter += tableCell.ColumnSpan;
                };
            }
		}

		protected override void OnDescendantChanged(DocumentObject changedDescendant)
		{
			// Only row and cell changes clear the caches; they are rebuilt on next use.
			if(changedDescendant is TableRow || changedDescendant is TableCell)
			{
				this.rows = null;
				this.cachedColumns = null;
				this.cachedCellMatrix = null;
				this.cellToRowNumberDictionary = null;
				this.cellToColumnNumberDictionary = null;
			}
		}

		/// <summary>
		/// Internal method, performing check of the current table structure, adding
		/// virtual cells in case some rows have lesser cells than there are columns in the 
		/// table, and adding an empty paragraph to the cells in case they are empty.
		/// </summary>
		internal void Normalize()
		{
			// Cells must exist before EnsureCellParagraphs can give them a paragraph.
			FillMissingCells();
			EnsureCellParagraphs();
		}

		/// <summary>
		/// Internal method, performing check of the current table structure, adding
		/// virtual cells in case some rows have lesser cells than there are columns in the table
		/// </summary>
		internal void FillMissingCells()
		{
			if (cachedCellMatrix == null) InitializeElementCache();

			// Works from the grid as built before any cells are added. Example: with 3 columns, a
			// row holding one cell of span 1 gets two new cells.
			var cellMatrix = cachedCellMatrix;
			var columns = cachedColumns;
			for (int rowCounter = 0; rowCounter < Rows.Count; rowCounter++)
			{
				TableRow tableRow = Rows[rowCounter];
				for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
				{
					// New cells are appended at the end of the row, not at the empty slot's
					// position.
					if (cellMatrix[rowCounter, columnIndex] == null)
						tableRow.Elements.Add(TableCell.CreateCell(1, TableWidth.Auto()));
				}
			}
		}

		/// <summary>
		/// Internal method, performing check of the current table structure, and adding an empty
		/// paragraph to the cells in case they are empty.
		/// </summary>
		internal void EnsureCellParagraphs()
		{
			if (cellToRowNumberDictionary == null) InitializeElementCache();

			// The dictionary keys hold each cell once, so a spanning cell receives at most one
			// paragraph.
			var cellToRowNumbers = cellToRowNumberDictionary.Keys;
			foreach (var cellToRowNumber in cellToRowNumbers)
			{
				Paragraph p = ElementFilters.GetLastParagraph(cellToRowNumber);
				// A cell with no paragraph found by GetLastParagraph gets one empty paragraph.
				if (p == null) cellToRowNumber.Elements.Add(new Paragraph());
			}
		}
	}
}
