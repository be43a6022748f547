namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Borders of a table or cell. Every outer and inside border defaults to Border.None.
    /// </summary>
    public class TableBorders : CompositeFormatPropertyObject
	{
        internal static readonly PropertyKey<Border> LeftKey = CreateProperty<TableBorders, Border>(p => p.Left, Border.None);
        internal static readonly PropertyKey<Border> TopKey = CreateProperty<TableBorders, Border>(p => p.Top, Border.None);
        internal static readonly PropertyKey<Border> RightKey = CreateProperty<TableBorders, Border>(p => p.Right, Border.None);
        internal static readonly PropertyKey<Border> BottomKey = CreateProperty<TableBorders, Border>(p => p.Bottom, Border.None);

        internal static readonly PropertyKey<Border> InsideHorizontalKey = CreateProperty<TableBorders, Border>(p => p.InsideHorizontal, Border.None);
        internal static readonly PropertyKey<Border> InsideVerticalKey = CreateProperty<TableBorders, Border>(p => p.InsideVertical, Border.None);

		public TableBorders() : base() { }

		/// <summary>
		/// The four outer sides share one Border instance of the given width; both inside borders
		/// stay None.
		/// </summary>
		public TableBorders(Length width) : this() { Left = Top = Right = Bottom = new Border(width); }

		/// <summary>
		/// As with the width-only constructor, but with style and colour. The outer sides share one
		/// instance, and both inside borders stay None.
		/// </summary>
		public TableBorders(BorderStyle style, Color color, Length width) : this() { Left = Top = Right = Bottom = new Border(style, color, width); }

		/// <summary>
		/// Places these properties in the TableFormat borders group used by GetFormatValue.
		/// </summary>
		internal override FormatContext GetFormatGroup() { return TableFormat.BordersProperty; }

		/// <summary>
		/// Gets or sets left border format in case a table/cell left border is visible.
		/// </summary>
		public Border Left { 
			// Getters read through GetFormatValue, while setters store the value with SetValue.
			get { return GetFormatValue(LeftKey); } 
			set { SetValue(LeftKey, value); } 
		}

		/// <summary>
		/// Gets or sets top border format in case a table/cell top border is visible.
		/// </summary>
		public Border Top { 
			get { return GetFormatValue(TopKey); } 
			set { SetValue(TopKey, value); } 
		}

		/// <summary>
		/// Gets or sets right border format in case a table/cell right border is visible.
		/// </summary>
		public Border Right { 
			get { return GetFormatValue(RightKey); } 
			set { SetValue(RightKey, value); } 
		}

		/// <summary>
		/// Gets or sets bottom border format in case a table/cell bottom border is visible.
		/// </summary>
		public Border Bottom { 
			get { return GetFormatValue(BottomKey); } 
			set { SetValue(BottomKey, value); } 
		}

		/// <summary>
		/// Gets or sets border format for horizontal borders between cells in case these borders are visible.
		/// </summary>
		public Border InsideHorizontal { 
			get { return GetFormatValue(InsideHorizontalKey); } 
			set { SetValue(InsideHorizontalKey, value); } 
		}

		/// <summary>
		/// Gets or sets border format for vertical borders between cells in case these borders are visible.
		/// </summary>
		public Border InsideVertical { 
			get { return GetFormatValue(InsideVerticalKey); } 
			set { SetValue(InsideVerticalKey, value); } 
		}

	}
}
