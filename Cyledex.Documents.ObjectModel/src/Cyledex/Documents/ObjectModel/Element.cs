using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Cyledex.Documents.ObjectModel.Fields;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Represents a document element.
	/// </summary>
	public abstract class Element : DocumentObject
	{
		#region fields

		/// <summary>
		/// Not serialized, so a deserialized element rebuilds its range lazily on first access to
		/// Range.
		/// </summary>
		[NonSerialized]
		private Range _range;

		/// <summary>
		/// Not serialized; the tag set through SetTag is lost when the element is serialized and
		/// read back.
		/// </summary>
		[NonSerialized]
		private string _replacementValue;

		/// <summary>
		/// The element's index in the layout's canvas tracker, -1 while it is not tracked.
		/// </summary>
		[NonSerialized]
		private int _layoutIndex = -1;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Element" /> class.
		/// </summary>
		protected Element()
		{
		}

		/// <summary>
		/// Duplicates the current element. The returned copy is not attached to any <see cref="Document" />.
		/// </summary>
		/// <returns>A copy of this <see cref="Element"/>.</returns>
		[SuppressMessage("ReSharper", "ArrangeThisQualifier")]
		public new Element Clone() { return (Element)base.Clone(); }

		#region internal methods

		internal int GetLayoutIndex() { return _layoutIndex; }

		internal void SetLayoutIndex(int value) { _layoutIndex = value; }

		/// <summary>
		/// Gets the first <see cref="CompositeElement"/> that contains this element, i.e. the parent of this element. In case the first one is not available returns <em>null</em>
		/// </summary>
		/// <returns>The parent <see cref="CompositeElement"/> that contains this element.</returns>
		internal CompositeElement GetCompositeParent()
		{
			return GetParent() as CompositeElement;
		}

		// returns the preceding sibling or null if none exists. Throws if the current element doesn't belong to the parent elements ElementCollection 
		internal Element GetPreviousSibling()
		{
			// The list that holds this element; the sibling is the entry next to it in that list,
			// not a search of the tree.
			System.Collections.IList collection = GetContainingList();
			int myIndex = collection.IndexOf(this);
			// An element whose parent list does not contain it means the tree is out of sync, so
			// this throws instead of returning null.
			if (myIndex == -1)
				throw new Exception("Element doesn't belong to the document it refers to!");
			// Index 0 has no previous sibling, so null rather than an out-of-range read.
			if (myIndex - 1 < 0)
				return null;

			return (Element)collection[myIndex - 1];
		}

		// returns the next sibling or null if none exists. Throws if the current element doesn't belong to the parent elements ElementCollection 
		internal Element GetNextSibling()
		{
			System.Collections.IList collection = GetContainingList();
			int myIndex = collection.IndexOf(this);
			if (myIndex == -1)
				throw new Exception("Element doesn't belong to the document it refers to!");
			// The last element has no next sibling; for a list of 3, index 2 returns null.
			if (myIndex + 1 >= collection.Count)
				return null;

			return (Element)collection[myIndex + 1];
		}

		/// <summary>
		/// The nearest preceding sibling (in the same collection) that matches, or null.
		/// </summary>
		internal Element GetPreviousSibling(Func<Element, bool> match)
		{
			for (Element sibling = GetPreviousSibling(); sibling != null; sibling = sibling.GetPreviousSibling())
			{
				if (match(sibling))
					return sibling;
			}
			return null;
		}

		/// <summary>
		/// The nearest following sibling (in the same collection) that matches, or null.
		/// </summary>
		internal Element GetNextSibling(Func<Element, bool> match)
		{
			for (Element sibling = GetNextSibling(); sibling != null; sibling = sibling.GetNextSibling())
			{
				if (match(sibling))
					return sibling;
			}
			return null;
		}

		#endregion

		/// <summary>
		/// Gets a <see cref="Range"/> object representing this element.
		/// </summary>
		public Range Range
		{
			get
			{
				// Created once and cached, so repeated reads return the same Range instance.
				if (_range == null)
					_range = new Range(this, this, false);
				return _range;
			}
		}

		internal string GetTag()
		{
			return _replacementValue;
		}

		internal void SetTag(string value)
		{
			_replacementValue = value;
		}

		internal Element FindPrevious(Func<Element, bool> conditionForThisElement, Func<Element, bool> conditionForSubelement,
			Func<Element, bool> skipCondition)
		{
			return SearchBackwardInternal(this, conditionForThisElement, conditionForSubelement, skipCondition);
		}

		internal Element FindPrevious(Func<Element, bool> conditionForThisElement, Func<Element, bool> conditionForSubelement)
		{
			return SearchBackwardInternal(this, conditionForThisElement, conditionForSubelement, null);
		}

		internal Element FindPrevious(Func<Element, bool> conditionForThisElement)
		{
			return SearchBackwardInternal(this, conditionForThisElement, null, null);
		}

		/// <summary>
		/// Walks up from the element, at each level scanning the earlier siblings of the child just
		/// left, then scans earlier top-level story elements from last to first.
		/// </summary>
		private Element SearchBackwardInternal(Element element, Func<Element, bool> conditionForThisElement,
			Func<Element, bool> conditionForSubelement, Func<Element, bool> skipCondition)
		{
			Element prevChild = null;
			while (true)
			{
				Element res;
				// A false result means the search stopped, either with a match or with null when a
				// subelement condition ended it.
				if (!SearchBackwardRecursive(element, prevChild, conditionForThisElement, conditionForSubelement, skipCondition, out res))
					return res;

				// At the top composite the climb ends and the scan continues over the story's own
				// element list.
				if (element.GetCompositeParent() == null)
					break;

				prevChild = element;
				element = element.GetCompositeParent();
			}

			// Assumes the element has a Story ancestor; story is not checked for null here.
			Story story = element.FindAncestor<Story>();
			var collection = story.Elements;
			// Starts one before the top element; IndexOf returning -1 gives -2 and the loop runs
			// zero times.
			int startIndex = collection.IndexOf(element) - 1;
			for (int i = startIndex; i >= 0; i--)
			{
				Element res;
				if (!SearchBackwardRecursive(collection[i], null, conditionForThisElement, conditionForSubelement, skipCondition, out res))
					return res;
			}

			return null;
		}

		/// <summary>
		/// Returns false for break, true for continue and sets the out value with the reslult
		/// </summary>
		private bool SearchBackwardRecursive(Element element, Element start, Func<Element, bool> conditionForThisElement,
			Func<Element, bool> conditionForSubelement, Func<Element, bool> skipCondition, out Element res)
		{
			if (conditionForThisElement(element))
			{
				res = element;
				return false;
			}

			if (skipCondition != null && skipCondition(element))
			{
				res = null;
				return true;
			}

			if (conditionForSubelement != null && conditionForSubelement(element))
			{
				res = null;
				return false;
			}

			CompositeElement composite = element as CompositeElement;
			if (composite != null)
			{
				ElementCollection elements = composite.Elements;
				int startIndex = elements.Count - 1;
				// When climbing from a child, only the children before it are searched; for child
				// at index 3 the scan covers 2, 1, 0.
				if (start != null)
					startIndex = elements.IndexOf(start) - 1;

				for (int i = startIndex; i >= 0; i--)
				{
					if (!SearchBackwardRecursive(elements[i], null, conditionForThisElement, conditionForSubelement, skipCondition,
						out res))
						return false;
				}
			}

			res = null;
			return true;
		}

		internal Element FindNext(Func<Element, bool> conditionForThisElement, Func<Element, bool> conditionForSubelement,
			Func<Element, bool> skipCondition)
		{
			return SearchForwardInternal(this, conditionForThisElement, conditionForSubelement, skipCondition);
		}

		internal Element FindNext(Func<Element, bool> conditionForThisElement, Func<Element, bool> conditionForSubelement)
		{
			return SearchForwardInternal(this, conditionForThisElement, conditionForSubelement, null);
		}

		internal Element FindNext(Func<Element, bool> conditionForThisElement)
		{
			return SearchForwardInternal(this, conditionForThisElement, null, null);
		}

		/// <summary>
		/// Mirror of SearchBackwardInternal: later siblings at each level, then later top-level
		/// story elements in order.
		/// </summary>
		private Element SearchForwardInternal(Element element, Func<Element, bool> conditionForThisElement,
			Func<Element, bool> conditionForSubelement, Func<Element, bool> skipCondition)
		{
			Element prevChild = null;
			while (true)
			{
				Element res;
				if (!SearchForwardRecursive(element, prevChild, conditionForThisElement, conditionForSubelement, skipCondition,
					out res))
					return res;

				// Continue results always carry null here, so this check never returns anything
				// the first check missed.
				if (res != null)
					return res;

				if (element.GetCompositeParent() == null)
					break;

				prevChild = element;
				element = element.GetCompositeParent();
			}

			Story story = element.FindAncestor<Story>();
			var collection = story.Elements;
			int nextIndex = collection.IndexOf(element) + 1;
			for (int i = nextIndex; i < collection.Count; i++)
			{
				Element res;
				if (!SearchForwardRecursive(collection[i], null, conditionForThisElement, conditionForSubelement, skipCondition,
					out res))
					return res;
			}

			return null;
		}

		/// <summary>
		/// Returns false for break, true for continue and sets the out value with the reslult
		/// </summary>
		private bool SearchForwardRecursive(Element element, Element start, Func<Element, bool> conditionForThisElement,
			Func<Element, bool> conditionForSubelement, Func<Element, bool> skipCondition, out Element res)
		{
			if (conditionForThisElement(element))
			{
				res = element;
				return false;
			}

			if (skipCondition != null && skipCondition(element))
			{
				res = null;
				return true;
			}

			if (conditionForSubelement != null && conditionForSubelement(element))
			{
				res = null;
				return false;
			}

			CompositeElement composite = element as CompositeElement;
			if (composite != null)
			{
				ElementCollection elements = composite.Elements;
				int startIndex = 0;
				if (start != null)
					startIndex = elements.IndexOf(start) + 1;

				for (int i = startIndex; i < elements.Count; i++)
				{
					if (!SearchForwardRecursive(elements[i], null, conditionForThisElement, conditionForSubelement, skipCondition,
						out res))
						return false;
				}
			}

			res = null;
			return true;
		}

		/// <summary>
		/// Gets the <see cref="Section"/> the current element belongs to.
		/// </summary>
		/// <returns>The <see cref="Section" /> the current element belongs to or null if cannot be determined.</returns>
		public Section GetSection()
		{
			Story story = FindAncestor<Story>();
			if (story == null)
				return null;

			ElementCollection collection = story.Elements;
			for (int i = collection.IndexOf(this) - 1; i >= 0; --i)
			{
				if (collection[i] is SectionBreak)
					return ((SectionBreak)collection[i]).Section;
			}
			// Requires the document to have at least one section; also used when this element is
			// not directly in the story list (IndexOf gives -1 and the loop does not run).
			return OwnerDocument.Sections[0];
		}

		internal string GetPlainText()
		{
			StringBuilder sb = new StringBuilder();
			AppendText(sb);
			return sb.ToString();
		}

		/// <summary>
		/// Depth-first in child order; elements that are neither Text nor composite add nothing.
		/// </summary>
		private void AppendText(StringBuilder sb)
		{
			if (this is Text)
				sb.Append(((Text) this).Value);
			else
			{
				if (this is CompositeElement)
				{
					ElementCollection elements = ((CompositeElement) this).Elements;
					for (int i = 0; i < elements.Count; i++)
						elements[i].AppendText(sb);
				}
			}
		}
	}
}
