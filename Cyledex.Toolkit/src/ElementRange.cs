/*
 * Represents a span of document elements, either a whole story or a start and end element, and
 * builds on demand the flat list of elements the span covers. The list is built by climbing from
 * the start element through its ancestors, collecting the siblings that follow at each level, then
 * going on through the rest of the owning story until the end element is reached. Filtered views
 * and the text are derived from that list and cached. Building the list also subscribes to change
 * notifications on the nearest common parent, and any change there clears every cache so the next
 * query rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Tables;

internal sealed class ElementRange
{
	private Story story;
	/// <summary>
	/// When true, the start and end elements are left out of the list, and so is the content of
	/// either one if it is a composite.
	/// </summary>
	private bool excludeBoundaries;
	private DocumentObject observedParent;
	private Element startElement;
	private Element endElement;
	private List<Element> elements;
	private ReadOnlyCollection<Bookmark> bookmarks;
	private ReadOnlyCollection<Field> fields;
	private ReadOnlyCollection<Paragraph> paragraphs;
	private ReadOnlyCollection<Table> tables;
	private ReadOnlyCollection<ShapeBase> shapes;

	internal ElementRange(Story story)
	{
		if (story == null)
		{
			throw new ArgumentNullException(ResourceStrings2.DecodeString(1197442220));
		}
		this.story = story;
		// An empty story leaves both ends null, which later gives an empty list.
		if (this.story.Elements.Count > 0)
		{
			startElement = this.story.Elements[0];
			endElement = this.story.Elements[this.story.Elements.Count - 1];
			return;
		}
		startElement = null;
		endElement = null;
	}

	internal ElementRange(Element start, Element end, bool excludeBoundaries)
	{
		if (start == null)
		{
			throw new ArgumentNullException(ResourceStrings2.DecodeString(1197442235));
		}
		if (end == null)
		{
			throw new ArgumentNullException(ResourceStrings2.DecodeString(1197442230));
		}
		startElement = start;
		endElement = end;
		this.excludeBoundaries = excludeBoundaries;
	}

	public Element GetStartElement()
	{
		return startElement;
	}

	public Element GetEndElement()
	{
		return endElement;
	}

	/// <summary>
	/// Returns the cached list itself, not a copy. A reset replaces the list rather than clearing
	/// it, so a caller keeps the old contents.
	/// </summary>
	internal List<Element> GetElements()
	{
		if (elements == null)
		{
			BuildElements();
		}
		return elements;
	}

	/// <summary>
	/// The filtered getters all build the element list first, then filter it by type once and keep
	/// the result until the next reset. Bookmarks are new wrappers around each BookmarkStart, and
	/// fields are taken from each FieldStart.
	/// </summary>
	public ReadOnlyCollection<Bookmark> GetBookmarks()
	{
		EnsureElements();
		if (bookmarks == null)
		{
			List<Bookmark> list = new List<Bookmark>();
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] is BookmarkStart)
				{
					Bookmark bookmark = new Bookmark((BookmarkStart)elements[i]);
					list.Add(bookmark);
				}
			}
			bookmarks = list.AsReadOnly();
		}
		return bookmarks;
	}

	public ReadOnlyCollection<Field> GetFields()
	{
		EnsureElements();
		if (fields == null)
		{
			List<Field> list = new List<Field>();
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] is FieldStart)
				{
					Field field = ((FieldStart)elements[i]).Field;
					list.Add(field);
				}
			}
			fields = list.AsReadOnly();
		}
		return fields;
	}

	public ReadOnlyCollection<Paragraph> GetParagraphs()
	{
		if (paragraphs == null)
		{
			EnsureElements();
			List<Paragraph> list = new List<Paragraph>();
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] is Paragraph)
				{
					list.Add((Paragraph)elements[i]);
				}
			}
			paragraphs = list.AsReadOnly();
		}
		return paragraphs;
	}

	public ReadOnlyCollection<Table> GetTables()
	{
		if (tables == null)
		{
			List<Table> list = new List<Table>();
			EnsureElements();
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] is Table)
				{
					list.Add((Table)elements[i]);
				}
			}
			tables = list.AsReadOnly();
		}
		return tables;
	}

	public ReadOnlyCollection<ShapeBase> GetShapes()
	{
		if (shapes == null)
		{
			List<ShapeBase> list = new List<ShapeBase>();
			EnsureElements();
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i] is ShapeBase)
				{
					list.Add((ShapeBase)elements[i]);
				}
			}
			shapes = list.AsReadOnly();
		}
		return shapes;
	}

	private void BuildElements()
	{
		AttachToCommonParent();
		elements = new List<Element>();
		if (startElement != null)
		{
			CollectFrom(startElement);
		}
	}

	/// <summary>
	/// The nearest shared ancestor is found by testing every ancestor of the start against every
	/// ancestor of the end. A story range uses the story, and a range whose two ends are the same
	/// element uses that element. No common ancestor throws.
	/// </summary>
	private void AttachToCommonParent()
	{
		DocumentObject commonParent;
		if (story != null)
		{
			commonParent = story;
		}
		else if ((object)startElement == (object)endElement)
		{
			commonParent = startElement;
		}
		else
		{
			commonParent = null;
			for (DocumentObject startAncestor = startElement.GetParentObject(); commonParent == null && startAncestor != null; startAncestor = startAncestor.GetParentObject())
			{
				for (DocumentObject endAncestor = endElement.GetParentObject(); commonParent == null && endAncestor != null; endAncestor = endAncestor.GetParentObject())
				{
					if ((object)startAncestor == (object)endAncestor)
					{
						commonParent = startAncestor;
						// This break leaves only the inner loop. The outer loop then stops through
						// its commonParent == null condition.
						break;
					}
				}
			}
			if (commonParent == null)
			{
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197442189), startElement.GetType().Name, endElement.GetType().Name));
			}
		}
		// The handler is moved only when the parent changes, and it is taken off the old parent
		// first so that parent's changes no longer reset this range.
		if ((object)observedParent != (object)commonParent)
		{
			if (observedParent != null)
			{
				observedParent.RemoveDescendantChangedHandler(new EventHandler(OnDescendantChanged));
			}
			observedParent = commonParent;
			observedParent.AddDescendantChangedHandler(new EventHandler(OnDescendantChanged));
		}
	}

	private void EnsureElements()
	{
		if (elements == null)
		{
			BuildElements();
		}
	}

	private void ResetCache()
	{
		elements = null;
		bookmarks = null;
		fields = null;
		paragraphs = null;
		tables = null;
		shapes = null;
	}

	internal void RemoveElements()
	{
		EnsureElements();
		// The list is copied first so the loop does not depend on the cached list, which a change
		// notification can set to null while elements are removed. Children come before their
		// composite in the list, so they are removed first.
		Element[] toRemove = elements.ToArray();
		for (int i = 0; i < toRemove.Length; i++)
		{
			toRemove[i].GetParentList().Remove(toRemove[i]);
		}
		ResetCache();
	}

	/// <summary>
	/// After the upward climb, element refers to the topmost ancestor. Collection then continues
	/// with the story elements after it, and running out of story without meeting the end element
	/// throws.
	/// </summary>
	private void CollectFrom(Element element)
	{
		if (!CollectUpwards(ref element))
		{
			return;
		}
		Story ownerStory = element.GetAncestor<Story>();
		if (!CollectFollowingInStory(ownerStory, element))
		{
			return;
		}
		throw new Exception(ResourceStrings2.DecodeString(1197442100));
	}

	/// <summary>
	/// At each level the child just handled is passed to its parent, so the parent resumes after
	/// that child. The method returns false as soon as the end element is reached.
	/// </summary>
	private bool CollectUpwards(ref Element element)
	{
		Element previousChild = null;
		while (true)
		{
			if (!CollectElement(element, previousChild, out bool added))
			{
				return false;
			}
			if (element.ParentElement == null)
			{
				break;
			}
			previousChild = element;
			element = element.ParentElement;
		}
		return true;
	}

	private bool CollectFollowingInStory(Story ownerStory, Element previousElement)
	{
		ElementCollection storyElements = ownerStory.Elements;
		for (int i = previousElement != null ? storyElements.IndexOf(previousElement) + 1 : 0; i < storyElements.Count; i++)
		{
			if (!CollectElement(storyElements[i], null, out bool added))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Collects in post-order: a composite's children are visited before the composite, and the
	/// composite itself is added only when every child was added. For example, in a paragraph of
	/// three runs where the range ends at the second run, runs one and two are added but not the
	/// paragraph. When resuming after previousChild, only that child and the later ones are
	/// counted. So a composite entered part-way is added only if previousChild was its first child
	/// and was itself added last.
	/// </summary>
	private bool CollectElement(Element element, Element previousChild, out bool added)
	{
		bool continueCollecting = true;
		bool complete = true;
		CompositeElement composite = element as CompositeElement;
		if (composite != null)
		{
			if ((object)element != (object)startElement && (object)element != (object)endElement || !excludeBoundaries)
			{
				ElementCollection children = composite.Elements;
				int collectedCount = 0;
				int firstIndex = 0;
				if (previousChild != null)
				{
					firstIndex = children.IndexOf(previousChild);
					if (elements.Count > 0 && (object)elements[elements.Count - 1] == (object)previousChild)
					{
						collectedCount++;
					}
					firstIndex++;
				}
				for (int i = firstIndex; i < children.Count; i++)
				{
					continueCollecting = CollectElement(children[i], null, out bool childAdded);
					if (childAdded)
					{
						collectedCount++;
					}
					if (!continueCollecting)
					{
						break;
					}
				}
				if (collectedCount < children.Count)
				{
					complete = false;
				}
			}
		}
		// An excluded boundary element is never added, even when it is complete.
		if (complete && ((object)element != (object)startElement && (object)element != (object)endElement || !excludeBoundaries))
		{
			elements.Add(element);
			added = true;
		}
		else
		{
			added = false;
		}
		// Reaching the end element returns false after it has been added, and this stops every
		// enclosing loop.
		if ((object)element == (object)endElement)
		{
			return false;
		}
		return continueCollecting;
	}

	private void OnDescendantChanged(object sender, EventArgs e)
	{
		// A change anywhere under the observed parent drops all caches, while the subscription
		// itself stays in place.
		ResetCache();
	}

	public string GetText()
	{
		EnsureElements();
		StringBuilder builder = new StringBuilder();
		// Values of text elements are joined in collected order with no separator, so text from
		// neighbouring paragraphs runs together.
		for (int i = 0; i < elements.Count; i++)
		{
			if (elements[i] is TextBase)
			{
				builder.Append(((TextBase)elements[i]).Value);
			}
		}
		return builder.ToString();
	}
}
