/*
 * Stores the six borders of a row or cell (the four outer sides plus the inside horizontal and
 * vertical lines) as format properties. Their property definitions come from TableCellFormat's
 * inherited cache.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
		/// <summary>
    /// Represents border settings of <see cref="TableRow"/> or <see cref="TableCell"/> objects.
    /// </summary>
	[ComVisible(true)]
	public class TableCellBorders : CompositeFormatPropertyObject
	{
		static internal readonly PropertyKey<Border> LeftProperty = new PropertyKey<Border>();
		static internal readonly PropertyKey<Border> TopProperty = new PropertyKey<Border>();
		static internal readonly PropertyKey<Border> RightProperty = new PropertyKey<Border>();
		static internal readonly PropertyKey<Border> BottomProperty = new PropertyKey<Border>();
		static internal readonly PropertyKey<Border> InsideHorizontalProperty = new PropertyKey<Border>();
		static internal readonly PropertyKey<Border> InsideVerticalProperty = new PropertyKey<Border>();

		public TableCellBorders()
		{
		}
		
		/// <summary>
		/// Sets the width of all borders.
		/// </summary>
		/// <param name="width">The width.</param>
		public TableCellBorders(Length width)
		{
			// All six sides are set from the one Border built from the given width.
			Border b = new Border(width);
			InsideVertical = b;
			Left = Top = Right = Bottom = InsideHorizontal = b;
		}

		/// <summary>
		/// Sets all the borders with specified width, color and border style.
		/// </summary>
		/// <param name="style">The border style.</param>
		/// <param name="color">The color.</param>
		/// <param name="width">The width.</param>
		public TableCellBorders(BorderStyle style, Color color, Length width)
		{
			// Builds one border from the style, color and width and sets all six sides from it.
			Border b = new Border(style, color, width);
			InsideVertical = b;
			Left = Top = Right = Bottom = InsideHorizontal = b;
		}

		/// <summary>
		/// Used by TableCell.CreateCell for filler cells. Every side, including both inside lines,
		/// is set explicitly to Border.NoneWithoutTableBorder instead of being left unset.
		/// </summary>
		internal static TableCellBorders CreateNoBorders()
        {
			TableCellBorders empty = new TableCellBorders();
			empty.Left = Border.NoneWithoutTableBorder;
			empty.Top = Border.NoneWithoutTableBorder;
			empty.Right = Border.NoneWithoutTableBorder;
			empty.Bottom = Border.NoneWithoutTableBorder;
			empty.InsideHorizontal = Border.NoneWithoutTableBorder;
			empty.InsideVertical = Border.NoneWithoutTableBorder;

			return empty;
		}
		
		
		/// <summary>
		/// The definitions always come from TableCellFormat's cache, whatever the parent is, unlike
		/// TableCellPadding, which chooses by parent.
		/// </summary>
		internal override FormatOverride GetPropertyDefinitions()
		{
			return TableCellFormat.inheritedTableCellBordersFormatPropertyCache;
		}

		public Border Left
		{
			get { return GetValue(LeftProperty); }
			set { this.SetValue(LeftProperty, value); }
		}

		public Border Top
		{
			get { return GetValue(TopProperty); }
			set { this.SetValue(TopProperty, value); }
		}

		public Border Right
		{
			get { return GetValue(RightProperty); }
			set { this.SetValue(RightProperty, value); }
		}

		public Border Bottom
		{
			get { return GetValue(BottomProperty); }
			set { this.SetValue(BottomProperty, value); }
		}

		public Border InsideHorizontal
		{
			get { return GetValue(InsideHorizontalProperty); }
			set { this.SetValue(InsideHorizontalProperty, value); }
		}

		public Border InsideVertical
		{
			get { return GetValue(InsideVerticalProperty); }
			set { this.SetValue(InsideVerticalProperty, value); }
		}
	}
}
