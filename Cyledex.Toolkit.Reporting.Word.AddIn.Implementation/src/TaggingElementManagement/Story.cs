using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
	using Word = Microsoft.Office.Interop.Word;

	/// <summary>
	/// Represents a physical piece of content containing a story and properties.
	/// </summary>
	/// <remarks>
	/// This class introduces the notion of "story" - a collection of top-level (root) and nested content controls and their 
	/// associated collection of (logical) parent-child element relationships. Once built, it can be used to enumerate content 
	/// controls in logical rather than in physical order.
	/// </remarks>
	internal abstract class Story : PhysicalContent
	{
		public abstract IStoryIdentifier Identifier { get; }

		public Story(Word.Range range, int physicalPosition, TaggingElementManager taggingElementManager)
			: base(range, physicalPosition)
		{
			TaggingElementManager = taggingElementManager;
			// Each story owns its own structure, so content control IDs are scoped to a story.
			ContentControlStructure = new DocumentStoryContentControlStructure(TaggingElementManager);
		}

		protected TaggingElementManager TaggingElementManager { get; }

		/// <summary>
		/// Container for the top-most tagging elements in the story.
		/// </summary>
		private List<TaggingElement> _taggingElements;

		/// <summary>
		/// The collection of tagging elements as defined in the story.
		/// </summary>
		public List<TaggingElement> TaggingElements => _taggingElements ?? (_taggingElements = new List<TaggingElement>());

		/// <summary>
		/// The content controls of the story.
		/// </summary>
		public DocumentStoryContentControlStructure ContentControlStructure { get; }

		/// <summary>
		/// Adds the range of a story with one or more content controls to the <see cref="ContentControlStructure"/>.
		/// </summary>
		/// <param name="range">The story range.</param>
		protected void AddContent(Word.Range range)
		{
			// The structure must be complete, with its nesting repaired, before the element tree
			// is built from it.
			BuildStoryContentControlStructure(range);
			CreateTaggingElementStructure();
		}

		private void BuildStoryContentControlStructure(Word.Range range)
		{
			// Content controls in the range of the story itself.
			ContentControlStructure.AddContentControls(range.ContentControls.Cast<Word.ContentControl>());

			// Nested stories in the body story.
			if (range.StoryType == Word.WdStoryType.wdMainTextStory)
			{
				foreach (Word.Comment comment in range.Comments)
				{
					var commentRange = comment.Range;
					// Descendant fragments that belong to another document story (comments).
					ContentControlStructure.AddContentControlsOfNestedStory(
						commentRange.ContentControls.Cast<Word.ContentControl>(),
						comment.Scope.ParentContentControl);
				}

				foreach (Word.Footnote footnote in range.Footnotes)
				{
					var footnoteRange = footnote.Range;
					// Descendant fragments that belong to another document story (footnotes).
					ContentControlStructure.AddContentControlsOfNestedStory(
						footnoteRange.ContentControls.Cast<Word.ContentControl>(),
						footnoteRange.ParentContentControl);
				}

				foreach (Word.Endnote endnote in range.Endnotes)
				{
					var endnoteRange = endnote.Range;
					// Descendant fragments that belong to another document story (endnotes).
					ContentControlStructure.AddContentControlsOfNestedStory(
						endnoteRange.ContentControls.Cast<Word.ContentControl>(),
						endnoteRange.ParentContentControl);
				}
			}

			// Nested stories in the text of shapes.
			foreach (Word.Shape shape in range.ShapeRange)
			{
				BuildStoryContentControlStructure_Shape(shape);
			}
		}

		private void BuildStoryContentControlStructure_Shape(Word.Shape shape)
		{
			// Other shape types, such as pictures, contain no text ranges and are skipped.
			switch (shape.Type)
			{
				case Microsoft.Office.Core.MsoShapeType.msoAutoShape:
				case Microsoft.Office.Core.MsoShapeType.msoTextBox:
				{
					// HasText is an Office tri-state integer, so any nonzero value counts as
					// having text.
					if (shape.TextFrame.HasText != 0)
					{
						// Anchor can be null, and then the shape text's top-level elements stay
						// roots.
						var nestedStoryRootControl = shape.Anchor?.ParentContentControl;
						// Descendant fragments that belong to another document story (shapes).
						ContentControlStructure.AddContentControlsOfNestedStory(
							shape.TextFrame.TextRange.ContentControls.Cast<Word.ContentControl>(),
							nestedStoryRootControl);
					}
					break;
				}
				case Microsoft.Office.Core.MsoShapeType.msoGroup:
				{
					foreach (Word.Shape grouppedShape in shape.GroupItems)
					{
						BuildStoryContentControlStructure_Shape(grouppedShape);
					}
					break;
				}
				case Microsoft.Office.Core.MsoShapeType.msoCanvas:
				{
					foreach (Word.Shape s in shape.CanvasItems)
					{
						BuildStoryContentControlStructure_Shape(s);
					}
					break;
				}
			}
		}

		private void CreateTaggingElementStructure()
		{
			foreach (var rootContentControl in ContentControlStructure.GetRootContentControls())
			{
				CreateTaggingElementStructure_Implementation(TaggingElements, rootContentControl);
			}
		}

		/// <summary>
		/// Recurses once per logical level, so the depth of the recursion equals the depth of
		/// element nesting.
		/// </summary>
		private void CreateTaggingElementStructure_Implementation(List<TaggingElement> taggingElements, Word.ContentControl contentControl)
		{
			var taggingElement = new TaggingElement(contentControl);
			taggingElements.Add(taggingElement);
			foreach (var childContentControl in ContentControlStructure.GetChildContentControls(contentControl))
			{
				CreateTaggingElementStructure_Implementation(taggingElement.ChildTaggingElements, childContentControl);
			}
		}

		/// <summary>
		/// Determines whether a content control with the specified ID exists in the <see cref="ContentControlStructure"/>.
		/// </summary>
		/// <param name="contentControlId">The ID to determine the existence of.</param>
		/// <returns>True if a content control with the specified ID exists; otherwise false.</returns>
		public bool ContainsContentControlId(string contentControlId)
		{
			return ContentControlStructure.ContainsContentControlId(contentControlId);
		}

		/// <summary>
		/// Returns all content controls in the story.
		/// </summary>
		/// <returns>All content controls in the story.</returns>
		public IEnumerable<Word.ContentControl> GetContentControls()
		{
			foreach (var rootContentControl in ContentControlStructure.GetRootContentControls())
			{
				foreach (var childContentControl in GetContentControls_Recursively(rootContentControl))
				{
					yield return childContentControl;
				}
			}
		}

		/// <summary>
		/// Pre-order walk: a parent is yielded before all of its descendants.
		/// </summary>
		private IEnumerable<Word.ContentControl> GetContentControls_Recursively(Word.ContentControl contentControl)
		{
			// Yield current object
			yield return contentControl;

			// Process nested objects
			foreach (var childContentControl in ContentControlStructure.GetChildContentControls(contentControl))
			{
				foreach (var descendantContentControl in GetContentControls_Recursively(childContentControl))
				{
					yield return descendantContentControl;
				}
			}
		}

		/// <summary>
		/// Gets all root content controls in the story. 
		/// </summary>
		/// <remarks>
		/// Root content controls have a 'null' logical parent. These are the top-level content controls for each story.
		/// </remarks>
		/// <returns>An enumerable collection of all root content controls.</returns>
		public IEnumerable<Word.ContentControl> GetRootContentControls()
		{
			return ContentControlStructure.GetRootContentControls();
		}

		/// <summary>
		/// Gets all child content controls of the specified content control. 
		/// </summary>
		/// <param name="logicalParentContentControl">The parent content control the child content controls of which 
		/// to retrieve.</param>
		/// <returns>An enumerable collection of all child content controls.</returns>
		public IEnumerable<Word.ContentControl> GetChildContentControls(Word.ContentControl logicalParentContentControl)
		{
			return ContentControlStructure.GetChildContentControls(logicalParentContentControl);
		}

		public virtual StoryInfo GetStoryInfo()
		{
			var result = StoryInfo.Get(Identifier);
			result.AddElements(GetStoryInfoStructure_Elements(null));
			return result;
		}

		/// <summary>
		/// A null parent ID means the root level. The result is lazy and recursive, so each level
		/// is enumerated only when it is consumed.
		/// </summary>
		protected IEnumerable<ElementInfo> GetStoryInfoStructure_Elements(string parentElementId)
		{
			var elements = parentElementId == null
				? ContentControlStructure.GetRootContentControlIds()
				: ContentControlStructure.GetChildContentControlIds(parentElementId);

			foreach (string elementId in elements)
			{
				var result = ElementInfo.Get(elementId);
				result.AddElements(GetStoryInfoStructure_Elements(elementId));
				yield return result;
			}
		}
	}
}
