using System.Linq.Expressions;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines the format of <see cref="TableRow"/>.
    /// </summary>
    /// <seealso cref="TableRow.Format" />
    [ComVisible(true)]
    public partial class TableRowFormat : Format
	{
		/// <summary>
		/// Rows may break across pages by default, have automatic height, are visible, and are not
		/// repeated as header rows.
		/// </summary>
		internal static readonly PropertyKey<bool> AllowBreakAcrossPagesProperty = DocumentObject.RegisterProperty<TableRowFormat, bool>(src => src.AllowBreakAcrossPages, true);
		internal static readonly PropertyKey<TableRowHeight> HeightProperty = DocumentObject.RegisterProperty<TableRowFormat, TableRowHeight>(src => src.Height, TableRowHeight.Auto());
		internal static readonly PropertyKey<bool> HiddenProperty = DocumentObject.RegisterProperty<TableRowFormat, bool>(src => src.Hidden, false);
		internal static readonly PropertyKey<bool> RepeatOnEachPageProperty = DocumentObject.RegisterProperty<TableRowFormat, bool>(src => src.RepeatOnEachPage, false);

        /// <summary>
        /// Specifies whether a table row can break across pages.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="AllowBreakAcrossPages"/> property should be of type <see langword="bool"/>.
        /// </remarks>
        public bool AllowBreakAcrossPages
		{
			get { return GetValue(AllowBreakAcrossPagesProperty); }
			set { SetValue(AllowBreakAcrossPagesProperty, value); }
		}

        /// <summary>
        /// Specifies the height of a table row.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="Height"/> property should be of type <see cref="TableRowHeight"/>.
        /// </remarks>
        public TableRowHeight Height
		{
			get { return GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}

        /// <summary>
        /// Specifies whether a table row is hidden.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="Hidden"/> property should be of type <see langword="bool"/>.
        /// </remarks>
        public bool Hidden
		{
			get { return GetValue(HiddenProperty); }
			set { SetValue(HiddenProperty, value); }
		}

        /// <summary>
        /// Specifies whether a table row is repeated at the top of each page.
        /// </summary>
        /// <remarks>
        /// The value of <see cref="RepeatOnEachPage"/> property should be of type <see langword="bool"/>.
        /// </remarks>
        public bool RepeatOnEachPage
		{
			get { return GetValue(RepeatOnEachPageProperty); }
			set { SetValue(RepeatOnEachPageProperty, value); }
		}

		/// <summary>
		/// Row-level values are looked up only on the row itself, then fall back to defaults.
		/// Unlike table formats, there is no fallback to styles or the enclosing table, and the
		/// quadrant argument is unused.
		/// </summary>
		internal static object GetTableRowFormat(TableRow r, DependencyProperty prp, DependencyProperty addPrp, QuadrantType? q)
		{
			TableRowFormat format;
			object val;

			if (r.GetValue(TableRow.TableRowFormatProperty, out format) && GetOwnValue(format, prp, addPrp, out val))
			{
				return val;
			}

            if (addPrp == null)
            {
                return DocumentObject.GetDefaultValue(prp);
            }

            return DocumentObject.GetDefaultValue(addPrp);
        }

		/// <summary>
		/// Only a format owned by a row resolves through that row. Any other owner reports only its
		/// own value or the registered default.
		/// </summary>
		internal override object GetStandardValue(DependencyProperty prp, DependencyProperty addPrp, QuadrantType? q)
		{
			if (OwnerElement is TableRow tr)
			{
				return GetTableRowFormat(tr, prp, addPrp, q);
			}
            else
            {
                if (GetOwnValue(this, prp, addPrp, out var val))
                {
                    return val;
                }

                return addPrp == null ? DocumentObject.GetDefaultValue(prp) : DocumentObject.GetDefaultValue(addPrp);
            }
        }
	}
}
