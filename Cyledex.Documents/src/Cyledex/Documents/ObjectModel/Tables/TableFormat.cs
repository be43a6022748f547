/*
 * Resolves the computed value of a table-level format property, and applies a table style's
 * conditional formatting to individual cells. The static constructor registers each property with
 * its default, and every public property reads and writes through the key registered there. A
 * value is looked up in a fixed order: a local format on the table, then the table's style or the
 * document's default table style, then the registered default. A row looks first at its own
 * table-format override and then at its ancestor table. ApplyConditionalStyles walks a table style
 * and its BasedOn chain. For a given cell it tries corner, first/last row and column, and banded
 * formats before the style's plain format, and it remaps edge border keys to inside border keys
 * where the cell is not on the edge of the formatted region.
 */
using System;
using System.Runtime.InteropServices;
using Cyledex.Documents.Core;
using Cyledex.Documents.ObjectModel.Rendering;

namespace Cyledex.Documents.ObjectModel.Tables
{
	/// <summary>
	/// Defines formatting properties for a table in a document.
	/// </summary>
	[ComVisible(true)]
	public partial class TableFormat : Format
	{
		/// <summary>
		/// Registers every table property key with its default: left alignment, automatic resizing
		/// on, zero spacing and indentation, Auto preferred width, and band sizes of 1. Borders and
		/// DefaultCellPadding pass a factory lambda and the CompositeFormatProperty flag instead of
		/// a single default value.
		/// </summary>
		static TableFormat()
		{
			alignmentKey = DocumentObject.RegisterProperty<TableFormat, TableHorizontalAlignment>(format => format.Alignment, TableHorizontalAlignment.Left);
			automaticResizeKey = DocumentObject.RegisterProperty<TableFormat, bool>(format => format.AutomaticallyResizeToFitContents, true);
			backgroundKey = DocumentObject.RegisterProperty<TableFormat, Brush>(format => format.Background, default(Brush));
			bordersKey = DocumentObject.RegisterProperty<TableFormat, TableBorders>(format => format.Borders, format => new TableBorders(), FormatFlags.CompositeFormatProperty);
			cellSpacingKey = DocumentObject.RegisterProperty<TableFormat, Length>(format => format.CellSpacing, Length.Zero);
			defaultCellPaddingKey = DocumentObject.RegisterProperty<TableFormat, TableCellPadding>(format => format.DefaultCellPadding, format => new TableCellPadding(), FormatFlags.CompositeFormatProperty);
			leftIndentationKey = DocumentObject.RegisterProperty<TableFormat, Length>(format => format.LeftIndentation, Length.Zero);
			preferredWidthKey = DocumentObject.RegisterProperty<TableFormat, TableWidth>(format => format.PreferredWidth, TableWidth.Auto());
			// Both band sizes are used as divisors with % and / in ApplyConditionalStyles, so a
			// value of zero there would throw DivideByZeroException.
			rowBandSizeKey = DocumentObject.RegisterProperty<TableFormat, int>(format => format.RowBandSize, 1);
			columnBandSizeKey = DocumentObject.RegisterProperty<TableFormat, int>(format => format.ColumnBandSize, 1);
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the table.
		/// </summary>
		public TableHorizontalAlignment Alignment
		{
			// All accessors below follow the same pattern, going through the key registered in the
			// static constructor.
			get { return this.GetPropertyValue<TableHorizontalAlignment>(alignmentKey); }
			set { SetPropertyValue(alignmentKey, value); }
		}

		/// <summary>
		/// Gets or sets whether the table is resized to fit its contents.
		/// </summary>
		public bool AutomaticallyResizeToFitContents
		{
			get { return this.GetPropertyValue<bool>(automaticResizeKey); }
			set { SetPropertyValue(automaticResizeKey, value); }
		}

		/// <summary>
		/// Gets or sets the background of the table.
		/// </summary>
		public Brush Background
		{
			get { return this.GetPropertyValue<Brush>(backgroundKey); }
			set { SetPropertyValue(backgroundKey, value); }
		}

		/// <summary>
		/// Gets or sets the borders of the table.
		/// </summary>
		public TableBorders Borders
		{
			get { return this.GetPropertyValue<TableBorders>(bordersKey); }
			set { SetPropertyValue(bordersKey, value); }
		}

		/// <summary>
		/// Gets or sets the spacing between the cells of the table.
		/// </summary>
		public Length CellSpacing
		{
			get { return this.GetPropertyValue<Length>(cellSpacingKey); }
			set { SetPropertyValue(cellSpacingKey, value); }
		}

		/// <summary>
		/// Gets or sets the default padding of the cells of the table.
		/// </summary>
		public TableCellPadding DefaultCellPadding
		{
			get { return this.GetPropertyValue<TableCellPadding>(defaultCellPaddingKey); }
			set { SetPropertyValue(defaultCellPaddingKey, value); }
		}

		/// <summary>
		/// Gets or sets the left indentation of the table.
		/// </summary>
		public Length LeftIndentation
		{
			get { return this.GetPropertyValue<Length>(leftIndentationKey); }
			set { SetPropertyValue(leftIndentationKey, value); }
		}

		/// <summary>
		/// Gets or sets the preferred width of the table.
		/// </summary>
		public TableWidth PreferredWidth
		{
			get { return this.GetPropertyValue<TableWidth>(preferredWidthKey); }
			set { SetPropertyValue(preferredWidthKey, value); }
		}

		/// <summary>
		/// Gets or sets the number of rows in one row band.
		/// </summary>
		public int RowBandSize
		{
			get { return this.GetPropertyValue<int>(rowBandSizeKey); }
			set { SetPropertyValue(rowBandSizeKey, value); }
		}

		/// <summary>
		/// Gets or sets the number of columns in one column band.
		/// </summary>
		public int ColumnBandSize
		{
			get { return this.GetPropertyValue<int>(columnBandSizeKey); }
			set { SetPropertyValue(columnBandSizeKey, value); }
		}

		/// <summary>
		/// Convenience overload with no alternate key and no context; ApplyConditionalStyles uses
		/// it to read the band sizes of a table.
		/// </summary>
		internal static object ResolveTableValue(Table element, PropertyKey property)
		{
			return ResolveTableValue(element, property, null, null);
		}

		/// <summary>
		/// Precedence is a local TableFormat on the table, then the style chain, then the
		/// registered default; the first source that reports a value wins.
		/// </summary>
		internal static object ResolveTableValue(Table element, PropertyKey property, PropertyKey alternate, FormatContext? context)
		{
			// This is null when the table is not in a document, in which case the default table
			// style cannot be consulted.
			var docObject = element.OwnerDocument;
			object res = null;
			TableFormat locFormat;

			//local overrides
			if (element.TryGetLocalValue(Table.FormatProperty, out locFormat))
			{
				// A local value is returned straight away, so it overrides anything the style
				// defines.
				if (ProcessFormatToGetResult(locFormat, property, alternate, ref res))
					return res;
			}

			// An explicit style replaces the document default rather than falling back to it: if
			// the explicit style has no value, the default table style is never tried.
			if (element.Style != null)
			{
				if (ProcessFormatStyleToGetResult<TableStyle, TableFormat>(element.Style, TableStyle.FormatProperty, property, alternate, ref res))
					return res;
			}
			else if (docObject != null && docObject.DefaultTableStyle != null)
			{
				if (ProcessFormatStyleToGetResult<TableStyle, TableFormat>(docObject.DefaultTableStyle, TableStyle.FormatProperty, property, alternate,
					ref res))
					return res;
			}

			//default value
			if (res == null)
			{
				// When an alternate key was given, its default is returned instead of the default
				// of the property itself.
				return alternate != null ? DocumentObject.GetDefaultValue(alternate) : DocumentObject.GetDefaultValue(property);
			}
			return res;
		}

		/// <summary>
		/// Lets a row carry its own table-level override through TableRow.TableFormatProperty,
		/// checked before the row's table.
		/// </summary>
		internal static object ResolveTableRowValue(TableRow element, PropertyKey property, PropertyKey alternate, FormatContext? context)
		{
			TableFormat locFormat;
			object res;

			//local row overrides
			if (element.TryGetLocalValue(TableRow.TableFormatProperty, out locFormat))
			{
				res = null;
				if (ProcessFormatToGetResult(locFormat, property, alternate, ref res))
					return res;
			}

			// A row with no Table ancestor skips table resolution and gets the registered default
			// directly.
			Table table = element.GetAncestor<Table>();
			if (table != null)
			{
				return ResolveTableValue(table, property, alternate, context);
			}

			//default value
			if (alternate == null)
			{
				return DocumentObject.GetDefaultValue(property);
			}
			return DocumentObject.GetDefaultValue(alternate);
		}

		/// <summary>
		/// Returns computed value for <paramref name="property"/>.
		/// </summary>
		/// <param name="property">The property to get the computed value of.</param>
		/// <param name="alternate">Alternative format to compute the result from, if there is no local and non-default value for <paramref name="property"/> in the current format.</param>
		/// <param name="context">The context in which the value is computed.</param>
		/// <returns>The computed value for <paramref name="property"/>.</returns>
		internal override object GetComputedValueCore(PropertyKey property, PropertyKey alternate, FormatContext? context)
		{
			// The owner decides the lookup path; a format owned by a row or a table uses element
			// resolution, a style-owned format walks the style chain, and any other format reads
			// only itself.
			if (OwnerElement is TableRow)
			{
				return ResolveTableRowValue((TableRow)OwnerElement, property, alternate, context);
			}

			if (OwnerElement is Table)
			{
				return ResolveTableValue((Table)OwnerElement, property, alternate, context);
			}

			if (GetOwnerStyle() is TableStyle)
			{
				object res = null;
				// The boolean result is ignored; a null res simply falls through to the default on
				// the next line.
				ProcessFormatStyleToGetResult<TableStyle, TableFormat>((TableStyle)GetOwnerStyle(), TableStyle.FormatProperty, property, alternate, ref res);
				return res != null ? res : (alternate != null ? DocumentObject.GetDefaultValue(alternate) : DocumentObject.GetDefaultValue(property));
			}

			object res1 = null;
			// A format with no owning element or table style only consults its own local values.
			ProcessFormatToGetResult(this, property, alternate, ref res1);
			return res1 != null ? res1 : (alternate != null ? DocumentObject.GetDefaultValue(alternate) : DocumentObject.GetDefaultValue(property));
		}

		/// <summary>
		/// Returns true with result set as soon as any format in the chain supplies the property;
		/// for each style, conditional formats are tried before the style's plain TFormat, then the
		/// BasedOn style is visited. Conditional formatting is only considered when a cell is given
		/// and the table's usage flags are non-zero.
		/// </summary>
		internal static bool ApplyConditionalStyles<TFormat>(Table table, TableCell cell, TableStyle curStyle, FormatKey<TFormat> curStyleProp, PropertyKey property, PropertyKey alternate, FormatContext? context, ref object result)
			where TFormat : Format
		{
			while (curStyle != null)
			{
				TableStyleConditionalFormattingSet condFormattings;
				TableStyleConditionalFormattingUsage condFormattingUsage = table.ConditionalFormattingUsage;

				if (cell != null && curStyle.TryGetLocalValue(TableStyle.ConditionalFormattingProperty, out condFormattings) && condFormattingUsage != 0)
				{
					// Band sizes come from the table's resolved format, so local overrides and
					// styles both apply.
					int rowBandSize = (int)ResolveTableValue(table, rowBandSizeKey);
					int columnBandSize = (int)ResolveTableValue(table, columnBandSizeKey);

					int actRow;
					int actCol;

					table.GetRowColIndex(cell, out actRow, out actCol);

					// A corner cell format counts toward first-row handling, so a style that
					// defines only a corner still activates the row logic when the table uses
					// FirstRow.
					bool applyFirstRow = (condFormattings.HasSet(TableStyleConditionalFormattingSet.FirstRow) ||
					                      condFormattings.HasSet(TableStyleConditionalFormattingSet.NorthWestCell) ||
					                      condFormattings.HasSet(TableStyleConditionalFormattingSet.NorthEastCell)) &&
					                     HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow);

					bool applyLastRow = (condFormattings.HasSet(TableStyleConditionalFormattingSet.LastRow) ||
					                     condFormattings.HasSet(TableStyleConditionalFormattingSet.SouthWestCell) ||
					                     condFormattings.HasSet(TableStyleConditionalFormattingSet.SouthEastCell)) &&
					                    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.LastRow);

					bool applyFirstColumn = (condFormattings.HasSet(TableStyleConditionalFormattingSet.FirstColumn) ||
					                         condFormattings.HasSet(TableStyleConditionalFormattingSet.NorthWestCell) ||
					                         condFormattings.HasSet(TableStyleConditionalFormattingSet.SouthWestCell)) &&
					                        HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.FirstColumn);

					bool applyLastColumn = (condFormattings.HasSet(TableStyleConditionalFormattingSet.LastColumn) ||
					                        condFormattings.HasSet(TableStyleConditionalFormattingSet.NorthEastCell) ||
					                        condFormattings.HasSet(TableStyleConditionalFormattingSet.SouthEastCell)) &&
					                       HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.LastColumn);

