namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines cell padding.
    /// </summary>
    public class TableCellPadding : CompositeFormatPropertyObject
    {
        /// <summary>
        /// Padding defaults to zero on every side, so an unset side adds no space unless the chain
        /// supplies one.
        /// </summary>
        internal static readonly PropertyKey<Length> LeftPaddingProperty = CreateProperty<TableCellPadding, Length>(x => x.Left, Length.Zero);
        internal static readonly PropertyKey<Length> TopPaddingProperty = CreateProperty<TableCellPadding, Length>(x => x.Top, Length.Zero);
        internal static readonly PropertyKey<Length> RightPaddingProperty = CreateProperty<TableCellPadding, Length>(x => x.Right, Length.Zero);
        internal static readonly PropertyKey<Length> BottomPaddingProperty = CreateProperty<TableCellPadding, Length>(x => x.Bottom, Length.Zero);

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellPadding"/> class.
        /// </summary>
        public TableCellPadding()
        {
        }

        /// <summary>
        /// Returns the property of the owning format that supplies the values for properties not set on this object.
        /// </summary>
        /// <returns>The property of the owning format that supplies the values for properties not set on this object.</returns>
        internal override FormatContext GetFormatGroup()
        {
            if (GetParent() is TableFormat)
                return TableFormat.DefaultCellPaddingProperty;
            else
                return TableCellFormat.PaddingProperty;
        }

        /// <summary>
        /// Gets or sets left padding value.
        /// </summary>
        /// <value>The padding used between the left edge of the cell and the cell content width.</value>
        public Length Left
        {
            // An unset side resolves through the parent chain chosen by GetFormatGroup, not
            // just the local value.
            get { return GetFormatValue<Length>(LeftPaddingProperty); }
            set { SetValue(LeftPaddingProperty, value); }
        }

        /// <summary>
        /// Gets or sets top padding value.
        /// </summary>
        /// <value>The padding used between the top edge of the cell and the cell content width.</value>
        public Length Top
        {
            get { return GetFormatValue<Length>(TopPaddingProperty); }
            set { SetValue(TopPaddingProperty, value); }
        }

        /// <summary>
        /// Gets or sets right padding value.
        /// </summary>
        /// <value>The padding used between the right edge of the cell and the cell content width.</value>
        public Length Right
        {
            get { return GetFormatValue<Length>(RightPaddingProperty); }
            set { SetValue(RightPaddingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the bottom padding value.
        /// </summary>
        /// <value>The padding used between the bottom edge of the cell and the cell content width.</value>
        public Length Bottom
        {
            get { return GetFormatValue<Length>(BottomPaddingProperty); }
            set { SetValue(BottomPaddingProperty, value); }
        }
    }
}
