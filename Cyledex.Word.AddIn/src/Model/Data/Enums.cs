/*
 * Enumerations for the data layer. DataKind starts at 1, so its default value 0 names no kind.
 */
namespace Cyledex.Word.AddIn.Model.Data
{
	internal enum AxDataSectionType
	{
		None = 0,
		MainData = 1,
		GeneralData = 2,
		Parameters = 3
	}

	internal enum AxDataSourceType
	{
		SSRS = 0,
		ERDataModel = 1
	}

	public enum DataKind
	{
		DotNetObject = 1,
		Xml = 2,
		DtsObject = 3
	}
}
