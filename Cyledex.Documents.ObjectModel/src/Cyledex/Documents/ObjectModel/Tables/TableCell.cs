using System;
using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines a table cell.
    /// </summary>
    public class TableCell : CompositeElement
    {
        /// <summary>
        /// Coercion callback rejects spans below 1 by throwing, so zero or negative spans never
        /// reach the stored value; ColumnSpan counts grid columns, not cells.
        /// </summary>
        internal static readonly PropertyKey<int> ColumnSpanProperty = CreateProperty2<TableCell, int>(x => x.ColumnSpan, (a, v) => v < 1 ? throw new Exception(string.Format("Column span can't be less than 1 (Provided value: {0})", v)) : v, PropertyKind.Normal);
        /// <summary>
        /// Same rule as ColumnSpan: a row span of 0 or less throws instead of being clamped.
        /// </summary>
        internal static readonly PropertyKey<int> RowSpanProperty = CreateProperty2<TableCell, int>(x => x.RowSpan, (a, v) => v < 1 ? throw new Exception(string.Format("Row span can't be less than 1 (Provided value: {0})", v)) : v, PropertyKind.Normal);
        /// <summary>
        /// Registered as a tree node, so the format is created on first read and attached to this
        /// cell, which lets its getters resolve through the owning cell.
        /// </summary>
        internal static readonly PropertyKey<TableCellFormat> TableCellFormatProperty = CreateProperty<TableCell, TableCellFormat>(x => x.TableCellFormat, a => new TableCellFormat(), PropertyKind.TreeNode);

        /// <summary>
        /// Table properties given for this cell's part of the row (tblPrEx); merged for Cyledex.Documents'
        /// importer, like TableRow.TableFormatOverrides.
        /// </summary>
        internal static readonly PropertyKey<TableFormat> TableFormatOverridesProperty = CreateProperty<TableCell, TableFormat>(cell => cell.TableFormatOverrides,
            PropertyKind.TreeNode);

        /// <summary>
        /// The cells of the rows below that continue this vertically merged cell (vMerge
        /// continue), kept with it; their content is not laid out.
        /// </summary>
        internal readonly System.Collections.Generic.List<TableCell> _internalParagraphs = new System.Collections.Generic.List<TableCell>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCell" /> class.
        /// </summary>
        public TableCell()
            : base(ElementFilters.NestedBlockTypes)
        {
            // Both spans start at 1, the smallest value the coercion accepts, so a new cell covers
            // exactly one grid slot.
            ColumnSpan = RowSpan = 1;
        }

        /// <summary>
        /// Gets or sets a value specifying the number of grid columns this table cell spans.
        /// </summary>
        /// <exception cref="Exception">The value of column span is less than 1.</exception>
        /// <value>A positive integer specifying the number of grid columns this parent table cell shall span.
        /// Default value is <b>1</b>.</value>
        public int ColumnSpan
        {
            get { return GetValue<int>(ColumnSpanProperty); }
            set { SetValue(ColumnSpanProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value specifying the number of table rows this merged cell spans.
        /// </summary>
        /// <exception cref="Exception">The value of row span is less than 1.</exception>
        /// <value>A positive integer specifying the number of grid rows this parent table cell shall span.
        /// Default value is <b>1</b>.</value>
        public int RowSpan
        {
            get { return GetValue<int>(RowSpanProperty); }
            set { SetValue(RowSpanProperty, value); }
        }

        /// <summary>
        /// Gets or sets the table cell format.
        /// </summary>
        /// <value>The format of this object.</value>
        public TableCellFormat TableCellFormat
        {
            get { return GetValue<TableCellFormat>(TableCellFormatProperty); }
            set { SetValue(TableCellFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the table formatting that applies to this cell's part of the row.
        /// </summary>
        internal TableFormat TableFormatOverrides
        {
            get { return GetValue(TableFormatOverridesProperty); }
            set { SetValue(TableFormatOverridesProperty, value); }
        }

        /// <summary>
        /// Builds a borderless, transparent cell whose only content is a paragraph with a 1-point
        /// mark, keeping an otherwise empty cell as small as possible.
        /// </summary>
        internal static TableCell CreateCell(int columnSpan, TableWidth? preferredWidth)
        {
            var cell = new TableCell();
            cell.ColumnSpan = columnSpan;
            // Borders and background are set explicitly so the table style and row defaults cannot
            // add lines or shading to this cell.
            cell.TableCellFormat.Borders = TableCellBorders.CreateNoBorders();
            cell.TableCellFormat.Background = Brushes.Transparent;
            // A cell holds block content, so it gets a paragraph; FontSize 1 keeps the row height
            // driven by the paragraph mark near zero.
            cell.Elements.Add(new Paragraph { ParagraphMarkCharacterFormat = new CharacterFormat { FontSize = 1 } });

            // With no width given, PreferredWidth is left unset and resolves through the usual
            // chain, defaulting to Auto.
            if (preferredWidth.HasValue)
                cell.TableCellFormat.PreferredWidth = preferredWidth.Value;

            return cell;
        }
    }
}
