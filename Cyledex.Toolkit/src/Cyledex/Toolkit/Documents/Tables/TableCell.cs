/*
 * A table cell that holds container-type elements, spans a number of columns and rows, and carries
 * a cell format plus an optional collection of child cells merged into it.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Represent a part of a <see cref="TableRow"/> object. 
	/// </summary>
	/// <remarks>
	/// See <see cref="Table"/> for complete example.
	/// </remarks>
	[ComVisible(true)]
	public partial class TableCell : CompositeElement
	{
		static internal readonly PropertyKey<TableCellFormat> TableCellFormatProperty = new PropertyKey<TableCellFormat>();
		static internal readonly PropertyKey<int> ColumnSpanProperty = new PropertyKey<int>();
		static internal readonly PropertyKey<int> RowSpanProperty = new PropertyKey<int>();
		/// <summary>
		/// Table.InitRowsAndCells gives each cell in this collection the grid position of the cell
		/// that holds it.
		/// </summary>
		static internal readonly PropertyKey<DocumentObjectCollection<TableCell>> ChildCellsProperty = new PropertyKey<DocumentObjectCollection<TableCell>>();

		public TableCell() : base(ElementQueries.ContainerTypes)
		{
			// Spans start at 1, so Table's grid places a new cell in exactly one slot.
			this.ColumnSpan = this.RowSpan = 1;
		}

		public int ColumnSpan
		{
			get { return GetValue(ColumnSpanProperty); }
			set { this.SetValue(ColumnSpanProperty, value); }
		}

		public int RowSpan
		{
			get { return GetValue(RowSpanProperty); }
			set { this.SetValue(RowSpanProperty, value); }
		}
		
		public TableCellFormat TableCellFormat
		{
			get { return GetOrCreate(TableCellFormatProperty); }
			set { this.SetValue(TableCellFormatProperty, value); }
		}

		internal DocumentObjectCollection<TableCell> ChildCells
		{
			get { return GetValue(ChildCellsProperty); }
			set { this.SetValue(ChildCellsProperty, value); }
		}

		/// <summary>
		/// Builds the filler cell that Table.FillEmptyCells adds. It has no borders, a transparent
		/// background and one paragraph whose mark has font size 1, and its preferred width is set
		/// only when one is given.
		/// </summary>
		internal static TableCell CreateCell(int columnSpan, TableWidth? width)
		{
			TableCell cell = new TableCell();
			cell.ColumnSpan = columnSpan;
			cell.TableCellFormat.Borders = TableCellBorders.CreateNoBorders();
			cell.TableCellFormat.Background = Brushes.Transparent;

			cell.Elements.Add(new Paragraph() { ParagraphMarkCharacterFormat = new CharacterFormat() { FontSize = 1 } });
			if (width.HasValue)
			{
				cell.TableCellFormat.PreferredWidth = width.Value; 
			}
			return cell;
		}
	}
}
