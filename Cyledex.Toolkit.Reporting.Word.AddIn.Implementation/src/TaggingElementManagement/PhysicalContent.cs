namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
	using Word = Microsoft.Office.Interop.Word;

	/// <summary>
	/// Represents a segment of document content with its physical position within the document body.
	/// </summary>
	internal class PhysicalContent
	{
		public PhysicalContent(Word.Range range, int physicalPosition)
		{
			ContentRange = range;
			PhysicalPosition = physicalPosition;
		}

		/// <summary>
		/// The corresponding <see cref="Word.Range"/> object that was read from the Word document model.
		/// </summary>
		public Word.Range ContentRange { get; }

		/// <summary>
		/// The character position of the FIRST character in the content that this 
		/// <see cref="PhysicalContent"/> object represents.
		/// </summary>
		public int PhysicalPosition { get; }
	}
}
