using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// An element that holds child elements; the given types limit what the collection accepts.
    /// </summary>
    [ComVisible(true)]
    public abstract class CompositeElement : Element
    {
        private ElementCollection _elements;

        internal CompositeElement(HashSet<Type> supportedElements)
        {
            _elements = new ElementCollection(this, supportedElements);
        }

        /// <summary>
        /// Gets the child elements.
        /// </summary>
        public ElementCollection Elements => _elements;

        internal System.Collections.ObjectModel.ReadOnlyCollection<T> PerformGammaSearch<T>(HashSet<Type> supportedElements) where T : Element
        {
            return new System.Collections.ObjectModel.ReadOnlyCollection<T>(_elements.Where(e => supportedElements.Contains(e.GetType())).OfType<T>().ToList());
        }

        /// <summary>
        /// The elements below this one that match, depth first in document order.
        /// </summary>
        internal IEnumerable<Element> Descendants(Func<Element, bool> predicate)
        {
            foreach (Element element in _elements)
            {
                if (predicate(element))
                    yield return element;
                if (element is CompositeElement composite)
                {
                    foreach (Element descendant in composite.Descendants(predicate))
                        yield return descendant;
                }
            }
        }

        /// <summary>
        /// Splits element after child: the children that follow child move, in order, into
        /// rightPart, a copy of element without children. The caller places rightPart.
        /// </summary>
        internal static void SplitAfter<T>(T element, out T rightPart, Element child) where T : CompositeElement
        {
            rightPart = EmptyCopy(element);
            int index = element.Elements.IndexOf(child);
            while (element.Elements.Count > index + 1)
            {
                Element moved = element.Elements[index + 1];
                element.Elements.RemoveAt(index + 1);
                rightPart.Elements.Add(moved);
            }
        }

        /// <summary>
        /// Splits element before child: the children that precede child move, in order, into
        /// leftPart, a copy of element without children. The caller places leftPart.
        /// </summary>
        internal static void SplitBefore<T>(out T leftPart, T element, Element child) where T : CompositeElement
        {
            leftPart = EmptyCopy(element);
            while (element.Elements[0] != child)
            {
                Element moved = element.Elements[0];
                element.Elements.RemoveAt(0);
                leftPart.Elements.Add(moved);
            }
        }

        private static T EmptyCopy<T>(T element) where T : CompositeElement
        {
            T copy = (T)element.Clone();
            while (copy.Elements.Count > 0)
                copy.Elements.RemoveAt(0);
            return copy;
        }

        internal override void OnCloned(DocumentObject clone, CloneContext context)
        {
            base.OnCloned(clone, context);
            ((CompositeElement)clone)._elements = _elements.CloneWithOwner(clone, context);
        }
    }

    /// <summary>
    /// A group of sub-properties (borders, padding, fonts) held by a format under one key.
    /// </summary>
    [ComVisible(true)]
    public abstract class CompositeFormatPropertyObject : DocumentObject
    {
        /// <summary>
        /// The key under which the owning format holds this object.
        /// </summary>
        internal abstract FormatOverride GetPropertyDefinitions();
    }
}
