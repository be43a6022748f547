using System.Collections.Generic;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
	using Word = Microsoft.Office.Interop.Word;

	/// <summary>
	/// Represents a tagging element consisting of its associated content control, physical position and child elements.
	/// </summary>
	internal class TaggingElement: PhysicalContent
	{
		public TaggingElement(Word.ContentControl contentControl)
			: base(contentControl.Range, contentControl.Range.Start)
		{
			ContentControl = contentControl;
		}
		
		/// <summary>
		/// The content control of the element.
		/// </summary>
		public Word.ContentControl ContentControl { get; }

		private List<TaggingElement> _childTaggingElements;

		/// <summary>
		/// The child elements defined within the scope of the current element.
		/// </summary>
		public List<TaggingElement> ChildTaggingElements => _childTaggingElements ?? (_childTaggingElements = new List<TaggingElement>());
	}
}