					// Rows before this index count as first rows. If first-row formatting applies
					// and content starts at row 0, row 0 becomes the header, so banding starts at
					// row 1. Unlike the last row, firstRowInTable does not depend on
					// applyFirstRow.
					var firstRow = table.GetFirstRowWithContentIndex();
					if (firstRow == 0 && applyFirstRow)
						firstRow = 1;

					bool firstRowInTable = actRow < firstRow;

					// The last row and the first and last columns are only marked when the
					// matching formatting is both defined and enabled.
					bool lastRowInTable = applyLastRow && (actRow == table.Rows.Count - 1);
					bool firstColInTable = applyFirstColumn && (actCol == 0);
					bool lastColInTable = applyLastColumn && (actCol == table.GetGridColumns().Length - 1);

					// Indexes are made relative to the banded area: header rows are subtracted,
					// and the first column is skipped when it has its own formatting.
					int localRow = actRow - firstRow;
					int localCol = applyFirstColumn ? actCol - 1 : actCol;

					//starting on a new row/col -> calculate the row/col index within the band
					int curRowIndex = localRow % rowBandSize;
					int curColIndex = localCol % columnBandSize;

					// Example: rowBandSize 2, firstRow 1, actRow 6 gives localRow 5, curRowIndex 1
					// and curRowNumber 2.
					int curRowNumber = localRow / rowBandSize;
					int curColNumber = localCol / columnBandSize;

