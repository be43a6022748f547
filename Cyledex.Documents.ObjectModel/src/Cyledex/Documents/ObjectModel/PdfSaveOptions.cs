namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Used to specify the options for saving a document in PDF format.
	/// </summary>
	public class PdfSaveOptions : SaveOptions
	{
		public PdfSaveOptions()
		{
			BookmarkCreation = PdfBookmarkCreation.FromDocumentBookmarks;
			IsImageInterpolationEnabled = true;
		}

		// Members the PDF builder and Document.SavePDF read, merged for Cyledex.Documents' pipeline.

		/// <summary>
		/// Gets or sets where the PDF's bookmarks (outline) come from; the flags can be combined.
		/// </summary>
		public PdfBookmarkCreation BookmarkCreation { get; set; }

		/// <summary>
		/// Gets or sets whether viewers smooth images when they scale them.
		/// </summary>
		public bool IsImageInterpolationEnabled { get; set; }

		/// <summary>
		/// Gets or sets the passwords and permissions of the PDF; null writes it unencrypted.
		/// </summary>
		public PdfEncryption Encryption { get; set; }
	}
}
