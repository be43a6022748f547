/*
 * Resolves the effective formatting of tables, table rows and table cells by asking a fixed series
 * of providers until one yields a value. Each public property reads and writes a registered
 * inheritable property, while the static GetValue overloads and the GetDefaultValue overrides run
 * the cascade: the element's own format, then the table's style (or else the document's default
 * table style) along its BasedOn chain, then, for cell padding only, the row's or table's default
 * cell padding, and last the registered default. GetStyleValue places a cell in the table grid and
 * tries corner, first/last row, first/last column and banded formattings before the style's plain
 * format. When an overridingStyleProperty is passed, it names a sub-property to look up, and its
 * registered default replaces the property's at the end.
 */
using System;
using System.Windows.Media;


using Cyledex.Documents;
using Cyledex.Documents.ObjectModel.Tables;
using System.Runtime.InteropServices;


namespace Cyledex.Documents.ObjectModel.Tables
{
	#region TableCellFormat

	/// <summary>
	/// Represents the format of a <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class represents the format of a <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
	/// </para>
	/// <para>
	/// The values of the cell format properties for a given cell are determined by traversing a list of <b>format providers</b> in a fixed order until a valid value is obtained.
	/// </para>
	/// </remarks>
	/// <see cref="Format"/>
    [ComVisible(true)]
	public class TableCellFormat : Format
	{	
		#region Constructors

		/// <summary>
		/// Constructs a new instance of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCellFormat"/> class.
		/// </summary>
		public TableCellFormat() { }

		#endregion //Constructors

        #region StaticMembers

        /// <summary>
        /// Each registration pairs a property accessor with its default; a null default here means
        /// a cell with no background set anywhere resolves to no brush.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, Brush> BackgroundProperty = DocumentObject.RegisterProperty<TableCellFormat, Brush>(a => a.Background, null);
        /// <summary>
        /// Internal so that GetStyleValue can recognise a border lookup and remap sides to inside
        /// borders. The default comes from a factory lambda that builds a new TableCellBorders on
        /// each call.
        /// </summary>
        internal static readonly DocumentObject.InheritableProperty<TableCellFormat, TableCellBorders> BordersProperty = DocumentObject.RegisterProperty<TableCellFormat, TableCellBorders>(a => a.Borders, a => new TableCellBorders(), PropertyOptions.CompositeFormatProperty);
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, bool> FitTextProperty = DocumentObject.RegisterProperty<TableCellFormat, bool>(a => a.FitText, false);
        /// <summary>
        /// Padding is the only cell property with an extra fallback step in GetValue, which reads
        /// the row's or table's DefaultCellPadding when neither the cell format nor a style
        /// supplies it.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, TableCellPadding> PaddingProperty = DocumentObject.RegisterProperty<TableCellFormat, TableCellPadding>(a => a.Padding, a => new TableCellPadding(), PropertyOptions.CompositeFormatProperty);
        /// <summary>
        /// An unset preferred width resolves to an automatic width.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, TableWidth> PreferredWidthProperty = DocumentObject.RegisterProperty<TableCellFormat, TableWidth>(a => a.PreferredWidth, TableWidth.Auto());
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, TableCellTextDirection> TextDirectionProperty = DocumentObject.RegisterProperty<TableCellFormat, TableCellTextDirection>(a => a.TextDirection, TableCellTextDirection.LeftToRight);
        /// <summary>
        /// Registered without an explicit default, unlike the other cell properties.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, TableCellVerticalAlignment> VerticalAlignmentProperty = DocumentObject.RegisterProperty<TableCellFormat, TableCellVerticalAlignment>(a => a.VerticalAlignment);
        /// <summary>
        /// Text wraps unless some provider in the cascade turns it off.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableCellFormat, bool> WrapTextProperty = DocumentObject.RegisterProperty<TableCellFormat, bool>(a => a.WrapText, true);

        #endregion //StaticMembers

        #region Properties

