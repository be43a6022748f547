namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines the borders of a table cell.
    /// </summary>
    public class TableCellBorders : CompositeFormatPropertyObject
    {
        /// <summary>
        /// Every side defaults to Border.None, so a side that is not set anywhere in the resolution
        /// chain draws no line.
        /// </summary>
        internal static readonly PropertyKey<Border> LeftBorderProperty = CreateProperty<TableCellBorders, Border>(x => x.Left, Border.None);
        internal static readonly PropertyKey<Border> TopBorderProperty = CreateProperty<TableCellBorders, Border>(x => x.Top, Border.None);
        internal static readonly PropertyKey<Border> RightBorderProperty = CreateProperty<TableCellBorders, Border>(x => x.Right, Border.None);
        internal static readonly PropertyKey<Border> BottomBorderProperty = CreateProperty<TableCellBorders, Border>(x => x.Bottom, Border.None);
        internal static readonly PropertyKey<Border> InsideHorizontalBorderProperty = CreateProperty<TableCellBorders, Border>(x => x.InsideHorizontal, Border.None);
        internal static readonly PropertyKey<Border> InsideVerticalBorderProperty = CreateProperty<TableCellBorders, Border>(x => x.InsideVertical, Border.None);

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellBorders"/> class.
        /// </summary>
        public TableCellBorders()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellBorders"/> class.
        /// </summary>
        /// <param name="width">Value specifying the width of the border.</param>
        public TableCellBorders(Length width)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellBorders"/> class.
        /// </summary>
        /// <param name="style">Value specifying the style of the border.</param>
        /// <param name="color">Value specifying the color of the border.</param>
        /// <param name="width">Value specifying the width of the border.</param>
        public TableCellBorders(BorderStyle style, Color color, Length width)
        {
            // One Border instance is assigned to all six sides, including the inside borders,
            // which only matter where this object feeds table-level resolution.
            Left = Top = Right = Bottom = InsideHorizontal = InsideVertical = new Border(style, color, width);
        }

        /// <summary>
        /// Returns the property of the owning format that supplies the values for properties not set on this object.
        /// </summary>
        /// <returns>The property of the owning format that supplies the values for properties not set on this object.</returns>
        internal override FormatContext GetFormatGroup()
        {
            return TableCellFormat.BordersProperty;
        }

        /// <summary>
        /// Gets or sets left border.
        /// </summary>
        public Border Left
        {
            // Reads through GetCompositeValue, so an unset side falls back to the parent format
            // chain instead of returning the local default.
            get { return GetFormatValue<Border>(LeftBorderProperty); }
            set { SetValue(LeftBorderProperty, value); }
        }

        /// <summary>
        /// Gets or sets top border.
        /// </summary>
        public Border Top
        {
            get { return GetFormatValue<Border>(TopBorderProperty); }
            set { SetValue(TopBorderProperty, value); }
        }

        /// <summary>
        /// Gets or sets right border.
        /// </summary>
        public Border Right
        {
            get { return GetFormatValue<Border>(RightBorderProperty); }
            set { SetValue(RightBorderProperty, value); }
        }

        /// <summary>
        /// Gets or sets bottom border.
        /// </summary>
        public Border Bottom
        {
            get { return GetFormatValue<Border>(BottomBorderProperty); }
            set { SetValue(BottomBorderProperty, value); }
        }

        /// <summary>
        ///Gets or sets inside horizontal border.
        /// </summary>
        public Border InsideHorizontal
        {
            get { return GetFormatValue<Border>(InsideHorizontalBorderProperty); }
            set { SetValue(InsideHorizontalBorderProperty, value); }
        }

        /// <summary>
        ///Gets or sets inside vertical border.
        /// </summary>
        public Border InsideVertical
        {
            get { return GetFormatValue<Border>(InsideVerticalBorderProperty); }
            set { SetValue(InsideVerticalBorderProperty, value); }
        }

        /// <summary>
        /// Sets each side explicitly rather than relying on defaults, because explicit values stop
        /// resolution from reaching the table style or row borders.
        /// </summary>
        internal static TableCellBorders CreateNoBorders()
        {
            var borders = new TableCellBorders();
            borders.Left = Border.None;
            borders.Top = Border.None;
            borders.Right = Border.None;
            borders.Bottom = Border.None;
            borders.InsideHorizontal = Border.None;
            borders.InsideVertical = Border.None;
            return borders;
        }
    }
}
