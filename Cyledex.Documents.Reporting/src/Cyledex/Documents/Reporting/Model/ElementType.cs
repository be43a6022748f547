namespace Cyledex.Documents.Reporting.Model
{
	/// <summary>
	/// The type of a template element.
	/// </summary>
	public enum ElementType
	{
		/// <summary>
		/// Values start at zero; List is 0.
		/// </summary>
		List = 0,
		Group = 1,
		Field = 2,
		Image = 3,
		If = 4,
		Chart = 5,
		Hyperlink = 6,
		SummaryField = 7,
		SubDocument = 8,
		Barcode = 9,
		Label = 10,
		Var = 11,
		Context = 12,
	}
}
