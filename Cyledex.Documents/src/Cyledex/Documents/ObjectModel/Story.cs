/*
 * Base for a run of content. It owns an ElementCollection limited to the element types given at
 * construction, and keeps an ElementSpan over that content which GetContentCache builds on first
 * request. Any descendant change drops that span, so the next request builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public abstract class Story : DocumentObject
	{
		public Story(HashSet<Type> supportedElements)
		{
			elements = new ElementCollection(this, supportedElements);
		}

		public ElementCollection Elements
		{
			get
			{
				return elements;
			}
		}

		internal ElementSpan GetContentCache()
		{
			if (this.contentCache == null)
			{
				this.contentCache = new ElementSpan(this);
			}
			return this.contentCache;
		}

		public ContentRange ContentRange
		{
			get
			{
				// Builds a new range from the start to the end of this story on every read, so
				// each read returns a separate range object.
				return new ContentRange(new ContentPosition(this, null, 0, PositionAnchor.StartOfStory), new ContentPosition(this, null, 0, PositionAnchor.EndOfStory));
			}
		}

		protected override void OnDescendantChanged(DocumentObject changedDescendant)
		{
			base.OnDescendantChanged(changedDescendant);
			this.contentCache = null;
		}

		/// <summary>
		/// The target must be a Story, since it is cast; its elements are replaced with what acls
		/// returns for the target and clone context.
		/// </summary>
		internal override void CopyStoryState(DocumentObject target, CloneContext context)
		{
			if (elements != null)
			{
				((Story)target).elements = elements.acls(target, context);
			}
		}

		public override string ToString()
		{
			return GetType().Name;
		}

		private ElementCollection elements;

		private ElementSpan contentCache;
	}
}