					// Corner cells are tested first and use absolute row 0 rather than firstRow.
					// HasUsage needs both usage flags, so a corner applies only when the table
					// enables both its row and its column.
					if (condFormattings.HasSet(TableStyleConditionalFormattingSet.NorthWestCell) &&
					    actRow == 0 &&
					    actCol == 0 &&
					    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.FirstColumn))
					{
						if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.TopLeftCell, property, alternate, ref result))
							return true;
					}

					if (condFormattings.HasSet(TableStyleConditionalFormattingSet.NorthEastCell) &&
					    actRow == 0 &&
					    actCol == table.GetGridColumns().Length - 1 &&
					    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow | TableStyleConditionalFormattingUsage.LastColumn))
					{
						if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.TopRightCell, property, alternate, ref result))
							return true;
					}

					if (condFormattings.HasSet(TableStyleConditionalFormattingSet.SouthWestCell) &&
					    actRow == table.Rows.Count - 1 &&
					    actCol == 0 &&
					    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.LastRow | TableStyleConditionalFormattingUsage.FirstColumn))
					{
						if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.BottomLeftCell, property, alternate, ref result))
							return true;
					}

					if (condFormattings.HasSet(TableStyleConditionalFormattingSet.SouthEastCell) &&
					    actRow == table.Rows.Count - 1 &&
					    actCol == table.GetGridColumns().Length - 1 &&
					    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.LastRow | TableStyleConditionalFormattingUsage.LastColumn))
					{
						if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.BottomRightCell, property, alternate, ref result))
							return true;
					}

					// Row formatting covers the cell's whole row across all grid columns; that
					// region is used to decide whether an edge border becomes an inside border.
					if (firstRowInTable || lastRowInTable)
					{
						// For border lookups, alternate holds the specific edge key. It is
						// remapped only when the requested property is the cell borders key, and
						// is otherwise passed through unchanged.
						PropertyKey borders = alternate;
						if (ReferenceEquals(property, TableCellFormat.BordersKey))
						{
							int firstRowInDocument = actRow;
							int lastRowInDocument = actRow;

							int firstColInDocument = 0;
							int lastColInDocument = table.GetGridColumns().Length - 1;

							GetBordersForRowConditionalFormatting(firstRowInDocument, lastRowInDocument, firstColInDocument, lastColInDocument, actRow, actCol, ref borders);
						}

						if (condFormattings.HasSet(TableStyleConditionalFormattingSet.FirstRow) &&
						    firstRowInTable && HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.FirstRow))
						{
							//firstRow formatting
							if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.FirstRow, property, borders, ref result))
								return true;
						}

						if (condFormattings.HasSet(TableStyleConditionalFormattingSet.LastRow) &&
						    lastRowInTable && HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.LastRow))
						{
							//lastRow formatting
							if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.LastRow, property, borders, ref result))
								return true;
						}
					}

					// Column formatting covers the cell's whole column from the first to the last
					// row.
					if (firstColInTable || lastColInTable)
					{
						PropertyKey borders = alternate;
						if (ReferenceEquals(property, TableCellFormat.BordersKey))
						{
							int firstRowInDocument = 0;
							int lastRowInDocument = table.Rows.Count - 1;

							int firstColInDocument = actCol;
							int lastColInDocument = actCol;

							GetBordersForRowConditionalFormatting(firstRowInDocument, lastRowInDocument, firstColInDocument, lastColInDocument, actRow, actCol, ref borders);
						}

						if (condFormattings.HasSet(TableStyleConditionalFormattingSet.FirstColumn) &&
						    firstColInTable && HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.FirstColumn))
						{
							//firstCol formatting
							if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.FirstColumn, property, borders, ref result))
								return true;
						}

						if (condFormattings.HasSet(TableStyleConditionalFormattingSet.LastColumn) &&
						    lastColInTable && HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.LastColumn))
						{
							//lastCol formatting
							if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.LastColumn, property, borders, ref result))
								return true;
						}
					}

					if (condFormattings.HasSet(TableStyleConditionalFormattingSet.OddBandedColumns) ||
					    condFormattings.HasSet(TableStyleConditionalFormattingSet.EvenBandedColumns))
					{
						// Banding is skipped for cells already in a first or last column, so edge
						// formatting is never mixed with band formatting here.
						if (!firstColInTable && !lastColInTable &&
						    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.BandedColumns))
						{
							PropertyKey borders = alternate;
							if (ReferenceEquals(property, TableCellFormat.BordersKey))
							{
								int firstRowInDocument = 0;
								int lastRowInDocument = table.Rows.Count - 1;

								// The band region spans the cell's band. Example: columnBandSize
								// 2, actCol 4 with a first column gives localCol 3 and curColIndex
								// 1, so the band covers columns 3 to 4.
								int firstColInDocument = actCol - curColIndex;
								int lastColInDocument = firstColInDocument + columnBandSize - 1;

								GetBordersForRowConditionalFormatting(firstRowInDocument, lastRowInDocument, firstColInDocument,
									lastColInDocument, actRow, actCol, ref borders);
							}

							// Bands are numbered from 0, so even band numbers get the Odd format
							// (first, third band…) and odd numbers the Even format; the else-if
							// means at most one applies.
							if (condFormattings.HasSet(TableStyleConditionalFormattingSet.OddBandedColumns) && (curColNumber % 2) == 0)
							{
								if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.OddBandedColumns, property, borders, ref result))
									return true;
							}
							else if (condFormattings.HasSet(TableStyleConditionalFormattingSet.EvenBandedColumns) && (curColNumber % 2) == 1)
							{
								if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.EvenBandedColumns, property, borders, ref result))
									return true;
							}
						}
					}

					if (condFormattings.HasSet(TableStyleConditionalFormattingSet.OddBandedRows) ||
					    condFormattings.HasSet(TableStyleConditionalFormattingSet.EvenBandedRows))
					{
						// Rows already formatted as first or last are excluded from row banding.
						if (!firstRowInTable && !lastRowInTable &&
						    HasUsage(condFormattingUsage, TableStyleConditionalFormattingUsage.BandedRows))
						{
							PropertyKey borders = alternate;
							if (ReferenceEquals(property, TableCellFormat.BordersKey))
							{
								// Example: rowBandSize 2 and curRowIndex 1 at actRow 6 give a band
								// region of rows 5 to 6.
								int firstRowInDocument = actRow - curRowIndex;
								int lastRowInDocument = firstRowInDocument + rowBandSize - 1;

								int firstColInDocument = 0;
								int lastColInDocument = table.GetGridColumns().Length - 1;

								GetBordersForRowConditionalFormatting(firstRowInDocument, lastRowInDocument, firstColInDocument,
									lastColInDocument, actRow, actCol, ref borders);
							}

							if (condFormattings.HasSet(TableStyleConditionalFormattingSet.OddBandedRows) && (curRowNumber % 2) == 0)
							{
								if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.OddBandedRows, property, borders, ref result))
									return true;
							}
							else if (condFormattings.HasSet(TableStyleConditionalFormattingSet.EvenBandedRows) && (curRowNumber % 2) == 1)
							{
								if (ProcessElementFormatting<TFormat>(curStyle.ConditionalFormattings.EvenBandedRows, property, borders, ref result))
									return true;
							}
						}
					}
				}

				// The style's plain format is tried only after all conditional formats, so
				// conditional values take precedence within the same style.
				if (curStyle.TryGetLocalValue(curStyleProp, out TFormat curFormat) && ProcessFormatToGetResult(curFormat, property, alternate, ref result))
				{
					return true;
				}

				// The cast assumes a table style is based on another TableStyle; any other style
				// type would make it throw InvalidCastException.
				if (curStyle.TryGetLocalValue(Style.BasedOnProperty, out Style newBasedOnStyle))
					curStyle = (TableStyle)newBasedOnStyle;
				else
					curStyle = null; //exit loop
			}

			// No style in the chain supplied a value, and result has not been set by this method.
			return false;
		}

		/// <summary>
		/// Picks the slot of the conditional formatting that matches TFormat. Five format types are
		/// supported, and any other type throws a localized exception.
		/// </summary>
		private static bool ProcessElementFormatting<TFormat>(TableStyleConditionalFormatting formatting, PropertyKey prop, PropertyKey alternate, ref object computedValue)
			where TFormat : Format
		{
			object curFormat = null;
			if (typeof(TFormat) == typeof(CharacterFormat))
			{
				formatting.TryGetLocalValue(TableStyleConditionalFormatting.CharacterFormattingProperty, out curFormat);
			}
			else if (typeof(TFormat) == typeof(ParagraphFormat))
			{
				formatting.TryGetLocalValue(TableStyleConditionalFormatting.ParagraphFormattingProperty, out curFormat);
			}
			else if (typeof(TFormat) == typeof(TableFormat))
			{
				formatting.TryGetLocalValue(TableStyleConditionalFormatting.TableFormattingProperty, out curFormat);
			}
			else if (typeof(TFormat) == typeof(TableRowFormat))
			{
				formatting.TryGetLocalValue(TableStyleConditionalFormatting.TableRowFormattingProperty, out curFormat);
			}
			else if (typeof(TFormat) == typeof(TableCellFormat))
			{
				formatting.TryGetLocalValue(TableStyleConditionalFormatting.TableCellFormattingProperty, out curFormat);
			}
			else
			{
				throw new Exception(string.Format(Localizer.Instance.Error_FormatTypeIsNotSupported, typeof(TFormat)));
			}

			// A conditional formatting without a slot for this format type reports no value.
			return curFormat != null ? ProcessFormatToGetResult((Format)curFormat, prop, alternate, ref computedValue) : false;
		}

		/// <summary>
		/// Every bit of conditionalUsage must be present. Example: with usage FirstRow only, asking
		/// for FirstRow | FirstColumn returns false.
		/// </summary>
		internal static bool HasUsage(TableStyleConditionalFormattingUsage formattingUsage, TableStyleConditionalFormattingUsage conditionalUsage)
		{
			return (formattingUsage & conditionalUsage) == conditionalUsage;
		}

		/// <summary>
		/// Replaces an outer edge border key with the matching inside key when the cell is not on
		/// that edge of the region. Example: region rows 0 to 5 with actRow 3 turns CellTopBorder
		/// into CellInsideHorizontalBorder, while actRow 0 keeps CellTopBorder. Keys other than the
		/// four edges are never changed.
		/// </summary>
		private static void GetBordersForRowConditionalFormatting(int firstRowInDocument, int lastRowInDocument, int firstColInDocument, int lastColInDocument, int actRow, int actCol, ref PropertyKey borders)
		{
			PropertyKey destBorders = null;
			if (ReferenceEquals(borders, TableCellBorders.CellTopBorder))
			{
				if (actRow > firstRowInDocument)
					destBorders = TableCellBorders.CellInsideHorizontalBorder;
			}
			else if (ReferenceEquals(borders, TableCellBorders.CellLeftBorder))
			{
				if (actCol > firstColInDocument)
					destBorders = TableCellBorders.CellInsideVerticalBorder;
			}
			else if (ReferenceEquals(borders, TableCellBorders.CellBottomBorder))
			{
				if (actRow < lastRowInDocument)
					destBorders = TableCellBorders.CellInsideHorizontalBorder;
			}
			else if (ReferenceEquals(borders, TableCellBorders.CellRightBorder))
			{
				if (actCol < lastColInDocument)
					destBorders = TableCellBorders.CellInsideVerticalBorder;
			}

			if (destBorders != null)
				borders = destBorders;
		}
	}
}
