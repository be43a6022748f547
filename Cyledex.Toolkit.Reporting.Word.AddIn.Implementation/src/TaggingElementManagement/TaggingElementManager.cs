using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
	using Word = Microsoft.Office.Interop.Word;

	/// <summary>
	/// Keeps a template's elements in step with the document's content controls. A control is an element's control
	/// when its title names an element type and it carries a tag; the element's id is the control's ID (the w:id the
	/// report engine reads), and the tag holds the element's global id (the template and the ID), so a pasted copy,
	/// which Word gives a new ID, is told by a tag that no longer matches its ID.
	/// </summary>
	internal class TaggingElementManager
	{
		private BodyStory _bodyStory;
		private bool _isRebuildDeferred;

		public TaggingElementManager(WordTemplateController templateDocument)
		{
			TemplateDocument = templateDocument;
		}

		public WordTemplateController TemplateDocument { get; }

		private IEnumerable<Story> Stories => _bodyStory == null ? Enumerable.Empty<Story>() : new Story[] { _bodyStory }.Concat(_bodyStory.HeaderFooterStories);

		/// <summary>
		/// Reads the stories' content controls again and rebuilds the template's element structure from them: body
		/// elements in the body story, header and footer elements in its child stories.
		/// </summary>
		public void RebuildElementTree()
		{
			_isRebuildDeferred = false;
			BodyStory bodyStory = BodyStory.Create(this);
			StoryInfo storyInfo = bodyStory.GetStoryInfo();
			storyInfo.AddChildStories(bodyStory.HeaderFooterStories.Select(s => s.GetStoryInfo()));
			_bodyStory = bodyStory;
			TemplateDocument.Template.BuildElementStructure(new[] { storyInfo });
			TemplateDocument.NotifyElementTreeChanged(true);
		}

		/// <summary>
		/// Rebuilds the element tree once Word is done with the current change (several changes give one rebuild).
		/// </summary>
		public void DeferInvalidateElementTree()
		{
			if (_isRebuildDeferred)
				return;

			_isRebuildDeferred = true;
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				if (_isRebuildDeferred)
					RebuildElementTree();
			}));
		}

		public IEnumerable<Word.ContentControl> GetContentControls() => Stories.SelectMany(s => s.GetContentControls());

		public bool TryGetContentControlForElement(Element element, out Word.ContentControl contentControl)
		{
			foreach (Story story in Stories)
			{
				if (story.ContentControlStructure.TryGetContentControl(element.Id, out contentControl))
					return true;
			}

			contentControl = null;
			return false;
		}

		public bool TryGetRegisteredElementForContentControl(Word.ContentControl contentControl, out Element element) =>
			TemplateDocument.Template.TryGetRegisteredElement(contentControl.ID, out element);

		public bool TryGetAttachedElementForContentControl(Word.ContentControl contentControl, out Element element)
		{
			if (TryGetRegisteredElementForContentControl(contentControl, out element) && element.IsAttachedToTemplate)
				return true;

			element = null;
			return false;
		}

		/// <summary>
		/// The element of an element's content control, registered with the template (it takes its place in the tree
		/// at the next rebuild); false for other controls.
		/// </summary>
		public bool TryCreateTaggingElementForContentControl(Word.ContentControl contentControl, out Element element)
		{
			if (TryGetRegisteredElementForContentControl(contentControl, out element))
				return true;

			if (!IsValidElementContentControl(contentControl) || !TryGetElementType(contentControl.Title, out ElementType elementType))
			{
				element = null;
				return false;
			}

			element = Element.Create(elementType, contentControl.ID);
			TemplateDocument.Template.AttachElement(element);
			return true;
		}

		public void EnsureElementForContentControlAndDescendants(Story story, Word.ContentControl contentControl)
		{
			TryCreateTaggingElementForContentControl(contentControl, out _);
			foreach (Word.ContentControl childContentControl in story.GetChildContentControls(contentControl))
				EnsureElementForContentControlAndDescendants(story, childContentControl);
		}

		public bool IsValidElementContentControl(Word.ContentControl contentControl) =>
			!string.IsNullOrEmpty(contentControl.Tag) && TryGetElementType(contentControl.Title, out _);

		/// <summary>
		/// The nearest element content control among the control and its ancestors; null when there is none.
		/// </summary>
		public Word.ContentControl GetTrueElementContentControl(Word.ContentControl contentControl)
		{
			while (contentControl != null && !IsValidElementContentControl(contentControl))
				contentControl = contentControl.ParentContentControl;
			return contentControl;
		}

		/// <summary>
		/// The element type a content control's title names (titles are set to the type's name).
		/// </summary>
		public bool TryGetElementType(string contentControlTitle, out ElementType elementType)
		{
			if (contentControlTitle != null && Enum.IsDefined(typeof(ElementType), contentControlTitle))
			{
				elementType = (ElementType)Enum.Parse(typeof(ElementType), contentControlTitle);
				return true;
			}

			elementType = default;
			return false;
		}

		/// <summary>
		/// Tags the element content controls (new ones, copied ones) with their own global id.
		/// </summary>
		public void FixContentControlTag(IEnumerable<Word.ContentControl> contentControls)
		{
			foreach (Word.ContentControl contentControl in contentControls)
			{
				if (IsValidElementContentControl(contentControl) && !DoesContentControlTagReflectIdAndTemplateDocument(contentControl))
					UpdateContentControlTagWithGlobalId(contentControl, GetGlobalId(contentControl.ID));
			}
		}

		public void UpdateContentControlTagWithGlobalId(Word.ContentControl contentControl, string globalId) => contentControl.Tag = globalId;

		public bool DoesContentControlTagReflectIdAndTemplateDocument(Word.ContentControl contentControl) => contentControl.Tag == GetGlobalId(contentControl.ID);

		public string GetContentControlGlobalId(Word.ContentControl contentControl) => contentControl.Tag;

		public string GetElementGlobalId(Element element) => GetGlobalId(element.Id);

		/// <summary>
		/// The template's revision id (kept in its model data) with the element's id.
		/// </summary>
		private string GetGlobalId(string elementId) => TemplateDocument.Template.GetRevisionId() + ":" + elementId;
	}
}
