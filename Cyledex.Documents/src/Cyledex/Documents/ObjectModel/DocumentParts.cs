using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;

// Written for this build: the members of Document that its file calls and does not hold (Append and
// the list labels are Cyledex.Documents.ObjectModel's, in its Document.AppendAndListNumbering.cs). The section list is rebuilt from the
// initial section and the body's section breaks: Cyledex.Documents.ObjectModel's AddSection, InsertSectionBreak and
// RemoveSectionBreak keep a section list of their own, which Cyledex.Documents' Document does not hold.
namespace Cyledex.Documents.ObjectModel
{
    public partial class Document
    {
        /// <summary>
        /// Whether the document's glossary holds table-of-contents building blocks (set by the
        /// importer).
        /// </summary>
        internal bool ContainsTocElements { get; set; }

        /// <summary>
        /// Makes the document the owner of itself, so every object added under it finds it.
        /// </summary>
        private static void InitializeProperties(Document document)
        {
            document.SetOwnerDocument(document);
        }

        /// <summary>
        /// Rebuilds <see cref="Sections"/>: the initial section, then the section of each section
        /// break in the body, in body order.
        /// </summary>
        private void RefreshSections()
        {
            var sections = new SectionView(this);
            if (InitialSection != null)
                sections.Add(InitialSection);
            foreach (Element element in Body.Elements)
            {
                var sectionBreak = element as SectionBreak;
                if (sectionBreak != null && sectionBreak.Section != null)
                    sections.Add(sectionBreak.Section);
            }
            _sectionCollection = new SectionCollection(sections);
        }

        /// <summary>
        /// Called when a section break is added to the body: the section list is rebuilt on next use.
        /// </summary>
        internal void InsertSectionBreak(SectionBreak sectionBreak)
        {
            ResetSections();
        }

        /// <summary>
        /// Called when a section break is removed from the body: the section list is rebuilt on next use.
        /// </summary>
        internal void RemoveSectionBreak(SectionBreak sectionBreak)
        {
            ResetSections();
        }

        /// <summary>All bookmarks of the document: body, headers and footers, and shape content.</summary>
        internal IList<Bookmark> Bookmarks
        {
            get { return GetAllBookmarks(); }
        }

        /// <summary>The paragraphs of the body, in order.</summary>
        internal IList<Paragraph> Paragraphs
        {
            get { return Body.Range.Paragraphs; }
        }

        /// <summary>
        /// Adds imported elements at the end of the body (the last section). The two flags are not
        /// read: nothing calls this with the source's default formats to keep.
        /// </summary>
        private void AppendToSectionFromDocument(List<Element> elements, CloneContext context, bool keepCharacterDefaults, bool keepParagraphDefaults)
        {
            Body.Elements.AddRange(elements);
        }

        /// <summary>
        /// Marks a header of an evaluation copy: a first paragraph saying the document was made with
        /// an evaluation copy.
        /// </summary>
        private void CreateHeaderEvaluationCopy(HeaderFooter header, PageSize pageSize)
        {
            var run = new Run(Cyledex.Documents.ObjectModel.Properties.MessageTable.Get("EvaluationCopyHeader"));
            var paragraph = new Paragraph(new Element[] { run });
            paragraph.ParagraphFormat.Alignment = HorizontalAlignment.Center;
            header.Elements.Insert(0, paragraph);
        }

        /// <summary>
        /// The section list of <see cref="Sections"/>: sections that belong to the document and its
        /// section breaks, listed without being moved.
        /// </summary>
        private sealed class SectionView : DocumentObjectCollection<Section>
        {
            internal SectionView(Document owner) : base(owner)
            {
            }

            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
            }
        }

    }
}

/// <summary>
/// Runs document rendering work on a single-threaded apartment thread, which WPF (XPS, images,
/// printing) needs; an exception thrown there is thrown on the calling thread as the inner
/// exception of a new one with its message.
/// </summary>
internal static class WordOpenXmlDocumentParser
{
    internal static void ExecuteSafe(ThreadStart work)
    {
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
        {
            work();
            return;
        }

        Exception failure = null;
        var thread = new Thread(() =>
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                failure = ex;
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (failure != null)
            throw new Exception(failure.Message, failure);
    }
}

/// <summary>
/// Equality comparers by reference, for maps keyed by object identity.
/// </summary>
internal static class ComparerFactory<T> where T : class
{
    private sealed class ReferenceComparer : IEqualityComparer<T>
    {
        public bool Equals(T x, T y) { return ReferenceEquals(x, y); }
        public int GetHashCode(T obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
    }

    private static readonly IEqualityComparer<T> referenceComparer = new ReferenceComparer();

    internal static IEqualityComparer<T> GetReferenceComparer()
    {
        return referenceComparer;
    }
}
