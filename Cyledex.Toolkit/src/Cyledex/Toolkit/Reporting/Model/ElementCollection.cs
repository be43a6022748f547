using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// A base class for collections of <see cref="Element"/>s.
    /// </summary>
    [ComVisible(true)]
    public class ElementCollection : ModelObjectCollection<Element>
	{
		internal ElementCollection(ModelObject parent) : base(parent) {}

		/// <summary>
		/// Enumerates through the elements in the collection and yields them in a structural order:
		/// each element is followed by its descendant elements.
		/// </summary>
		public IEnumerable<Element> GetDescendantElementsInStructuralOrder()
		{
			// Depth-first pre-order traversal. A composite element is followed by all of its
			// descendants before its next sibling, e.g. [A(B, C), D] yields A, B, C, D.
			foreach (var ecma in this)
			{
				yield return ecma;

				if (ecma is CompositeElement containerElement)
				{
					foreach (var child in containerElement.GetDescendantElements())
					{
						yield return child;
					}
				}
			}
		}
	}
}
