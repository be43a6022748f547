using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// An abstract class implement by all classes that can have any number of <see cref="Element"/>-derived objects within themself.
	/// </summary>
	/// <remarks>
	/// See <see cref="Paragraph"/> or <see cref="Element"/> for details and examples how to add document elements.
	/// </remarks>
	[ComVisible(true)]
	public abstract class Story : DocumentObject
	{
		/// <summary>
		/// Built once in the constructor and handed the allowed element types, which the collection
		/// enforces.
		/// </summary>
		ElementCollection elements;
		ElementRange contentRangeInfo;

		/// <summary>
		/// Serves for internal purposes only and should not be used at all ever!
		/// </summary>
		public Story(HashSet<Type> supportedElements)
		{
			elements = new ElementCollection(this, supportedElements);
		}

		/// <summary>
		/// Gets all of the elements of <see cref="Story"/> object.
		/// </summary>
		public ElementCollection Elements
		{
			get { return elements; }
		}

		/// <summary>
		/// Built lazily and kept until a descendant changes, so repeated reads reuse one range.
		/// </summary>
		internal ElementRange GetContentCache()
		{
			if(this.contentRangeInfo == null)
			{
				this.contentRangeInfo = new ElementRange(this);
			}

			return this.contentRangeInfo;
		}

		/// <summary>
		/// Gets a <see cref="ContentRange"/> which represents the entire story.
		/// </summary>
		/// <value>The content range.</value>
		public ContentRange ContentRange
		{
			get
			{
				// Both ends are anchors rather than fixed offsets, so the range still covers the
				// whole story after later edits.
				return new ContentRange(
					new ContentPosition(this, null, 0, ContentPositionKind.StartOfStory),
					new ContentPosition(this, null, 0, ContentPositionKind.EndOfStory));
			}
		}

		protected override void OnDescendantChanged(DocumentObject changedDescendant)
		{
			base.OnDescendantChanged(changedDescendant);
			// Any change below this story makes the cached range stale; dropping it forces a
			// rebuild on the next read.
			this.contentRangeInfo = null;
		}

		
		/// <summary>
		/// Serves for internal purposes only and should not be used ever!
		/// </summary>
		internal override void OnCloned(DocumentObject b, CloneContext c)
		{
			// The clone gets its own copy of the elements, owned by the clone, so edits to one
			// story never show in the other.
			if(this.elements != null)
			{
				((Story)b).elements = this.elements.CloneWithOwner(b, c);
			}
		}
		
		public override string ToString()
		{
			return GetType().Name;
		}
	}
}
