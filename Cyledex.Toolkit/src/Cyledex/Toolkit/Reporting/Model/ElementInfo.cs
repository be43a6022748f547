using System;
using System.Collections.Generic;

namespace Cyledex.Toolkit.Reporting.Model
{
    /// <summary>
    /// Read-optimized simple identification of an element in a statically modified template used to compile
    /// report templates.
    /// </summary>
    internal class ElementInfo : IElementContainerInfo
    {
        /// <summary>
        /// Stays null until the first child is added, so leaf infos allocate no list.
        /// </summary>
        private List<ElementInfo> _elements;

        private ElementInfo(string id, ElementInfo[] elements)
        {
            Id = id;

            // A null array from Get leaves the list unallocated. An empty array allocates an empty
            // list, and HasElements then reports false.
            if (elements != null)
            {
                AddElements(elements);
            }
        }

        public static ElementInfo Get(string id)
        {
            return new ElementInfo(id, null);
        }

        /// <summary>
        /// Gets the unique identifier of an element.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets a read-only collection containing the child elements of an element.
        /// </summary>
        public IList<ElementInfo> Elements => _elements ?? (IList<ElementInfo>)Array.Empty<ElementInfo>();

        /// <summary>
        /// Checks if an element has a nonempty collection of child elements.
        /// </summary>
        public bool HasElements => _elements != null && _elements?.Count > 0;

        public void AddElement(ElementInfo element)
        {
            if (_elements == null)
            {
                _elements = new List<ElementInfo>();
            }

            _elements.Add(element);
        }

        public void AddElements(IEnumerable<ElementInfo> elements)
        {
            if (_elements == null)
            {
                _elements = new List<ElementInfo>();
            }

            _elements.AddRange(elements);
        }

        /// <summary>
        /// Returns a new info with the same Id and only the given children. This instance's own
        /// children are not carried over and it is left unchanged.
        /// </summary>
        public ElementInfo WithChildren(params ElementInfo[] children) => new ElementInfo(Id, children);
    }
}
