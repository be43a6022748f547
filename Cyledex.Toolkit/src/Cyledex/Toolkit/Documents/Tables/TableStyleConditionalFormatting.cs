using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// The formats a table style applies to one area of a table (a row, a column or a corner cell).
	/// </summary>
	[ComVisible(true)]
	public class TableStyleConditionalFormatting : DocumentObject
	{
		internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty = new PropertyKey<CharacterFormat>();
		internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty = new PropertyKey<ParagraphFormat>();
		internal static readonly PropertyKey<TableFormat> TableFormatProperty = new PropertyKey<TableFormat>();
		internal static readonly PropertyKey<TableRowFormat> TableRowFormatProperty = new PropertyKey<TableRowFormat>();
		internal static readonly PropertyKey<TableCellFormat> TableCellFormatProperty = new PropertyKey<TableCellFormat>();

		public CharacterFormat CharacterFormat { get => GetValue(CharacterFormatProperty); set => SetValue(CharacterFormatProperty, value); }

		public ParagraphFormat ParagraphFormat { get => GetValue(ParagraphFormatProperty); set => SetValue(ParagraphFormatProperty, value); }

		public TableFormat TableFormat { get => GetValue(TableFormatProperty); set => SetValue(TableFormatProperty, value); }

		public TableRowFormat TableRowFormat { get => GetValue(TableRowFormatProperty); set => SetValue(TableRowFormatProperty, value); }

		public TableCellFormat TableCellFormat { get => GetValue(TableCellFormatProperty); set => SetValue(TableCellFormatProperty, value); }
	}

	/// <summary>
	/// The conditional formats of a table style, one per table area.
	/// </summary>
	[ComVisible(true)]
	public class TableStyleConditionalFormattingSet : DocumentObject
	{
		internal static readonly PropertyKey<TableStyleConditionalFormatting> TopHeaderRowProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> FooterRowProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> FirstColumnProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> LastColumnProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> GroupRowProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> AlternatingGroupRowProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> GroupColumnProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> AlternatingGroupColumnProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> NWCellProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> NECellProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> SWCellProperty = new PropertyKey<TableStyleConditionalFormatting>();
		internal static readonly PropertyKey<TableStyleConditionalFormatting> SECellProperty = new PropertyKey<TableStyleConditionalFormatting>();

		public TableStyleConditionalFormatting FirstRow { get => GetValue(TopHeaderRowProperty); set => SetValue(TopHeaderRowProperty, value); }

		public TableStyleConditionalFormatting LastRow { get => GetValue(FooterRowProperty); set => SetValue(FooterRowProperty, value); }

		public TableStyleConditionalFormatting FirstColumn { get => GetValue(FirstColumnProperty); set => SetValue(FirstColumnProperty, value); }

		public TableStyleConditionalFormatting LastColumn { get => GetValue(LastColumnProperty); set => SetValue(LastColumnProperty, value); }

		public TableStyleConditionalFormatting OddBandedRows { get => GetValue(GroupRowProperty); set => SetValue(GroupRowProperty, value); }

		public TableStyleConditionalFormatting EvenBandedRows { get => GetValue(AlternatingGroupRowProperty); set => SetValue(AlternatingGroupRowProperty, value); }

		public TableStyleConditionalFormatting OddBandedColumns { get => GetValue(GroupColumnProperty); set => SetValue(GroupColumnProperty, value); }

		public TableStyleConditionalFormatting EvenBandedColumns { get => GetValue(AlternatingGroupColumnProperty); set => SetValue(AlternatingGroupColumnProperty, value); }

		public TableStyleConditionalFormatting TopLeftCell { get => GetValue(NWCellProperty); set => SetValue(NWCellProperty, value); }

		public TableStyleConditionalFormatting TopRightCell { get => GetValue(NECellProperty); set => SetValue(NECellProperty, value); }

		public TableStyleConditionalFormatting BottomLeftCell { get => GetValue(SWCellProperty); set => SetValue(SWCellProperty, value); }

		public TableStyleConditionalFormatting BottomRightCell { get => GetValue(SECellProperty); set => SetValue(SECellProperty, value); }
	}
}
