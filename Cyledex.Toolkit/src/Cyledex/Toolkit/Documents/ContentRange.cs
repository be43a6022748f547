/*
 * Represents a span of a document between two content positions, and supports deleting, searching,
 * replacing, reading text, formatting runs, adding hyperlink fields and listing elements. Nearly
 * every operation starts with GetValidRangeElements, which turns the two positions into a first
 * and last element, inclusive character indexes and inclusion flags, or reports that the span is
 * empty. The range subscribes to its document's split and collection-change events to move its own
 * positions, then forwards those events to its listeners. Replace depends on this: the nested
 * SearchContext finds matches in a flat string built from text leaves and deletes each match
 * range. The events that the deletion raises reset where the search resumes. Editing operations
 * first call SplitTextElementsForInclusion, so that the boundaries fall on whole Text elements and
 * Runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

#pragma warning disable 419

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// Specifies a range of content in a document.
	/// </summary>
	[DebuggerDisplay("{ToString(),nq}")]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ContentRange
	{
		/// <summary>
		/// Owning document, taken from the start's story or else from the start's element. When
		/// neither yields a document, no handlers are registered and splitting raises no change
		/// events.
		/// </summary>
		private Document _document;
		/// <summary>
		/// Both positions are replaced with new ContentPosition objects, never changed in place, by
		/// AdjustRangeForDeletion and by the two document event handlers.
		/// </summary>
		private ContentPosition _start;
		private ContentPosition _end;

		/// <summary>
		/// Listeners that receive split events after this range has adjusted its own positions. The
		/// field is changed only through AddSplitHandler and RemoveSplitHandler.
		/// </summary>
		private EventHandler<ElementSplitEventArgs> _splitHandler;
		/// <summary>
		/// Listeners that receive element-removal events after this range has moved its boundaries
		/// off the removed elements.
		/// </summary>
		private EventHandler<ElementEventArgs2> _elementsRemovedHandler;

		#region Ctors

		/// <summary>
		/// The range registers its handlers on the document as soon as it is built, so it follows
		/// later splits and removals made anywhere in that document.
		/// </summary>
		internal ContentRange(ContentPosition start, ContentPosition end)
		{
			_start = start;
			_end = end;
			// The story is tried first because story-level positions have no element, and
			// element-level positions have no story.
			_document = _start?.GetStory()?.OwnerDocument ?? _start?.GetElement()?.OwnerDocument;
			if (this._document != null)
			{
				this._document.AddTextNodeChangedHandler(OnTextNodeChanged);

				this._document.AddTextRangeChangedHandler(OnTextRangeChanged);
				this._document.AddElementCollectionChangedHandler(OnElementCollectionChanged);
			}
		}

		/// <summary>
		/// Lock-free add: combine the last seen delegate with the listener, then install the result
		/// only if the field still holds that delegate. If another thread changed it in between,
		/// CompareExchange returns the newer value and the loop retries with it, so no concurrent
		/// change is lost.
		/// </summary>
		internal void AddSplitHandler(EventHandler<ElementSplitEventArgs> listener)
		{
			var originalHandler = _splitHandler;
			EventHandler<ElementSplitEventArgs> comparand;
			do
			{
				comparand = originalHandler;
				var desiredHandler = comparand + listener;
				originalHandler = System.Threading.Interlocked.CompareExchange(ref _splitHandler, desiredHandler, comparand);
			} while (!ReferenceEquals(originalHandler, comparand));
		}

		/// <summary>
		/// Same compare-and-swap loop, removing the listener. If the listener is not in the list,
		/// delegate subtraction returns the list unchanged and the loop ends on the first pass.
		/// </summary>
		internal void RemoveSplitHandler(EventHandler<ElementSplitEventArgs> listener)
		{
			var originalHandler = _splitHandler;
			EventHandler<ElementSplitEventArgs> comparand;
			do
			{
				comparand = originalHandler;
				var desiredHandler = comparand - listener;
				originalHandler = System.Threading.Interlocked.CompareExchange(ref _splitHandler, desiredHandler, comparand);
			} while (!ReferenceEquals(originalHandler, comparand));
		}

		/// <summary>
		/// Same retry loop as AddSplitHandler, applied to the removal listeners.
		/// </summary>
		internal void AddElementsRemovedHandler(EventHandler<ElementEventArgs2> listener)
		{
			var originalHandler = _elementsRemovedHandler;
			EventHandler<ElementEventArgs2> comparand;
			do
			{
				comparand = originalHandler;
				var desiredHandler = comparand + listener;
				originalHandler = System.Threading.Interlocked.CompareExchange(ref _elementsRemovedHandler, desiredHandler, comparand);
			} while (!ReferenceEquals(originalHandler, comparand));
		}

		/// <summary>
		/// Same retry loop, removing a removal listener.
		/// </summary>
		internal void RemoveElementsRemovedHandler(EventHandler<ElementEventArgs2> listener)
		{
			var originalHandler = _elementsRemovedHandler;
			EventHandler<ElementEventArgs2> comparand;
			do
			{
				comparand = originalHandler;
				var desiredHandler = comparand - listener;
				originalHandler = System.Threading.Interlocked.CompareExchange(ref _elementsRemovedHandler, desiredHandler, comparand);
			} while (!ReferenceEquals(originalHandler, comparand));
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the start of the content range.
		/// </summary>
		public ContentPosition Start => _start;

		/// <summary>
		/// Gets the end of the content range.
		/// </summary>
		public ContentPosition End => _end;

		/// <summary>
		/// Specifies whether the content range does not contain any element.
		/// </summary>
		public bool IsEmpty => (!GetValidRangeElements(out _, out _, out _, out _, out _, out _));

		#endregion

		#region Public methods

		/// <summary>
		/// Deletes the content represented by this <see cref="ContentRange"/> object from the document.
		/// </summary>
		public void Delete_OLD()
		{
			// A false result means the range resolves to no elements, so there is nothing to
			// delete.
			if (!SplitTextElementsForInclusion())
				return;
			
			// Moves boundaries that sit on whole elements onto surviving neighbours, so the
			// positions stay valid after the covered elements are gone.
			AdjustRangeForDeletion();

			Element affectedElement;
			Element nextElement;
			bool containsEnd; //whether the element is an ancestor of the rightmost element in the range
			bool deleteElement;

			GetValidRangeElements(out Element start, out _, out bool startInclusive, out Element end, out _, out bool endInclusive);

			// Walks depth-first from the start element. It goes into composites that contain the
			// end element, and otherwise moves to the next sibling or to the next sibling of the
			// nearest ancestor that has one.
			affectedElement = start;
			do
			{
				containsEnd = affectedElement.IsAncestorOf(end);
				if (containsEnd && affectedElement is CompositeElement composite && composite.Elements.Count > 0)
				{
					// The next element is chosen before any removal below, so the walk does not
					// depend on the links of a detached element.
					nextElement = composite.Elements[0]; // first child to traverse next
				}
				else
				{
					var next = affectedElement.GetNextSibling();
					if (next == null)
					{
						var node = affectedElement.ParentElement;
						while (node != null && node.GetNextSibling() == null)
							node = node.ParentElement;

						nextElement = node?.GetNextSibling();
					}
					else nextElement = next;
				}
				
				// An ancestor of the end element is kept, because part of it lies outside the
				// range. The end test runs last, so an element that is both start and end follows
				// endInclusive.
				deleteElement = !containsEnd;
				if (ReferenceEquals(affectedElement, start))
					deleteElement = startInclusive;
				if (ReferenceEquals(affectedElement, end))
					deleteElement = endInclusive;
				if (deleteElement)
					affectedElement.GetParentList().Remove(affectedElement);

				// The walk stops right after the end element has been handled.
				if (ReferenceEquals(affectedElement, end))
					break;

				affectedElement = nextElement;
			} while (true);
		}

		/// <summary>
		/// Deletes the content represented by this <see cref="ContentRange"/> object from the document.
		/// </summary>
		public void Delete()
		{
			// Nothing is deleted when the range resolves to no elements.
			if (!SplitTextElementsForInclusion())
				return;

			AdjustRangeForDeletion();

			// Resolved after AdjustRangeForDeletion, so the inclusion flags reflect the moved
			// boundaries.
			GetValidRangeElements(out Element start, out _, out bool startInclusive, out Element end, out _, out bool endInclusive);

			Element cur;
			Element next;
			// The outer loop visits the start element, its following siblings, and then the next
			// siblings of its ancestors. DeleteIter recurses into each one. The next element is
			// taken before DeleteIter runs, because DeleteIter may remove the current one.
			for (cur = start; cur != null; cur = next)
			{
				//-- Advance the traversal operators (cur AND next) --
				if (cur.GetNextSibling() != null)
				{
					//continue with the next sibling of `cur`:
					next = cur.GetNextSibling();
				}
				else
				{
					//Search for an "uncle" of `cur` with a next sibling, starting from the current "level"
					var ancestor = cur.ParentElement;
					while (ancestor != null && ancestor.GetNextSibling() == null)
						ancestor = ancestor.ParentElement;
					next = ancestor?.GetNextSibling();
				}

				// False means the end element was reached, either as cur itself or somewhere
				// inside it, so the walk stops.
				if (!DeleteIter(cur, start, startInclusive, end, endInclusive))
					break;
			}

			#region Local methods
			// Post-order deletion: children are handled first, then the element itself, if it is
			// now a leaf. A Run whose only Text lies fully in the range loses that Text, becomes
			// empty, and is then removed too. A composite that keeps children outside the range
			// survives.
			bool DeleteIter(Element current, Element rangeStart, bool rangeStartInclusive, Element rangeEnd, bool rangeEndInclusive)
			{
				var shouldContinue = true;
				if (current is CompositeElement composite)
				{
					for (var c = composite.Elements.FirstOrDefault(); c != null;)
					{
						// The sibling is read before recursing, because recursion may detach the
						// child.
						var n = c.GetNextSibling();

						if (!DeleteIter(c, rangeStart, rangeStartInclusive, rangeEnd, rangeEndInclusive))
						{
							shouldContinue = false; //end of range reached so nothing after inside this element will be deleted
							break;
						}

						c = n;
					}
				}

				if (IsTargetForDelete(current) &&  
					(!(current is CompositeElement) || ((CompositeElement)current).Elements.Count == 0))  //perform delete only on leaf level
				{
					// The start element follows startInclusive and the end element follows
					// endInclusive; every element between them is inside. When one element is both
					// start and end, the start flag is tested first and wins.
					var inside = ReferenceEquals(current, rangeStart)
									  ? rangeStartInclusive
									  : (ReferenceEquals(current, rangeEnd)
										  ? rangeEndInclusive
										  : true);
					if (inside)
						current.GetParentList().Remove(current);
				}
				
				// Reaching the end element, or a child that reached it, stops all further deletion
				// at every level up the recursion.
				if (ReferenceEquals(current, rangeEnd) || shouldContinue == false)
					return false; 
				return true;
			}

			// A bookmark marker that reports its partner marker is deleted only if the partner
			// also lies in the range. This keeps both markers when a bookmark crosses a range
			// boundary. Each check enumerates the range's elements, so its cost grows with the
			// range size.
			bool IsTargetForDelete(Element element)
			{
				if ((element is BookmarkStart bms) && (bms.IsRangeEnd(out var bookMarkEnd)))
					return ContainsElement(bookMarkEnd);
				if ((element is BookmarkEnd bme) && bme.IsRangeStart(out var bookMarkStart))
					return ContainsElement(bookMarkStart);
				return true;
			}
			
			#endregion
		}

		/// <summary>
		/// Finds all occurrences of the specified text in this <see cref="ContentRange"/>.
		/// </summary>
		public IEnumerable<ContentRange> Find(string searchText)
		{
			// A null or empty search text throws before any enumeration starts.
			if (string.IsNullOrEmpty(searchText))
				throw new ArgumentException(ResourceStrings2.DecodeString(1197357667), ResourceStrings2.DecodeString(1197357663));

			// Matches are produced lazily. Each result is a new ContentRange, which registers its
			// own handlers on the document.
			SearchContext context = new SearchContext(this, searchText);
			return context.EnumerateMatches().Select(match => match.GetRange());
		}

		/// <summary>
		/// Finds all matches of the specified regular expression in this <see cref="ContentRange"/>.
		/// </summary>
		public IEnumerable<ContentRange> Find(Regex regex)
		{
			// A null regex throws at once, not during enumeration.
			if (regex == null)
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197357994));

			SearchContext context = new SearchContext(this, regex);
			return context.EnumerateMatches().Select(match => match.GetRange());
		}

		/// <summary>
		/// Replaces all occurrences of the specified text in this <see cref="ContentRange"/> with another text.
		/// </summary>
		public void Replace(string oldValue, string newValue)
		{
			// The new value may be empty, which turns Replace into a deletion of every occurrence;
			// only null is rejected.
			if (string.IsNullOrEmpty(oldValue))
				throw new ArgumentException(ResourceStrings2.DecodeString(1197357667), ResourceStrings2.DecodeString(1197357985));
			if (newValue == null)
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197358012));

			// A non-null oldValue makes ReplaceMatches use plain text search and insert newValue
			// as it is.
			ReplaceMatches(null, oldValue, newValue, null);
		}

		/// <summary>
		/// Replaces all matches of the specified regular expression in this <see cref="ContentRange"/> with the replacement pattern.
		/// </summary>
		public void Replace(Regex regex, string replacement)
		{
			if (regex == null)
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197357963));
			if (replacement == null)
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197357958));

			// The replacement is expanded for each match through Match.Result, so substitutions
			// such as $1 refer to that match's groups.
			ReplaceMatches(regex, null, replacement, null);
		}

		/// <summary>
		/// Replaces all matches of the specified regular expression in this <see cref="ContentRange"/> with the text returned by the evaluator.
		/// </summary>
		public void Replace(Regex regex, MatchEvaluator evaluator)
		{
			if (regex == null)
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197357981));
			if (evaluator == null)
				throw new ArgumentNullException(ResourceStrings2.DecodeString(1197358056));

			// The evaluator is called once per match with the regex Match, and its result is
			// inserted as the new text.
			ReplaceMatches(regex, null, null, evaluator);
		}
		
		#endregion

		#region Internal methods

		/// <summary>
		/// For each match: delete the match range, work out the new text, and insert it as a new
		/// Text at the match range's start. Deleting raises split and removal events, which the
		/// SearchContext uses to reset where it resumes. Because of that, the next match is found
		/// in the edited document and not in stale text.
		/// </summary>
		private void ReplaceMatches(Regex regex, string oldValue, string replacement, MatchEvaluator evaluator)
		{
			SearchContext context;
			if (oldValue != null)
				context = new SearchContext(this, oldValue);
			else
				context = new SearchContext(this, regex);

			foreach (RangeMatch match in context.EnumerateMatches())
			{
				// Delete changes this range's _start. For example, a match starting at offset 3 of
				// "abcdef" splits off "abc", the start moves to offset 0 of "def", and
				// AdjustRangeForDeletion then turns it into EndOfElement of "abc".
				match.GetRange().Delete();

				string value;
				// A plain text search inserts the replacement as it is. A regex uses either the
				// pattern expansion or the evaluator, whichever was given.
				if (oldValue != null)
					value = replacement;
				else if (replacement != null)
					value = match.GetMatch().Result(replacement);
				else
					value = evaluator(match.GetMatch());

				Text text = new Text(value);
				ContentPosition position = match.GetRange()._start;
				// The start position, as moved by Delete, decides where the text goes: at the
				// front of the story, right after the preceding element, or at the front of the
				// container's content. Any other kind throws.
				switch (position.GetKind())
				{
					case ContentPositionKind.StartOfStory:
						position.GetStory().Elements.Insert(0, text);
						break;

					case ContentPositionKind.EndOfElement:
						position.GetElement().InsertAfter(text);
						break;

					case ContentPositionKind.StartOfElementContent:
						((CompositeElement)position.GetElement()).Elements.Insert(0, text);
						break;

					default:
						throw new Exception(string.Format(ResourceStrings2.DecodeString(1197358055), position.GetKind()));
				}
			}
		}

		/// <summary>
		/// Only boundaries with offset 0 are moved, which covers the whole-element cases. The start
		/// moves to the end of its previous sibling, else to the start of its parent's content,
		/// else to the start of the story. The end mirrors this using the next sibling, the end of
		/// the parent's content, or the end of the story.
		/// </summary>
		private void AdjustRangeForDeletion()
		{
			Story story = null;
			if (this._start.GetElement() != null && this._start.GetKind() == ContentPositionKind.StartOfElement && this._start.GetValue() == 0) //If the range starts at the beginning of an content element, reposition the rage to start at the end of the preceding element
			{
				if (this._start.GetElement().GetPreviousSibling() != null) //Start element has a previous element, reposition the range to the end of the previous element
					this._start = new ContentPosition(null, this._start.GetElement().GetPreviousSibling(), 0, ContentPositionKind.EndOfElement);
				else if (this._start.GetElement().ParentElement != null) //Start element is at the beginning of its container, reposition the range to the beginning of the container
					this._start = new ContentPosition(null, this._start.GetElement().ParentElement, 0, ContentPositionKind.StartOfElementContent);
				else //Start element is at the beginning of a story; reposition the range to the beginning of the story
				{
					// Reached only when the start element has no parent element, so the story is
					// found by searching its ancestors.
					story = this._start.GetElement().GetAncestor<Story>();
					this._start = new ContentPosition(story, null, 0, ContentPositionKind.StartOfStory);
				}
			}

			if (this._end.GetElement() != null && this._end.GetKind() == ContentPositionKind.EndOfElement && this._end.GetValue() == 0)//If the range ends at the end of a content element, reposition the rage to end at the beginning of the subsequent element
			{
				if (this._end.GetElement().GetNextSibling() != null)//End element has a subsequent element, reposition the range to the start of the subsequent element
					this._end = new ContentPosition(null, this._end.GetElement().GetNextSibling(), 0, ContentPositionKind.StartOfElement);
				else if (this._end.GetElement().ParentElement != null) //End element is last element in its container, reposition the range to the end of the container
					this._end = new ContentPosition(null, this._end.GetElement().ParentElement, 0, ContentPositionKind.EndOfElementContent);
				else//End element is last element in the story, reposition the range to the end of the story 
				{
					// Reuses the story found for the start when there is one; otherwise it looks
					// the story up from the end element.
					if (story == null)
						story = this._end.GetElement().GetAncestor<Story>();
					this._end = new ContentPosition(story, null, 0, ContentPositionKind.EndOfStory);
				}
			}
		}
		
		/// <summary>
		/// Splits the boundary Text elements, and their Runs, so that the range covers whole
		/// elements. The end is split first, so a start index in the same Text stays valid. For
		/// example, "Hello world" with start 6 and end 8 becomes "Hello wor" plus "ld", and then
		/// "Hello " plus "wor".
		/// </summary>
		private bool SplitTextElementsForInclusion()
		{
			if (!GetValidRangeElements(out Element startElement, out int startIndex, out _, out Element endElement, out int endIndex, out _))
				return false;

			Text startLeft = null;
			Text endRight = null;

			//Split the end (if its a text element)
			Text endText = endElement as Text;
			// The end index is inclusive, so a split is needed only when characters remain after
			// it.
			if (endText != null && endIndex < endText.Value.Length - 1)
			{

				endRight = new Text(endText.Value.Substring(endIndex + 1));
				endText.InsertAfter(endRight);
				endText.Value = endText.Value.Substring(0, endIndex + 1);

				//Split the enclosing run as well
				var run = endText.GetAncestor<Run>();
				if (run != null)
				{
					// The enclosing Run is split at endText, and the right part produced by the
					// split is inserted after the original Run.
					CompositeElement.SplitAfter<Run>(run, out Run rightRun, endText);
					run.InsertAfter(rightRun);
				}
				
				// When start and end differ, each split is announced at once. When they are the
				// same Text, one combined event is raised below, carrying both parts.
				if (_document != null && !ReferenceEquals(startElement, endElement))
					_document.RaiseTextRangeChanged(null, endText, endRight);
			}

			//Split the start (if its a text element)
			Text startText = startElement as Text;
			// Index 0 means the range already starts at the first character, so nothing is split.
			if (startText != null && startIndex > 0)
			{
				startLeft = new Text(startText.Value.Substring(0, startIndex));
				startText.InsertBefore(startLeft);
				startText.Value = startText.Value.Substring(startIndex);

				//Split the enclosing run as well
				var run = startText.GetAncestor<Run>();
				if (run != null)
				{
					CompositeElement.SplitBefore<Run>(out Run leftRun, run, startText);
					run.InsertBefore(leftRun);
				}

				if (_document != null && !ReferenceEquals(startElement, endElement))
					_document.RaiseTextRangeChanged(startLeft, startText, null);
			}

			// Sent through the document, this event also reaches this range's own
			// OnTextRangeChanged, which moves _start and _end onto the middle piece.
			if (_document != null && ReferenceEquals(startElement, endElement))
			{
				if (startLeft != null || endRight != null)
					_document.RaiseTextRangeChanged(startLeft, startText, endRight);
			}

			return true;
		}

		private void OnTextNodeChanged(object sender, ElementEventArgs args)
		{
		}

		/// <summary>
		/// When the start's element was split, the start offset is counted from the element's
		/// beginning. With a left part of "abc", an offset of 5 stays on the element as 2, and an
		/// offset of 1 moves to the left part. End offsets are compared with the right part's
		/// length in the same way, and only then are listeners notified.
		/// </summary>
		private void OnTextRangeChanged(object sender, ElementSplitEventArgs args)
		{
			if (ReferenceEquals(this._start.GetElement(), args.GetElement()) && args.GetLeftPart() != null && !string.IsNullOrEmpty(args.GetLeftPart().Value))
			{
				if (this._start.GetValue() > (args.GetLeftPart().Value.Length - 1)) //the Start position is after the left part of the split
					this._start = new ContentPosition(null, this._start.GetElement(), (this._start.GetValue() - args.GetLeftPart().Value.Length), this._start.GetKind());
				else //the Start position is inside the left part after split
					this._start = new ContentPosition(null, args.GetLeftPart(), this._start.GetValue(), this._start.GetKind());
			}

			if (ReferenceEquals(this._end.GetElement(), args.GetElement()) && args.GetRightPart() != null && !string.IsNullOrEmpty(args.GetRightPart().Value))
			{
				if (this._end.GetValue() > (args.GetRightPart().Value.Length - 1)) //the End position is before the right part of the split
					this._end = new ContentPosition(null, this._end.GetElement(), (this._end.GetValue() - args.GetRightPart().Value.Length), this._end.GetKind());
				else //the End position is inside the right part after split
					this._end = new ContentPosition(null, args.GetRightPart(), this._end.GetValue(), this._end.GetKind());
			}

			_splitHandler?.Invoke(this, args);
		}
		
		/// <summary>
		/// When the removed element is the start element or one of its ancestors, the start moves
		/// to the element now at the removal index, or else to the end of the element before it, or
		/// else to the start of the owner's content or story. The end mirrors this and prefers the
		/// element before the index. For example, removing index 2 from four elements puts the
		/// start on the new element at 2 and the end on element 1.
		/// </summary>
		private void OnElementCollectionChanged(object sender, ElementEventArgs2 args)
		{
			if (this._start.GetElement() != null && args.GetElement().IsAncestorOrSelfOf(this._start.GetElement()))
			{
				if (args.GetIndex() <= (args.GetElements().Count - 1))
					this._start = new ContentPosition(null, args.GetElements()[args.GetIndex()], 0, ContentPositionKind.StartOfElement);
				else if (args.GetElements().Count > 0)
					this._start = new ContentPosition(null, args.GetElements()[args.GetIndex() - 1], 0, ContentPositionKind.EndOfElement);
				else if (args.GetElements().GetOwner() is Element)
					this._start = new ContentPosition(null, (Element)args.GetElements().GetOwner(), 0, ContentPositionKind.StartOfElementContent);
				else
					this._start = new ContentPosition((Cyledex.Toolkit.Documents.Story)args.GetElements().GetOwner(), null, 0, ContentPositionKind.StartOfStory);
			}

			if (this._end.GetElement() != null && args.GetElement().IsAncestorOrSelfOf(this._end.GetElement()))
			{
				if (args.GetIndex() > 0)
					this._end = new ContentPosition(null, args.GetElements()[args.GetIndex() - 1], 0, ContentPositionKind.EndOfElement);
				else if (args.GetElements().Count > 0)
					this._end = new ContentPosition(null, args.GetElements()[args.GetIndex()], 0, ContentPositionKind.StartOfElement);
				else if (args.GetElements().GetOwner() is Element)
					this._end = new ContentPosition(null, (Element)args.GetElements().GetOwner(), 0, ContentPositionKind.EndOfElementContent);
				else
					this._end = new ContentPosition((Cyledex.Toolkit.Documents.Story)args.GetElements().GetOwner(), null, 0, ContentPositionKind.EndOfStory);
			}

			// Forwarded after the boundaries have moved, so listeners see this range already
			// updated.
			_elementsRemovedHandler?.Invoke(this, args);
		}

		internal void OnDetach()
		{
		}
		#endregion

		#region ReadOnly methods

		/// <summary>
		/// Gets the text contents of this <see cref="ContentRange"/>.
		/// </summary>
		/// <returns>The text contents of this <see cref="ContentRange"/>.</returns>
		public string GetText()
		{
			// Field instruction text is left out of the returned text.
			return ReadText(false);
		}

		/// <summary>
		/// Walks in document order from the start element and appends text slices, '\t' for tabs
		/// and '\n' for any other special character. A paragraph adds '\n' and a table cell adds a
		/// space, but only after some text has been collected. The walk continues past the end
		/// element only while it is still visiting the end element's descendants.
		/// </summary>
		internal string ReadText(bool includeFieldInstructions)
		{
			if (!GetValidRangeElements(out Element rangeStart, out int rangeStartIndex, out _, out Element rangeEnd, out int rangeEndIndex, out _))
				return string.Empty;

			StringBuilder sb = new StringBuilder();

			Element current = rangeStart;
			bool isRangeEnd = false;
			
			do
			{
				TextBase textElement = current as TextBase;
				if (textElement != null)
				{
					if (textElement is Cyledex.Toolkit.Documents.Fields.FieldInstructionText && !includeFieldInstructions)
						goto next;

					string value;

					// Both indexes are inclusive. For a single Text "Hello" with start 1 and end
					// 3, the slice is Substring(1, 3), which is "ell".
					if (ReferenceEquals(textElement, rangeStart) && ReferenceEquals(textElement, rangeEnd))
					{
						if (rangeStartIndex > 0 || rangeEndIndex < (textElement.Value.Length - 1))
							value = textElement.Value.Substring(rangeStartIndex, (rangeEndIndex - rangeStartIndex) + 1);
						else
							value = textElement.Value;
					}
					else if (ReferenceEquals(textElement, rangeStart))
					{
						if (rangeStartIndex > 0)
							value = textElement.Value.Substring(rangeStartIndex);
						else
							value = textElement.Value;
					}
					else if (ReferenceEquals(textElement, rangeEnd))
					{
						// Because the end index is inclusive, the end slice keeps endIndex + 1
						// characters.
						if (rangeEndIndex < (textElement.Value.Length - 1))
							value = textElement.Value.Substring(0, (rangeEndIndex + 1));
						else
							value = textElement.Value;
					}
					else value = textElement.Value;

					sb.Append(value);

					goto next;
				}

				SpecialCharacter specialCharacter = current as SpecialCharacter;
				if (specialCharacter != null)
				{
					if (specialCharacter.Type == SpecialCharacterType.Tab)
						sb.Append('\t');
					else
						sb.Append('\n');

					goto next;
				}

				if (current is Paragraph)
				{
					// The length check stops a range that begins at a paragraph from starting with
					// a newline.
					if (sb.Length > 0)
						sb.Append('\n');
					goto next;
				}

				if (current is Cyledex.Toolkit.Documents.Tables.TableCell)
				{
					if (sb.Length > 0)
						sb.Append(' ');
					goto next;
				}

			next:
				if (ReferenceEquals(current, rangeEnd))
					isRangeEnd = true;

				current = current.GetNextInDocumentOrder();
			} while (current != null && (!isRangeEnd || rangeEnd.IsAncestorOrSelfOf(current)));

			return sb.ToString();
		}

		/// <summary>
		/// Update the values of the various character formatting properties this <see cref="ContentRange"/> object.
		/// </summary>
		public void ApplyCharacterFormat(CharacterFormat characterFormat)
		{
			// Only properties that were explicitly set on the given format are copied, so unset
			// properties on the runs are left unchanged.
			var validProperties = new List<FormatOverride>();
			foreach (FormatOverride prop in DocumentObject.GetProperties<CharacterFormat>())
			{
				if (characterFormat.IsValueSet(prop))
					validProperties.Add(prop);
			}

			if (validProperties.Count == 0)
				return;
			
			// Splitting first means the boundary runs hold only in-range text, so the formatting
			// does not spill past the range.
			SplitTextElementsForInclusion();
			if (!GetValidRangeElements(out Element rangeStart, out _, out _, out _, out _, out _))
				return;
			
			// The start element's own Run is an ancestor of the start, and Elements(false) does
			// not yield ancestors, so that Run is formatted separately.
			var startRun = rangeStart.GetAncestor<Run>();
			if (startRun != null)
				ApplyProperty(startRun, characterFormat, validProperties);
	
			var children = this.Elements<Run>(false);
			foreach (var currentRun in children)
				ApplyProperty(currentRun, characterFormat, validProperties);
		}

		/// <summary>
		/// Copies each chosen property value from the given format onto the run's own character
		/// format.
		/// </summary>
		private void ApplyProperty(Run currentRun, CharacterFormat characterFormat, List<FormatOverride> validProperties)
		{
			foreach (var property in validProperties)
			{
				var value = characterFormat.GetValue(property);
				currentRun.CharacterFormat.SetValue(property, value);
			}
		}

		/// <summary>
		/// Applies a character style to this <see cref="ContentRange"/> object.
		/// </summary>
		public void ApplyCharacterStyle(CharacterStyle characterStyle)
		{
			// Same order as ApplyCharacterFormat: split, resolve, style the start's Run, then
			// every Run yielded inside the range.
			SplitTextElementsForInclusion();
			if (!GetValidRangeElements(out Element rangeStart, out _, out _, out _, out _, out _))
				return;

			var startRun = rangeStart.GetAncestor<Run>();
			if (startRun != null)
				startRun.Style = characterStyle;

			var children = this.Elements<Run>(false);
			foreach (var currentRun in children)
				currentRun.Style = characterStyle;
		}

		/// <summary>
		/// Sets a HYPERLINK field with the specified URL to the content covered by the <see cref="ContentRange"/>.
		/// </summary>
		public void SetHyperlink(string url)
		{
			// Turns the covered content into a field result. A field start, the HYPERLINK
			// instruction and a separator are placed at the front of the start Run, and a field
			// end is appended to the end Run. Each boundary must be a Run or a Text inside one;
			// anything else throws.
			SplitTextElementsForInclusion();
			if (!GetValidRangeElements(out Element rangeStart, out _, out _, out Element rangeEnd, out _, out _))
				return;

			Run startRun;
			if (rangeStart is Run startRun1)
			{
				startRun = startRun1;
			}
			else if (rangeStart is Text startText)
			{
				startRun = startText.GetAncestor<Run>();
			}
			else
				throw new Exception("Range.Start does not represent neither Run nor Text.");
			
			// Characters that are not allowed in a URI are percent-encoded, so a space becomes
			// %20.
			url = Uri.EscapeUriString(url);

			// The field start, instruction and separator take indexes 0, 1 and 2, ahead of the
			// Run's existing content.
			startRun.Elements.Insert(0, new Cyledex.Toolkit.Documents.Fields.FieldStart());
			startRun.Elements.Insert(1, new Cyledex.Toolkit.Documents.Fields.FieldInstructionText(" HYPERLINK \"" + url + "\" "));
			startRun.Elements.Insert(2, new Cyledex.Toolkit.Documents.Fields.FieldSeparator());

			Run endRun;
			if (rangeEnd is Run endRun1)
			{
				endRun = endRun1;
			}
			else if (rangeEnd is Text endText)
			{
				endRun = endText.GetAncestor<Run>();
			}
			else
				throw new Exception("Range.Start does not represent neither Run nor Text.");
	
			endRun.Elements.Add(new Cyledex.Toolkit.Documents.Fields.FieldEnd());
		}

		/// <summary>
		/// Returns any <see cref="Element"/> in this <see cref="ContentRange"/>.
		/// </summary>
		/// <typeparam name="T">The type of the element.</typeparam>
		/// <param name="greedyInclusion">Specifies whether an element should be included if the <see cref="Start"/> 
		/// or <see cref="End"/> positions of this <see cref="ContentRange"/> are positioned inside or at its boundaries. 
		/// If <c>true</c> the element is included; otherwise it is excluded.</param>
		/// <returns>A collection of `<see cref="Element"/>` objects.</returns>
		public IEnumerable<T> Elements<T>(bool greedyInclusion) where T : Element
		{
			// Filters the full element sequence by type, in the same order and with the same
			// inclusion rule.
			return Elements(greedyInclusion).OfType<T>();
		}
		
		/// <summary>
		/// Returns any <see cref="Element"/> in this <see cref="ContentRange"/> .
		/// </summary>
		/// <param name="greedyInclusion">Specifies whether an element should be included if the <see cref="Start"/> 
		/// or <see cref="End"/> positions of this <see cref="ContentRange"/> are positioned inside or at its boundaries. 
		/// If <c>true</c> the element is included; otherwise it is excluded.</param>
		/// <returns>A collection of `<see cref="Element"/>` objects.</returns>
		public IEnumerable<Element> Elements(bool greedyInclusion)
		{
			// With greedy inclusion, the ancestors of the start element are yielded first, from
			// the innermost outward, even though they extend past the range. After that comes a
			// document-order walk from the start element through the end element and its
			// descendants.
			if (!GetValidRangeElements(out Element rangeStart, out _, out _, out Element rangeEnd, out _, out _))
				yield break;

			if (greedyInclusion)
			{
				//the ancestors of the range start host the range
				for (var ancestor = rangeStart.ParentElement; ancestor != null; ancestor = ancestor.ParentElement)
					yield return ancestor;
			}

			bool isRangeEnd = false;
			Element current = rangeStart;
			do
			{
				//after the range end only its descendants are part of the range
				if (isRangeEnd && !rangeEnd.IsAncestorOrSelfOf(current))
					yield break;

				yield return current;

				if (ReferenceEquals(current, rangeEnd))
					isRangeEnd = true;

				current = current.GetNextInDocumentOrder();
			} while (current != null);
		}

		/// <summary>
		/// A linear scan of the whole range, redone on every call.
		/// </summary>
		internal bool ContainsElement(Element element)
		{
			return Elements(false).Any(e => ReferenceEquals(e, element));
		}

		/// <summary>
		/// Returns all <see cref="Bookmark"/>s in this <see cref="ContentRange"/>.
		/// </summary>
		public IEnumerable<Bookmark> Bookmarks()
		{
			// One Bookmark is created for each start marker inside the range; end markers alone
			// produce nothing.
			return this.Elements<BookmarkStart>(false).Select(bs => new Bookmark(bs));
		}

		/// <summary>
		/// Returns all <see cref="Cyledex.Toolkit.Documents.Fields.Field"/>s in this <see cref="ContentRange"/>.
		/// </summary>
		public IEnumerable<Cyledex.Toolkit.Documents.Fields.Field> Fields()
		{
			// One Field is created for each field start marker inside the range.
			return this.Elements<Cyledex.Toolkit.Documents.Fields.FieldStart>(false).Select(bs => new Cyledex.Toolkit.Documents.Fields.Field(bs));
		}
		#endregion

		/// <summary>
		/// Resolves the positions into elements and inclusive indexes. Offsets on EndOfElement
		/// count from the element's end: for a Text "Hello" with offset 1, the index is 5 - 1 - 1 =
		/// 3. Any empty case, or a start that falls after the end, returns false with all outputs
		/// cleared.
		/// </summary>
		private bool GetValidRangeElements(out Element startElement, out int startIndex, out bool startInclusive, out Element endElement, out int endIndex, out bool endInclusive)
		{
			//Start.Position
			switch (_start.GetKind())
			{
				// The range begins at the first top-level element of the story; an empty story
				// makes the range empty.
				case ContentPositionKind.StartOfStory:
					if (_start.GetStory().Elements.Count == 0)
						goto done;
					startElement = _start.GetStory().Elements.First();
					startIndex = 0;
					startInclusive = true;
					break;

				case ContentPositionKind.StartOfElement:
					startElement = _start.GetElement();
					startIndex = _start.GetValue();
					startInclusive = true;
					break;

				case ContentPositionKind.StartOfElementContent:
					CompositeElement compositeElement1 = _start.GetElement() as CompositeElement;
					if (compositeElement1 == null)
						throw new Exception("`CompositeElement` expected because of possible null references.");

					// An empty container that is both start and end encloses nothing.
					if (compositeElement1.Elements.Count == 0 &&
						ReferenceEquals(compositeElement1, _end.GetElement()))
						goto done;

					startElement = compositeElement1.GetNextInDocumentOrder();
					startIndex = 0;
					startInclusive = true;
					break;

				case ContentPositionKind.EndOfElement: //careful, this is duplicating the code from the case below!
				case ContentPositionKind.EndOfElementContent:
					// A Text start with an offset other than -1 is read as a count from the
					// element's end. Otherwise the range begins at the element given by
					// GetNextSiblingInAncestors, and is empty if there is none.
					if (_start.GetValue() != -1 && _start.GetElement() is TextBase)
					{
						if (!(_start.GetElement() is TextBase startText1))
							throw new Exception("`TextBase` expected because of possible null references.");

						startElement = _start.GetElement();
						startIndex = (startText1.Value.Length - _start.GetValue() - 1);
						startInclusive = true;
					}
					else
					{
						Element startNext = _start.GetElement().GetNextSiblingInAncestors();
						if (startNext == null)
							goto done;

						startElement = startNext;
						startIndex = 0;
						startInclusive = true;
					}

					break;

				default:
					throw new Exception($"ContentRange class does not support `start.Position = ${_start.GetKind()}`.");

				case ContentPositionKind.EndOfStory:
					goto done;
			}

			//End.Position
			switch (_end.GetKind())
			{
				// The end is the story's last top-level element. For text the index is the last
				// character; otherwise it is -1.
				case ContentPositionKind.EndOfStory:
					if (_end.GetStory().Elements.Count == 0)
						goto done;

					endElement = _end.GetStory().Elements.Last();
					endIndex = (endElement is TextBase) ? (((TextBase)endElement).Value.Length - 1) : (-1);
					endInclusive = true;
					break;

				case ContentPositionKind.StartOfElement: //careful, this is duplicating the code from the case below!
				case ContentPositionKind.StartOfElementContent:
					// An end placed before an element, with no text offset, resolves to the
					// preceding element in document order. Containers that have children are
					// skipped, so the end lands on a leaf or on an empty container.
					if (_end.GetValue() == -1 || !(_end.GetElement() is TextBase))
					{
						Element endPrev = _end.GetElement().GetPreviousInDocumentOrder();
						while (endPrev != null) //skip containers that have content
						{
							if (endPrev is CompositeElement ce && ce.Elements.Count > 0)
							{
								endPrev = endPrev.GetPreviousInDocumentOrder();
							}
							else break;
						}

						if (endPrev == null)
							goto done;

						endElement = endPrev;
						endIndex = (endElement is TextBase) ? ((TextBase)endElement).Value.Length - 1 : 0;
						endInclusive = true;
					}
					else
					{
						if (!(_end.GetElement() is TextBase))
							throw new Exception("`TextBase` expected because of possible null references.");

						endElement = _end.GetElement();
						endIndex = _end.GetValue();
						endInclusive = true;
					}
					break;

				// The offset counts back from the element's end: "Hello" with offset 0 gives
				// endIndex 4. Non-text elements get index 0.
				case ContentPositionKind.EndOfElement:
					endElement = _end.GetElement();
					endIndex = endElement is TextBase
						? (((TextBase)endElement).Value.Length - _end.GetValue() - 1)
						: 0;
					endInclusive = true;
					break;

				case ContentPositionKind.EndOfElementContent:
					CompositeElement compositeElement = _end.GetElement() as CompositeElement;
					if (compositeElement == null)
						throw new Exception("`CompositeElement` expected because of possible null references.");

					// An empty container becomes an exclusive end unless it is also the start's
					// element, in which case the range is empty.
					if (compositeElement.Elements.Count == 0)
					{
						if (ReferenceEquals(compositeElement, _start.GetElement()))
							goto done;

						endElement = compositeElement;
						endIndex = 0;
						endInclusive = false;
					}
					else
					{
						endElement = compositeElement.Elements.Last();
						endIndex = (endElement is TextBase) ? (((TextBase)endElement).Value.Length - 1) : 0;
						endInclusive = true;
					}

					break;

				default:
					throw new Exception($"ContentRange class does not support `end.Position = ${_end.GetKind()}`.");

				case ContentPositionKind.StartOfStory:
					goto done;
			}

			//Invalidate:
			if (Element.CompareElementDomPositions(startElement, endElement) != ElementDomPositionComparisonResult.FirstElementIsAfterSecondElement)
				return true;

		// Shared exit for every empty case, including a start that falls after the end. All
		// outputs are cleared, so callers only need to check the return value.
		done:
			startElement = null;
			startIndex = 0;
			startInclusive = false;
			endElement = null;
			endIndex = 0;
			endInclusive = false;

			return false;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			// Resolves the range again on each call, so the result reflects the current state of
			// the document.
			if (IsEmpty)
				return ResourceStrings2.DecodeString(1197357140);

			return ResourceStrings2.DecodeString(1197357496) + GetText() + ResourceStrings2.DecodeString(1197357451);
		}

		/// <summary>
		/// Gathers the text leaves from a current element into a flat string, with segments that
		/// map string offsets back to elements, and then runs a text or regex search over it.
		/// Before each match is yielded, the point just after it is stored as a resume point. If
		/// the caller's edits raise split or removal events, the handlers move that point into
		/// _current and set _changed. The search then ends the batch and collects the text again
		/// from there.
		/// </summary>
		private sealed class SearchContext
		{
			private ContentRange _range;
			private string _searchText;
			private Regex _regex;
			/// <summary>
			/// Characters collected in the latest pass. Null until a pass adds at least one
			/// segment.
			/// </summary>
			private StringBuilder _text;
			private LinkedList<TextSegment> _segments;
			/// <summary>
			/// Set by the event handlers when the caller's edits made the collected text stale.
			/// </summary>
			private bool _changed;
			/// <summary>
			/// Element where the next collection pass starts, with _currentOffset as the character
			/// offset within it.
			/// </summary>
			private Element _current;
			private int _currentOffset;
			/// <summary>
			/// Position just after the latest match. Null means there is no point to move when
			/// edits arrive.
			/// </summary>
			private Element _resumeElement;
			private int _resumeOffset;
			private Element _rangeEnd;
			private int _rangeEndIndex;
			private bool _reachedEnd;

			public SearchContext(ContentRange range, string searchText) : this(range, searchText, null)
			{
			}

			public SearchContext(ContentRange range, Regex regex) : this(range, null, regex)
			{
			}

			/// <summary>
			/// Registered on the range, so the splits and removals it forwards after adjusting
			/// itself reach this search.
			/// </summary>
			private SearchContext(ContentRange range, string searchText, Regex regex)
			{
				_range = range;
				_searchText = searchText;
				_regex = regex;
				_range.AddSplitHandler(OnSplit);
				_range.AddElementsRemovedHandler(OnElementsRemoved);
			}

			/// <summary>
			/// Seeds _current and _currentOffset with the resolved start of the range before the
			/// first collection pass.
			/// </summary>
			public IEnumerable<RangeMatch> EnumerateMatches()
			{
				if (!_range.GetValidRangeElements(out _current, out _currentOffset, out _, out _rangeEnd, out _rangeEndIndex, out _))
					yield break;

				while (CollectText())
				{
					foreach (RangeMatch match in SearchMatches())
						yield return match;

					// Stops once a pass reached the range end, unless a change handler cleared
					// _reachedEnd to ask for another pass.
					if (_reachedEnd)
						yield break;
				}
			}

			/// <summary>
			/// The range end is resolved again on each pass, since edits may have moved it, and it
			/// is narrowed to its last leaf. Text contributes a slice, line breaks and paragraphs
			/// contribute '\n', and other elements contribute nothing. The method returns false
			/// when nothing was collected.
			/// </summary>
			private bool CollectText()
			{
				if (_current == null)
					return false;

				if (!_range.GetValidRangeElements(out _, out _, out _, out _rangeEnd, out _rangeEndIndex, out _))
					return false;

				_rangeEnd = GetLastLeaf(_rangeEnd);
				_segments = null;
				_text = null;

				Element element;
				Element next = _current;
				do
				{
					element = next;
					if (element is Text text)
					{
						// The start offset applies only to the element the pass began from, and
						// the end index only to the range's last leaf; other Text elements are
						// taken whole.
						int startIndex = ReferenceEquals(text, _current) ? _currentOffset : -1;
						int endIndex = ReferenceEquals(text, _rangeEnd) ? _rangeEndIndex : -1;
						AddSegment(text, startIndex, endIndex);
					}
					else if (element is SpecialCharacter specialCharacter)
					{
						if (specialCharacter.Type == SpecialCharacterType.LineBreak)
							AddSegment(specialCharacter, '\n');
					}
					else if (element is Paragraph paragraph)
					{
						AddSegment(paragraph, '\n');
					}

					next = element.GetNextInDocumentOrder();
					if (ReferenceEquals(element, _rangeEnd))
					{
						_reachedEnd = true;
						break;
					}
				} while (next != null);

				// The next pass starts at the element after the last one visited, from its first
				// character.
				_current = next;
				_currentOffset = 0;
				return _segments != null;
			}

			public IEnumerable<RangeMatch> SearchMatches()
			{
				if (_regex != null)
					return SearchRegexMatches();
				return SearchTextMatches();
			}

			/// <summary>
			/// Each match becomes a range over the underlying elements. The resume point is
			/// computed before yielding, because the caller may edit the document while the
			/// iterator is suspended. An empty match advances the position by one, so the loop
			/// always makes progress.
			/// </summary>
			public IEnumerable<RangeMatch> SearchRegexMatches()
			{
				string text = ToString();
				int position = 0;
				while (position <= text.Length)
				{
					Match match = _regex.Match(text, position);
					position = match.Index;
					if (!match.Success)
						yield break;

					ContentRange range = CreateRange(match.Index, match.Index + match.Length - 1);
					int matchEnd = match.Index + match.Length;
					// A match that reaches the end of the collected text leaves no resume point,
					// so the handlers leave the search state alone.
					if (matchEnd < text.Length)
					{
						LocateOffset(matchEnd, out _resumeElement, out _resumeOffset);
					}
					else
					{
						_resumeElement = null;
						_resumeOffset = 0;
					}

					yield return new RangeMatch(range, match);

					// The caller's edits invalidated _text, so this batch ends. EnumerateMatches
					// then collects again from the point that the handler set.
					if (_changed)
					{
						_changed = false;
						yield break;
					}

					position += match.Length > 0 ? match.Length : 1;
				}
			}

			/// <summary>
			/// Matches do not overlap, because the search continues after the full match: "aa" in
			/// "aaaa" is found at offsets 0 and 2.
			/// </summary>
			public IEnumerable<RangeMatch> SearchTextMatches()
			{
				string text = ToString();
				int position = 0;
				while (position <= text.Length)
				{
					// string.IndexOf(string, int) compares using the current culture.
					position = text.IndexOf(_searchText, position);
					if (position == -1)
						yield break;

					ContentRange range = CreateRange(position, position + _searchText.Length - 1);
					int matchEnd = position + _searchText.Length;
					if (matchEnd < text.Length)
					{
						LocateOffset(matchEnd, out _resumeElement, out _resumeOffset);
					}
					else
					{
						_resumeElement = null;
						_resumeOffset = 0;
					}

					yield return new RangeMatch(range, null);

					if (_changed)
					{
						_changed = false;
						yield break;
					}

					position += _searchText.Length;
				}
			}

			/// <summary>
			/// A one-character segment that stands for a non-text element, with an element offset
			/// of 0.
			/// </summary>
			private void AddSegment(Element element, char character)
			{
				if (_segments == null)
				{
					_segments = new LinkedList<TextSegment>();
					_text = new StringBuilder();
				}

				_segments.AddLast(new TextSegment(_text.Length, 1, element, 0));
				_text.Append(character);
			}

			/// <summary>
			/// Empty Text elements add nothing, so no segment has length zero. An index of -1
			/// stands for the element's first or last character. For "Hello" with indexes 2 and -1,
			/// the segment is "llo", with length 3 and element offset 2.
			/// </summary>
			private void AddSegment(Text text, int startIndex, int endIndex)
			{
				if (text.Value.Length == 0)
					return;

				if (_segments == null)
				{
					_segments = new LinkedList<TextSegment>();
					_text = new StringBuilder();
				}

				if (startIndex == -1)
					startIndex = 0;
				if (endIndex == -1)
					endIndex = text.Value.Length - 1;

				int length = endIndex - startIndex + 1;
				_segments.AddLast(new TextSegment(_text.Length, length, text, startIndex));
				_text.Append(text.Value.Substring(startIndex, length));
			}

			/// <summary>
			/// The start becomes StartOfElement with an offset from the element's beginning, and
			/// the end becomes EndOfElement with an offset counted from the element's end. For a
			/// segment at 10 with element offset 2 over "Hello", string offset 12 maps to index 4,
			/// so the end offset is 5 - 4 - 1 = 0.
			/// </summary>
			private ContentRange CreateRange(int startOffset, int endOffset)
			{
				TextSegment startSegment = FindSegment(startOffset);
				ContentPosition start = new ContentPosition(null, startSegment.GetElement(), startOffset - startSegment.GetStart() + startSegment.GetElementOffset(), ContentPositionKind.StartOfElement);

				TextSegment endSegment = FindSegment(endOffset);
				// A non-text segment counts as length 1, so a match ending on it gets an end
				// offset of 0.
				int elementLength = (endSegment.GetElement() is Text) ? ((Text)endSegment.GetElement()).Value.Length : 1;
				ContentPosition end = new ContentPosition(null, endSegment.GetElement(), elementLength - (endOffset - endSegment.GetStart() + endSegment.GetElementOffset()) - 1, ContentPositionKind.EndOfElement);

				return new ContentRange(start, end);
			}

			/// <summary>
			/// Linear search for the segment whose inclusive span contains the offset; an offset
			/// outside every segment throws.
			/// </summary>
			private TextSegment FindSegment(int offset)
			{
				TextSegment segment = _segments.FirstOrDefault(s => offset >= s.GetStart() && offset <= s.GetStart() + s.GetLength() - 1);
				if (segment == null)
					throw new Exception(string.Format(ResourceStrings2.DecodeString(1197357611), offset));

				return segment;
			}

			/// <summary>
			/// Adding the segment's element offset makes the result exact even for segments that
			/// start partway into their element.
			/// </summary>
			private void LocateOffset(int offset, out Element element, out int elementOffset)
			{
				TextSegment segment = FindSegment(offset);
				element = segment.GetElement();
				// The element offset adds the segment's element offset, so it is exact also for
				// segments that start partway into the element.
				elementOffset = offset - segment.GetStart() + segment.GetElementOffset();
			}

			/// <summary>
			/// Follows last children down to a leaf. An empty container is returned as it is.
			/// </summary>
			internal static Element GetLastLeaf(Element element)
			{
				if (element is CompositeElement composite)
				{
					if (composite.Elements.Count == 0)
						return composite;

					return GetLastLeaf(composite.Elements[composite.Elements.Count - 1]);
				}

				return element;
			}

			public override string ToString()
			{
				return _text.ToString();
			}

			/// <summary>
			/// Translates the resume point when its element was split. The element's Value is
			/// already the middle piece by now. With a left part of "abc" and a middle of "de",
			/// offset 1 moves to the left part, offset 4 stays on the element as 1, and offset 7
			/// moves to the right part as 2. In every case the search is marked as changed and
			/// resumes there.
			/// </summary>
			private void OnSplit(object sender, ElementSplitEventArgs args)
			{
				if (_resumeElement == null)
					return;

				int leftLength = args.GetLeftPart() != null ? args.GetLeftPart().Value.Length : 0;

				if (ReferenceEquals(_resumeElement, args.GetElement()))
				{
					if (_resumeOffset < leftLength)
					{
						_current = args.GetLeftPart();
						_currentOffset = _resumeOffset;
					}
					else if (_resumeOffset < leftLength + args.GetElement().Value.Length)
					{
						_current = _resumeElement;
						_currentOffset = _resumeOffset - leftLength;
					}
					else
					{
						_current = args.GetRightPart();
						_currentOffset = _resumeOffset - (leftLength + args.GetElement().Value.Length);
					}
				}
				else
				{
					_current = _resumeElement;
					_currentOffset = _resumeOffset;
				}

				_reachedEnd = false;
				_resumeElement = _current;
				_resumeOffset = _currentOffset;
				_changed = true;
			}

			/// <summary>
			/// If the removed element contains the resume point, the search resumes at the element
			/// now at the removal index. Otherwise it uses the element after the previous one, then
			/// the element after the owner, and null when none of these applies. Null makes the
			/// next pass collect nothing. The offset resets to 0.
			/// </summary>
			private void OnElementsRemoved(object sender, ElementEventArgs2 args)
			{
				if (_resumeElement == null)
					return;

				if (args.GetElement().IsAncestorOrSelfOf(_resumeElement))
				{
					if (args.GetIndex() < args.GetElements().Count)
						_current = args.GetElements()[args.GetIndex()];
					else if (args.GetElements().Count > 0)
						_current = args.GetElements()[args.GetIndex() - 1].GetNextSiblingInAncestors();
					else if (args.GetElements().GetOwner() is Element)
						_current = ((Element)args.GetElements().GetOwner()).GetNextInDocumentOrder();
					else
						_current = null;

					_currentOffset = 0;
				}
				else
				{
					_current = _resumeElement;
					_currentOffset = _resumeOffset;
				}

				_reachedEnd = false;
				_resumeElement = _current;
				_resumeOffset = _currentOffset;
				_changed = true;
			}

			/// <summary>
			/// Maps the characters from start to start + length - 1 of the collected string onto an
			/// element, beginning at elementOffset within that element.
			/// </summary>
			internal sealed class TextSegment
			{
				private int _start;
				private int _length;
				private Element _element;
				private int _elementOffset;

				public TextSegment(int start, int length, Element element, int elementOffset)
				{
					SetStart(start);
					SetLength(length);
					SetElement(element);
					SetElementOffset(elementOffset);
				}

				public int GetStart()
				{
					return _start;
				}

				public void SetStart(int start)
				{
					_start = start;
				}

				public int GetLength()
				{
					return _length;
				}

				public void SetLength(int length)
				{
					_length = length;
				}

				public Element GetElement()
				{
					return _element;
				}

				public void SetElement(Element element)
				{
					_element = element;
				}

				public int GetElementOffset()
				{
					return _elementOffset;
				}

				public void SetElementOffset(int elementOffset)
				{
					_elementOffset = elementOffset;
				}

				/// <summary>
				/// Shows the covered slice for a Text segment, and the element's type name for any
				/// other segment.
				/// </summary>
				public override string ToString()
				{
					Text text = GetElement() as Text;
					if (text != null)
					{
						string value = text.Value.Substring(GetElementOffset(), GetLength());
						return ResourceStrings2.DecodeString(1197357790) + value + ResourceStrings2.DecodeString(1197405337);
					}

					return GetElement().GetType().Name;
				}
			}
		}

		/// <summary>
		/// Pairs a match range with its regex Match; Match is null for plain text searches.
		/// </summary>
		private struct RangeMatch
		{
			private ContentRange _range;
			private Match _match;

			public RangeMatch(ContentRange range, Match match)
			{
				_range = range;
				_match = match;
			}

			public ContentRange GetRange()
			{
				return _range;
			}

			public Match GetMatch()
			{
				return _match;
			}
		}
	}
}
