using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
    /// <summary>
    /// Table-wide formatting: borders, default cell padding, alignment, indent and background. A
    /// value not set here comes from the table style, then the document default table style.
    /// </summary>
    [ComVisible(true)]
    public class TableFormat : Format
    {
        internal static readonly PropertyKey<TableBorders> BordersProperty = new PropertyKey<TableBorders>("Borders");
        internal static readonly PropertyKey<TableCellPadding> inheritedCellPaddingFormatPropertyCache = new PropertyKey<TableCellPadding>("DefaultCellPadding");
        internal static readonly PropertyKey<TableBorders> inheritedTableBordersFormatPropertyCache = BordersProperty;
        internal static readonly PropertyKey<Brush> ShadingProperty = new PropertyKey<Brush>("Background");
        internal static readonly PropertyKey<TableHorizontalAlignment> AlignmentProperty = new PropertyKey<TableHorizontalAlignment>("Alignment");
        internal static readonly PropertyKey<Length> LeftIndentationProperty = new PropertyKey<Length>("LeftIndentation");
        internal static readonly PropertyKey<Length> CellSpacingProperty = new PropertyKey<Length>("CellSpacing");
        internal static readonly PropertyKey<TableWidth> PreferredWidthProperty = new PropertyKey<TableWidth>("PreferredWidth");
        internal static readonly PropertyKey<bool> AutomaticallyResizeToFitContentsProperty = new PropertyKey<bool>("AutomaticallyResizeToFitContents", true);
        internal static readonly PropertyKey<int> ColumnBandSizeProperty = new PropertyKey<int>("ColumnBandSize");
        internal static readonly PropertyKey<int> RowBandSizeProperty = new PropertyKey<int>("RowBandSize");

        public TableBorders Borders
        {
            get { return (TableBorders)GetEffectiveValue(BordersProperty, null, null); }
            set { SetValue(BordersProperty, value); }
        }

        public TableCellPadding DefaultCellPadding
        {
            get { return (TableCellPadding)GetEffectiveValue(inheritedCellPaddingFormatPropertyCache, null, null); }
            set { SetValue(inheritedCellPaddingFormatPropertyCache, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetEffectiveValue(ShadingProperty, null, null); }
            set { SetValue(ShadingProperty, value); }
        }

        public TableHorizontalAlignment Alignment
        {
            get { return (TableHorizontalAlignment)GetEffectiveValue(AlignmentProperty, null, null); }
            set { SetValue(AlignmentProperty, value); }
        }

        public Length LeftIndentation
        {
            get { return (Length)GetEffectiveValue(LeftIndentationProperty, null, null); }
            set { SetValue(LeftIndentationProperty, value); }
        }

        public Length CellSpacing
        {
            get { return (Length)GetEffectiveValue(CellSpacingProperty, null, null); }
            set { SetValue(CellSpacingProperty, value); }
        }

        public TableWidth PreferredWidth
        {
            get { return (TableWidth)GetEffectiveValue(PreferredWidthProperty, null, null); }
            set { SetValue(PreferredWidthProperty, value); }
        }

        public bool AutomaticallyResizeToFitContents
        {
            get { return (bool)GetEffectiveValue(AutomaticallyResizeToFitContentsProperty, null, null); }
            set { SetValue(AutomaticallyResizeToFitContentsProperty, value); }
        }

        /// <summary>
        /// How many columns form one band of the table style's banded columns.
        /// </summary>
        public int ColumnBandSize
        {
            get { return (int)GetEffectiveValue(ColumnBandSizeProperty, null, null); }
            set { SetValue(ColumnBandSizeProperty, value); }
        }

        public int RowBandSize
        {
            get { return (int)GetEffectiveValue(RowBandSizeProperty, null, null); }
            set { SetValue(RowBandSizeProperty, value); }
        }

        /// <summary>
        /// Looks the property up in the format held under formatKey by the style and its base
        /// styles.
        /// </summary>
        internal static bool TryGetTableStyleFormatValue<TFormat>(Table table, TableCell cell, TableStyle style, FormatOverride formatKey, FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context, ref object result)
            where TFormat : Format
        {
            return TryGetStyleFormatValue<TableStyle, TFormat>(style, formatKey, property, alternativeProperty, ref result);
        }

        internal override object ResolveEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            object result = null;
            if (TryGetFormatValue(this, property, alternativeProperty, ref result))
                return result;
            if (GetParentObject() is Table table)
            {
                TableStyle style = table.Style ?? table.OwnerDocument?.DefaultTableStyle;
                if (style != null && TryGetStyleFormatValue<TableStyle, TableFormat>(style, TableStyle.TableFormatProperty, property, alternativeProperty, ref result))
                    return result;
            }
            return DocumentObject.GetDefaultValue(alternativeProperty ?? property);
        }
    }

    /// <summary>
    /// Row formatting: height, header repetition and breaking across pages.
    /// </summary>
    [ComVisible(true)]
    public class TableRowFormat : Format
    {
        internal static readonly PropertyKey<TableRowHeight> RowHeightProperty = new PropertyKey<TableRowHeight>("RowHeight", TableRowHeight.Auto());
        internal static readonly PropertyKey<bool> RepeatAsHeaderRowProperty = new PropertyKey<bool>("RepeatAsHeaderRow");
        internal static readonly PropertyKey<bool> AllowRowBreaksProperty = new PropertyKey<bool>("AllowRowBreaks", true);

        public TableRowHeight Height
        {
            get { return (TableRowHeight)GetEffectiveValue(RowHeightProperty, null, null); }
            set { SetValue(RowHeightProperty, value); }
        }

        public bool RepeatOnEachPage
        {
            get { return (bool)GetEffectiveValue(RepeatAsHeaderRowProperty, null, null); }
            set { SetValue(RepeatAsHeaderRowProperty, value); }
        }

        public bool AllowBreakAcrossPages
        {
            get { return (bool)GetEffectiveValue(AllowRowBreaksProperty, null, null); }
            set { SetValue(AllowRowBreaksProperty, value); }
        }

        internal override object ResolveEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            object result = null;
            if (TryGetFormatValue(this, property, alternativeProperty, ref result))
                return result;
            return DocumentObject.GetDefaultValue(alternativeProperty ?? property);
        }
    }

    /// <summary>
    /// Cell formatting: borders, padding, width, background, alignment and text direction. A value
    /// not set here comes from the table format (borders, padding), then the table style.
    /// </summary>
    [ComVisible(true)]
    public class TableCellFormat : Format
    {
        internal static readonly PropertyKey<TableCellBorders> BordersProperty = new PropertyKey<TableCellBorders>("Borders");
        internal static readonly PropertyKey<TableCellBorders> inheritedTableCellBordersFormatPropertyCache = BordersProperty;
        internal static readonly PropertyKey<TableCellPadding> PaddingProperty = new PropertyKey<TableCellPadding>("Padding");
        internal static readonly PropertyKey<TableCellPadding> inheritedCellPaddingFormatPropertyCache = PaddingProperty;
        internal static readonly PropertyKey<TableWidth> WidthProperty = new PropertyKey<TableWidth>("PreferredWidth");
        internal static readonly PropertyKey<Brush> ShadingProperty = new PropertyKey<Brush>("Background");
        internal static readonly PropertyKey<TableCellVerticalAlignment> VerticalAlignmentProperty = new PropertyKey<TableCellVerticalAlignment>("VerticalAlignment");
        internal static readonly PropertyKey<TableCellTextDirection> TextDirectionProperty = new PropertyKey<TableCellTextDirection>("TextDirection");
        internal static readonly PropertyKey<bool> FitTextProperty = new PropertyKey<bool>("FitText");
        internal static readonly PropertyKey<bool> WrapTextProperty = new PropertyKey<bool>("WrapText", true);

        public TableCellBorders Borders
        {
            get { return (TableCellBorders)GetEffectiveValue(BordersProperty, null, null); }
            set { SetValue(BordersProperty, value); }
        }

        public TableCellPadding Padding
        {
            get { return (TableCellPadding)GetEffectiveValue(PaddingProperty, null, null); }
            set { SetValue(PaddingProperty, value); }
        }

        public TableWidth PreferredWidth
        {
            get { return (TableWidth)GetEffectiveValue(WidthProperty, null, null); }
            set { SetValue(WidthProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetEffectiveValue(ShadingProperty, null, null); }
            set { SetValue(ShadingProperty, value); }
        }

        public TableCellVerticalAlignment VerticalAlignment
        {
            get { return (TableCellVerticalAlignment)GetEffectiveValue(VerticalAlignmentProperty, null, null); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        public TableCellTextDirection TextDirection
        {
            get { return (TableCellTextDirection)GetEffectiveValue(TextDirectionProperty, null, null); }
            set { SetValue(TextDirectionProperty, value); }
        }

        public bool FitText
        {
            get { return (bool)GetEffectiveValue(FitTextProperty, null, null); }
            set { SetValue(FitTextProperty, value); }
        }

        public bool WrapText
        {
            get { return (bool)GetEffectiveValue(WrapTextProperty, null, null); }
            set { SetValue(WrapTextProperty, value); }
        }

        internal override object ResolveEffectiveValue(FormatOverride property, FormatOverride alternativeProperty, ResolveContext? context)
        {
            object result = null;
            if (TryGetFormatValue(this, property, alternativeProperty, ref result))
                return result;
            if (GetParentObject() is TableCell cell && cell.GetAncestor<Table>() is Table table)
            {
                TableStyle style = table.Style ?? table.OwnerDocument?.DefaultTableStyle;
                if (style != null && TryGetStyleFormatValue<TableStyle, TableCellFormat>(style, TableStyle.TableCellFormatProperty, property, alternativeProperty, ref result))
                    return result;
            }
            return DocumentObject.GetDefaultValue(alternativeProperty ?? property);
        }
    }

    /// <summary>
    /// A named style for tables: formats for the table, its cells, paragraphs and characters.
    /// </summary>
    [ComVisible(true)]
    public class TableStyle : Style
    {
        internal static readonly PropertyKey<TableFormat> TableFormatProperty = new PropertyKey<TableFormat>("TableFormat");
        internal static readonly PropertyKey<TableCellFormat> TableCellFormatProperty = new PropertyKey<TableCellFormat>("TableCellFormat");
        internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty = new PropertyKey<ParagraphFormat>("ParagraphFormat");
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty = new PropertyKey<CharacterFormat>("CharacterFormat");
        internal static readonly PropertyKey<TableStyleConditionalFormattingSet> ConditionalFormattingProperty = new PropertyKey<TableStyleConditionalFormattingSet>("ConditionalFormattings");

        public TableStyle()
            : base(null)
        {
        }

        public TableStyle(string name)
            : base(name)
        {
        }

        public TableFormat TableFormat
        {
            get { return GetOrCreate(TableFormatProperty); }
            set { SetValue(TableFormatProperty, value); }
        }

        public TableCellFormat TableCellFormat
        {
            get { return GetOrCreate(TableCellFormatProperty); }
            set { SetValue(TableCellFormatProperty, value); }
        }

        public ParagraphFormat ParagraphFormat
        {
            get { return GetOrCreate(ParagraphFormatProperty); }
            set { SetValue(ParagraphFormatProperty, value); }
        }

        public CharacterFormat CharacterFormat
        {
            get { return GetOrCreate(CharacterFormatProperty); }
            set { SetValue(CharacterFormatProperty, value); }
        }

        public TableStyleConditionalFormattingSet ConditionalFormattings
        {
            get { return GetOrCreate(ConditionalFormattingProperty); }
            set { SetValue(ConditionalFormattingProperty, value); }
        }

        internal override Style Clone2()
        {
            return (Style)Clone();
        }
    }

    /// <summary>
    /// A row of a table.
    /// </summary>
    [ComVisible(true)]
    public class TableRow : CompositeElement
    {
        internal static readonly PropertyKey<TableRowFormat> RowFormat = new PropertyKey<TableRowFormat>("TableRowFormat");
        internal static readonly PropertyKey<TableFormat> TableFormatOverridesProperty = new PropertyKey<TableFormat>("TableFormatOverrides");

        public TableRow()
            : base(ElementQueries.CellBoundaryTypes)
        {
        }

        public TableRowFormat TableRowFormat
        {
            get { return GetOrCreate(RowFormat); }
            set { SetValue(RowFormat, value); }
        }

        /// <summary>
        /// Table properties this row overrides (w:tblPrEx).
        /// </summary>
        public TableFormat TableFormatOverrides
        {
            get { return GetValue(TableFormatOverridesProperty); }
            set { SetValue(TableFormatOverridesProperty, value); }
        }

        /// <summary>
        /// Gets the cells of the row.
        /// </summary>
        public System.Collections.Generic.IList<TableCell> Cells => System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<TableCell>(Elements));
    }

    /// <summary>
    /// Where a floating table stands and how far text keeps from it.
    /// </summary>
    [ComVisible(true)]
    public struct TablePosition
    {
        public TablePosition(TableHorizontalPosition horizontalPosition, TableVerticalPosition verticalPosition)
        {
            HorizontalPosition = horizontalPosition;
            VerticalPosition = verticalPosition;
            IsFloating = true;
        }

        public TableHorizontalPosition HorizontalPosition { get; }

        public TableVerticalPosition VerticalPosition { get; }

        public bool IsFloating { get; }
    }
}
