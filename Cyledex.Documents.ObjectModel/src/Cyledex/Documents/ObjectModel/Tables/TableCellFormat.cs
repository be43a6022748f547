/*
 * Stores a table cell's formatting and resolves each property when it is not set locally. When the
 * owning format belongs to a TableCell, ResolveProperty hands off to ResolvePropertyValue. That
 * method tries, in order: the cell's own format, then the table style's conditional formatting (or
 * the document's default table style if the table has none). For borders and padding only, it next
 * tries the enclosing row's table format, and it ends with the property default. GetBorders
 * decides, from the cell's grid position, whether each side takes an outer or an inside table
 * border.
 */
namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines table cell-specific formatting properties.
    /// </summary>
    public class TableCellFormat : Format
    {
        internal static readonly PropertyKey<Brush> BackgroundProperty = CreateProperty<TableCellFormat, Brush>(x => x.Background, null);
        /// <summary>
        /// Borders and Padding are composite properties created empty; each of their sides is read
        /// separately, and GetFormatGroup on TableCellBorders and TableCellPadding routes unset
        /// sides back to these keys.
        /// </summary>
        internal static readonly PropertyKey<TableCellBorders> BordersProperty = CreateProperty<TableCellFormat, TableCellBorders>(x => x.Borders, a => new TableCellBorders(), PropertyKind.CompositeFormatProperty);
        internal static readonly PropertyKey<bool> FitTextProperty = CreateProperty<TableCellFormat, bool>(x => x.FitText, false);
        internal static readonly PropertyKey<TableCellPadding> PaddingProperty = CreateProperty<TableCellFormat, TableCellPadding>(x => x.Padding, a => new TableCellPadding(), PropertyKind.CompositeFormatProperty);
        internal static readonly PropertyKey<TableWidth> PreferredWidthProperty = CreateProperty<TableCellFormat, TableWidth>(x => x.PreferredWidth, TableWidth.Auto());
        internal static readonly PropertyKey<TableCellTextDirection> TextDirectionProperty = CreateProperty<TableCellFormat, TableCellTextDirection>(x => x.TextDirection, TableCellTextDirection.LeftToRight);
        internal static readonly PropertyKey<TableCellVerticalAlignment> VerticalAlignmentProperty = CreateProperty<TableCellFormat, TableCellVerticalAlignment>(x => x.VerticalAlignment);
        /// <summary>
        /// WrapText defaults to true and FitText to false, so an unformatted cell wraps its text
        /// and does not size itself to its content.
        /// </summary>
        internal static readonly PropertyKey<bool> WrapTextProperty = CreateProperty<TableCellFormat, bool>(x => x.WrapText, true);

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellFormat" /> class.
        /// </summary>
        public TableCellFormat()
        {
        }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        public Brush Background
        {
            // Every getter here resolves in Normal mode, so a value not set on this format comes
            // from ResolveProperty's inheritance chain rather than reading as empty.
            get { return GetCharacterValue<Brush>(BackgroundProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets text boundaries of a cell.
        /// </summary>
        /// <value>Cell text boundaries.</value>
        public TableCellBorders Borders
        {
            get { return GetCharacterValue<TableCellBorders>(BordersProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(BordersProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value specifying whether the width of the cell should be computed from the content of these cells.
        /// </summary>
        public bool FitText
        {
            get { return GetCharacterValue<bool>(FitTextProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(FitTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets cell padding.
        /// </summary>
        public TableCellPadding Padding
        {
            get { return GetCharacterValue<TableCellPadding>(PaddingProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the preferred width.
        /// </summary>
        public TableWidth PreferredWidth
        {
            get { return GetCharacterValue<TableWidth>(PreferredWidthProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(PreferredWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the direction of text within the cell.
        /// </summary>
        public TableCellTextDirection TextDirection
        {
            get { return GetCharacterValue<TableCellTextDirection>(TextDirectionProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(TextDirectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        /// <value>Cell vertical alignment within the table row.</value>
        public TableCellVerticalAlignment VerticalAlignment
        {
            get { return GetCharacterValue<TableCellVerticalAlignment>(VerticalAlignmentProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text can wrap inside of a cell.
        /// </summary>
        /// <value>If the value is <c>true</c> the text can wrap, otherwise it cannot.</value>
        public bool WrapText
        {
            get { return GetCharacterValue<bool>(WrapTextProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(WrapTextProperty, value); }
        }

        /// <summary>
        /// Passes no original property and no resolve mode, so a failed lookup falls back to the
        /// default of propertyToResolve itself.
        /// </summary>
        internal static object ResolveValue(TableCell element, FormatContext propertyToResolve)
        {
            return ResolvePropertyValue(element, propertyToResolve, null, null);
        }

        /// <summary>
        /// propertyToResolve can be a whole group such as BordersProperty, while
        /// originalPropertyRequested names the single side wanted, such as
        /// TableCellBorders.LeftBorderProperty.
        /// </summary>
        internal static object ResolvePropertyValue(TableCell element, FormatContext propertyToResolve, FormatContext originalPropertyRequested, ContextFlags? resolveMode)
        {
            // A cell that is not in a document gives null here, and then the default-table-style
            // branch is skipped.
            var document = element.OwnerDocument;
            object returnValue = null;

            TableCellFormat tableCellFormat;
            // TryGetValue is used so resolution does not create a format on a cell that has none.
            if (element.TryGetValue<TableCellFormat>(TableCell.TableCellFormatProperty, out tableCellFormat))
            {
                // The cell's own format wins whenever it holds a value for the property, so
                // nothing inherited is consulted.
                if (TryResolveFormat<TableCellFormat>(tableCellFormat, propertyToResolve, originalPropertyRequested, out returnValue))
                    return returnValue;
            }

            if (returnValue == null)
            {
                // A cell with no Table ancestor skips both the style step and the row step and
                // goes straight to the default.
                var table = element.FindAncestor<Table>();
                if (table != null)
                {
                    // The table's own style takes priority; the document's default table style is
                    // used only when the table has no style.
                    if (table.Style != null)
                        returnValue = TableFormat.ApplyConditionalFormatting<TableCellFormat>(table, element, table.Style, TableStyle.TableCellFormatProperty, propertyToResolve, originalPropertyRequested, resolveMode);
                    else if (document != null && document.DefaultTableStyle != null)
                        returnValue = TableFormat.ApplyConditionalFormatting<TableCellFormat>(table, element, document.DefaultTableStyle, TableStyle.TableCellFormatProperty, propertyToResolve, originalPropertyRequested, resolveMode);
                    if (returnValue != null)
                        return returnValue;
                }

                // overide with TablelRow format
                var row = element.FindAncestor<TableRow>();
                // The row fallback needs both a row and a table, and it applies only to borders
                // and padding; every other property drops through to its default.
                if (row != null && table != null)
                {
                    // Keys are static singletons, and casting both sides to object forces a
                    // reference comparison instead of any overloaded equality operator.
                    if ((object)propertyToResolve == (object)BordersProperty)
                    {
                        returnValue = GetBorders(table, row, element, originalPropertyRequested);
                        if (returnValue != null)
                            return returnValue;
                    }

                    if ((object)propertyToResolve == (object)PaddingProperty)
                    {
                        returnValue = GetPadding(table, row, element, originalPropertyRequested);
                        if (returnValue != null)
                            return returnValue;
                    }
                }
            }

            // Example: when borders are resolved for the left side and nothing is found, the
            // default returned is that of LeftBorderProperty (Border.None), not a new
            // TableCellBorders from BordersProperty.
            if (originalPropertyRequested == null)
                return GetPropertyDefaultBoxed(propertyToResolve);

            return GetPropertyDefaultBoxed(originalPropertyRequested);
        }

        /// <summary>
        /// Without a TableCell owner, for example a format held by a style, only this format's own
        /// values and then the defaults are consulted, with no table or row inheritance.
        /// </summary>
        internal override object ResolveProperty(FormatContext propertyToResolve, FormatContext originalPropertyRequested, ContextFlags? resolveMode)
        {
            if (OwnerElement is TableCell)
                return ResolvePropertyValue((TableCell)OwnerElement, propertyToResolve, originalPropertyRequested, resolveMode);

            object returnValue;
            if (TryResolveFormat<TableCellFormat>(this, propertyToResolve, originalPropertyRequested, out returnValue))
                return returnValue;

            if (originalPropertyRequested == null)
                return GetPropertyDefaultBoxed(propertyToResolve);

            return GetPropertyDefaultBoxed(originalPropertyRequested);
        }

        /// <summary>
        /// Turns a cell side into the matching table border key, then reads that key from the row's
        /// table formatting. The cell's InsideHorizontal and InsideVertical sides map to nothing
        /// and return null, so they fall back to their defaults.
        /// </summary>
        private static object GetBorders(Table table, TableRow row, TableCell cell, FormatContext requestedProperty)
        {
            int row_index, cell_index;
            table.GetCellPosition(cell, out row_index, out cell_index);

            if ((object)requestedProperty == (object)TableCellBorders.LeftBorderProperty)
            {
                // The first cell in the row takes the table's outer left border; every later cell
                // takes the inside vertical border shared with its neighbour.
                if (cell_index > 0)
                    requestedProperty = TableBorders.InsideVerticalKey;
                else
                    requestedProperty = TableBorders.LeftKey;
            }
            else if ((object)requestedProperty == (object)TableCellBorders.TopBorderProperty)
            {
                // In the same way, only the first row takes the outer top border, and lower rows
                // take the inside horizontal border.
                if (row_index > 0)
                    requestedProperty = TableBorders.InsideHorizontalKey;
                else
                    requestedProperty = TableBorders.TopKey;
            }
            else if ((object)requestedProperty == (object)TableCellBorders.RightBorderProperty)
            {
                // The last column the cell covers is compared with the last column index. Example:
                // with 4 columns, a cell at index 1 spanning 2 covers up to 2, which is below 3,
                // so it gets InsideVertical. At index 2 with span 2 it reaches 3, so it gets
                // RightKey.
                if (cell_index + cell.ColumnSpan - 1 < table.GetColumnCache().Length - 1)
                    requestedProperty = TableBorders.InsideVerticalKey;
                else
                    requestedProperty = TableBorders.RightKey;
            }
            else if ((object)requestedProperty == (object)TableCellBorders.BottomBorderProperty)
            {
                // Example: in a 3-row table, a cell in row 1 with RowSpan 2 reaches row 2, the
                // last one, so it gets BottomKey. With RowSpan 1 it stops at row 1 and gets
                // InsideHorizontal.
                if (row_index + cell.RowSpan - 1 < table.Rows.Count - 1)
                    requestedProperty = TableBorders.InsideHorizontalKey;
                else
                    requestedProperty = TableBorders.BottomKey;
            }
            else
                return null;

            // The side key chosen above is resolved through the row's BordersProperty group, so
            // row-level overrides are honoured before the table's own borders.
            return TableFormat.ResolveTableRowFormat(row, TableFormat.BordersProperty, requestedProperty, null);
        }

        /// <summary>
        /// Padding does not depend on position: each cell side maps to the same side of the row's
        /// default cell padding, so the requested key is passed on unchanged.
        /// </summary>
        private static object GetPadding(Table table, TableRow row, TableCell cell, FormatContext requestedProperty)
        {
            return TableFormat.ResolveTableRowFormat(row, TableFormat.DefaultCellPaddingProperty, requestedProperty, null);
        }
    }
}
