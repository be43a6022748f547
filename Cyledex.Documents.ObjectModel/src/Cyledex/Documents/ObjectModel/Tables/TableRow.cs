using System.Collections.ObjectModel;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Represents a single row within a table.
    /// </summary>
    public class TableRow : CompositeElement
    {
        /// <summary>
        /// Cached list of cells; it is cleared whenever a descendant cell changes, and rebuilt the
        /// next time Cells is read.
        /// </summary>
        private ReadOnlyCollection<TableCell> cells;
        internal static readonly PropertyKey<TableRowFormat> TableRowFormatProperty = CreateProperty<TableRow, TableRowFormat>(row => row.TableRowFormat,
          row => new TableRowFormat(), PropertyKind.TreeNode);

        /// <summary>
        /// Table-level settings that this row overrides; at lookup time they are checked before the
        /// values of the enclosing table.
        /// </summary>
        internal static readonly PropertyKey<TableFormat> TableFormatOverridesProperty = CreateProperty<TableRow, TableFormat>(row => row.TableFormatOverrides,
          row => new TableFormat(), PropertyKind.TreeNode);

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRow"/> class.
        /// </summary>
        public TableRow() : base(ElementFilters.CellContentTypes) { }

        /// <summary>
        /// Gets the collection of cells in this <see cref="TableRow"/>.
        /// </summary>
        /// <value>A <see cref="TableCell"/> collection.</value>
        public ReadOnlyCollection<TableCell> Cells
        {
            get
            {
                if (cells == null)
                    cells = PerformGammaSearch<TableCell>(ElementFilters.CellContentTypes);
                return cells;
            }
        }

        /// <summary>
        /// Gets or sets the formatting of the <see cref="TableRow"/>.
        /// </summary>
        /// <value>The format of the table.</value>
        public TableRowFormat TableRowFormat
        {
            get { return GetValue(TableRowFormatProperty); }
            set { SetValue(TableRowFormatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the formatting of the <see cref="TableRow"/>.
        /// </summary>
        /// <value>The format of the table.</value>
        public TableFormat TableFormatOverrides
        {
            get { return GetValue(TableFormatOverridesProperty); }
            set { SetValue(TableFormatOverridesProperty, value); }
        }

        /// <summary>
        /// Clears the cell cache only when the changed descendant is a cell; changes to other
        /// descendants keep the cache.
        /// </summary>
        protected override void OnDescendantChanged(DocumentObject changedDescendant)
        {
            var tableCell = changedDescendant as TableCell;
            if (tableCell != null)
                cells = null;
        }
    }
}
