using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
	using Word = Microsoft.Office.Interop.Word;

	/// <summary>
	/// Represents a structure created from the content controls in a document story and the logical parent-child 
	/// relationships between them.
	/// </summary>
	internal class DocumentStoryContentControlStructure
	{
		public DocumentStoryContentControlStructure(TaggingElementManager taggingElementManager)
		{
			TaggingElementManager = taggingElementManager;
		}

		private TaggingElementManager TaggingElementManager { get; }
		/// <summary>
		/// Keyed by the Word content control ID; a control that is added twice makes Dictionary.Add
		/// throw in RegisterContentControl.
		/// </summary>
		private Dictionary<string, Word.ContentControl> _idToContentControlMappings;
		/// <summary>
		/// Every registered ID has an entry here, and the value is null for a root. Root queries
		/// also treat an empty string as no parent.
		/// </summary>
		private Dictionary<string, string> _contentControlIdToLogicalParentContentControlIdMappings;
		/// <summary>
		/// Only parents that have at least one registered child get an entry, so a missing key
		/// means no children.
		/// </summary>
		private Dictionary<string, List<string>> _contentControlIdToLogicalChildContentControlIdListMappings;

		/// <summary>
		/// False until the first valid element control is registered, because the maps are created
		/// lazily.
		/// </summary>
		public bool HasContentControls => _idToContentControlMappings?.Count > 0;

		public bool ContainsContentControlId(string contentControlId)
		{
			return _idToContentControlMappings?.ContainsKey(contentControlId) ?? false;
		}

		/// <summary>
		/// Adds the specified content controls of the story.
		/// </summary>
		/// <param name="contentControls">An enumeration of all content controls in the story.</param>
		public void AddContentControls(IEnumerable<Word.ContentControl> contentControls)
		{
			AddContentControls_Implementation(contentControls, null, false);
		}
		
		/// <summary>
		/// Adds the content controls of a story in a hierarchy of stories.
		/// </summary>
		/// <remarks>
		/// Nested stories are, for example, footnotes, endnotes, comments, and text in drawing shapes.
		/// </remarks>
		/// <param name="contentControls">An enumeration of all content controls in the nested story.</param>
		/// <param name="rootContentControl">The content control in the body story (or in another nested story) that 
		/// contains the range of the nested story whose content controls were passed by the 
		/// <paramref name="contentControls"/> parameter.
		/// </param>
		public void AddContentControlsOfNestedStory(IEnumerable<Word.ContentControl> contentControls, Word.ContentControl rootContentControl)
		{
			AddContentControls_Implementation(contentControls, rootContentControl, true);
		} 
		
		/// <summary>
		/// Tags are fixed before validation, so IsValidElementContentControl sees the corrected
		/// tags. Nesting is repaired after every batch, so each nested story added later is
		/// repaired again together with everything registered so far.
		/// </summary>
		private void AddContentControls_Implementation(IEnumerable<Word.ContentControl> contentControls, Word.ContentControl rootContentControl, bool isNestedStory)
		{
			// Fix the tags of the content controls before processing them.
			TaggingElementManager.FixContentControlTag(contentControls);
			foreach (Word.ContentControl contentControl in contentControls)
			{
				if (TaggingElementManager.IsValidElementContentControl(contentControl))
				{
					// The physical Word parent may be a control that is not an element, so the
					// nearest element ancestor is used as the logical parent.
					Word.ContentControl parentContentControl =
						TaggingElementManager.GetTrueElementContentControl(contentControl.ParentContentControl);

					// In nested document stories, elements without a parent element fall back to the element parent
					// of the root content control, or to the root content control itself.
					if (isNestedStory && parentContentControl == null && rootContentControl != null)
					{
						parentContentControl =
							TaggingElementManager.GetTrueElementContentControl(rootContentControl.ParentContentControl);

						// When the root control has no element ancestor of its own, it becomes the
						// parent of the nested story's top-level elements.
						if (parentContentControl == null)
						{
							parentContentControl = rootContentControl;
						}
					}

					RegisterContentControl(contentControl, parentContentControl);
				}
			}

			FixInvalidContentControlNesting();
		}

		/// <summary>
		/// Removes the content controls of non-composite elements that have child content controls, and assigns
		/// their children to their own logical parent.
		/// </summary>
		private void FixInvalidContentControlNesting()
		{
			if (_idToContentControlMappings == null)
			{
				return;
			}

			if (_contentControlIdToLogicalParentContentControlIdMappings == null)
			{
				return;
			}

			if (_contentControlIdToLogicalChildContentControlIdListMappings == null)
			{
				return;
			}

			// Keys are copied to an array because the loop removes entries from this dictionary
			// while it runs.
			foreach (string contentControlId in _contentControlIdToLogicalChildContentControlIdListMappings.Keys.ToArray())
			{
				// An earlier pass may already have removed this key or emptied its list, so it is
				// looked up again.
				if (_contentControlIdToLogicalChildContentControlIdListMappings.TryGetValue(
					    contentControlId, out var childIds) && childIds.Count > 0)
				{
					if (!_idToContentControlMappings.TryGetValue(contentControlId, out var contentControl))
					{
						throw new Exception(
							$"Inconsistent {nameof(DocumentStoryContentControlStructure)}: " +
							$"ContentControl with ID '{contentControlId}' is missing.");
					}

					if (!TaggingElementManager.TryGetElementType(contentControl.Title, out var elementType))
					{
						throw new Exception(
							$"Inconsistent {nameof(DocumentStoryContentControlStructure)}: " +
							$"Cannot retrieve element type for ContentControl with ID '{contentControlId}'.");
					}

					// Only non-composite elements are dissolved. Their children move up one level,
					// so a chain of nested non-composite elements is flattened step by step.
					if (!Element.IsCompositeElementType(elementType))
					{
						// This non-composite element has nested child content controls. Assign them to its
						// logical parent.
						if (_contentControlIdToLogicalChildContentControlIdListMappings.TryGetValue(
							contentControlId, out var currentChildIds))
						{
							foreach (string currentChildId in currentChildIds)
							{
								_contentControlIdToLogicalParentContentControlIdMappings[currentChildId] 
									= _contentControlIdToLogicalParentContentControlIdMappings[contentControlId];
							}
						}

						string parentId = _contentControlIdToLogicalParentContentControlIdMappings[contentControlId];
						// A null parent means the removed control was a root, so there is no
						// parent list to update; otherwise the children take its place there.
						if (parentId != null)
						{
							var parentChildIds = _contentControlIdToLogicalChildContentControlIdListMappings[parentId];
							int index = parentChildIds.IndexOf(contentControlId);
							parentChildIds.RemoveAt(index);
							parentChildIds.InsertRange(index, currentChildIds);
						}

						// Remove the current invalid content control 
						_idToContentControlMappings.Remove(contentControlId);
						_contentControlIdToLogicalParentContentControlIdMappings.Remove(contentControlId);
						_contentControlIdToLogicalChildContentControlIdListMappings.Remove(contentControlId);
					}

				}
			}
		}

		private void RegisterContentControl(Word.ContentControl contentControl, Word.ContentControl logicalParentContentControl)
		{
			string contentControlId = contentControl.ID;
			string logicalParentContentControlId = logicalParentContentControl?.ID;

			// Add content control instance
			if (_idToContentControlMappings == null)
			{
				_idToContentControlMappings = new Dictionary<string, Word.ContentControl>();
			}

			// Add, not the indexer: a duplicate ID throws instead of silently replacing the
			// earlier control.
			_idToContentControlMappings.Add(contentControlId, contentControl);

			// Add child content control to its parent
			if (_contentControlIdToLogicalParentContentControlIdMappings == null)
			{
				_contentControlIdToLogicalParentContentControlIdMappings = new Dictionary<string, string>();
			}

			// Roots are recorded with a null value, so that the root queries can find them.
			_contentControlIdToLogicalParentContentControlIdMappings.Add(contentControlId, logicalParentContentControlId);

			// Add parent content control to its child
			if (logicalParentContentControlId != null)
			{
				if (_contentControlIdToLogicalChildContentControlIdListMappings == null)
				{
					_contentControlIdToLogicalChildContentControlIdListMappings =
						new Dictionary<string, List<string>>();
				}

				if (!_contentControlIdToLogicalChildContentControlIdListMappings.TryGetValue(
					    logicalParentContentControlId, out var currentChildrenIds))
				{
					currentChildrenIds = new List<string>();
					_contentControlIdToLogicalChildContentControlIdListMappings.Add(
						logicalParentContentControlId, currentChildrenIds);
				}

				currentChildrenIds.Add(contentControlId);
			}
		}

		/// <summary>
		/// Attempts to retrieve the content control for the specified ID.
		/// </summary>
		/// <param name="id">The ID of the content control to retrieve.</param>
		/// <param name="contentControl">When the method returns true, this parameter will contain the content control
		/// instance with the specified ID.</param>
		/// <returns>True if the attempt succeeded, false otherwise.</returns>
		public bool TryGetContentControl(string id, out Word.ContentControl contentControl)
		{
			if (_idToContentControlMappings == null)
			{
				contentControl = null;
				return false;
			}

			return _idToContentControlMappings.TryGetValue(id, out contentControl);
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
			if (_contentControlIdToLogicalParentContentControlIdMappings == null)
			{
				yield break;
			}

			// The order follows the dictionary's enumeration order, not the document order.
			foreach (var rootContentControl in _contentControlIdToLogicalParentContentControlIdMappings
				.Where(e => string.IsNullOrEmpty(e.Value))
				.Select(e => _idToContentControlMappings[e.Key]))
			{
				yield return rootContentControl;
			}
		}

		/// <summary>
		/// Gets all child content controls of the specified content control. 
		/// </summary>
		/// <param name="logicalParentContentControl">The parent content control the child content controls of which 
		/// to retrieve.</param>
		/// <returns>An enumerable collection of all child content controls.</returns>
		public IEnumerable<Word.ContentControl> GetChildContentControls(Word.ContentControl logicalParentContentControl)
		{
			if (_contentControlIdToLogicalChildContentControlIdListMappings == null)
			{
				yield break;
			}
				
			if (!_contentControlIdToLogicalChildContentControlIdListMappings.TryGetValue(
				logicalParentContentControl.ID, out var childIds))
			{
				yield break;
			}

			// The indexer throws when a child ID has no registered control.
			foreach (var rootContentControl in childIds.Select(id => _idToContentControlMappings[id]))
			{
				yield return rootContentControl;
			}
		}

		public IEnumerable<string> GetRootContentControlIds()
		{
			if (_contentControlIdToLogicalParentContentControlIdMappings == null)
			{
				yield break;
			}

			foreach (string rootContentControlId in _contentControlIdToLogicalParentContentControlIdMappings
				.Where(e => string.IsNullOrEmpty(e.Value))
				.Select(e => e.Key))
			{
				yield return rootContentControlId;
			}
		}

		/// <summary>
		/// Returns nothing for an ID that has no children or is unknown. The ID must not be null,
		/// because TryGetValue throws on a null key.
		/// </summary>
		public IEnumerable<string> GetChildContentControlIds(string logicalParentContentControlId)
		{
			if (_contentControlIdToLogicalChildContentControlIdListMappings == null)
			{
				yield break;
			}

			if (!_contentControlIdToLogicalChildContentControlIdListMappings.TryGetValue(
				    logicalParentContentControlId, out var childIds))
			{
				yield break;
			}

			foreach (string childId in childIds)
			{
				yield return childId;
			}
		}
	}
}
