/*
 * Enumerations for permitted add actions and for product ids.
 */
namespace Cyledex.Word.AddIn.ProductModel
{
	internal enum ActionPermission
	{
		Add_Field = 0,
		Add_List = 1,
		Add_Group = 2,
		Add_Image = 3,
		Add_If = 4,
		Add_SummaryField = 5,
		Add_Hyperlink = 6,
		Add_Chart = 7,
		Add_SubDocument = 8,
		Add_Barcode = 9,
		Add_Label = 10
	}

	internal enum ProductId
	{
		Toolkit = 0,
		ReportBuilderForWord = 1,
		/// <summary>
		/// ProductId has no member 2; CyledexAx is 3.
		/// </summary>
		CyledexAx = 3
	}
}
