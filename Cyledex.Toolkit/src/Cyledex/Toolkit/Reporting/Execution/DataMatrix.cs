using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// A class that represents two-dimensional data set that contain information related to differences among values:
	/// It consists of rows, columns and values.  
	/// </summary>
    [ComVisible(true)]
    public class DataMatrix
	{
		/// <summary>
		/// A header starts as null until it is set. A count below zero makes the constructor throw
		/// when it builds these arrays.
		/// </summary>
		private readonly object[] rowHeaders;
		private readonly object[] columnHeaders;
		/// <summary>
		/// Every cell starts at 0, so a cell that is never set reads as zero rather than missing.
		/// </summary>
		private readonly double[,] values;

		/// <summary>
		/// Creates a data matrix instance with the specified row and column count.
		/// </summary>
		/// <param name="rowCount">The number of rows in the data matrix.</param>
		/// <param name="columnCount">The number of columns in the data matrix.</param>
		public DataMatrix(int rowCount, int columnCount)
		{
			// A count of zero is allowed and gives an empty matrix.
			rowHeaders = new object[rowCount];
			columnHeaders = new object[columnCount];
			values = new double[rowCount, columnCount];
		}

		/// <summary>
		/// Gets the total number of rows in the data matrix.
		/// </summary>
		public int RowCount
		{
			get { return rowHeaders.Length; }
		}

		/// <summary>
		/// Gets the total number of columns in the data matrix.
		/// </summary>
		public int ColumnCount
		{
			get { return columnHeaders.Length; }
		}

		/// <summary>
		/// Gets the column header value at the specified index.
		/// </summary>
		/// <param name="columnIndex">The zero-based column index of the column header value to get</param>
		/// <returns>Returns the column header value at the specified index</returns>
		public object GetColumnHeader(int columnIndex)
		{
			// An index outside 0 to ColumnCount - 1 throws IndexOutOfRangeException. The other
			// getters and setters follow the same rule.
			return columnHeaders[columnIndex];
		}

		/// <summary>
		/// Sets the column header value at the specified index.
		/// </summary>
		/// <param name="columnIndex">The zero-based column index of the column header value to set.</param>
		/// <param name="header">The header value to set at the specified column index.</param>
		public void SetColumnHeader(int columnIndex, object header)
		{
			columnHeaders[columnIndex] = header;
		}

		/// <summary>
		/// Gets the row header value at the specified index.
		/// </summary>
		/// <param name="rowIndex">The zero-based row index of the row header value to get</param>
		/// <returns>Returns the row header value at the specified index</returns>
		public object GetRowHeader(int rowIndex)
		{
			return rowHeaders[rowIndex];
		}

		/// <summary>
		/// Sets the row header value at the specified index.
		/// </summary>
		/// <param name="rowIndex">The zero-based row index of the row header value to set</param>
		/// <param name="header">The header value to set at the specified row index.</param>
		public void SetRowHeader(int rowIndex, object header)
		{
			rowHeaders[rowIndex] = header;
		}

		/// <summary>
		/// Gets the cell value at the specified indices.
		/// </summary>
		/// <param name="rowIndex">The zero-based index of the row where the desired cell value is located.</param>
		/// <param name="columnIndex">The zero-based index of the column where the desired cell value is located</param>
		/// <returns>Returns the cell value at the specified indices</returns>
		public double GetValue(int rowIndex, int columnIndex)
		{
			return values[rowIndex, columnIndex];
		}

		/// <summary>
		/// Sets the cell value at the specified indices.
		/// </summary>
		/// <param name="rowIndex">The zero-based index of the row where the cell value should be set.</param>
		/// <param name="columnIndex">The zero-based index of the column where the cell value should be set.</param>
		/// <param name="value">The value to set at the specified indices.</param>
		public void SetValue(int rowIndex, int columnIndex, double value)
		{
			values[rowIndex, columnIndex] = value;
		}

		/// <summary>
		/// Switches (swaps) the rows and the columns in the data matrix.
		/// </summary>
		public DataMatrix SwitchRowsAndColumns()
		{
			// This builds a new matrix and leaves this one as it was. For example, a 2 x 3 matrix
			// becomes 3 x 2, and the value at [1, 2] moves to [2, 1].
			DataMatrix swappedDataMatrix = new DataMatrix(this.ColumnCount, this.RowCount);
			for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
			{
				for (int columnIndex = 0; columnIndex < this.ColumnCount; columnIndex++)
				{
					swappedDataMatrix.values[columnIndex, rowIndex] = this.values[rowIndex, columnIndex];
				}
			}

			// Header objects are shared by reference rather than cloned. Row headers become column
			// headers and column headers become row headers.
			for (int cellIndex = 0; cellIndex < this.RowCount; cellIndex++)
			{
				swappedDataMatrix.columnHeaders[cellIndex] = rowHeaders[cellIndex];
			}

			for (int cellIndex = 0; cellIndex < this.ColumnCount; cellIndex++)
			{
				swappedDataMatrix.rowHeaders[cellIndex] = columnHeaders[cellIndex];
			}
			return swappedDataMatrix;
		}
	}
}
