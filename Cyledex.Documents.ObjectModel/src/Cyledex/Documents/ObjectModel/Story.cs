using System;
using System.Collections.Generic;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Base for containers of elements. supportedElements limits which element types the collection
	/// accepts.
	/// </summary>
	public abstract class Story : DocumentObject
	{
        private ElementCollection elements;

        private Range range = null;

		public Story(HashSet<Type> supportedElements)
			: base()
		{
            elements = new ElementCollection(this, supportedElements);
        }

		/// <summary>
		/// Gets the story elements.
		/// </summary>
		public ElementCollection Elements
        {
            get { return elements; }
        }

		/// <summary>
		/// Gets the range object that holds information about the text and elements in the document story.
		/// </summary>
		public Range Range
        {
            get
            {
                // Built lazily and cached until a descendant changes.
                if (range == null)
                    range = new Range(this);

                return range;
            }
		}

		protected override void OnDescendantChanged(DocumentObject changedDescendant)
		{
			base.OnDescendantChanged(changedDescendant);

			// Any change below the story drops the cached range, so the next read reflects the
			// current elements.
			range = null;
		}

		internal override void OnCreateCopy(DocumentObject target, CloneContext options)
		{
			// The target gets its own copies of the elements, parented to the target.
			if (elements != null)
			{
				((Story)target).elements = elements.CloneElements(target, options);
			}
		}
    }
}
