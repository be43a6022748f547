/*
 * Gathers the elements lying between a start and an end element, or all of a story, into a cached
 * list, and derives bookmark, field, paragraph, table and shape lists and plain text from it.
 * Collection is lazy. Before walking, the range subscribes to DescendantChanged on the story
 * holding both ends, and any change there clears every cache through staleHandler. The walk goes
 * up from start, taking what follows it at each composite level and then at story level, and stops
 * when end is reached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;

namespace Cyledex.Documents.ObjectModel
{
	public class Range
	{
		/// <summary>
		/// Covers a whole story: start is its first top-level element and end its last. An empty
		/// story leaves both null, and collecting then yields an empty list.
		/// </summary>
		internal Range(Story story)
		{
			if (story == null)
				throw new ArgumentNullException("story");

			this.storySource = story;
			if (storySource.Elements.Count > 0)
			{
				this.start = storySource.Elements[0];
				this.end = storySource.Elements[storySource.Elements.Count - 1];
			}
			else
			{
				this.start = null;
				this.end = null;
			}
		}

		/// <summary>
		/// When exlude is true, start and end are never added to the collected elements, and their
		/// children are not walked.
		/// </summary>
		internal Range(Element start, Element end, bool exlude)
		{
			if (start == null)
			{
				throw new ArgumentNullException("start");
			}
			
			if (end == null)
			{
				throw new ArgumentNullException("end");
			}
			
			this.start = start;
			this.end = end;
			this.exclude = exlude;
		}

		public Element Start
		{
			get { return start; }
		}

		public Element End
		{
			get { return end; }
		}

		/// <summary>
		/// Returns the cached list itself; after a change, it is replaced by a new one on the next
		/// call rather than updated.
		/// </summary>
		internal List<Element> GetElements()
		{
			if (items == null)
				Collect();

			return items;
		}

		/// <summary>
		/// Wraps each BookmarkStart found in the range in a new Bookmark.
		/// </summary>
		public ReadOnlyCollection<Bookmark> Bookmarks
		{
			get
			{
				EnsureCollected();

				if (bookmarks == null)
				{
					List<Bookmark> res = new List<Bookmark>();
					for (int i = 0; i < items.Count; ++i)
					{
						if (items[i] is BookmarkStart)
						{
							Bookmark b = new Bookmark((BookmarkStart)items[i]);
							res.Add(b);
						}
					}

					bookmarks = res.AsReadOnly();
				}

				return bookmarks;
			}
		}

		public ReadOnlyCollection<Field> Fields
		{
			get
			{
				EnsureCollected();

				if (fields == null)
				{
					List<Field> res = new List<Field>();
					for (int i = 0; i < items.Count; ++i)
					{
						if (items[i] is FieldStart)
						{
							Field e = ((FieldStart)items[i]).Field;
							res.Add(e);
						}
					}

					fields = res.AsReadOnly();
				}

				return fields;
			}
		}

		public ReadOnlyCollection<Paragraph> Paragraphs
		{
			get
			{
				// Stale clears this cache together with items, so testing the cache before
				// EnsureCollected cannot return outdated paragraphs.
				if (paragraphs == null)
				{
					EnsureCollected();

					List<Paragraph> res = new List<Paragraph>();
					for (int i = 0; i < items.Count; ++i)
					{
						if (items[i] is Paragraph)
						{
							res.Add((Paragraph)items[i]);
						}
					}

					paragraphs = res.AsReadOnly();
				}

				return paragraphs;
			}
		}

		public ReadOnlyCollection<Table> Tables
		{
			get
			{
				if (tables == null)
				{
					List<Table> res = new List<Table>();
					
					EnsureCollected();

					for (int i = 0; i < items.Count; ++i)
					{
						if (items[i] is Table)
						{
							res.Add((Table)items[i]);
						}
					}

					tables = res.AsReadOnly();
				}

				return tables;
			}
		}

		public ReadOnlyCollection<ShapeBase> Shapes
		{
			get
			{
				if (shapes == null)
				{
					List<ShapeBase> res = new List<ShapeBase>();
					
					EnsureCollected();

					for (int i = 0; i < items.Count; ++i)
					{
						if (items[i] is ShapeBase)
						{
							res.Add((ShapeBase)items[i]);
						}
					}

					shapes = res.AsReadOnly();
				}

				return shapes;
			}
		}

		/// <summary>
		/// Subscribes to the owning story before walking, so later changes there clear the caches.
		/// With a null start, nothing is walked.
		/// </summary>
		private void Collect()
		{
			CheckowningStory();
			items = new List<Element>();
			if (start != null)
				TryCollect(start);
		}

		/// <summary>
		/// Picks the object to watch. This is the given story; otherwise start itself when start
		/// equals end; otherwise the nearest shared ancestor, found by testing each ancestor of
		/// start against every ancestor of end. The handler moves from the previous object to the
		/// new one.
		/// </summary>
		private void CheckowningStory()
		{
			DocumentObject story;
			if (this.storySource != null )
			{
				story = this.storySource; 
			}
			else if(start == end)
			{
				story = start;
			}
			else
			{
				story = null;
				for (DocumentObject j = start.GetParent(); story == null && j != null; j = j.GetParent())
				{
					for (DocumentObject k = end.GetParent(); story == null && k != null; k = k.GetParent())
					{
						if (j == k)
						{
							story = j;
							break;
						}
					}
				}

				if (story == null)
				{
					// No shared ancestor means start and end lie in unrelated trees.
					throw new Exception(string.Format("Start ({0}) and End ({1}) Document Objects does not belong to the same Story", start.GetType().Name, end.GetType().Name));
				}
			}

			if(sourceStory != story)
			{
				if(sourceStory != null)
					sourceStory.RemoveDescendantChanged(staleHandler);

				sourceStory = story;
				sourceStory.AddDescendantChanged(staleHandler);
			}
		}

		private void EnsureCollected()
		{
			if (items == null)
				Collect();
		}

		/// <summary>
		/// Drops every cached list, so the next access collects again.
		/// </summary>
		private void Stale()
		{
			items = null;
			bookmarks = null;
			fields = null;
			paragraphs = null;
			tables = null;
			shapes = null;
		}

		/// <summary>
		/// Items are collected children first, so nested elements are removed before the container
		/// that holds them. The loop runs over a copy because staleHandler can reset items while
		/// elements are being removed.
		/// </summary>
		internal void RemoveElements()
		{
			EnsureCollected();
			var itemsc = items.ToArray();
			for (int i = 0; i < itemsc.Length; i++)
			{
				itemsc[i].GetContainingList().Remove(itemsc[i]);
			}
			Stale();
		}

		/// <summary>
		/// Walks up from start, then across the story's later top-level elements, returning as soon
		/// as end is reached. If end is never met along this path, an exception is thrown.
		/// </summary>
		void TryCollect(Element element)
		{
			if (!TryCollectParent(ref element))
				return;

			Story content = element.FindAncestor<Story>();
			if (!TryCollectSiblings(content, element))
				return;

			throw new Exception("The current version does not support ranges that span over complex document structure");
		}

		/// <summary>
		/// At each level, c is the child just handled, so only the children after it are visited.
		/// Returns false once end has been reached.
		/// </summary>
		bool TryCollectParent(ref Element element)
		{
			Element c = null;
			while (true)
			{
				bool recurse;
				if (!TryCollect(element, c, out recurse))
					return false;

				if (element.GetCompositeParent() == null)
					break;
				c = element;
				element = element.GetCompositeParent();
			}
			return true;
		}

		bool TryCollectSiblings(Story owner, Element sibling)
		{
			ElementCollection elements = owner.Elements;
			int i = sibling != null ? elements.IndexOf(sibling) + 1 : 0;
			for (int count = elements.Count; i < count; ++i)
			{
				bool recurse;
				if (!TryCollect(elements[i], null, out recurse))
					return false;
			}
			return true;
		}

		/// <summary>
		/// The walk adds a composite's children first, and adds the composite itself only if every
		/// child was hit. Example: in a paragraph of three runs with start at run 0, the walk
		/// counts run 0 and then runs 1 and 2, three of three, so the paragraph is added. With
		/// start at run 1 it reaches at most two of three, so the paragraph is not added. An empty
		/// composite counts as fully hit.
		/// </summary>
		bool TryCollect(Element element, Element sibling, out bool hit)
		{
			bool result = true;
			bool massive = true;
			
			CompositeElement container = element as CompositeElement;
			if (container != null && (element != start && element != end || !exclude))
			{
				ElementCollection elements = container.Elements;
				int processed = 0;
				int i = 0;
				if (sibling != null)
				{
					i = elements.IndexOf(sibling);
					// The sibling counts only if it was added itself, that is, if it is the last
					// item collected.
					if (items.Count > 0 && items[items.Count - 1] == sibling)
						++processed;
					++i;
				}
				for (int count = elements.Count; i < count; ++i)
				{
					bool childHit;
					result = TryCollect(elements[i], null, out childHit);
					if (childHit)
						++processed;
					if (!result)
						break;
				}
				if (processed < elements.Count)
					massive = false;
			}

			if (massive && (element != start && element != end || !exclude))
			{
				items.Add(element);
				hit = true;
			}
			else
				hit = false;
			
			// Reaching end stops the whole walk, after end has been added or skipped.
			if (element == end)
				return false;

			return result;
		}

		void staleHandler(object sender, EventArgs e)
		{
			Stale();
		}

		/// <summary>
		/// Joins the Value of each TextBase in collection order, with nothing inserted between
		/// paragraphs.
		/// </summary>
		public string GetText()
		{
			EnsureCollected();
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < items.Count; i++)
			{
				if(items[i] is TextBase)
					sb.Append(((TextBase) items[i]).Value);
			}

			return sb.ToString();
		}
		
		private Story storySource;
		private bool exclude;
		/// <summary>
		/// The object whose DescendantChanged event currently holds staleHandler.
		/// </summary>
		private DocumentObject sourceStory;

		private Element start;
		private Element end;

		private List<Element> items;
		private ReadOnlyCollection<Bookmark> bookmarks;
		private ReadOnlyCollection<Field> fields;
		private ReadOnlyCollection<Paragraph> paragraphs;
		private ReadOnlyCollection<Table> tables;
		private ReadOnlyCollection<ShapeBase> shapes;
	}
}
