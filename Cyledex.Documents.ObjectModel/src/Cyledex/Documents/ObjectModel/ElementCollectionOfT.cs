using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Cyledex.Documents.ObjectModel
{
	/// <summary>
	/// Represents a collection of <see cref="Element"/>s and provides automatic notification of collection based changes.
	/// </summary>
	[SuppressMessage("ReSharper", "CheckNamespace")]
	public class ElementCollection<T> : DocumentObjectCollection<T> where T : Element
	{
		/// <summary>
		/// Null means any element type may be added.
		/// </summary>
		private HashSet<Type> allowedTypes;

		internal ElementCollection(DocumentObject parent)
			: base(parent)
		{
		}

		internal ElementCollection(DocumentObject parent, HashSet<Type> allowedTypes)
			: base(parent)
		{
			this.allowedTypes = allowedTypes;
		}

		internal HashSet<Type> GetAllowedTypes()
		{
			return allowedTypes;
		}

		/// <summary>
		/// Checks that only allowed element types are added and raises the collection changed notification.
		/// </summary>
		/// <param name="e">A <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> that contains the event data.</param>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// Runs on every change that brings in new items, including replacements; removals
			// carry no new items and pass through.
			if (allowedTypes != null && e.NewItems != null)
			{
				foreach (Element te in e.NewItems)
				{
					// Compares exact runtime types, so a subclass of an allowed type is refused
					// unless listed itself.
					if (!allowedTypes.Contains(te.GetType()))
						throw new Exception(string.Format(
							"Cannot add element of type {0} to the collection of the owner object of type {1}! Only {2} are allowed!",
							te.GetType().Name,
							GetOwner().GetType().Name, string.Join(" or ", allowedTypes.Select(t => t.Name).ToArray())));
				}
			}

			// Listeners are notified only after every new item passed the check; a refused item
			// throws first.
			base.OnCollectionChanged(e);
		}
	}
}
