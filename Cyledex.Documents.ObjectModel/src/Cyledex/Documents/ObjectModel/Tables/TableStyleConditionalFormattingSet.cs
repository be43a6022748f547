namespace Cyledex.Documents.ObjectModel.Tables
{
    using System.Linq.Expressions;

    /// <summary>
    /// Represents a set of formattings to be applied to table parts when conditional formating is used with a <see cref="TableStyle"/>.
    /// </summary>
    public class TableStyleConditionalFormattingSet : DocumentObject
    {
        /// <summary>
        /// Each conditional-format key gets a factory that builds a new
        /// TableStyleConditionalFormatting, so every set owns its own instance for each table area
        /// and no default object is shared between sets. The keys are registered as
        /// PropertyKind.TreeNode, unlike plain value keys such as TextBase.ValueProperty, which
        /// take no factory and no kind.
        /// </summary>
        internal static readonly PropertyKey<TableStyleConditionalFormatting> FirstRowProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.FirstRow, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> LastRowProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.LastRow, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> FirstColumnProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.FirstColumn, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> LastColumnProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.LastColumn, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        /// <summary>
        /// Odd and even banding are kept as separate entries for rows and for columns, so a style
        /// can format the two stripes differently.
        /// </summary>
        internal static readonly PropertyKey<TableStyleConditionalFormatting> OddBandedRowsProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.OddBandedRows, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> EvenBandedRowsProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.EvenBandedRows, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> OddBandedColumnsProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.OddBandedColumns, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> EvenBandedColumnsProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.EvenBandedColumns, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        /// <summary>
        /// The four corner-cell entries are separate from the row and column entries, so a corner
        /// can carry its own formatting.
        /// </summary>
        internal static readonly PropertyKey<TableStyleConditionalFormatting> TopLeftCellProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.TopLeftCell, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> TopRightCellProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.TopRightCell, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> BottomLeftCellProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.BottomLeftCell, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        internal static readonly PropertyKey<TableStyleConditionalFormatting> BottomRightCellProperty =
            CreateProperty((TableStyleConditionalFormattingSet a) => a.BottomRightCell, a => new TableStyleConditionalFormatting(), PropertyKind.TreeNode);

        /// <summary>
        /// The internal constructor means only code in this assembly can create a set.
        /// </summary>
        internal TableStyleConditionalFormattingSet() { }

        /// <summary>
        /// Gets or sets the specification for first row of table.
        /// </summary>
        public TableStyleConditionalFormatting FirstRow
        {
            // Each getter and setter must use the key built for the same property. A mismatched
            // key would read one table area and write another.
            get { return GetValue(FirstRowProperty); }
            set { SetValue(FirstRowProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for last row of table.
        /// </summary>
        public TableStyleConditionalFormatting LastRow
        {
            get { return GetValue(LastRowProperty); }
            set { SetValue(LastRowProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for first column of table.
        /// </summary>
        public TableStyleConditionalFormatting FirstColumn
        {
            get { return GetValue(FirstColumnProperty); }
            set { SetValue(FirstColumnProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for last column of table.
        /// </summary>
        public TableStyleConditionalFormatting LastColumn
        {
            get { return GetValue(LastColumnProperty); }
            set { SetValue(LastColumnProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for odd banded rows of table.
        /// </summary>
        public TableStyleConditionalFormatting OddBandedRows
        {
            get { return GetValue(OddBandedRowsProperty); }
            set { SetValue(OddBandedRowsProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for even banded rows of table.
        /// </summary>
        public TableStyleConditionalFormatting EvenBandedRows
        {
            get { return GetValue(EvenBandedRowsProperty); }
            set { SetValue(EvenBandedRowsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the specification for odd banded columns of table.
        /// </summary>
        public TableStyleConditionalFormatting OddBandedColumns
        {
            get { return GetValue(OddBandedColumnsProperty); }
            set { SetValue(OddBandedColumnsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the specification for even banded columns of table.
        /// </summary>
        public TableStyleConditionalFormatting EvenBandedColumns
        {
            get { return GetValue(EvenBandedColumnsProperty); }
            set { SetValue(EvenBandedColumnsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the specification for top-left cell of table.
        /// </summary>
        public TableStyleConditionalFormatting TopLeftCell
        {
            get { return GetValue(TopLeftCellProperty); }
            set { SetValue(TopLeftCellProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for top-right cell of table.
        /// </summary>
        public TableStyleConditionalFormatting TopRightCell
        {
            get { return GetValue(TopRightCellProperty); }
            set { SetValue(TopRightCellProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for bottom-left cell of table.
        /// </summary>
        public TableStyleConditionalFormatting BottomLeftCell
        {
            get { return GetValue(BottomLeftCellProperty); }
            set { SetValue(BottomLeftCellProperty, value);}
        }

        /// <summary>
        /// Gets or sets the specification for bottom-right cell of table.
        /// </summary>
        public TableStyleConditionalFormatting BottomRightCell
        {
            get { return GetValue(BottomRightCellProperty); }
            set { SetValue(BottomRightCellProperty, value);}
        }
    }
}
