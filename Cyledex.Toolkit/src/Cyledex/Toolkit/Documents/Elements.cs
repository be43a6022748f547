/*
 * Defines the element tree of a document and the collections that hold it. Each Element keeps
 * direct links to its previous and next siblings, and ElementCollection rewrites those links on
 * every change notification, after its base classes have run the type check and owner attachment;
 * the traversal methods then walk those links together with ParentElement. FindPrevious and
 * FindNext share one scheme: search inside the start element, climb one ancestor at a time
 * searching only the siblings beyond the branch already covered, then scan the top element's own
 * siblings, with three callbacks deciding match, skip and abort. EngineSettings separately
 * resolves which EMF generator applies.
 */
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Charts;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
	/// Represents the common base class for all elements in a document.
	/// </summary>
    [ComVisible(true)]
    public abstract class Element : DocumentObject
    {
        /// <summary>
        /// Sibling links within the owning collection, null at either end of the list or when the
        /// element is in no collection. Only ElementCollection.OnCollectionChanged and the setters
        /// below keep them in step with list order.
        /// </summary>
        private Element m_prev;
        private Element m_next;
        private string m_id;
        /// <summary>
        /// Starts at -1 until SetCachedIndex stores a value; nothing in this class recomputes it
        /// when the element moves.
        /// </summary>
        private int m_wordprocessingmlDisplayedTableRowIndex = -1;

        /// <summary>
        /// Creates a new <see cref="Element"/> instance.
        /// </summary>
        protected Element()
            : base()
        { }

        /// <summary>
        /// Gets the parent element of this instance.
        /// </summary>
        public CompositeElement ParentElement
        {
            // Null when the parent object is not a CompositeElement, for example when the element
            // sits directly in a Story's collection, which is where the upward walks below stop.
            get { return GetParentObject() as CompositeElement; }
        }

        internal Element GetPreviousSibling()
        {
            return m_prev;
        }

        internal void SetPreviousSibling(Element value)
        {
            m_prev = value;
        }

        internal Element GetNextSibling()
        {
            return m_next;
        }

        internal void SetNextSibling(Element value)
        {
            m_next = value;
        }

        /// <summary>
        /// Gets the content range of the element.
        /// </summary>
        public ContentRange ElementRange
        {
            get
            {
                // Spans the whole element from its start to its end, with no story and zero
                // offsets; a new range is built on every read.
                return new ContentRange(
                    new ContentPosition(null, this, 0, ContentPositionKind.StartOfElement),
                    new ContentPosition(null, this, 0, ContentPositionKind.EndOfElement));
            }
        }

        internal string GetLabel()
        {
            return m_id;
        }

        internal void SetLabel(string value)
        {
            m_id = value;
        }

        internal int GetCachedIndex()
        {
            return m_wordprocessingmlDisplayedTableRowIndex;
        }

        internal void SetCachedIndex(int value)
        {
            m_wordprocessingmlDisplayedTableRowIndex = value;
        }

        /// <summary>
        /// Pre-order step: the first child if there is one, else the next sibling, else the next
        /// sibling of the nearest ancestor that has one. Example: for the last run of a paragraph P
        /// followed by paragraph Q, it returns Q; at the end of the top-level list it returns null.
        /// </summary>
        internal Element GetNextInDocumentOrder()
        {
            if (this is CompositeElement && ((CompositeElement)this).Elements.Count > 0)
                return ((CompositeElement)this).Elements[0];

            if (m_next != null)
                return m_next;

            Element parent = ParentElement;
            while (parent != null && parent.m_next == null)
                parent = parent.ParentElement;

            return parent == null ? null : parent.m_next;
        }

        /// <summary>
        /// Same as GetNextInDocumentOrder, but it never descends, so this element's own subtree is
        /// skipped.
        /// </summary>
        internal Element GetNextSiblingInAncestors()
        {
            if (m_next != null)
                return m_next;

            Element parent = ParentElement;
            while (parent != null && parent.m_next == null)
                parent = parent.ParentElement;

            return parent == null ? null : parent.m_next;
        }

        /// <summary>
        /// Inverse of the pre-order step: the deepest last descendant of the previous sibling, the
        /// previous sibling itself when it has no children, or else the parent (null at the top).
        /// The Count checks guard GetLastElement, which throws on an empty collection.
        /// </summary>
        internal Element GetPreviousInDocumentOrder()
        {
            if (m_prev != null)
            {
                var prevComposite = m_prev as CompositeElement;
                if (prevComposite != null && prevComposite.Elements.Count > 0)
                {
                    var last = prevComposite.Elements.GetLastElement();
                    prevComposite = last as CompositeElement;
                    while (prevComposite != null && prevComposite.Elements.Count > 0)
                    {
                        last = prevComposite.Elements.GetLastElement();
                        prevComposite = last as CompositeElement;
                    }

                    return last;
                }

                return m_prev;
            }

            return ParentElement;
        }

        internal Element FindPrevious(CompositeElement stopAtParent,
            Func<Element, bool> elemInParentFilter, Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter)
        {
            return FindPreviousCore(this, stopAtParent, elemInParentFilter, stopIterationFilter, processTopParentFilter);
        }

        internal Element FindPrevious(Func<Element, bool> elemInParentFilter, Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter)
        {
            return FindPreviousCore(this, null, elemInParentFilter, stopIterationFilter, processTopParentFilter);
        }

        internal Element FindPrevious(Func<Element, bool> elemInParentFilter, Func<Element, bool> stopIterationFilter)
        {
            return FindPreviousCore(this, null, elemInParentFilter, stopIterationFilter, null);
        }

        internal Element FindPrevious(Func<Element, bool> elemInParentFilter)
        {
            return FindPreviousCore(this, null, elemInParentFilter, null, null);
        }

        /// <summary>
        /// Each loop pass searches the current ancestor and then climbs, so stopAt is the branch
        /// just searched and only its earlier siblings are visited on the next pass. The start
        /// element itself is tested first, so a start element that matches is its own result.
        /// Climbing stops at stopAtParent, which returns null, or at an element with no
        /// ParentElement, whose previous siblings are then searched in turn. Example: starting at
        /// run R2 in top-level paragraph P = [R1, R2], with P preceded by Q, the order is R2, P,
        /// R1, then Q and Q's children from last to first.
        /// </summary>
        private Element FindPreviousCore(Element expl, CompositeElement stopAtParent, Func<Element, bool> elemInParentFilter,
            Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter)
        {
            Element stopAt = null;
            while (true)
            {
                Element found;
                if (!SearchPreviousIn(expl, stopAt, elemInParentFilter, stopIterationFilter, processTopParentFilter, out found))
                    return found;

                if (stopAtParent == expl)
                    return null;

                if (expl.ParentElement == null)
                    break;

                stopAt = expl;
                expl = expl.ParentElement;
            }

            Element result;
            for (Element current = expl.GetPreviousSibling(); current != null; current = current.GetPreviousSibling())
            {
                if (!SearchPreviousIn(current, null, elemInParentFilter, stopIterationFilter, processTopParentFilter, out result))
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Returns false to end the whole search, with found holding the match, or null when
        /// stopIterationFilter fired; returns true to keep going. With stopAt null,
        /// processTopParentFilter can skip a subtree without ending the search. With stopAt set,
        /// the element is an ancestor that is already partly searched, so only its children before
        /// stopAt are visited, from last to first.
        /// </summary>
        private bool SearchPreviousIn(Element current, Element stopAt, Func<Element, bool> elemInParentFilter,
            Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter, out Element found)
        {
            if (elemInParentFilter(current))
            {
                found = current;
                return false;
            }

            if (stopAt == null && processTopParentFilter != null && processTopParentFilter.Invoke(current))
            {
                found = null;
                return true;
            }

            if (stopIterationFilter != null && stopIterationFilter.Invoke(current))
            {
                found = null;
                return false;
            }

            var currentParent = current as CompositeElement;
            if (currentParent != null && currentParent.Elements.Count > 0)
            {
                var childElem = stopAt != null ? stopAt.GetPreviousSibling() : currentParent.Elements[currentParent.Elements.Count - 1];
                while (childElem != null)
                {
                    if (!SearchPreviousIn(childElem, null, elemInParentFilter, stopIterationFilter, processTopParentFilter, out found))
                        return false;

                    childElem = childElem.GetPreviousSibling();
                }
            }

            found = null;
            return true;
        }

        internal Element FindNext(CompositeElement stopAtParent,
            Func<Element, bool> elemInParentFilter, Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter)
        {
            return FindNextCore(this, stopAtParent, elemInParentFilter, stopIterationFilter, processTopParentFilter);
        }

        internal Element FindNext(Func<Element, bool> elemInParentFilter, Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter)
        {
            return FindNextCore(this, null, elemInParentFilter, stopIterationFilter, processTopParentFilter);
        }

        internal Element FindNext(Func<Element, bool> elemInParentFilter, Func<Element, bool> stopIterationFilter)
        {
            return FindNextCore(this, null, elemInParentFilter, stopIterationFilter, null);
        }

        internal Element FindNext(Func<Element, bool> elemInParentFilter)
        {
            return FindNextCore(this, null, elemInParentFilter, null, null);
        }

        /// <summary>
        /// Forward counterpart of FindPreviousCore, with the same climb and stop rules. Children
        /// are visited from first to last, starting after stopAt on each ancestor, and the final
        /// scan runs over the top element's following siblings. Each ancestor is still tested
        /// against elemInParentFilter when the climb reaches it.
        /// </summary>
        private Element FindNextCore(Element expl, CompositeElement stopAtParent, Func<Element, bool> elemInParentFilter,
            Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter)
        {
            Element stopAt = null;
            while (true)
            {
                Element found;
                if (!SearchNextIn(expl, stopAt, elemInParentFilter, stopIterationFilter, processTopParentFilter, out found))
                    return found;

                if (found != null)
                    return found;

                if (stopAtParent == expl)
                    return null;

                if (expl.ParentElement == null)
                    break;

                stopAt = expl;
                expl = expl.ParentElement;
            }

            Element result;
            for (Element current = expl.GetNextSibling(); current != null; current = current.GetNextSibling())
            {
                if (!SearchNextIn(current, null, elemInParentFilter, stopIterationFilter, processTopParentFilter, out result))
                    return result;
            }

            return null;
        }

        /// <summary>
        /// Same return contract and callback order as SearchPreviousIn, but it walks children from
        /// the first one, or from the sibling after stopAt.
        /// </summary>
        private bool SearchNextIn(Element current, Element stopAt, Func<Element, bool> elemInParentFilter,
            Func<Element, bool> stopIterationFilter, Func<Element, bool> processTopParentFilter, out Element found)
        {
            if (elemInParentFilter(current))
            {
                found = current;
                return false;
            }

            if (stopAt == null && processTopParentFilter != null && processTopParentFilter.Invoke(current))
            {
                found = null;
                return true;
            }

            if (stopIterationFilter != null && stopIterationFilter.Invoke(current))
            {
                found = null;
                return false;
            }

            var currentParent = current as CompositeElement;
            if (currentParent != null && currentParent.Elements.Count > 0)
            {
                var childElem = stopAt != null ? stopAt.GetNextSibling() : currentParent.Elements[0];
                while (childElem != null)
                {
                    if (!SearchNextIn(childElem, null, elemInParentFilter, stopIterationFilter, processTopParentFilter, out found))
                        return false;

                    childElem = childElem.GetNextSibling();
                }
            }

            found = null;
            return true;
        }

        /// <summary>
        /// Nearest common ancestor-or-self: walks up from e1 and returns the first element that
        /// contains e2 or is e2. Example: two runs in one paragraph give that paragraph, and e1
        /// being an ancestor of e2 gives e1. Elements under different top-level elements give null,
        /// since ParentElement ends there.
        /// </summary>
        internal static Element FindContainingElement(Element e1, Element e2)
        {
            for (var parentElem1 = e1; parentElem1 != null; parentElem1 = parentElem1.ParentElement)
            {
                if (parentElem1.IsAncestorOrSelfOf(e2))
                    return parentElem1;
            }

            return null;
        }

        /// <summary>
        /// Walks DocumentObject parents, which, unlike ParentElement, continue into a Story, and
        /// returns the child collection of the first parent that contains tableCell. A containing
        /// object that is neither a Story nor a CompositeElement makes it throw; when no object
        /// contains tableCell it returns null.
        /// </summary>
        internal static ElementCollection GetContainingCollection(Element referenceElement, Element tableCell)
        {
            for (DocumentObject parent = referenceElement; parent != null; parent = parent.GetParentObject())
            {
                if (parent.IsAncestorOrSelfOf(tableCell))
                {
                    var parentOfReferenceElement = parent as Story;
                    if (parentOfReferenceElement != null)
                        return parentOfReferenceElement.Elements;

                    var compParent = parent as CompositeElement;
                    if (compParent != null)
                        return compParent.Elements;

                    throw new Exception(String.Format("Cannot handle document part of type {0}", parent.GetType()));
                }
            }

            return null;
        }

        /// <summary>
        /// Determines the order of two DOM elements.
        /// </summary>
        /// <param name="element1">First DOM element</param>
        /// <param name="element2">Second DOM element</param>
        /// <returns><see cref="ElementDomPositionComparisonResult"/> value indicating the order of the specified elements</returns>
        public static ElementDomPositionComparisonResult CompareElementDomPositions(Element element1, Element element2)
        {
            if (element1 == null)
                throw new ArgumentNullException("element1");
            if (element2 == null)
                throw new ArgumentNullException("element2");

            // For each ancestor-or-self p1 of element1, from the bottom up, it looks for the
            // ancestor-or-self p2 of element2 that sits in the same list, and their indexes in
            // that list decide the order. Equal indexes mean p1 and p2 are one element, so one
            // input is the other or contains it. Example: element1 is a run at index 0 in
            // paragraph P, which is at index 2 of a story, and element2 is paragraph Q at index 5.
            // The run's list holds no ancestor of Q, but P and Q share the story list, and 2 < 5
            // gives FirstElementIsBeforeSecondElement.
            for (Element p1 = element1; p1 != null; p1 = p1.ParentElement)
            {
                Element p2 = element2;
                for (; p2 != null; p2 = p2.ParentElement)
                {
                    // If an element on either chain has no parent list, this throws rather than
                    // reporting that the elements are not in the same tree.
                    if (p2.GetParentList() == null || p1.GetParentList() == null)
                        throw new Exception("Unexpected error");

                    if (p2.GetParentList() == p1.GetParentList())
                        break;

                    // Reaching element2's top without finding a shared list means there is no
                    // match at p1's level, so p1 climbs one step.
                    if (p2.ParentElement == null)
                    {
                        p2 = null;
                        break;
                    }
                }

                if (p2 != null)
                {
                    int index1 = p1.GetParentList().IndexOf(p1);
                    int index2 = p2.GetParentList().IndexOf(p2);

                    if (index1 < index2)
                        return ElementDomPositionComparisonResult.FirstElementIsBeforeSecondElement;
                    if (index1 > index2)
                        return ElementDomPositionComparisonResult.FirstElementIsAfterSecondElement;

                    if (element1 == element2)
                        return ElementDomPositionComparisonResult.FirstElementIsSameAsSecondElement;
                    return p1 == element1
                        ? ElementDomPositionComparisonResult.FirstElementIsAncestorOfSecondElement
                        : ElementDomPositionComparisonResult.FirstElementIsDescendentOfSecondElement;
                }

                if (p1.ParentElement == null)
                {
                    p1 = null;
                    break;
                }
            }

            return ElementDomPositionComparisonResult.ElementsNotPartOfSameDomTree;
        }

        /// <summary>
        /// Returns a deep copy of this instance.
        /// </summary>
        public new Element Clone()
        {
            return (Element)base.Clone();
        }

        /// <summary>
        /// Called with (null, null) on each removed element so that it no longer points into its
        /// old list.
        /// </summary>
        internal void SetSiblings(Element prev, Element next)
        {
            m_prev = prev;
            m_next = next;
        }

        /// <summary>
        /// Returns the Section this element belongs to.
        /// </summary>
        public Section GetSection()
        {
            // Outside a document there is no section, so this returns null.
            if (OwnerDocument == null)
                return null;

            // Searches backwards, starting with this element itself, for the nearest SectionBreak;
            // when there is none, the element belongs to the first section.
            var sectionBreak = (SectionBreak)FindPrevious(x => x is SectionBreak);
            return sectionBreak == null
                ? OwnerDocument.Sections[0]
                : sectionBreak.Section;
        }

        internal string GetPlainText()
        {
            var stringBuilder = new StringBuilder();
            AppendPlainText(stringBuilder);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Concatenates Text and ChartText values in tree order, descending into composite children
        /// and into a Shape's content elements; any other element adds nothing. No separators are
        /// inserted between paragraphs.
        /// </summary>
        private void AppendPlainText(StringBuilder stringBuilder)
        {
            if (this is Text)
            {
                stringBuilder.Append(((Text)this).Value);
                return;
            }

            if (this is CompositeElement)
            {
                foreach (var item in ((CompositeElement)this).Elements)
                {
                    item.AppendPlainText(stringBuilder);
                }
                return;
            }

            if (this is Shape)
            {
                var text = (Shape)this;
                if (text.Content != null && text.Content.Elements != null)
                {
                    foreach (var item in text.Content.Elements)
                    {
                        item.AppendPlainText(stringBuilder);
                    }
                    return;
                }
            }

            if (this is ChartText)
            {
                stringBuilder.Append(((ChartText)this).Value);
                return;
            }
        }

        /// <summary>
        /// Returns a string that represents the element.
        /// </summary>
        /// <returns>A string that represents the element.</returns>
        public override string ToString()
        {
            // Returns only the runtime type name, with no content.
            return GetType().Name;
        }
    }

    /// <summary>
    /// Represents the common base class for collections of <see cref="Element" /> objects.
	/// This is an untyped generic collection.
    /// </summary>
    [ComVisible(true)]
    public class ElementCollection : ElementCollection<Element>
    {
        internal ElementCollection(DocumentObject owner)
            : base(owner)
        { }

        internal ElementCollection(DocumentObject owner, HashSet<Type> allowedTypes)
            : base(owner, allowedTypes)
        { }

        /// <summary>
        /// Throws on an empty collection instead of returning null, so callers check Count first.
        /// </summary>
        internal Element GetFirstElement()
        {
            if (Count == 0)
                throw new Exception("Cannot get first item. Collection is empty.");

            return this[0];
        }

        internal Element GetLastElement()
        {
            if (Count == 0)
                throw new Exception("Cannot get last item. Collection is empty.");

            return this[Count - 1];
        }

        /// <summary>
        /// Gets the content range the elements.
        /// </summary>
        public ContentRange ContentRange
        {
            get
            {
                // A composite owner gets a range over its content and a Story owner gets its whole
                // story; any other owner, or no owner, throws.
                if (GetOwner() == null)
                    throw new Exception("Cannot return content range for elements collection which does not have a parent");

                var owner = GetOwner();
                var rangeParent = owner as CompositeElement;
                if (rangeParent != null)
                    return new ContentRange(
                        new ContentPosition(null, rangeParent, 0, ContentPositionKind.StartOfElementContent),
                        new ContentPosition(null, rangeParent, 0, ContentPositionKind.EndOfElementContent));

                var story = owner as Story;
                if (story != null)
                    return new ContentRange(
                        new ContentPosition(story, null, 0, ContentPositionKind.StartOfStory),
                        new ContentPosition(story, null, 0, ContentPositionKind.EndOfStory));

                throw new Exception(String.Format("Range of range parent {0} is not supported", GetOwner().GetType()));
            }
        }

        /// <summary>
        /// Called when the collection changes.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // This call runs first, so the allowed-type check and owner attachment happen before
            // sibling links are rewritten. The handler relies on the list already reflecting the
            // change: new items sit at NewStartingIndex, removed ones are gone, and Count is the
            // count after the change.
            base.OnCollectionChanged(e);

            if (e.NewItems != null)
            {
                // Links the neighbour before the insertion point to the first new item, sets each
                // new item's links from its current neighbours, then points the item after the
                // block back at the last new item. Example: [A, B] with X inserted at 1 becomes
                // [A, X, B], giving A.next = X, X.prev = A, X.next = B, then B.prev = X.
                var insertIndex = e.NewStartingIndex;
                if (insertIndex > 0)
                    this[insertIndex - 1].SetNextSibling(this[insertIndex]);

                for (int txCtx = 0; txCtx < e.NewItems.Count; txCtx++)
                {
                    if (insertIndex > 0)
                        this[insertIndex].SetPreviousSibling(this[insertIndex - 1]);
                    else
                        this[insertIndex].SetPreviousSibling(null);

                    if (insertIndex < Count - 1)
                        this[insertIndex].SetNextSibling(this[insertIndex + 1]);
                    else
                        this[insertIndex].SetNextSibling(null);

                    insertIndex++;
                }

                if (insertIndex < Count)
                    this[insertIndex].SetPreviousSibling(this[insertIndex - 1]);
            }

            if (e.OldItems != null)
            {
                // Joins the items now on either side of the gap. Example: removing X at 1 from [A,
                // X, B] leaves Count 2, so A.next = B and B.prev = A. Removal at index 0 only
                // clears the new first item's prev, and removal at the end (index equal to the new
                // Count) only clears the new last item's next. An emptied list needs no relinking.
                var removeIndex = e.OldStartingIndex;
                if (Count > 0)
                {
                    if (removeIndex == 0)
                        this[removeIndex].SetPreviousSibling(null);
                    else if (removeIndex == Count)
                        this[removeIndex - 1].SetNextSibling(null);
                    else
                    {
                        this[removeIndex - 1].SetNextSibling(this[removeIndex]);
                        this[removeIndex].SetPreviousSibling(this[removeIndex - 1]);
                    }
                }

                // Each removed element is unlinked and, unless the owner document's GetFlag
                // returns true, reported to that document with its former index, counted from
                // OldStartingIndex. This needs an owner whose OwnerDocument is set.
                for (int txCtx = 0; txCtx < e.OldItems.Count; txCtx++)
                {
                    ((Element)e.OldItems[txCtx]).SetSiblings(null, null);
                    if (!GetOwnerDocument().GetFlag())
                        GetOwnerDocument().RaiseElementCollectionChanged(this, (Element)e.OldItems[txCtx], e.OldStartingIndex + txCtx);
                }
            }
        }

        /// <summary>
        /// Builds a collection for the new owner p that shares this collection's allowed-type set,
        /// and deep-clones each element through CloneInternal. Each Add raises the change handling,
        /// so the clones are attached to p and linked as siblings.
        /// </summary>
        internal ElementCollection CloneWithOwner(DocumentObject p, CloneContext options)
        {
            var ret = new ElementCollection(p, GetAllowedTypes());
            for (int txCtx = 0; txCtx < Count; txCtx++)
            {
                ret.Add((Element)this[txCtx].CloneInternal(options));
            }

            return ret;
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="Element" /> objects.
	/// This is a generic collection.
    /// </summary>
    /// <typeparam name="T">Allowed Element types</typeparam>
    [ComVisible(true)]
    public class ElementCollection<T> : DocumentObjectCollection<T>
        where T : Element
    {
        /// <summary>
        /// Null accepts any T; otherwise each added element's exact runtime type must be in the
        /// set, so subclasses of a listed type are rejected.
        /// </summary>
        private HashSet<Type> allowedTypes = null;

        internal ElementCollection(DocumentObject owner)
            : base(owner)
        { }

        internal ElementCollection(DocumentObject owner, HashSet<Type> allowedTypes)
            : base(owner)
        {
            this.allowedTypes = allowedTypes;
        }

        internal HashSet<Type> GetAllowedTypes()
        {
            return allowedTypes;
        }

        /// <summary>
        /// Called when the collection changes.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Runs before the base handling, so a rejected element throws before it is attached to
            // the owner or linked to siblings.
            if (allowedTypes != null && e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    var elem = (Element)item;
                    if (!allowedTypes.Contains(elem.GetType()))
                        throw new Exception(String.Format("Element type {0} is not allowed in {1} elements collection. This type of element collection can only have the following elements types: {2}.", elem.GetType().Name,
                            GetOwner().GetType().Name, String.Join("|", allowedTypes.Select(t => t.Name).ToArray())));
                }
            }

            base.OnCollectionChanged(e);
        }
    }

    /// <summary>
    /// Provides settings to configure the engine.
    /// </summary>
    [ComVisible(true)]
    public class EngineSettings
    {
        /// <summary>
        /// Represents the default builtin generator for Enhanced Metafiles (EMF).
        /// </summary>
        private static readonly EmfImageGenerator BuiltinEmfImageGenerator = Documents.EmfImageGenerator.CyledexGenerator;

        /// <summary>
        /// Gets or sets the generator used to generate Enhanced Metafiles (EMF).
        /// </summary>
        public static EmfImageGenerator DefaultEmfImageGenerator { get; set; }

        /// <summary>
        /// Gets or sets the generator used to generate Enhanced Metafiles (EMF) for this instance.
        /// </summary>
        public EmfImageGenerator EmfImageGenerator { get; set; }

        internal EngineSettings()
        {
        }

        internal EmfImageGenerator ResolveEmfImageGenerator()
        {
            // Resolution order is this instance's generator, then the static
            // DefaultEmfImageGenerator, then the built-in one; EmfImageGenerator.Default at either
            // of the first two levels means not set, so the next level applies.
            if (this.EmfImageGenerator != EmfImageGenerator.Default)
                return this.EmfImageGenerator;

            if (DefaultEmfImageGenerator != EmfImageGenerator.Default)
                return DefaultEmfImageGenerator;

            return BuiltinEmfImageGenerator;
        }
    }
}
