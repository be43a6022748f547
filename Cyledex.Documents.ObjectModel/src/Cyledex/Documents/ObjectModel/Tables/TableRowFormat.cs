/*
 * Holds a table row's layout settings (whether it may break across pages, its height, whether it
 * is hidden, whether it repeats on each page), each stored under a static property key rather than
 * in a field. ResolveProperty answers a property lookup in one of two ways. If the format belongs
 * to a TableRow, ResolveRowValue looks in the row's stored TableRowFormat; otherwise the lookup
 * runs against this format itself. When nothing resolves, both paths fall back to a registered
 * default.
 */
namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Specifies <see cref="TableRow"/> properties.
    /// </summary>
    public class TableRowFormat : Format
    {
        internal static readonly PropertyKey<bool> AllowBreakAcrossPagesProperty;
        internal static readonly PropertyKey<TableRowHeight> HeightProperty;
        internal static readonly PropertyKey<bool> HiddenProperty;
        internal static readonly PropertyKey<bool> RepeatOnEachPageProperty;

        /// <summary>
        /// The second argument to each CreateProperty call is that key's registered default:
        /// breaking across pages is allowed (true), height is TableRowHeight.Auto(), and Hidden and
        /// RepeatOnEachPage are false.
        /// </summary>
        static TableRowFormat()
        {
            AllowBreakAcrossPagesProperty = CreateProperty((TableRowFormat x) => x.AllowBreakAcrossPages, true);
            HeightProperty = CreateProperty((TableRowFormat x) => x.Height, TableRowHeight.Auto());
            HiddenProperty = CreateProperty((TableRowFormat x) => x.Hidden, false);
            RepeatOnEachPageProperty = CreateProperty((TableRowFormat x) => x.RepeatOnEachPage, false);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TableRowFormat"/> class.
        /// </summary>
        public TableRowFormat()
        {
        }

        /// <summary>
        /// Returns a value indicating if content of this <see cref="TableRow"/> can break across pages.
        /// </summary>
        public bool AllowBreakAcrossPages
        {
            get
            {
                // Reads through the key, so the value lives in the base Format's property store,
                // which every accessor in this class shares.
                return GetValue(AllowBreakAcrossPagesProperty);
            }
            set
            {
                SetValue(AllowBreakAcrossPagesProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableRow"/> height of rows.
        /// </summary>
        public TableRowHeight Height
        {
            get
            {
                return GetValue(HeightProperty);
            }
            set
            {
                SetValue(HeightProperty, value);
            }
        }

        /// <summary>
        /// Returns a value indicating if row is Hidden.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return GetValue(HiddenProperty);
            }
            set
            {
                SetValue(HiddenProperty, value);
            }
        }

        /// <summary>
        /// Returns a value indicating if row should be repeated in the table header on each page.
        /// </summary>
        public bool RepeatOnEachPage
        {
            get
            {
                return GetValue(RepeatOnEachPageProperty);
            }
            set
            {
                SetValue(RepeatOnEachPageProperty, value);
            }
        }

        /// <summary>
        /// Resolves a value for a row from the format stored on the row itself. If that yields
        /// nothing, it returns the boxed default of disableIfRequested when one is given, or of
        /// applyFormat otherwise.
        /// </summary>
        internal static object ResolveRowValue(TableRow tableRow, FormatContext applyFormat, FormatContext disableIfRequested, ContextFlags? enabledFormatting)
        {
            Document document = tableRow.OwnerDocument;

            TableRowFormat rowFormat;
            object rowResult;
            // The && short-circuits, so TryResolveFormat runs only when the row actually holds a
            // TableRowFormat; a row without one goes straight to the default fallback.
            if (tableRow.TryGetValue(TableRow.TableRowFormatProperty, out rowFormat) && Format.TryResolveFormat(rowFormat, applyFormat, disableIfRequested, out rowResult))
            {
                return rowResult;
            }

            // Fallback order: a non-null disableIfRequested wins, so with both contexts supplied
            // the default comes from disableIfRequested, and with only applyFormat supplied it
            // comes from applyFormat.
            if (disableIfRequested == null)
            {
                return DocumentObject.GetPropertyDefaultBoxed(applyFormat);
            }

            return DocumentObject.GetPropertyDefaultBoxed(disableIfRequested);
        }

        internal override object ResolveProperty(FormatContext applyFormat, FormatContext disableIfRequested, ContextFlags? enabledFormatting)
        {
            // The as cast gives null when there is no owner or when the owner is not a row, for
            // example a format held by a conditional formatting; that case skips the row path.
            TableRow tableRow = OwnerElement as TableRow;

            if (tableRow != null)
            {
                // For a row-owned format the row's stored format is consulted, not this instance
                // directly.
                return ResolveRowValue(tableRow, applyFormat, disableIfRequested, enabledFormatting);
            }

            object result;
            if (TryResolveFormat(this, applyFormat, disableIfRequested, out result))
            {
                return result;
            }

            // Same default selection as in ResolveRowValue, applied when this format itself
            // resolves nothing.
            if (disableIfRequested == null)
            {
                return DocumentObject.GetPropertyDefaultBoxed(applyFormat);
            }

            return DocumentObject.GetPropertyDefaultBoxed(disableIfRequested);
        }
    }
}
