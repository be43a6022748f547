/*
 * Holds the table-level format properties and works out the value that applies to a table, a row
 * or a style-owned format. GetStandardValue picks a path by owner. A row looks at its own table
 * format, then its nearest table. A table looks at its own format, then its style (or the
 * document's default table style), then the registered default. A format held by a table style
 * reads through that style, and any other format uses only its own values.
 * GetApplicableCellFormatOrRowFormat walks a table style and its based-on chain. It tries
 * conditional regions (corners, first/last rows and columns, bands) before the style's plain
 * format, and BorderCorrection turns outer border sides into inside borders.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Specifies the format of a table.
    /// </summary>
    /// <seealso cref="Table.Format" />
	[ComVisible(true)]
	public class TableFormat : Format
	{
		/// <summary>
		/// Each key ties a property to its registration default. Borders and DefaultCellPadding
		/// instead take a factory lambda that builds a new object, and are registered as
		/// CompositeFormatProperty.
		/// </summary>
		internal static readonly PropertyKey<TableHorizontalAlignment> AlignmentProperty =
			DocumentObject.RegisterProperty<TableFormat, TableHorizontalAlignment>(src => src.Alignment, TableHorizontalAlignment.Left);
		internal static readonly PropertyKey<bool> AutomaticallyResizeProperty =
			DocumentObject.RegisterProperty<TableFormat, bool>(src => src.AutomaticallyResizeToFitContents, true);
		internal static readonly PropertyKey<Brush> BackgroundProperty =
			DocumentObject.RegisterProperty<TableFormat, Brush>(src => src.Background, null);
		internal static readonly PropertyKey<TableBorders> BordersProperty =
			DocumentObject.RegisterProperty<TableFormat, TableBorders>(src => src.Borders, src => new TableBorders(), PropertyKind.CompositeFormatProperty);
		internal static readonly PropertyKey<Length> CellSpacingProperty =
			DocumentObject.RegisterProperty<TableFormat, Length>(src => src.CellSpacing, Length.Zero);
		internal static readonly PropertyKey<TableCellPadding> DefaultCellPaddingProperty =
			DocumentObject.RegisterProperty<TableFormat, TableCellPadding>(src => src.DefaultCellPadding, src => new TableCellPadding(), PropertyKind.CompositeFormatProperty);
		internal static readonly PropertyKey<Length> LeftIndentationProperty =
			DocumentObject.RegisterProperty<TableFormat, Length>(src => src.LeftIndentation, Length.Zero);
		internal static readonly PropertyKey<TableWidth> PreferredWidthProperty =
			DocumentObject.RegisterProperty<TableFormat, TableWidth>(src => src.PreferredWidth, TableWidth.Auto());
		/// <summary>
		/// Row and column band sizes are divisors in the banding maths of
		/// GetApplicableCellFormatOrRowFormat. The default of 1 makes every row or column its own
		/// band.
		/// </summary>
		internal static readonly PropertyKey<int> RowBandSizeProperty =
			DocumentObject.RegisterProperty<TableFormat, int>(src => src.RowBandSize, 1);
		internal static readonly PropertyKey<int> ColumnBandSizeProperty =
			DocumentObject.RegisterProperty<TableFormat, int>(src => src.ColumnBandSize, 1);

        /// <summary>
        /// Specifies the horizontal alignment of a table when its width is greater than the available width.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="Alignment"/> property should be of type <see cref="TableHorizontalAlignment"/>.
        /// </remarks>
        public TableHorizontalAlignment Alignment
		{
			// Every property here reads and writes through GetValue/SetValue with its static key,
			// so resolution through styles and defaults happens in the base class rather than in a
			// backing field.
			get { return GetValue(AlignmentProperty); }
			set { SetValue(AlignmentProperty, value); }
		}

        /// <summary>
        /// Specifies whether the table is resized to fit its contents if the total column width is greater than the computed preferred width of the table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="AutomaticallyResizeToFitContents"/> property should be of type <see langword="bool"/>.
        /// </remarks>
        public bool AutomaticallyResizeToFitContents
		{
			get { return GetValue(AutomaticallyResizeProperty); }
			set { SetValue(AutomaticallyResizeProperty, value); }
		}

        /// <summary>
        /// Specifies the background brush object of a table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="Background"/> property should be of type <see cref="Brush"/>.
        /// </remarks>
        public Brush Background
		{
			get { return GetValue(BackgroundProperty); }
			set { SetValue(BackgroundProperty, value); }
		}

        /// <summary>
        /// Specifies the cell borders of a table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="Borders"/> property should be of type <see cref="TableBorders"/>.
        /// </remarks>
        public TableBorders Borders
		{
			get { return GetValue(BordersProperty); }
			set { SetValue(BordersProperty, value); }
		}

        /// <summary>
        /// Specifies the spacing that appears between the cells of a table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="CellSpacing"/> property should be of type <see cref="Length"/>.
        /// </remarks>
        public Length CellSpacing
		{
			get { return GetValue(CellSpacingProperty); }
			set { SetValue(CellSpacingProperty, value); }
		}

        /// <summary>
        /// Specifies the distance that appears between the cell boundary and the text within the cell that have not inherited a different cell padding setting.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="DefaultCellPadding"/> property should be of type <see cref="TableCellPadding"/>.
        /// </remarks>
        public TableCellPadding DefaultCellPadding
		{
			get { return GetValue(DefaultCellPaddingProperty); }
			set { SetValue(DefaultCellPaddingProperty, value); }
		}

        /// <summary>
        /// Specifies the indentation from the leading margin (left side in LTR documents and right side in BiDi documents).
        /// </summary>
        /// <remarks>
        /// The value of <see cref="LeftIndentation"/> property should be of type <see cref="Length"/>.
        /// </remarks>
        public Length LeftIndentation
		{
			get { return GetValue(LeftIndentationProperty); }
			set { SetValue(LeftIndentationProperty, value); }
		}

        /// <summary>
        /// Specifies the preferred width of a table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="PreferredWidth"/> property should be of type <see cref="TableWidth"/>.
        /// </remarks>
        public TableWidth PreferredWidth
		{
			get { return GetValue(PreferredWidthProperty); }
			set { SetValue(PreferredWidthProperty, value); }
		}

        /// <summary>
        /// Specifies the band size of rows in a row band in a table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="RowBandSize"/> property should be of type <see langword="int"/>.
        /// </remarks>
        public int RowBandSize
		{
			get { return GetValue(RowBandSizeProperty); }
			set { SetValue(RowBandSizeProperty, value); }
		}

        /// <summary>
        /// Specifies the band size of columns in a column band in a table.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="ColumnBandSize"/> property should be of type <see langword="int"/>.
        /// </remarks>
        public int ColumnBandSize
		{
			get { return GetValue(ColumnBandSizeProperty); }
			set { SetValue(ColumnBandSizeProperty, value); }
		}

		/// <summary>
		/// Shorthand with no sub-property and no quadrant, used to read whole values such as the
		/// band sizes.
		/// </summary>
		internal static object GetTableFormat(Table t, DependencyProperty prp)
		{
			return GetTableFormat(t, prp, null, null);
		}

		/// <summary>
		/// Resolution order: the table's own TableFormat, then a style value, then the registered
		/// default. The first step that produces a value wins.
		/// </summary>
		internal static object GetTableFormat(Table t, DependencyProperty prp, DependencyProperty addPrp, QuadrantType? q)
		{
			// OwnerDocument may be null for a table not placed in a document; the default table
			// style is then skipped.
			var d = t.OwnerDocument;
			object val = null;

			TableFormat format;
			// The table's own format wins only when it holds an explicit value for the property; a
			// format object without that value falls through to the styles.
			if (t.GetValue(Table.FormatProperty, out format) && GetOwnValue(format, prp, addPrp, out val))
			{
				return val;
			}

			// The document's default table style is consulted only when the table has no style at
			// all. A style that yields null does not lead on to the default style.
			if (t.Style != null)
			{
				val = Format.GetStyleValue(t.Style, TableStyle.TableFormatProperty, prp, addPrp);
			}
			else if (d != null && d.DefaultTableStyle != null)
			{
				val = Format.GetStyleValue(d.DefaultTableStyle, TableStyle.TableFormatProperty, prp, addPrp);
			}

            // addPrp names a member inside a composite property (for example a border side within
            // Borders), so its default is returned instead of the composite's default.
            if (val == null)
            {
                return addPrp == null ? DocumentObject.GetDefaultValue(prp) : DocumentObject.GetDefaultValue(addPrp);
            }

            return val;
		}

		/// <summary>
		/// A row can carry its own TableFormat; when that has no explicit value, the containing
		/// table's full resolution is used.
		/// </summary>
		internal static object GetRowFormat(TableRow r, DependencyProperty prp, DependencyProperty addPrp, QuadrantType? q)
		{
			TableFormat format;
			object val;

			if (r.GetValue(TableRow.TableFormatProperty, out format) && GetOwnValue(format, prp, addPrp, out val))
			{
				return val;
			}

			// The row is not itself a Table, so this finds the nearest enclosing table.
			var table = r.GetAncestorOrSelf<Table>();

			if (table != null)
			{
				return GetTableFormat(table, prp, addPrp, q);
			}

            // Reached only for a row with no enclosing table, which gets the registered defaults.
            if (addPrp == null)
            {
                return DocumentObject.GetDefaultValue(prp);
            }

            return DocumentObject.GetDefaultValue(addPrp);
		}

		/// <summary>
		/// Dispatch on what owns this format. Row and table owners use the static resolvers, and a
		/// format inside a TableStyle reads through that style.
		/// </summary>
		internal override object GetStandardValue(DependencyProperty prp, DependencyProperty addPrp, QuadrantType? q)
		{
			if (OwnerElement is TableRow tr)
			{
				return GetRowFormat(tr, prp, addPrp, q);
			}

			if (OwnerElement is Table t)
			{
				return GetTableFormat(t, prp, addPrp, q);
			}

			if (GetStyle() is TableStyle s)
			{
				// GetStyleValue looks up TableFormatProperty on the style and then the property
				// within it; null means nothing was found there.
				var val = GetStyleValue(s, TableStyle.TableFormatProperty, prp, addPrp);

				if (val != null)
				{
					return val;
				}

				return addPrp == null ? DocumentObject.GetDefaultValue(prp) : DocumentObject.GetDefaultValue(addPrp);
			}
            else
            {
                // A format that has no element owner and no table style supplies only its own
                // explicit value.
                if (GetOwnValue(this, prp, addPrp, out var val))
                {
                    return val;
                }

                return addPrp == null ? DocumentObject.GetDefaultValue(prp) : DocumentObject.GetDefaultValue(addPrp);
            }
        }

		/// <summary>
		/// Returns null, not a default, when nothing in the style chain matches, so the caller
		/// decides the fallback. Each pass of the loop handles one style and then moves to its
		/// based-on style.
		/// </summary>
		internal static object GetApplicableCellFormatOrRowFormat<FRMT>(Table t, TableCell c, TableStyle s, PropertyKey<FRMT> formatPrp, DependencyProperty prp, DependencyProperty addPrp, QuadrantType? q)
			where FRMT : Format
		{
			while (s != null)
			{
				TableStyleConditionalFormattingSet cfSet;

				// ConditionalFormattingUsage is a flag set on the table; zero turns off every
				// conditional region.
				var condFormatUse = t.ConditionalFormattingUsage;

				// Conditional regions depend on a cell position, so a null cell goes straight to
				// the style's plain format.
				if (c != null && s.GetValue(TableStyle.ConditionalFormattingSetProperty, out cfSet) &&
				    condFormatUse != 0)
				{
					// Band sizes are resolved through the table's own chain, so a table override
					// changes the banding.
					int rowBandSz = (int)GetTableFormat(t, RowBandSizeProperty);
					int colBandSz = (int)GetTableFormat(t, ColumnBandSizeProperty);
					int rowIndex, colIndex;
					t.GetCellIndex(c, out rowIndex, out colIndex);

					// A region counts only if the style defines formatting for it (a corner
					// implies its row and column) and the table enables that usage flag.
					bool isFirstRow = (cfSet.Has(TableStyleConditionalFormattingSet.FIRSTROW) ||
					                   cfSet.Has(TableStyleConditionalFormattingSet.NWCELL) ||
					                   cfSet.Has(TableStyleConditionalFormattingSet.NECELL)) &&
					                  IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.FirstRow);

					bool isLastRow = (cfSet.Has(TableStyleConditionalFormattingSet.LASTROW) ||
					                  cfSet.Has(TableStyleConditionalFormattingSet.SWCELL) ||
					                  cfSet.Has(TableStyleConditionalFormattingSet.SECELL)) &&
					                 IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.LastRow);

					var isFirstColumn = (cfSet.Has(TableStyleConditionalFormattingSet.FIRSTCOLUMN) ||
					                     cfSet.Has(TableStyleConditionalFormattingSet.NWCELL) ||
					                     cfSet.Has(TableStyleConditionalFormattingSet.SWCELL)) &&
					                    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.FirstColumn);

					bool isLastCol = (cfSet.Has(TableStyleConditionalFormattingSet.LASTCOLUMN) ||
					                  cfSet.Has(TableStyleConditionalFormattingSet.NECELL) ||
					                  cfSet.Has(TableStyleConditionalFormattingSet.SECELL)) &&
					                 IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.LastColumn);

					// The *Apply flags narrow the region to the cell's real position, for example
					// row 0 for the first row.
					bool isFirstRowApply = isFirstRow ? rowIndex == 0 : false;

					bool isLastRowApply =
						isLastRow ? rowIndex == t.Rows.Count - 1 : false;

					bool isFirstColApply = isFirstColumn ? colIndex == 0 : false;

					// The last column is measured against the table's grid columns, not the cells
					// in this row.
					bool isLastColApply =
						isLastCol ? colIndex == t.GetGridColumns().Length - 1 : false;

					// When the first row or column is a region, banding starts after it. With band
					// size 1 and a first row, rowIndex 1 gives vRowIndex 0 and band 0, and
					// rowIndex 2 gives band 1.
					int vRowIndex = isFirstRow ? rowIndex - 1 : rowIndex;
					int vColIndex = isFirstColumn ? colIndex - 1 : colIndex;

					// The group is the position within the band, and the band is which band. With
					// band size 2 and vRowIndex 2, the group is 0 and the band is 1.
					int rowBandGroup = vRowIndex % rowBandSz;
					int colBandGroup = vColIndex % colBandSz;
					int rowBand = vRowIndex / rowBandSz;
					int colBand = vColIndex / colBandSz;

					// Order of precedence is NW, NE, SW and SE corners, then first/last row,
					// first/last column, column bands and row bands. A corner needs both of its
					// usage flags set.
					if (cfSet.Has(TableStyleConditionalFormattingSet.NWCELL) &&
					    (rowIndex == 0 && colIndex == 0) &&
					    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.FirstColumn))
					{
						var v = GetValueFromStyle<FRMT>(s.ConditionalFormattings.TopLeftCell, prp, addPrp);

						if (v != null)
						{
							return v;
						}
					}

					if (cfSet.Has(TableStyleConditionalFormattingSet.NECELL) &&
					    (rowIndex == 0 && colIndex == t.GetGridColumns().Length - 1) &&
					    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.LastColumn))
					{
						var v = GetValueFromStyle<FRMT>(s.ConditionalFormattings.TopRightCell, prp, addPrp);

						if (v != null)
						{
							return v;
						}
					}

					if (cfSet.Has(TableStyleConditionalFormattingSet.SWCELL) &&
					    (rowIndex == t.Rows.Count - 1 && colIndex == 0) &&
					    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.LastRow | TableStyleConditionalFormattingUsage.FirstColumn))
					{
						var v = GetValueFromStyle<FRMT>(s.ConditionalFormattings.BottomLeftCell, prp, addPrp);

						if (v != null)
						{
							return v;
						}
					}

					if (cfSet.Has(TableStyleConditionalFormattingSet.SECELL) &&
					    (rowIndex == t.Rows.Count - 1 && colIndex == t.GetGridColumns().Length - 1) &&
					    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.LastRow | TableStyleConditionalFormattingUsage.LastColumn))
					{
						var v = GetValueFromStyle<FRMT>(s.ConditionalFormattings.BottomRightCell, prp, addPrp);

						if (v != null)
						{
							return v;
						}
					}

					// For border lookups the side key is corrected against the whole row span, so
					// a middle cell's left or right side becomes the inside vertical border of the
					// region.
					if (isFirstRowApply || isLastRowApply)
					{
						var cor = addPrp;

						if (prp == TableCellFormat.BordersProperty)
						{
							int ri = rowIndex;

							BorderCorrection(ri, ri, 0, t.GetGridColumns().Length - 1,
								rowIndex, colIndex, ref cor);
						}

						// In a one-row table both the first- and last-row regions apply. The first
						// row is tried first and wins if it holds a value.
						if (cfSet.Has(TableStyleConditionalFormattingSet.FIRSTROW) && isFirstRowApply &&
						    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.FirstRow))
						{
							var v = GetValueFromStyle<FRMT>(s.ConditionalFormattings.FirstRow, prp, cor);

							if (v != null)
							{
								return v;
							}
						}

						if (cfSet.Has(TableStyleConditionalFormattingSet.LASTROW) && isLastRowApply &&
						    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.LastRow))
						{
							var v = GetValueFromStyle<FRMT>(s.ConditionalFormattings.LastRow, prp, cor);

							if (v != null)
							{
								return v;
							}
						}
					}

					// Column regions use the full row span, so top and bottom sides of inner cells
					// become inside horizontal borders.
					if (isFirstColApply || isLastColApply)
					{
						var cor = addPrp;

						if (prp == TableCellFormat.BordersProperty)
						{
							int ci = colIndex;

							BorderCorrection(0, t.Rows.Count - 1, ci, ci,
								rowIndex, colIndex, ref cor);
						}

						if (cfSet.Has(TableStyleConditionalFormattingSet.FIRSTCOLUMN) && isFirstColApply &&
						    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.FirstColumn))
						{
							var v =
								GetValueFromStyle<FRMT>(s.ConditionalFormattings.FirstColumn, prp, cor);

							if (v != null)
							{
								return v;
							}
						}

						if (cfSet.Has(TableStyleConditionalFormattingSet.LASTCOLUMN) && isLastColApply &&
						    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.LastColumn))
						{
							var v =
								GetValueFromStyle<FRMT>(s.ConditionalFormattings.LastColumn, prp, cor);

							if (v != null)
							{
								return v;
							}
						}
					}

					// Column banding never applies to cells already in an applied first or last
					// column.
					if ((cfSet.Has(TableStyleConditionalFormattingSet.BANDEDCOLUMN1) ||
					     cfSet.Has(TableStyleConditionalFormattingSet.BANDEDCOLUMN2)) &&
					    !isFirstColApply && !isLastColApply &&
					    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.BandedColumns))
					{
						var cor = addPrp;

						if (prp == TableCellFormat.BordersProperty)
						{
							// The band spans columns colIndex-colBandGroup through that plus
							// colBandSz-1, so only the band's outer sides keep their own border
							// keys.
							BorderCorrection(0, t.Rows.Count - 1,
								(colIndex - colBandGroup),
								(colIndex - colBandGroup) + colBandSz - 1, rowIndex, colIndex,
								ref cor);
						}

						// Band 0, the first band, takes OddBandedColumns. Because of the else-if,
						// an odd-numbered band whose style lacks BANDEDCOLUMN1 does not try the
						// even entry.
						if (cfSet.Has(TableStyleConditionalFormattingSet.BANDEDCOLUMN1) &&
						    colBand % 2 == 0)
						{
							var v =
								GetValueFromStyle<FRMT>(s.ConditionalFormattings.OddBandedColumns, prp, cor);

							if (v != null)
							{
								return v;
							}
						}
						else if (cfSet.Has(TableStyleConditionalFormattingSet.BANDEDCOLUMN2) &&
						         colBand % 2 == 1)
						{
							var v =
								GetValueFromStyle<FRMT>(s.ConditionalFormattings.EvenBandedColumns, prp, cor);

							if (v != null)
							{
								return v;
							}
						}
					}

					if ((cfSet.Has(TableStyleConditionalFormattingSet.BANDEDROW1) ||
					     cfSet.Has(TableStyleConditionalFormattingSet.BANDEDROW2)) &&
					    !isFirstRowApply && !isLastRowApply &&
					    IsFlagSet(condFormatUse, TableStyleConditionalFormattingUsage.BandedRows))
					{
						var cor = addPrp;

						if (prp == TableCellFormat.BordersProperty)
						{
							// With band size 2 and a first row, rowIndex 3 gives group 0 and rows
							// 3 to 4. Its bottom border then becomes the inside horizontal border,
							// while its top stays the top.
							BorderCorrection((rowIndex - rowBandGroup),
								(rowIndex - rowBandGroup) + rowBandSz - 1, 0,
								t.GetGridColumns().Length - 1, rowIndex, colIndex, ref cor);
						}

						// The first band after any header row takes OddBandedRows and the next
						// takes EvenBandedRows, alternating.
						if (cfSet.Has(TableStyleConditionalFormattingSet.BANDEDROW1) &&
						    rowBand % 2 == 0)
						{
							var v =
								GetValueFromStyle<FRMT>(s.ConditionalFormattings.OddBandedRows, prp, cor);

							if (v != null)
							{
								return v;
							}
						}

						else if (cfSet.Has(TableStyleConditionalFormattingSet.BANDEDROW2) &&
						         rowBand % 2 == 1)
						{
							var v =
								GetValueFromStyle<FRMT>(s.ConditionalFormattings.EvenBandedRows, prp, cor);

							if (v != null)
							{
								return v;
							}
						}
					}
				}

				// The style's plain format for FRMT comes after every conditional region, so
				// conditional values override it at the same style level.
				if (s.GetValue(formatPrp, out FRMT propVal) && GetOwnValue(propVal, prp, addPrp, out var val))
				{
					return val;
				}

				// The base style is cast to TableStyle, and the cast throws if it is another kind.
				// With no base style, the loop ends and the method returns null.
				if (s.GetValue(Style.BasedOnStyleProperty, out Style baseStyle))
				{
					s = (TableStyle)baseStyle;
				}
				else
				{
					s = null;
				}
			}

			return null;
		}

		/// <summary>
		/// Maps the type FRMT to the matching sub-format of one conditional region and reads the
		/// property's explicit value from it. Null means "not set here" and lets the caller try the
		/// next rule.
		/// </summary>
		private static object GetValueFromStyle<FRMT>(TableStyleConditionalFormatting cond, DependencyProperty prp,
			DependencyProperty addPrp) where FRMT : Format
		{
			object vv;

			if (typeof(FRMT) == typeof(CharacterFormat))
			{
				cond.GetValue(TableStyleConditionalFormatting.CharacterFormatProperty, out vv);
			}
			else if (typeof(FRMT) == typeof(ParagraphFormat))
			{
				cond.GetValue(TableStyleConditionalFormatting.ParagraphFormatProperty, out vv);
			}
			else if (typeof(FRMT) == typeof(TableFormat))
			{
				cond.GetValue(TableStyleConditionalFormatting.TableFormatProperty, out vv);
			}
			else if (typeof(FRMT) == typeof(TableRowFormat))
			{
				cond.GetValue(TableStyleConditionalFormatting.TableRowFormatProperty, out vv);
			}
			else if (typeof(FRMT) == typeof(TableCellFormat))
			{
				cond.GetValue(TableStyleConditionalFormatting.TableCellFormatProperty, out vv);
			}
			else
			{
				// Only the five format types listed above are supported; any other FRMT throws.
				throw new Exception($"Invalid format type: {typeof(FRMT)}");
			}

			// The region may not define this kind of format at all.
			if (vv == null)
			{
				return null;
			}

			if (GetOwnValue((Format)vv, prp, addPrp, out var prpVal))
			{
				return prpVal;
			}

			return null;
		}

		/// <summary>
		/// Every bit of f must be set in v. For a mask of FirstRow|FirstColumn with only FirstRow
		/// enabled, the result is false, which is what the corner checks rely on.
		/// </summary>
		internal static bool IsFlagSet(TableStyleConditionalFormattingUsage v,
			TableStyleConditionalFormattingUsage f)
		{
			return (v & f) == f;
		}

		/// <summary>
		/// first/last give the row range and left/right the column range of the region. When the
		/// cell is not on the region's edge for the requested side, value is replaced with the
		/// inside border key; otherwise it stays unchanged.
		/// </summary>
		private static void BorderCorrection(int first, int last, int left,
			int right, int rowIndex, int colIndex, ref DependencyProperty value)
		{
			DependencyProperty v = null;
			// ReferenceEquals compares key identity. Keys other than the four sides, including
			// null, pass through unchanged.
			if (object.ReferenceEquals(value, TableCellBorders.LeftBorderProperty))
			{
				// For example, for a first-row region spanning columns 0 to 4, a cell in column 2
				// asking for LeftBorder gets InsideVerticalBorder.
				if (colIndex > left)
				{
					v = TableCellBorders.InsideVerticalBorderProperty;
				}
			}
			else if (object.ReferenceEquals(value, TableCellBorders.TopBorderProperty))
			{
				if (rowIndex > first)
				{
					v = TableCellBorders.InsideHorizontalBorderProperty;
				}
			}
			else if (object.ReferenceEquals(value, TableCellBorders.RightBorderProperty))
			{
				if (colIndex < right)
				{
					v = TableCellBorders.InsideVerticalBorderProperty;
				}
			}
			else if (object.ReferenceEquals(value, TableCellBorders.BottomBorderProperty))
			{
				if (rowIndex < last)
				{
					v = TableCellBorders.InsideHorizontalBorderProperty;
				}
			}

			if (v != null)
			{
				value = v;
			}
		}
	}
}
