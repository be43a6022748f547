/*
 * Enumerations for table cell text direction and alignment, table alignment and floating position,
 * row height and width rules, and which conditional parts of a table style apply. All of them are
 * visible to COM, and most are numbered implicitly from 0, so reordering members changes their
 * values.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Tables
{
	[ComVisible(true)]
	public enum TableCellTextDirection
	{
		LeftToRight,
		TopToBottom,
		BottomToTop,
	}

	[ComVisible(true)]
	public enum TableCellVerticalAlignment
	{
		Top,
		Center,
		Bottom,
	}

	[ComVisible(true)]
	public enum TableHorizontalAlignment
	{
		Left,
		Center,
		Right,
	}

	[ComVisible(true)]
	public enum TableHorizontalPositionAlignment
	{
		Center,
		Inside,
		Left,
		Outside,
		Right,
	}

	[ComVisible(true)]
	public enum TableHorizontalPositionPositioningBase
	{
		Column,
		Margin,
		Page,
	}

	[ComVisible(true)]
	public enum TableHorizontalPositionType
	{
		AbsoluteOffset,
		Alignment,
	}

	[ComVisible(true)]
	public enum TableRowHeightRule
	{
		Auto,
		AtLeast,
		Exact,
	}

	[ComVisible(true)]
	public enum TableStyleConditionalFormattingUsage
	{
		None = 0,
		/// <summary>
		/// All ORs the six bit members: 1|2|4|8|16|32 = 63. It can use members declared below it
		/// because enum constants are resolved by name, not by position.
		/// </summary>
		All = FirstRow | LastRow | FirstColumn |
			LastColumn | BandedRows | BandedColumns,
		/// <summary>
		/// Each member is a distinct single bit, so members can be combined and tested with bitwise
		/// operators.
		/// </summary>
		FirstRow = 1,
		LastRow = 2,
		FirstColumn = 4,
		LastColumn = 8,
		BandedRows = 16,
		BandedColumns = 32,
	}

	[ComVisible(true)]
	public enum TableVerticalPositionAlignment
	{
		Bottom,
		Center,
		Inside,
		Outside,
		Top,
	}

	[ComVisible(true)]
	public enum TableVerticalPositionPositioningBase
	{
		Paragraph,
		Margin,
		Page,
	}

	[ComVisible(true)]
	public enum TableVerticalPositionType
	{
		AbsoluteOffset,
		Alignment,
	}

	[ComVisible(true)]
	public enum TableWidthRule
	{
		Auto,
		Fixed,
		Percentage,
	}
}