		/// <summary>
		/// Gets or sets the background color or brush of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
		public Brush Background
        {
            // Every cell getter passes CharacterFormatResolveMode.Normal, while the TableFormat
            // getters below use the overload without a mode.
            get { return this.GetValue<Brush>(BackgroundProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(BackgroundProperty, value); }
        }

		/// <summary>
		/// Gets or sets the border(s) of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
		public TableCellBorders Borders
        {
            get { return this.GetValue<TableCellBorders>(BordersProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(BordersProperty, value); }
        }

		/// <summary>
		/// Gets or sets the fit text of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
        public bool FitText
        {
            get { return this.GetValue<bool>(FitTextProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(FitTextProperty, value); }
        }

		/// <summary>
		/// Gets or sets the padding of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
		public TableCellPadding Padding
        {
            get { return this.GetValue<TableCellPadding>(PaddingProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(PaddingProperty, value); }
        }

		/// <summary>
		/// Gets or sets the preferred width of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
        public TableWidth PreferredWidth
        {
            get { return this.GetValue<TableWidth>(PreferredWidthProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(PreferredWidthProperty, value); }
        }

		/// <summary>
		/// Gets or sets the text direction of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
		public TableCellTextDirection TextDirection
        {
            get { return this.GetValue<TableCellTextDirection>(TextDirectionProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(TextDirectionProperty, value); }
        }

		/// <summary>
		/// Gets or sets the vertical alignment of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/>.
		/// </summary>
		public TableCellVerticalAlignment VerticalAlignment
        {
            get { return this.GetValue<TableCellVerticalAlignment>(VerticalAlignmentProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

		/// <summary>
		/// Gets or sets whether the text in the <see cref="Cyledex.Documents.ObjectModel.Tables.TableCell"/> shall be wrapped when it exceeds the cell width.
		/// </summary>
		public bool WrapText
        {
            get { return this.GetValue<bool>(WrapTextProperty, CharacterFormatResolveMode.Normal); }
            set { SetValue(WrapTextProperty, value); }
        }

        #endregion //Properties
        
		#region Value resolution

		/// <summary>
		/// Shorthand for a plain lookup with no substitute sub-property and no override value.
		/// </summary>
		internal static object GetValue(TableCell owner, DocumentProperty property)
        {
            return GetValue(owner, property, null, null);
        }

        /// <summary>
        /// Walks the providers for a cell in order and returns at the first that reports a value:
        /// the cell's own format, the table's style chain, the row's default padding (Padding
        /// only), and finally the registered default. An overridingStyleProperty, when given, is
        /// passed to every provider and its default is the last resort, so callers can resolve a
        /// sub-property such as one border side.
        /// </summary>
        internal static object GetValue(TableCell owner, DocumentProperty property, DocumentProperty overridingStyleProperty, ValueOverride? overridingValue)
        {
            Document doc = owner.OwnerDocument;
            object returnValue = null;

            // cell's format
            TableCellFormat format;
            // The cell's own format is tried before any style, so direct formatting on the cell
            // beats conditional table-style formatting.
            if (owner.GetFormat(TableCell.TableCellFormatProperty, out format))
            {
                if (GetFormatValue(format, property, overridingStyleProperty, ref returnValue))
                {
                    return returnValue;
                }
            }

            // A cell outside any table skips the style and padding steps and goes straight to the
            // defaults.
            Table table = owner.GetParent<Table>();

            if (table != null)
            {
                // table's style
                if (table.Style != null)
                {
                    // The table's own style takes precedence. The cell itself is passed so that
                    // conditional formattings for its row and column position can apply.
                    if (TableFormat.GetStyleValue<TableCellFormat>(table, owner, table.Style, TableStyle.TableCellFormatProperty, property, overridingStyleProperty, overridingValue, ref returnValue))
                    {
                        return returnValue;
                    }
                }
                else if (doc != null && doc.DefaultTableStyle != null)
                {
                    // The document's default table style is consulted only when the table names no
                    // style of its own.
                    if (TableFormat.GetStyleValue<TableCellFormat>(table, owner, doc.DefaultTableStyle, TableStyle.TableCellFormatProperty, property, overridingStyleProperty, overridingValue, ref returnValue))
                    {
                        return returnValue;
                    }
                }

                // A style lookup that did not report success may still have left a value in
                // returnValue, and that value is accepted here before the padding step.
                if (returnValue != null)
                {
                    return returnValue;
                }
            }

            TableRow row = owner.GetParent<TableRow>();

            // row's format
            if (row != null && table != null && property == PaddingProperty)
            {
                // Only Padding gets this step: the cell falls back to DefaultCellPadding as
                // resolved through the row, which in turn defers to the table's cascade.
                returnValue = GetDefaultPadding(table, row, owner, overridingStyleProperty);
                if (returnValue != null)
                {
                    return returnValue;
                }
            }

            if (returnValue == null)
            {
                // No provider produced a value, so the registered default of the named
                // sub-property is returned when one was given, otherwise that of the property
                // itself.
                return (overridingStyleProperty == null) ? DocumentObject.GetPropertyDefaultValue(property) : DocumentObject.GetPropertyDefaultValue(overridingStyleProperty);
            }
            
			// Reached with a value only when the cell is not in a table and its own format left a
			// value without reporting success.
			return returnValue;
        }

        /// <summary>
        /// Resolves a value missing from this format. A format attached to a cell runs the full
        /// cell cascade; any other format consults only its own values and then the registered
        /// default.
        /// </summary>
        internal override object GetDefaultValue(DocumentProperty property, DocumentProperty overridingStyleProperty, ValueOverride? overridingValue)
        {
            if (this.OwnerElement is TableCell)
            {
                return TableCellFormat.GetValue((TableCell)this.OwnerElement, property, overridingStyleProperty, overridingValue);
            }

            object returnValue = null;
            GetFormatValue(this, property, overridingStyleProperty, ref returnValue);

			if (returnValue == null)
            {
                return (overridingStyleProperty == null) ? DocumentObject.GetPropertyDefaultValue(property) : DocumentObject.GetPropertyDefaultValue(overridingStyleProperty);
            }
            else
            {
                return returnValue;
            }
        }

        private static object GetDefaultPadding(Table owner, TableRow row, TableCell cell, DocumentProperty overridingStyleProperty)
        {
            // Delegates to the row overload of TableFormat.GetValue, so a table format set on the
            // row is tried before the table's own format and style.
            return TableFormat.GetValue(row, TableFormat.DefaultCellPaddingProperty, overridingStyleProperty, null);
        }         
        #endregion
    }
    #endregion
    #region TableFormat

    /// <summary>
	/// Represents the format of a <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class represents the format of a <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
	/// </para>
	/// <para>
	/// The values of the table format properties for a given table are determined by traversing a list of <b>format providers</b> in a fixed order until a valid value is obtained.
	/// </para>
	/// </remarks>
	/// <see cref="Format"/>
    [ComVisible(true)]
	public class TableFormat : Format
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance of the <see cref="Cyledex.Documents.ObjectModel.Tables.TableFormat"/> class.
		/// </summary>
		public TableFormat() { }

		#endregion //Constructors

        #region StaticMembers

        /// <summary>
        /// An unset table aligns left.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableFormat, TableHorizontalAlignment> AlignmentProperty = DocumentObject.RegisterProperty<TableFormat, TableHorizontalAlignment>(a => a.Alignment, TableHorizontalAlignment.Left);
        /// <summary>
        /// Tables resize to fit their contents unless something in the cascade turns it off.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableFormat, bool> AutomaticallyResizeToFitContentsProperty = DocumentObject.RegisterProperty<TableFormat, bool>(a => a.AutomaticallyResizeToFitContents, true);
        private static readonly DocumentObject.InheritableProperty<TableFormat, Brush> BackgroundProperty = DocumentObject.RegisterProperty<TableFormat, Brush>(a => a.Background, null);
        private static readonly DocumentObject.InheritableProperty<TableFormat, TableBorders> BordersProperty = DocumentObject.RegisterProperty<TableFormat, TableBorders>(a => a.Borders, a => new TableBorders(), PropertyOptions.CompositeFormatProperty);
        /// <summary>
        /// Cell spacing and left indentation both default to Length.Zero.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableFormat, Length> CellSpacingProperty = DocumentObject.RegisterProperty<TableFormat, Length>(a => a.CellSpacing, Length.Zero);
        /// <summary>
        /// Internal because TableCellFormat reads it as the padding fallback for cells.
        /// </summary>
        internal static readonly DocumentObject.InheritableProperty<TableFormat, TableCellPadding> DefaultCellPaddingProperty = DocumentObject.RegisterProperty<TableFormat, TableCellPadding>(a => a.DefaultCellPadding, a => new TableCellPadding(), PropertyOptions.CompositeFormatProperty);
        private static readonly DocumentObject.InheritableProperty<TableFormat, Length> LeftIndentationProperty = DocumentObject.RegisterProperty<TableFormat, Length>(a => a.LeftIndentation, Length.Zero);
        private static readonly DocumentObject.InheritableProperty<TableFormat, TableWidth> PreferredWidthProperty = DocumentObject.RegisterProperty<TableFormat, TableWidth>(a => a.PreferredWidth, TableWidth.Auto());
        /// <summary>
        /// Band sizes default to one row and one column per band. GetStyleValue divides by them
        /// when computing bands, so a value of 0 there would make those divisions throw
        /// DivideByZeroException.
        /// </summary>
        private static readonly DocumentObject.InheritableProperty<TableFormat, int> RowBandSizeProperty = DocumentObject.RegisterProperty<TableFormat, int>(a => a.RowBandSize, 1);
        private static readonly DocumentObject.InheritableProperty<TableFormat, int> ColumnBandSizeProperty = DocumentObject.RegisterProperty<TableFormat, int>(a => a.ColumnBandSize, 1);

		#endregion //StaticMembers
        		
		#region Properties

		/// <summary>
		/// Gets or sets the alignment of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public TableHorizontalAlignment Alignment
        {
            // Table getters use the GetValue overload without a resolve mode, unlike the cell
            // getters above.
            get { return this.GetValue<TableHorizontalAlignment>(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

		/// <summary>
		/// Gets or sets whether the contents of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/> shall automatically be resized to fit.
		/// </summary>
		public bool AutomaticallyResizeToFitContents
        {
            get { return this.GetValue<bool>(AutomaticallyResizeToFitContentsProperty); }
            set { SetValue(AutomaticallyResizeToFitContentsProperty, value); }
        }

		/// <summary>
		/// Gets or sets the background color or brush of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public Brush Background
        {
            get { return this.GetValue<Brush>(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

		/// <summary>
		/// Gets or sets the border(s) of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public TableBorders Borders
        {
            get { return this.GetValue<TableBorders>(BordersProperty); }
            set { SetValue(BordersProperty, value); }
        }

		/// <summary>
		/// Gets or sets the cell spacing of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public Length CellSpacing
        {
            get { return this.GetValue<Length>(CellSpacingProperty); }
            set { SetValue(CellSpacingProperty, value); }
        }

		/// <summary>
		/// Gets or sets the default cell padding of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public TableCellPadding DefaultCellPadding
        {
            get { return this.GetValue<TableCellPadding>(DefaultCellPaddingProperty); }
            set { SetValue(DefaultCellPaddingProperty, value); }
        }

		/// <summary>
		/// Gets or sets the left indentation of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public Length LeftIndentation
        {
            get { return this.GetValue<Length>(LeftIndentationProperty); }
            set { SetValue(LeftIndentationProperty, value); }
        }

		/// <summary>
		/// Gets or sets the preferred width of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public TableWidth PreferredWidth
        {
            get { return this.GetValue<TableWidth>(PreferredWidthProperty); }
            set { SetValue(PreferredWidthProperty, value); }
        }

		/// <summary>
		/// Gets or sets the row band size of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public int RowBandSize
        {
            get { return this.GetValue<int>(RowBandSizeProperty); }
            set { SetValue(RowBandSizeProperty, value); }
        }

		/// <summary>
		/// Gets or sets the column band size of the <see cref="Cyledex.Documents.ObjectModel.Tables.Table"/>.
		/// </summary>
		public int ColumnBandSize
        {
            get { return this.GetValue<int>(ColumnBandSizeProperty); }
            set { SetValue(ColumnBandSizeProperty, value); }
        }

		#endregion //Properties

		#region Value resolution

		/// <summary>
		/// Shorthand for a plain table lookup with no substitute sub-property and no override
		/// value.
		/// </summary>
		internal static object GetValue(Table owner, DocumentProperty property)
        {
            return GetValue(owner, property, null, null);
        }

        /// <summary>
        /// Table cascade: the table's own format, then its style or the document's default table
        /// style along the BasedOn chain, then the registered default of the sub-property if one
        /// was named, otherwise of the property.
        /// </summary>
        internal static object GetValue(Table owner, DocumentProperty property, DocumentProperty overridingStyleProperty, ValueOverride? overridingValue)
        {
            Document doc = owner.OwnerDocument;
            object returnValue = null;

            // table's format
            TableFormat format;
            // Direct formatting on the table is tried before any style.
            if (owner.GetFormat(Table.TableFormatProperty, out format))
            {
                if (GetFormatValue(format, property, overridingStyleProperty, ref returnValue))
                {
                    return returnValue;
                }
            }

            // table's style
            if (owner.Style != null)
            {
                if (GetStyleValue<TableStyle, TableFormat>(owner.Style, TableStyle.TableFormatProperty, property, overridingStyleProperty, ref returnValue))
                {
                    return returnValue;
                }
            }
            else if (doc != null && doc.DefaultTableStyle != null)
            {
                // The document's default table style is used only when the table has no style of
                // its own.
                if (GetStyleValue<TableStyle, TableFormat>(doc.DefaultTableStyle, TableStyle.TableFormatProperty, property, overridingStyleProperty, ref returnValue))
                {
                    return returnValue;
                }
            }

            if (returnValue == null)
            {
                return (overridingStyleProperty == null) ? DocumentObject.GetPropertyDefaultValue(property) : DocumentObject.GetPropertyDefaultValue(overridingStyleProperty);
            }

            return returnValue;
        }

        /// <summary>
        /// Row lookup: a table format set on the row itself wins; otherwise the parent table's
        /// cascade runs, and a row outside a table gets the registered default.
        /// </summary>
        internal static object GetValue(TableRow owner, DocumentProperty property, DocumentProperty overridingStyleProperty, ValueOverride? overridingValue)
        {
            // row's format

            TableFormat format;
            if (owner.GetFormat(TableRow.TableFormatProperty, out format))
            {
                // returnValue is local to this branch, so anything the row's format left without
                // reporting success is dropped before the table lookup.
                object returnValue = null;
                if (GetFormatValue(format, property, overridingStyleProperty, ref returnValue))
                {
                    return returnValue;
                }
            }

            Table table = owner.GetParent<Table>();
            if (table != null)
            {
                return GetValue(table, property, overridingStyleProperty, overridingValue);
            }

            return (overridingStyleProperty == null) ? DocumentObject.GetPropertyDefaultValue(property) : DocumentObject.GetPropertyDefaultValue(overridingStyleProperty);
        }

        /// <summary>
        /// Picks the cascade by what owns this format: a row, a table, a table style, or otherwise
        /// this format alone, each ending in the registered default.
        /// </summary>
        internal override object GetDefaultValue(DocumentProperty property, DocumentProperty overridingStyleProperty, ValueOverride? overridingValue)
        {
            if (this.OwnerElement is TableRow)
            {
                return TableFormat.GetValue((TableRow)this.OwnerElement, property, overridingStyleProperty, overridingValue);
            }

            if (this.OwnerElement is Table)
            {
                return TableFormat.GetValue((Table)this.OwnerElement, property, overridingStyleProperty, overridingValue);
            }

			object returnValue;
            // A format whose owning style is a TableStyle resolves through that style and its
            // BasedOn chain.
            if (this.GetOwnerElementStyle() is TableStyle)
            {
                returnValue = null;
                // The success flag is ignored here; any value left in returnValue is accepted.
                Format.GetStyleValue<TableStyle, TableFormat>((TableStyle)this.GetOwnerElementStyle(), TableStyle.TableFormatProperty, property, overridingStyleProperty, ref returnValue);
				if (returnValue != null)
				{
					return returnValue;
				}

                return (overridingStyleProperty == null) ? DocumentObject.GetPropertyDefaultValue(property) : DocumentObject.GetPropertyDefaultValue(overridingStyleProperty);
            }

            // A format with none of those owners reads only its own values.
            returnValue = null;
            GetFormatValue(this, property, overridingStyleProperty, ref returnValue);

            if (returnValue == null)
            {
                return (overridingStyleProperty == null) ? DocumentObject.GetPropertyDefaultValue(property) : DocumentObject.GetPropertyDefaultValue(overridingStyleProperty);
            }

            return returnValue;
        }

        /// <summary>
        /// Walks a table style and its BasedOn ancestors, stopping at the first that supplies the
        /// value, and returns false when the chain runs out. Within each style, conditional
        /// formattings for the cell's position are tried before the style's plain format for
        /// currentProvider. Here owner is the table and table is the cell being resolved; when
        /// table is null the conditional step is skipped.
        /// </summary>
        internal static bool GetStyleValue<FRMT>(Table owner, TableCell table, TableStyle current, DocumentProperty<FRMT> currentProvider, DocumentProperty property, DocumentProperty overridingStyleProporty, ValueOverride? overridingValue, ref object returnValue) where FRMT : Format
        {
            while (current != null)
            {
                TableStyleConditionalFormattingSet ruleset;
                // A usage of None disables every conditional formatting; other flags enable
                // individual regions, checked with Rules.
                TableStyleConditionalFormattingUsage usage = owner.ConditionalFormattingUsage;

                if (table != null && current.GetFormat(TableStyle.ConditionalFormattingSetProperty, out ruleset) && usage != TableStyleConditionalFormattingUsage.None)
                {
                    // Band sizes are read through the table's full cascade, so a style can set
                    // them too.
                    int rowBandSize = (int)GetValue(owner, RowBandSizeProperty);
                    int columnBandSize = (int)GetValue(owner, ColumnBandSizeProperty);

                    int rowIdx, colIdx;
                    // rowIdx and colIdx are the cell's zero-based position, compared below against
                    // 0, the row count and the grid length.
                    owner.TableLayoutInfo(table, out rowIdx, out colIdx);

                    // These flags say only that the style defines a region touching that edge (the
                    // whole row or one of its corners) and that usage enables it; they do not
                    // depend on where the cell sits.
                    bool isFirstRow = (ruleset.IsSet(TableStyleConditionalFormattingSet.FirstRowProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.TopLeftCellProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.TopRightCellProperty)) && Rules(usage, TableStyleConditionalFormattingUsage.FirstRow);
                    bool isLastRow = (ruleset.IsSet(TableStyleConditionalFormattingSet.LastRowProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.BottomLeftCellProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.BottomRightCellProperty)) && Rules(usage, TableStyleConditionalFormattingUsage.LastRow);
                    bool isFirstColumn = (ruleset.IsSet(TableStyleConditionalFormattingSet.FirstColumnProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.TopLeftCellProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.BottomLeftCellProperty)) && Rules(usage, TableStyleConditionalFormattingUsage.FirstColumn);
                    bool isLastColumn = (ruleset.IsSet(TableStyleConditionalFormattingSet.LastColumnProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.TopRightCellProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.BottomRightCellProperty)) && Rules(usage, TableStyleConditionalFormattingUsage.LastColumn);

                    // The X flags additionally require the cell to lie on that edge; the last
                    // column is the final index of the table grid.
                    bool isFirstRowX = isFirstRow && rowIdx == 0;
                    bool isLastRowX = isLastRow && rowIdx == owner.Rows.Count - 1;
                    bool isFirstColumnX = isFirstColumn && colIdx == 0;
                    bool isLastColumnX = isLastColumn && colIdx == owner.Grid().Length - 1;

                    // When a first row or column region is active it is left out of banding, so
                    // counting starts at the next one. With a first-row region, rowIdx 1 gives
                    // rbItems 0; the first row itself gives -1, but that cell never reaches the
                    // banded-row step because isFirstRowX excludes it.
                    int rbItems = isFirstRow ? (rowIdx - 1) : rowIdx;
                    int cbItems = isFirstColumn ? (colIdx - 1) : colIdx;

                    // Even rows are in OddRows section
                    int r = rbItems % rowBandSize;
                    // r and c are the cell's offset inside its band, e.g. rowBandSize 2 and
                    // rbItems 5 give r 1, the second row of its band.
                    int c = cbItems % columnBandSize;

                    // separator index for colors
                    int evenRows = rbItems / rowBandSize;
                    // evenRows and evenCols number the bands from zero; bands 0, 2, 4 use the
                    // odd-banded formatting and bands 1, 3, 5 the even one. With rowBandSize 2 and
                    // a first-row region, rowIdx 5 gives rbItems 4 and band 2, so OddBandedRows
                    // applies.
                    int evenCols = cbItems / columnBandSize;

                    // Corners are checked first, so they beat row, column and banded formattings.
                    // Each corner needs both its row and its column usage flags, e.g. top-left
                    // needs FirstRow and FirstColumn.
                    if (ruleset.IsSet(TableStyleConditionalFormattingSet.TopLeftCellProperty) && rowIdx == 0 && colIdx == 0 && Rules(usage, TableStyleConditionalFormattingUsage.FirstColumn | TableStyleConditionalFormattingUsage.FirstRow)) // TL
                    {
                        if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.TopLeftCell, property, overridingStyleProporty, ref returnValue))
                            return true;
                    }
                    if (ruleset.IsSet(TableStyleConditionalFormattingSet.TopRightCellProperty) && rowIdx == 0 && colIdx == owner.Grid().Length - 1 && Rules(usage, TableStyleConditionalFormattingUsage.LastColumn | TableStyleConditionalFormattingUsage.FirstRow)) // TR
                    {
                        if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.TopRightCell, property, overridingStyleProporty, ref returnValue))
                            return true;
                    }
                    if (ruleset.IsSet(TableStyleConditionalFormattingSet.BottomLeftCellProperty) && rowIdx == owner.Rows.Count - 1 && colIdx == 0 && Rules(usage, TableStyleConditionalFormattingUsage.FirstColumn | TableStyleConditionalFormattingUsage.LastRow)) // BL
                    {
                        if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.BottomLeftCell, property, overridingStyleProporty, ref returnValue))
                            return true;
                    }
                    if (ruleset.IsSet(TableStyleConditionalFormattingSet.BottomRightCellProperty) && rowIdx == owner.Rows.Count - 1 && colIdx == owner.Grid().Length - 1 && Rules(usage, TableStyleConditionalFormattingUsage.LastColumn | TableStyleConditionalFormattingUsage.LastRow)) // BR
                    {
                        if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.BottomRightCell, property, overridingStyleProporty, ref returnValue))
                            return true;
                    }

                    // Row regions come after corners and before column regions, so when no corner
                    // supplies the value at a top-left cell, the first-row formatting is tried
                    // before the first-column one.
                    if (isFirstRowX || isLastRowX)
                    {
                        // boff starts as the caller's sub-property and may be swapped for an
                        // inside border below; it is rebuilt for each region so one remap does not
                        // carry into the next.
                        DocumentProperty boff = overridingStyleProporty;

                        if (property == TableCellFormat.BordersProperty)
                        {
                            // A row region spans just the cell's row across the full grid, so top
                            // and bottom keep their sides, while left and right become inside
                            // vertical except at the outer columns.
                            SpecialLogicForBordersOnEdges(rowIdx, rowIdx, 0, owner.Grid().Length - 1, rowIdx, colIdx, ref boff);
                        }

                        // First row is tried before last row, which matters only in a one-row
                        // table where both apply.
                        if (ruleset.IsSet(TableStyleConditionalFormattingSet.FirstRowProperty) && isFirstRowX && Rules(usage, TableStyleConditionalFormattingUsage.FirstRow) && GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.FirstRow, property, boff, ref returnValue))
                            return true;

                        if (ruleset.IsSet(TableStyleConditionalFormattingSet.LastRowProperty) && isLastRowX && Rules(usage, TableStyleConditionalFormattingUsage.LastRow) && GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.LastRow, property, boff, ref returnValue))
                            return true;
                    }

                    if (isFirstColumnX || isLastColumnX)
                    {
                        DocumentProperty boff = overridingStyleProporty;

                        if (property == TableCellFormat.BordersProperty)
                        {
                            // A column region spans every row of the cell's column, so left and
                            // right keep their sides, while top and bottom become inside
                            // horizontal except at the first and last rows.
                            SpecialLogicForBordersOnEdges(0, owner.Rows.Count - 1, colIdx, colIdx, rowIdx, colIdx, ref boff);
                        }

                        if (ruleset.IsSet(TableStyleConditionalFormattingSet.FirstColumnProperty) && isFirstColumnX && Rules(usage, TableStyleConditionalFormattingUsage.FirstColumn) && GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.FirstColumn, property, boff, ref returnValue))
                            return true;

                        if (ruleset.IsSet(TableStyleConditionalFormattingSet.LastColumnProperty) && isLastColumnX && Rules(usage, TableStyleConditionalFormattingUsage.LastColumn) && GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.LastColumn, property, boff, ref returnValue))
                            return true;
                    }

                    // Banding columns have precedence over rows
                    // also first/last column have precedence
                    if (ruleset.IsSet(TableStyleConditionalFormattingSet.OddBandedColumnsProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.EvenBandedColumnsProperty))
                    {
                        // Banded columns are tried before banded rows and are skipped for cells in
                        // an active first or last column.
                        if ((!isFirstColumnX && !isLastColumnX) && Rules(usage, TableStyleConditionalFormattingUsage.BandedColumns))
                        {
                            DocumentProperty boff = overridingStyleProporty;

                            if (property == TableCellFormat.BordersProperty)
                            {
                                // The band covers columns min to max. E.g. a first-column region,
                                // columnBandSize 2 and colIdx 3 give cbItems 2 and c 0, so the
                                // band is columns 3 to 4 and the cell's left side stays an outer
                                // edge.
                                int min = colIdx - c;
                                int max = min + columnBandSize - 1;

                                SpecialLogicForBordersOnEdges(0, owner.Rows.Count - 1, min, max, rowIdx, colIdx, ref boff);
                            }

                            // Only one of odd or even applies, chosen by the parity of the band
                            // number.
                            if (ruleset.IsSet(TableStyleConditionalFormattingSet.OddBandedColumnsProperty) && (evenCols) % 2 == 0)
                            {
                                if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.OddBandedColumns, property, boff, ref returnValue))
                                    return true;
                            }
                            else if (ruleset.IsSet(TableStyleConditionalFormattingSet.EvenBandedColumnsProperty) && (evenCols) % 2 == 1)
                            {
                                if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.EvenBandedColumns, property, boff, ref returnValue))
                                    return true;
                            }
                        }
                    }
                    if (ruleset.IsSet(TableStyleConditionalFormattingSet.OddBandedRowsProperty) || ruleset.IsSet(TableStyleConditionalFormattingSet.EvenBandedRowsProperty))
                    {
                        // Banded rows are skipped for cells in an active first or last row.
                        if ((!isFirstRowX && !isLastRowX) && Rules(usage, TableStyleConditionalFormattingUsage.BandedRows))
                        {
                            DocumentProperty boff = overridingStyleProporty;

                            if (property == TableCellFormat.BordersProperty)
                            {
                                // Same span rule as for columns, along rows: min is the first row
                                // of the cell's band and max its last.
                                int min = rowIdx - r;
                                int max = min + rowBandSize - 1;

                                SpecialLogicForBordersOnEdges(min, max, 0, owner.Grid().Length - 1, rowIdx, colIdx, ref boff);
                            }

                            if (ruleset.IsSet(TableStyleConditionalFormattingSet.OddBandedRowsProperty) && (evenRows) % 2 == 0)
                            {
                                if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.OddBandedRows, property, boff, ref returnValue))
                                    return true;
                            }
                            else if (ruleset.IsSet(TableStyleConditionalFormattingSet.EvenBandedRowsProperty) && (evenRows) % 2 == 1)
                            {
                                if (GetConditionalFormatValue<FRMT>(current.ConditionalFormattings.EvenBandedRows, property, boff, ref returnValue))
                                    return true;
                            }
                        }
                    }
                }
                
                FRMT format;
                // After the conditional regions, the style's own format for the requested provider
                // is tried.
                if (current.GetFormat(currentProvider, out format))
                {
                    if (GetFormatValue(format, property, overridingStyleProporty, ref returnValue))
                    {
                        return true;
                    }
                }

                {
                    Style p;
					// Then the based-on style is tried; it must be a TableStyle or the cast throws
					// InvalidCastException, and a style with no base ends the walk.
					if (current.GetFormat(Style.BasedOnProperty, out p))
						current = (TableStyle)p;
					else
						current = null;
                }
            }

            // No style in the chain reported a value; returnValue may still hold something a
            // provider left, which callers check.
            return false;
        }

        /// <summary>
        /// Picks the part of a conditional formatting that matches FRMT, then reads the property
        /// from it; returns false when that part is absent.
        /// </summary>
        private static bool GetConditionalFormatValue<FRMT>(TableStyleConditionalFormatting conditionalFormatting, DocumentProperty property, DocumentProperty overridingStyleProporty, ref object returnValue) where FRMT : Format
        {
            object candidate;
            if (typeof(FRMT) == typeof(CharacterFormat))
            {
                conditionalFormatting.GetFormat(TableStyleConditionalFormatting.CharacterFormatProperty, out candidate);
            }
            else if (typeof(FRMT) == typeof(ParagraphFormat))
            {
                conditionalFormatting.GetFormat(TableStyleConditionalFormatting.ParagraphFormatProperty, out candidate);
            }
            else if (typeof(FRMT) == typeof(TableFormat))
            {
                conditionalFormatting.GetFormat(TableStyleConditionalFormatting.TableFormatProperty, out candidate);
            }
            else if (typeof(FRMT) == typeof(TableRowFormat))
            {
                conditionalFormatting.GetFormat(TableStyleConditionalFormatting.TableRowFormatProperty, out candidate);
            }
            else if (typeof(FRMT) == typeof(TableCellFormat))
            {
                conditionalFormatting.GetFormat(TableStyleConditionalFormatting.TableCellFormatProperty, out candidate);
            }
            else
            {
                // Any other format type throws a plain Exception naming the type.
                throw new Exception(String.Format("The format type '{0}' is not supported.", typeof(FRMT)));
            }

            // A region that has no format of this kind contributes nothing, and the caller moves
            // on to the next region.
            if (candidate == null)
                return false;

            return Format.GetFormatValue<Format>((Format)candidate, property, overridingStyleProporty, ref returnValue);
        }

        internal static bool Rules(TableStyleConditionalFormattingUsage one, TableStyleConditionalFormattingUsage two)
        {
            // True only when every flag in two is also set in one. E.g. usage FirstRow|FirstColumn
            // passes a check for FirstColumn|FirstRow, while usage FirstRow alone fails it.
            return (one & two) == two;
        }

        /// <summary>
        /// When a cell border side is resolved within a region spanning minR..maxR and minC..maxC,
        /// a side that faces another cell of the same region is replaced by the region's inside
        /// border, while sides on the region's outer edge keep their own. Any other boff, including
        /// null, is left unchanged.
        /// </summary>
        private static void SpecialLogicForBordersOnEdges(int minR, int maxR, int minC, int maxC, int rowIndex, int colIndex, ref DocumentProperty boff)
        {
            DocumentProperty x = null;

            // E.g. in a first-row region of a 5-column grid, a cell at colIndex 2 asking for Left
            // gets InsideVerticalProperty, while the cell at colIndex 0 keeps LeftProperty.
            if (boff == TableCellBorders.LeftProperty)
            {
                if (colIndex > minC)
                    x = TableCellBorders.InsideVerticalProperty;
            }
            else if (boff == TableCellBorders.TopProperty)
            {
                if (rowIndex > minR)
                    x = TableCellBorders.InsideHorizontalProperty;
            }
            else if (boff == TableCellBorders.RightProperty)
            {
                if (colIndex < maxC)
                    x = TableCellBorders.InsideVerticalProperty;
            }
            else if (boff == TableCellBorders.BottomProperty)
            {
                if (rowIndex < maxR)
                    x = TableCellBorders.InsideHorizontalProperty;
            }

            if (x != null)
                boff = x;
        }
        #endregion
    }

        #endregion //TableFormat
}
