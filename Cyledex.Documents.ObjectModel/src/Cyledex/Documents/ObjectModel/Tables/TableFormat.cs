/*
 * Holds the formatting values of a table, each kept under a static property key with a default,
 * and resolves the value that actually applies to a table or row. ResolveProperty picks a path by
 * what owns the format. A row checks its own overrides and then its table. A table checks its own
 * format, then its style or the document's default table style, then the key's default.
 * ApplyConditionalFormatting walks a table style and its base styles for one cell, trying corner,
 * edge-row, edge-column and banded formatting before each style's plain format, and can rewrite a
 * border key into an inside-border key.
 */
using System;
using Cyledex.Documents.ObjectModel.Shapes;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Represents the formatting of a table element.
    /// </summary>
    public class TableFormat : Format
    {
        #region PROPERTY FIELDS
        /// <summary>
        /// Defaults to left alignment when neither the table nor any style along the resolution
        /// path sets a value.
        /// </summary>
        internal static readonly PropertyKey<TableHorizontalAlignment> AlignmentProperty = CreateProperty<TableFormat, TableHorizontalAlignment>(format => format.Alignment,
          TableHorizontalAlignment.Left);

        /// <summary>
        /// Defaults to false, so columns are rescaled unless this is set on the table or in its
        /// style.
        /// </summary>
        internal static readonly PropertyKey<bool> AutomaticallyResizeProperty = CreateProperty<TableFormat, bool>(format => format.AutomaticallyResizeToFitContents,
          false);

        /// <summary>
        /// The default is null, so a table with no background set anywhere resolves to null rather
        /// than to a brush.
        /// </summary>
        internal static readonly PropertyKey<Brush> BackgroundProperty = CreateProperty<TableFormat, Brush>(format => format.Background,
          null);

        /// <summary>
        /// The default comes from a factory that builds a new TableBorders, and the property is
        /// marked as a composite format property rather than a plain value.
        /// </summary>
        internal static readonly PropertyKey<TableBorders> BordersProperty = CreateProperty<TableFormat, TableBorders>(format => format.Borders,
          format => new TableBorders(), PropertyKind.CompositeFormatProperty);

        internal static readonly PropertyKey<Length> CellSpacingProperty = CreateProperty<TableFormat, Length>(format => format.CellSpacing,
          Length.Zero);

        /// <summary>
        /// Like Borders, the default padding object is built by a factory and the property is
        /// marked composite.
        /// </summary>
        internal static readonly PropertyKey<TableCellPadding> DefaultCellPaddingProperty = CreateProperty<TableFormat, TableCellPadding>(format => format.DefaultCellPadding,
          format => new TableCellPadding(), PropertyKind.CompositeFormatProperty);

        internal static readonly PropertyKey<Length> LeftIndentationProperty = CreateProperty<TableFormat, Length>(format => format.LeftIndentation,
          Length.Zero);

        /// <summary>
        /// The default is the shared non-floating position from TablePosition.MainTextFlow.
        /// </summary>
        internal static readonly PropertyKey<TablePosition> PositionProperty = CreateProperty<TableFormat, TablePosition>(format => format.Position,
          TablePosition.MainTextFlow());

        /// <summary>
        /// The default is TableWidth.Auto().
        /// </summary>
        internal static readonly PropertyKey<TableWidth> PreferredWidthProperty = CreateProperty<TableFormat, TableWidth>(format => format.PreferredWidth,
          TableWidth.Auto());

        /// <summary>
        /// ApplyConditionalFormatting divides and takes the modulo of row indices by this value, so
        /// the default of 1 makes every row its own band. A value of 0 would raise
        /// DivideByZeroException there.
        /// </summary>
        internal static readonly PropertyKey<int> RowBandSizeProperty = CreateProperty<TableFormat, int>(format => format.RowBandSize,
          1);

        /// <summary>
        /// Used like RowBandSize but for column indices. With the default of 1, columns alternate
        /// odd and even one by one.
        /// </summary>
        internal static readonly PropertyKey<int> ColumnBandSizeProperty = CreateProperty<TableFormat, int>(format => format.ColumnBandSize,
          1);
        #endregion

        /// <summary>
        /// Gets or sets the horizontal alignment of the table.
        /// </summary>
        /// <value>The horizontal alignment of the table.</value>
        public TableHorizontalAlignment Alignment
        {
            get { return GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value specifying how the layout should adjust the width of table columns. Default value is <see langword="false"/>.
        /// </summary>
        /// <value>A value specifying how the layout should adjust the width of the table columns.</value>
        /// <remarks>
        /// If this property is set to <see langword="false"/>, when the table is put under layout control of a paginator, the
        /// column widths will be recalculated to be proportional to the maximum preferred width of the cell objects that are
        /// contained in the columns. The sum of the resulting column widths will be equal to the value of the <b>PreferredWidth</b>
        /// property of the <see cref="TableFormat"/>, given that the increased width of the table does not exceed the width of the
        /// parent context; otherwise the table will be shrunk to fit the parent context.
        /// Set this property to <see langword="true"/> if you want the increased table width to be added to the width of the last
        /// column cell objects in order to preserve the preferred widths of all cells.
        /// If the <b>Position</b> of the <see cref="TableFormat"/> is set to float, the value of this property will be ignored.
        /// </remarks>
        public bool AutomaticallyResizeToFitContents
        {
            get { return GetValue(AutomaticallyResizeProperty); }
            set { SetValue(AutomaticallyResizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the background of the table.
        /// </summary>
        /// <value>The background of the table.</value>
        public Brush Background
        {
            get { return GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets the borders of the table.
        /// </summary>
        /// <value>The borders of the table.</value>
        public TableBorders Borders
        {
            get { return GetValue(BordersProperty); }
            set { SetValue(BordersProperty, value); }
        }

        /// <summary>
        /// Gets or sets the space between adjacent cells.
        /// </summary>
        /// <value>The space between adjacent cells.</value>
        /// <remarks>
        /// Note that not all document formats support this feature. For example DOCX format don't support positive cellspacing.
        /// PDF format doesn't support cellspacing at all.
        /// </remarks>
        public Length CellSpacing
        {
            get { return GetValue(CellSpacingProperty); }
            set { SetValue(CellSpacingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default cell padding of all cells in the table.
        /// </summary>
        /// <value>The default padding of the cells in the table.</value>
        public TableCellPadding DefaultCellPadding
        {
            get { return GetValue(DefaultCellPaddingProperty); }
            set { SetValue(DefaultCellPaddingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the indentation of the table from its left side.
        /// </summary>
        /// <value>The indentation of the table from the left side.</value>
        public Length LeftIndentation
        {
            get { return GetValue(LeftIndentationProperty); }
            set { SetValue(LeftIndentationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the position of the table.
        /// </summary>
        /// <value>The position of the table.</value>
        /// <remarks>
        /// Note that not all document formats support this feature. For example RTF doesn't support floating tables.
        /// </remarks>
        public TablePosition Position
        {
            get { return GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the preferred width of the table.
        /// </summary>
        /// <value>The preferred width of the table.</value>
        public TableWidth PreferredWidth
        {
            get { return GetValue(PreferredWidthProperty); }
            set { SetValue(PreferredWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the row bands to be applied to paragraph formatting.
        /// </summary>
        /// <value>The size of the row bands.</value>
        public int RowBandSize
        {
            // ApplyConditionalFormatting does not read this from the instance. It resolves the
            // value on the owning table through ResolveTableFormat, so overrides, the table style
            // or the document default can supply it.
            get { return GetValue(RowBandSizeProperty); }
            set { SetValue(RowBandSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the column bands to be applied to paragraph formatting.
        /// </summary>
        /// <value>The size of the column bands.</value>
        public int ColumnBandSize
        {
            get { return GetValue(ColumnBandSizeProperty); }
            set { SetValue(ColumnBandSizeProperty, value); }
        }

        #region VALUE GETTERS
        /// <summary>
        /// Passes no alternate key and no default flags, so the result comes from the table's own
        /// format, its style chain or the key's default. Callers here cast the result straight to
        /// int for the band sizes.
        /// </summary>
        internal static object ResolveTableFormat(Table table, FormatContext valueKey)
        {
            return ResolveTableFormatWithStyles(table, valueKey, null, null);
        }

        /// <summary>
        /// Resolution order is the table's own TableFormat, then the table's style chain, then the
        /// document's default table style, then a key default. The default table style is consulted
        /// only when the table has no style at all, not when its style lacks the value. For
        /// example, if a style sets no CellSpacing and nothing else does, the result is Length.Zero
        /// from the key default.
        /// </summary>
        internal static object ResolveTableFormatWithStyles(Table table, FormatContext valueKey, FormatContext alternateValueKey, ContextFlags? defaultValue)
        {
            Document doc = table.OwnerDocument;
            object val;
            TableFormat ownFormat;

            // TryGetValue succeeds only when a format object is stored on the table. When
            // TryResolveFormat returns false, the key has no value in that format and the search
            // falls through to the styles.
            if (table.TryGetValue(Table.TableFormatKey, out ownFormat))
            {
                if (TryResolveFormat(ownFormat, valueKey, alternateValueKey, out val))
                    return val;
            }

            if (table.Style != null)
            {
                // The table's own style wins outright. If the style and its bases yield null, the
                // document's default table style is skipped.
                val = FindInheritedValue(table.Style, TableStyle.TableFormatProperty, valueKey, alternateValueKey);
            }
            else if (doc != null && doc.DefaultTableStyle != null)
            {
                val = FindInheritedValue(doc.DefaultTableStyle, TableStyle.TableFormatProperty, valueKey, alternateValueKey);
            }
            else
            {
                val = null;
            }

            // A null here means no style supplied a value. The default of the alternate key is
            // used when one was given, because that key names the more specific property being
            // asked for.
            if (val == null)
            {
                if (alternateValueKey == null) return GetPropertyDefaultBoxed(valueKey);
                return GetPropertyDefaultBoxed(alternateValueKey);
            }

            return val;
        }

        /// <summary>
        /// Resolves a table-level property for a row. A TableFormat stored as the row's overrides
        /// is checked first, so a row can differ from its table. After that, the request is handed
        /// to the table's full resolution.
        /// </summary>
        internal static object ResolveTableRowFormat(TableRow row, FormatContext valueKey, FormatContext alternateValueKey, ContextFlags? defaultValue)
        {
            TableFormat ownFormat;
            object val;
            if (row.TryGetValue(TableRow.TableFormatOverridesProperty, out ownFormat))
            {
                if (TryResolveFormat(ownFormat, valueKey, alternateValueKey, out val))
                    return val;
            }

            // A row that is not inside a Table skips the style lookup and falls straight through
            // to the key defaults below.
            Table table = row.FindAncestor<Table>();

            if (table != null)
            {
                return ResolveTableFormatWithStyles(table, valueKey, alternateValueKey, defaultValue);
            }

            if (alternateValueKey == null) return GetPropertyDefaultBoxed(valueKey);
            return GetPropertyDefaultBoxed(alternateValueKey);
        }

        /// <summary>
        /// Picks the resolution path from the owner. Row ownership is tested before table
        /// ownership, so a format held by a row goes through the row's overrides and then its
        /// table.
        /// </summary>
        internal override object ResolveProperty(FormatContext dominantValueKey, FormatContext alternateValueKey, ContextFlags? defaultValue)
        {
            if (OwnerElement is TableRow) return ResolveTableRowFormat((TableRow)OwnerElement, dominantValueKey, alternateValueKey, defaultValue);

            if (OwnerElement is Table) return ResolveTableFormatWithStyles((Table)OwnerElement, dominantValueKey, alternateValueKey, defaultValue);

            // A format that sits directly under a TableStyle is resolved through that style's
            // inheritance, with the key default as the last step when the chain yields null.
            if (GetParent() is TableStyle)
            {
                var val = FindInheritedValue((TableStyle)GetParent(), TableStyle.TableFormatProperty, dominantValueKey, alternateValueKey);

                if (val != null) return val;

                if (alternateValueKey == null) return GetPropertyDefaultBoxed(dominantValueKey);
                return GetPropertyDefaultBoxed(alternateValueKey);
            }

            object value;
            // For a format with no row, table or style above it, only its own values and then the
            // key default apply.
            if (TryResolveFormat(this, dominantValueKey, alternateValueKey, out value))
                return value;

            if (alternateValueKey == null) return GetPropertyDefaultBoxed(dominantValueKey);
            return GetPropertyDefaultBoxed(alternateValueKey);
        }

        /// <summary>
        /// Walks the style and each BaseStyle in turn, returning the first non-null value found.
        /// Within one style, conditional formatting for the cell is tried before the style's plain
        /// format stored under valueKey. Returns null when no style in the chain supplies anything,
        /// leaving the fallback to the caller. Each base style is cast to TableStyle.
        /// </summary>
        internal static object ApplyConditionalFormatting<FRMT>(Table table, TableCell cell, TableStyle style, PropertyKey<FRMT> valueKey, FormatContext dominantValueKey, FormatContext alternateValueKey, ContextFlags? defaultValue)
            where FRMT : Format
        {
            for (; style != null; style = (TableStyle)style.BaseStyle)
            {
                // Conditional formatting applies only when a cell is given, the style defines a
                // conditional set and the table enables some usage. Otherwise only each style's
                // plain format is consulted.
                if (cell != null &&
                    style.ConditionalFormattings != null &&
                    table.ConditionalFormattingUsage != TableStyleConditionalFormattingUsage.None)
                {
                    // The band sizes are resolved from the table on each pass through the loop,
                    // not taken from the style being walked.
                    int colBanSize = (int)ResolveTableFormat(table, ColumnBandSizeProperty);
                    int rowBanSize = (int)ResolveTableFormat(table, RowBandSizeProperty);

                    var cfSet = style.ConditionalFormattings;

                    int rowIndex;
                    int colIndex;
                    table.GetCellPosition(cell, out rowIndex, out colIndex);

                    // Each of these flags is true when the style defines that edge, or a corner
                    // touching it, and the table's usage turns that edge on. The flags both mark
                    // edge cells and shift the start of the banding below.
                    bool firstRow = (cfSet.HasValue(TableStyleConditionalFormattingSet.FirstRowProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.TopLeftCellProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.TopRightCellProperty)) && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow);
                    bool lastRow = (cfSet.HasValue(TableStyleConditionalFormattingSet.LastRowProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.BottomLeftCellProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.BottomRightCellProperty)) && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.LastRow);
                    bool firstColumn = (cfSet.HasValue(TableStyleConditionalFormattingSet.FirstColumnProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.TopLeftCellProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.BottomLeftCellProperty)) && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.FirstColumn);
                    bool lastColumn = (cfSet.HasValue(TableStyleConditionalFormattingSet.LastColumnProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.TopRightCellProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.BottomRightCellProperty)) && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.LastColumn);

                    bool isFirstRow = firstRow && rowIndex == 0;
                    bool isLastRow = lastRow && rowIndex == table.Rows.Count - 1;

                    bool isFirstColumn = firstColumn && colIndex == 0;
                    // The column count is taken from the length of the table's column cache, so
                    // the last column index is that length minus one.
                    bool isLastColumn = lastColumn && colIndex == table.GetColumnCache().Length - 1;

                    // When first-row formatting is active, banding starts at the second row. For
                    // example, rowIndex 1 becomes effective row 0, which falls in the first band.
                    // Row 0 itself is excluded from banding because isFirstRow is true for it.
                    int effecritveRowIndex = firstRow ? rowIndex - 1 : rowIndex;
                    int effecritveColIndex = firstColumn ? colIndex - 1 : colIndex;

                    // Offset of the cell inside its band. With a band size of 2 and effective row
                    // 3, the offset is 1, so the band starts at rowIndex minus 1.
                    int moduloRowIndex = effecritveRowIndex % rowBanSize;
                    int moduloColIndex = effecritveColIndex % colBanSize;

                    // Zero-based band number. Bands 0, 2, 4 are the first, third and fifth bands,
                    // so they take the "odd" formatting. With size 2 and effective row 3, the band
                    // is 1, which is even.
                    int rowIndex_ = effecritveRowIndex / rowBanSize;
                    int colIndex_ = effecritveColIndex / colBanSize;

                    // Corner checks use the raw indices and require both usage flags. Contains
                    // tests every bit, so FirstRow alone does not enable the top-left corner.
                    // Corners are tried before any row, column or band formatting.
                    if (cfSet.HasValue(TableStyleConditionalFormattingSet.TopLeftCellProperty) &&
                        rowIndex == 0 && colIndex == 0 && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.FirstColumn))
                    {
                        object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.TopLeftCell, dominantValueKey, alternateValueKey);
                        if (result != null) return result;
                    }

                    // The top-right corner needs the first row, the last column index (cache
                    // length minus one) and both FirstRow and LastColumn usage.
                    if (cfSet.HasValue(TableStyleConditionalFormattingSet.TopRightCellProperty) &&
                        rowIndex == 0 && colIndex == table.GetColumnCache().Length - 1 && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.LastColumn))
                    {
                        object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.TopRightCell, dominantValueKey, alternateValueKey);
                        if (result != null) return result;
                    }

                    // The bottom-left corner needs the last row index (row count minus one),
                    // column 0, and both LastRow and FirstColumn usage.
                    if (cfSet.HasValue(TableStyleConditionalFormattingSet.BottomLeftCellProperty) &&
                        rowIndex == table.Rows.Count - 1 && colIndex == 0 && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.LastRow | TableStyleConditionalFormattingUsage.FirstColumn))
                    {
                        object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.BottomLeftCell, dominantValueKey, alternateValueKey);
                        if (result != null) return result;
                    }

                    // The bottom-right corner needs the last row and last column, and both LastRow
                    // and LastColumn usage.
                    if (cfSet.HasValue(TableStyleConditionalFormattingSet.BottomRightCellProperty) &&
                        rowIndex == table.Rows.Count - 1 && colIndex == table.GetColumnCache().Length - 1 && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.LastRow | TableStyleConditionalFormattingUsage.LastColumn))
                    {
                        object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.BottomRightCell, dominantValueKey, alternateValueKey);
                        if (result != null) return result;
                    }

                    if (isFirstRow || isLastRow)
                    {
                        // For border requests, the alternate key names which border of the cell is
                        // wanted. A copy is adjusted so that the original stays intact for the
                        // later sections.
                        FormatContext key = alternateValueKey;

                        if (dominantValueKey == TableCellFormat.BordersProperty)
                        {
                            int r = rowIndex;
                            // The edge row counts as a region of one row across all columns. A
                            // Left border in column 2 of 5 becomes the inside vertical border
                            // because the cell is not at the region's left edge. A Top border
                            // stays Top because the region has a single row.
                            ModifyKeyForTableCellBorder(r, r, 0, table.GetColumnCache().Length - 1, rowIndex, colIndex, ref key);
                        }

                        // First row is tried before last row, so in a one-row table where both
                        // flags hold, first-row formatting wins if it yields a value.
                        if (cfSet.HasValue(TableStyleConditionalFormattingSet.FirstRowProperty))
                        {
                            if (isFirstRow && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow))
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.FirstRow, dominantValueKey, key);
                                if (result != null) return result;
                            }
                        }
                        if (cfSet.HasValue(TableStyleConditionalFormattingSet.LastRowProperty))
                        {
                            if (isLastRow && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.LastRow))
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.LastRow, dominantValueKey, key);
                                if (result != null) return result;
                            }
                        }
                    }

                    // Columns are handled after rows, so at a cell where an edge row and an edge
                    // column meet, row formatting takes precedence.
                    if (isFirstColumn || isLastColumn)
                    {
                        FormatContext key = alternateValueKey;

                        if (dominantValueKey == TableCellFormat.BordersProperty)
                        {
                            int c = colIndex;
                            // The edge column is treated as a region of one column spanning all
                            // rows, so Top and Bottom borders of interior cells become the inside
                            // horizontal border.
                            ModifyKeyForTableCellBorder(0, table.Rows.Count - 1, c, c, rowIndex, colIndex, ref key);
                        }

                        if (cfSet.HasValue(TableStyleConditionalFormattingSet.FirstColumnProperty))
                        {
                            if (isFirstColumn && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.FirstColumn))
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.FirstColumn, dominantValueKey, key);
                                if (result != null) return result;
                            }
                        }
                        if (cfSet.HasValue(TableStyleConditionalFormattingSet.LastColumnProperty))
                        {
                            if (isLastColumn && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.LastColumn))
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.LastColumn, dominantValueKey, key);
                                if (result != null) return result;
                            }
                        }
                    }

                    if (cfSet.HasValue(TableStyleConditionalFormattingSet.OddBandedColumnsProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.EvenBandedColumnsProperty))
                    {
                        // Edge columns that already have first or last column formatting active
                        // are left out of column banding.
                        if (!isFirstColumn && !isLastColumn && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.BandedColumns))
                        {
                            FormatContext key = alternateValueKey;

                            if (dominantValueKey == TableCellFormat.BordersProperty)
                            {
                                // c is the first column of the cell's band. With a band size of 2
                                // and no first-column formatting, colIndex 3 has offset 1, so the
                                // band covers columns 2 to 3. A Left border then becomes inside
                                // vertical, and Right stays Right.
                                int c = colIndex - moduloColIndex;
                                ModifyKeyForTableCellBorder(0, table.Rows.Count - 1, c, c + colBanSize - 1, rowIndex, colIndex, ref key);
                            }

                            // The even band is tried only when the odd branch does not apply. That
                            // happens when the odd formatting is undefined or the band number is
                            // even.
                            if (cfSet.HasValue(TableStyleConditionalFormattingSet.OddBandedColumnsProperty) && colIndex_ % 2 == 0)
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.OddBandedColumns, dominantValueKey, key);
                                if (result != null) return result;
                            }
                            else if (cfSet.HasValue(TableStyleConditionalFormattingSet.EvenBandedColumnsProperty) && colIndex_ % 2 == 1)
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.EvenBandedColumns, dominantValueKey, key);
                                if (result != null) return result;
                            }
                        }
                    }

                    if (cfSet.HasValue(TableStyleConditionalFormattingSet.OddBandedRowsProperty) || cfSet.HasValue(TableStyleConditionalFormattingSet.EvenBandedRowsProperty))
                    {
                        // Row banding is checked last among the conditional parts and skips active
                        // first and last rows, mirroring the column banding above.
                        if (!isFirstRow && !isLastRow && Contains(table.ConditionalFormattingUsage, TableStyleConditionalFormattingUsage.BandedRows))
                        {
                            FormatContext key = alternateValueKey;

                            if (dominantValueKey == TableCellFormat.BordersProperty)
                            {
                                int r = rowIndex - moduloRowIndex;
                                // The band region spans its rows across every column. With a band
                                // size of 2 and offset 0, a Bottom border in the band's first row
                                // becomes the inside horizontal border.
                                ModifyKeyForTableCellBorder(r, r + rowBanSize - 1, 0, table.GetColumnCache().Length - 1, rowIndex, colIndex, ref key);
                            }

                            if (cfSet.HasValue(TableStyleConditionalFormattingSet.OddBandedRowsProperty) && rowIndex_ % 2 == 0)
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.OddBandedRows, dominantValueKey, key);
                                if (result != null) return result;
                            }
                            else if (cfSet.HasValue(TableStyleConditionalFormattingSet.EvenBandedRowsProperty) && rowIndex_ % 2 == 1)
                            {
                                object result = GetTableCellHeirarchyValue<FRMT>(style.ConditionalFormattings.EvenBandedRows, dominantValueKey, key);
                                if (result != null) return result;
                            }
                        }
                    }
                }

                FRMT keyFormat;
                // The style's ordinary format for this kind of formatting is used only after every
                // applicable conditional part has yielded nothing. After that, the loop moves to
                // the base style.
                if (style.TryGetValue(valueKey, out keyFormat))
                {
                    object value;
                    if (TryResolveFormat(keyFormat, dominantValueKey, alternateValueKey, out value))
                        return value;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the requested format type to the matching format stored in one conditional
        /// formatting entry and resolves the keys in it. Only the five listed format types are
        /// accepted. Any other type argument throws.
        /// </summary>
        private static object GetTableCellHeirarchyValue<FRMT>(TableStyleConditionalFormatting cf, FormatContext dominantValueKey, FormatContext alternateValueKey)
            where FRMT : Format
        {
            object format;

            if (typeof(FRMT) == typeof(CharacterFormat))
            {
                cf.TryGetObjectValue(TableStyleConditionalFormatting.CharacterFormatProperty, out format);
            }
            else if (typeof(FRMT) == typeof(ParagraphFormat))
            {
                cf.TryGetObjectValue(TableStyleConditionalFormatting.ParagraphFormatProperty, out format);
            }
            else if (typeof(FRMT) == typeof(TableFormat))
            {
                cf.TryGetObjectValue(TableStyleConditionalFormatting.TableFormatProperty, out format);
            }
            else if (typeof(FRMT) == typeof(TableRowFormat))
            {
                cf.TryGetObjectValue(TableStyleConditionalFormatting.TableRowFormatProperty, out format);
            }
            else if (typeof(FRMT) == typeof(TableCellFormat))
            {
                cf.TryGetObjectValue(TableStyleConditionalFormatting.TableCellFormatProperty, out format);
            }
            else
            {
                throw new Exception(string.Format("Unknown format type: {0}.", typeof(FRMT)));
            }

            // With no format of that type in the entry, null is returned so the caller moves on to
            // the next condition.
            if (format == null) return null;

            object val;
            if (TryResolveFormat((Format)format, dominantValueKey, alternateValueKey, out val))
                return val;

            return null;
        }

        /// <summary>
        /// True only when every bit of c is also set in s. For example, FirstRow|FirstColumn is not
        /// contained in a usage that has FirstRow alone.
        /// </summary>
        private static bool Contains(TableStyleConditionalFormattingUsage s, TableStyleConditionalFormattingUsage c)
        {
            return (s & c) == c;
        }

        /// <summary>
        /// Treats rows iStart to iEnd and columns jStart to jEnd as one region. A cell's outer
        /// border key is rewritten to the inside vertical or inside horizontal key when that edge
        /// lies inside the region rather than on its boundary. Keys other than the four outer
        /// borders pass through unchanged.
        /// </summary>
        private static void ModifyKeyForTableCellBorder(int iStart, int iEnd, int jStart, int jEnd, int rowIndex, int colIndex, ref FormatContext key)
        {
            FormatContext keyTmp = null;
            if (key == TableCellBorders.LeftBorderProperty)
            {
                if (colIndex > jStart)
                    keyTmp = TableCellBorders.InsideVerticalBorderProperty;
            }
            else if (key == TableCellBorders.TopBorderProperty)
            {
                if (rowIndex > iStart)
                    keyTmp = TableCellBorders.InsideHorizontalBorderProperty;
            }
            else if (key == TableCellBorders.RightBorderProperty)
            {
                if (colIndex < jEnd)
                    keyTmp = TableCellBorders.InsideVerticalBorderProperty;
            }
            else if (key == TableCellBorders.BottomBorderProperty)
            {
                if (rowIndex < iEnd)
                    keyTmp = TableCellBorders.InsideHorizontalBorderProperty;
            }
            // When the edge lies on the region's boundary, keyTmp stays null and the caller keeps
            // the outer border key.
            if (keyTmp != null)
                key = keyTmp;
        }
        #endregion
    }
}
