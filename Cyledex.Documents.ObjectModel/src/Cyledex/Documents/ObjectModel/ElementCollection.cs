/*
 * Deep-copies a collection of elements under a new owner, cloning each child through a shared
 * context and keeping the source's allowed-type restriction.
 */
using System;
using System.Collections.Generic;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Represents a collection of <see cref="Element"/>.
	/// </summary>
	public class ElementCollection : ElementCollection<Element>
	{
		internal ElementCollection(DocumentObject parent)
			: base(parent)
		{
		}

		internal ElementCollection(DocumentObject parent, HashSet<Type> allowedTypes)
			: base(parent, allowedTypes)
		{
		}

		#region internal methods

		internal ElementCollection CloneElements(DocumentObject parent, CloneContext ctx)
		{
			// The clone holds the same allowed-type set instance, so it rejects the same element
			// types as the source.
			ElementCollection clone = new ElementCollection(parent, GetAllowedTypes());
			// Children are cloned in their original order.
			for (int i = 0; i < base.Count; ++i)
				clone.Add((Element)base[i].CloneWithContext(ctx));
			return clone;
		}

		#endregion
	}
}
