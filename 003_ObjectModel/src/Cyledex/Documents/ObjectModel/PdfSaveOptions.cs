namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Used to specify the options for saving a document in PDF format.
	/// </summary>
	public class PdfSaveOptions : SaveOptions
	{
		public PdfSaveOptions()
		{
		}
	}
}
