namespace Cyledex.Toolkit.Documents.Tables
{
	public enum TableWidthRule
	{
		Auto,
		Fixed,
		Percentage,
	}

	public enum TableRowHeightRule
	{
		Auto,
		AtLeast,
		Exact,
	}

	public enum TableHorizontalPositionAlignment
	{
		Center,
		Inside,
		Left,
		Outside,
		Right,
	}

	public enum TableHorizontalPositionPositioningBase
	{
		Column,
		Margin,
		Page,
	}

	public enum TableHorizontalPositionType
	{
		AbsoluteOffset,
		Alignment,
	}

	public enum TableVerticalPositionAlignment
	{
		Bottom,
		Center,
		Inside,
		Outside,
		Top,
	}

	public enum TableVerticalPositionPositioningBase
	{
		Paragraph,
		Margin,
		Page,
	}

	public enum TableVerticalPositionType
	{
		AbsoluteOffset,
		Alignment,
	}

	public enum TableStyleConditionalFormattingUsage
	{
		None = 0,
		/// <summary>
		/// What Word applies when a table does not say: header row, first column and row bands.
		/// </summary>
		Default = FirstRow | FirstColumn | BandedRows,
		/// <summary>
		/// All is the union of the six bits: 1+2+4+8+16+32 = 63. A new bit must also be added here.
		/// </summary>
		All = FirstRow | LastRow | FirstColumn |
			LastColumn | BandedRows | BandedColumns,
		/// <summary>
		/// Each member is a distinct power of two so that members can be combined.
		/// </summary>
		FirstRow = 1,
		LastRow = 2,
		FirstColumn = 4,
		LastColumn = 8,
		BandedRows = 16,
		BandedColumns = 32,
	}

	public enum TableCellTextDirection
	{
		LeftToRight,
		TopToBottom,
		BottomToTop,
	}

	public enum TableCellVerticalAlignment
	{
		Top,
		Center,
		Bottom,
	}

	public enum TableHorizontalAlignment
	{
		Left,
		Center,
		Right,
	}
}
