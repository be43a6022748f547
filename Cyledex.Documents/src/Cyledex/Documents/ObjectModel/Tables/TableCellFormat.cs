/*
 * Holds the formatting of a table cell as registered properties, each with an accessor and a
 * default, read and written through GetProp and SetProp. When a format belongs to a TableCell,
 * reads are resolved through a cascade. The cascade checks the cell's own format first, then the
 * table's style or the document's default table style. For padding only, it next checks the row's
 * default cell padding, and finally the registered default. Formats not owned by a cell look only
 * at their own values and then the defaults.
 */
using System.Runtime.InteropServices;
using Cyledex.Documents.ObjectModel.Graphics;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Represents a formatting of a <see cref="TableCell"/>.
    /// </summary>
    [ComVisible(true)]
    public class TableCellFormat : Format
    {
        #region Keys

        internal static readonly PropertyKey BackgroundKey =
            DocumentObject.RegisterProperty<TableCellFormat, Brush>(format => format.Background, null);

        /// <summary>
        /// Borders and Padding take a factory lambda rather than a fixed value and carry
        /// CompositeFormatProperty, unlike the plain-value keys around them.
        /// </summary>
        internal static readonly PropertyKey BordersKey =
            DocumentObject.RegisterProperty<TableCellFormat, TableCellBorders>(format => format.Borders, format => new TableCellBorders(), FormatFlags.CompositeFormatProperty);

        internal static readonly PropertyKey FitTextKey =
            DocumentObject.RegisterProperty<TableCellFormat, bool>(format => format.FitText, false);

        internal static readonly PropertyKey PaddingKey =
            DocumentObject.RegisterProperty<TableCellFormat, TableCellPadding>(format => format.Padding, format => new TableCellPadding(), FormatFlags.CompositeFormatProperty);

        internal static readonly PropertyKey PreferredWidthKey =
            DocumentObject.RegisterProperty<TableCellFormat, TableWidth>(format => format.PreferredWidth, TableWidth.Auto());

        internal static readonly PropertyKey TextDirectionKey =
            DocumentObject.RegisterProperty<TableCellFormat, TableCellTextDirection>(format => format.TextDirection, TableCellTextDirection.LeftToRight);

        /// <summary>
        /// Unlike every other key here, VerticalAlignment is registered without an explicit default
        /// argument.
        /// </summary>
        internal static readonly PropertyKey VerticalAlignmentKey =
            DocumentObject.RegisterProperty<TableCellFormat, TableCellVerticalAlignment>(format => format.VerticalAlignment);

        internal static readonly PropertyKey WrapTextKey =
            DocumentObject.RegisterProperty<TableCellFormat, bool>(format => format.WrapText, true);

        #endregion

        #region Properties

        public Brush Background
        {
            // Each getter reads with ValueSource.Normal, so the value comes through
            // DoGetProperty's resolution rather than only this object's stored entries.
            get { return GetProp<Brush>(TableCellFormat.BackgroundKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.BackgroundKey, value);}
        }


        public TableCellBorders Borders
        {
            get { return GetProp<TableCellBorders>(TableCellFormat.BordersKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.BordersKey, value);}
        }


        public bool FitText
        {
            get { return GetProp<bool>(TableCellFormat.FitTextKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.FitTextKey, value); }
        }

        public TableCellPadding Padding
        {
            get { return GetProp<TableCellPadding>(TableCellFormat.PaddingKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.PaddingKey, value);}
        }


        public TableWidth PreferredWidth
        {
            get { return GetProp<TableWidth>(TableCellFormat.PreferredWidthKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.PreferredWidthKey, value);}
        }


        public TableCellTextDirection TextDirection
        {
            get { return GetProp<TableCellTextDirection>(TableCellFormat.TextDirectionKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.TextDirectionKey, value);}
        }


        public TableCellVerticalAlignment VerticalAlignment
        {
            get { return GetProp<TableCellVerticalAlignment>(TableCellFormat.VerticalAlignmentKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.VerticalAlignmentKey, value); }
        }

        public bool WrapText
        {
            get { return GetProp<bool>(TableCellFormat.WrapTextKey, ValueSource.Normal); }
            set { SetProp(TableCellFormat.WrapTextKey, value);}
        }

        #endregion

        #region Overriden

        /// <summary>
        /// Convenience overload for a single key, with no second key and no context to skip.
        /// </summary>
        internal static object ResolveCellValue(TableCell element, PropertyKey builder)
        {
            return ResolveCellValue(element, builder, null, null);
        }
        /// <summary>
        /// Runs the cascade in order and returns at the first non-null value. When builder2 is
        /// given, it is the key whose registered default is used at the end and the key passed to
        /// the row lookup. For example, asking for Padding with a builder2 works like this: if the
        /// cell has no format entry, the table has no style and the document has no default table
        /// style, value stays null, so the row's default cell padding is queried with builder2, and
        /// if that is also null, builder2's default is returned.
        /// </summary>
        internal static object ResolveCellValue(TableCell element, PropertyKey builder1, PropertyKey builder2, FormatContext? valueSourceToIgnore)
        {
            object value = null;
            var owner = element.OwnerDocument;

            TableCellFormat format;
            // An explicit value on the cell's own format wins over any table style or row setting.
            if (element.TryGetValue<TableCellFormat>(TableCell.FormatProperty, out format))
            {
                if (Format.TryGetValue<TableCellFormat>(format, builder1, builder2, ref value))
                    return value;
            }

            var table = element.FirstAncestor<Table>();

            // 3. referenced table style
            if (table != null)
            {
                // The document's default table style is consulted only when the table has no style
                // at all; a table style that yields nothing does not fall through to the default
                // style.
                if (table.Style != null)
                {
                    if (TableFormat.ApplyConditionalStyles<TableCellFormat>(table, element, table.Style, TableStyle.ElementProperty, builder1, builder2, valueSourceToIgnore, ref value))
                        return value;
                }
                else if (owner != null && owner.DefaultTableStyle != null)
                {
                    if (TableFormat.ApplyConditionalStyles<TableCellFormat>(table, element, owner.DefaultTableStyle, TableStyle.ElementProperty, builder1, builder2, valueSourceToIgnore, ref value))
                        return value;
                }

                // ApplyConditionalStyles can leave a value in the ref argument while returning
                // false, and that value is still used here.
                if (value != null)
                    return value;
            }

            // 4. conditional formatting
            var row = element.FirstAncestor<TableRow>();
            // Only padding falls back to the row, and only when the cell has both a row and a
            // table ancestor.
            if (row != null && table != null && builder1 == PaddingKey)
            {
                value = GetValueFromConditinalFormat(table, row, element, builder2);
                if (value != null)
                    return value;
            }

            // 5. default format
            if (value == null)
            {
                // The more specific key's default takes precedence over builder1's.
                if (builder2 != null)
                    return DocumentObject.GetDefaultValue(builder2);

                return DocumentObject.GetDefaultValue(builder1);
            }

            return value;
        }

        /// <summary>
        /// Cell-owned formats use the full cascade so that table styles and row padding apply; any
        /// other owner gets only its own stored value or the registered default.
        /// </summary>
        internal override object DoGetProperty(PropertyKey builder1, PropertyKey builder2, FormatContext? valueSourceToIgnore)
        {
            if (OwnerElement is TableCell)
                return ResolveCellValue((TableCell)OwnerElement, builder1, builder2, valueSourceToIgnore);

            object value = null;
            Format.TryGetValue<TableCellFormat>(this, builder1, builder2, ref value);
            if (value == null)
            {
                if (builder2 != null)
                    return DocumentObject.GetDefaultValue(builder2);

                return DocumentObject.GetDefaultValue(builder1);
            }

            return value;
        }

        /// <summary>
        /// Reads the row's default cell padding for the requested key through TableFormat's row
        /// resolution.
        /// </summary>
        private static object GetValueFromConditinalFormat(Table table, TableRow row, TableCell cell, PropertyKey builder)
        {
            return TableFormat.ResolveTableRowValue(row, TableFormat.defaultCellPaddingKey, builder, null);
        }

        #endregion
    }
}
