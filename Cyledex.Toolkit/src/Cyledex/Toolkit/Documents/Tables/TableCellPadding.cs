/*
 * Holds the left, top, right and bottom padding lengths of table cells as format properties. Their
 * property definitions come from the table format or the cell format, depending on the parent.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Represents padding settings in <see cref="TableFormat"/> or <see cref="TableCellFormat"/>.
	/// </summary>
	[ComVisible(true)]
	public class TableCellPadding : CompositeFormatPropertyObject
	{
		static internal readonly PropertyKey<Length> LeftProperty = new PropertyKey<Length>();
		static internal readonly PropertyKey<Length> TopProperty = new PropertyKey<Length>();
		static internal readonly PropertyKey<Length> RightProperty = new PropertyKey<Length>();
		static internal readonly PropertyKey<Length> BottomProperty = new PropertyKey<Length>();

		public TableCellPadding()
		{
		}

        /// <summary>
        /// Serves for internal purposes only and should not be used at all!
        /// </summary>
		internal override FormatOverride GetPropertyDefinitions()
		{
			// Padding whose parent is a TableFormat uses the table's definitions; any other
			// parent, or no parent, falls back to the cell format's definitions.
			if (GetParentObject() is TableFormat)
			{
				return TableFormat.inheritedCellPaddingFormatPropertyCache;
			}

			return TableCellFormat.inheritedCellPaddingFormatPropertyCache;
		}

		public Length Left
		{
			get { return GetValue(LeftProperty); }
			set { this.SetValue(LeftProperty, value); }
		}

		public Length Top
		{
			get { return GetValue(TopProperty); }
			set { this.SetValue(TopProperty, value); }
		}

		public Length Right
		{
			get { return GetValue(RightProperty); }
			set { this.SetValue(RightProperty, value); }
		}

		public Length Bottom
		{
			get { return GetValue(BottomProperty); }
			set { this.SetValue(BottomProperty, value); }
		}
	}
}
