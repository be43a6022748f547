using System.Runtime.InteropServices;
using Cyledex.Documents.Core;
using Cyledex.Documents.ObjectModel.Rendering;

namespace Cyledex.Documents.ObjectModel.Tables
{
	/// <summary>
	/// Defines formatting properties for a row in a table of a document.
	/// </summary>
	[ComVisible(true)]
	public partial class TableRowFormat : Format
	{
		static TableRowFormat()
		{
			// Defaults used when neither the row's own format nor this format defines a value.
			allowBreakKey = DocumentObject.RegisterProperty<TableRowFormat, bool>(format => format.AllowBreakAcrossPages, true);
			heightKey = DocumentObject.RegisterProperty<TableRowFormat, TableRowHeight>(format => format.Height, TableRowHeight.Auto());
			hiddenKey = DocumentObject.RegisterProperty<TableRowFormat, bool>(format => format.Hidden, false);
			repeatKey = DocumentObject.RegisterProperty<TableRowFormat, bool>(format => format.RepeatOnEachPage, false);
		}

		/// <summary>
		/// Gets or sets whether the row may break across pages.
		/// </summary>
		public bool AllowBreakAcrossPages
		{
			get { return this.GetPropertyValue<bool>(allowBreakKey); }
			set { SetPropertyValue(allowBreakKey, value); }
		}

		/// <summary>
		/// Gets or sets the height of the row.
		/// </summary>
		public TableRowHeight Height
		{
			get { return this.GetPropertyValue<TableRowHeight>(heightKey); }
			set { SetPropertyValue(heightKey, value); }
		}

		/// <summary>
		/// Gets or sets whether the row is hidden.
		/// </summary>
		public bool Hidden
		{
			get { return this.GetPropertyValue<bool>(hiddenKey); }
			set { SetPropertyValue(hiddenKey, value); }
		}

		/// <summary>
		/// Gets or sets whether the row is repeated on each page.
		/// </summary>
		public bool RepeatOnEachPage
		{
			get { return this.GetPropertyValue<bool>(repeatKey); }
			set { SetPropertyValue(repeatKey, value); }
		}

		/// <summary>
		/// Only the row's local format is consulted; unlike table values, row values do not read
		/// from the table or its styles.
		/// </summary>
		internal static object ResolveRowValue(TableRow element, PropertyKey property, PropertyKey alternate, FormatContext? context)
		{
			TableRowFormat locFormat;
			object res = null;
			if (element.TryGetLocalValue(TableRow.FormatProperty, out locFormat))
			{
				//local overrides
				if (ProcessFormatToGetResult(locFormat, property, alternate, ref res))
					return res;
			}

			//default value
			if (res == null)
			{
				return alternate != null ? DocumentObject.GetDefaultValue(alternate) : DocumentObject.GetDefaultValue(property);
			}
			return res;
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
			if (OwnerElement is TableRow)
			{
				return ResolveRowValue((TableRow)OwnerElement, property, alternate, context);
			}

			// A format not owned by a row resolves from its own values, then the alternate's
			// default or the property's default.
			object res = null;
			if (ProcessFormatToGetResult(this, property, alternate, ref res))
				return res;
			return res != null ? res : (alternate != null ? DocumentObject.GetDefaultValue(alternate) : DocumentObject.GetDefaultValue(property));
		}
	}
}
