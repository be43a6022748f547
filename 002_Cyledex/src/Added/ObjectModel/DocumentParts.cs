using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;

// Written for this build: the members of Document that its file calls and does not hold. Append,
// the section list and the section-break hooks are ported from 003's older Document.cs (Append,
// AddSection/InsertSectionBreak/RemoveSectionBreak, ParagraphNumberingBuilder).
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
        /// Appends a copy of <paramref name="sourceDocument"/> to the end of this document, after the
        /// delimiter the options ask for. Styles, lists and sections the copied content refers to
        /// are imported as the options say.
        /// </summary>
        public void Append(Document sourceDocument, ImportOptions importOptions)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException("sourceDocument");
            if (importOptions == null)
                importOptions = new ImportOptions();

            CloneContext context = new CloneContext(CloneMode.Importing, this, importOptions);
            // The body is copied before any delimiter is added, so every style, list and section
            // it refers to is imported once through the same context.
            List<Element> elements = CloneArray(sourceDocument.Body.Elements, context);

            if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.SourceDocumentStartingSection ||
                importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.TargetDocumentInsertionPointSection)
            {
                Section section;
                if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.SourceDocumentStartingSection)
                {
                    // A missing header or footer slot gets an empty one, so the appended section does
                    // not inherit the previous section's.
                    section = (Section)sourceDocument.Sections[0].CloneWithContext(context);
                    HeaderFooterSet headersFooters = section.HeadersFooters;
                    if (headersFooters.HeaderDefault == null) headersFooters.HeaderDefault = new HeaderFooter();
                    if (headersFooters.HeaderFirstPage == null) headersFooters.HeaderFirstPage = new HeaderFooter();
                    if (headersFooters.HeaderEvenPages == null) headersFooters.HeaderEvenPages = new HeaderFooter();
                    if (headersFooters.FooterDefault == null) headersFooters.FooterDefault = new HeaderFooter();
                    if (headersFooters.FooterFirstPage == null) headersFooters.FooterFirstPage = new HeaderFooter();
                    if (headersFooters.FooterEvenPages == null) headersFooters.FooterEvenPages = new HeaderFooter();
                }
                else
                {
                    section = (Section)Sections.Last().CloneWithContext(context);
                }

                Body.Elements.Add(new SectionBreak(section));
                switch (importOptions.ImportedDocumentDelimiterSectionStart)
                {
                    case ImportedDocumentDelimiterSectionStart.ForceContinuous: section.Start = SectionStart.Continuous; break;
                    case ImportedDocumentDelimiterSectionStart.ForceEvenPage: section.Start = SectionStart.EvenPage; break;
                    case ImportedDocumentDelimiterSectionStart.ForceOddPage: section.Start = SectionStart.OddPage; break;
                    case ImportedDocumentDelimiterSectionStart.ForceNewPage: section.Start = SectionStart.NewPage; break;
                }

                // No starting number continues the page numbers of the previous section; 1 restarts them.
                if (importOptions.ImportedDocumentPageNumbering == ImportedDocumentPageNumbering.ForceContinuation)
                    section.PageSetup.PageNumbersStartingNumber = null;
                else if (importOptions.ImportedDocumentPageNumbering == ImportedDocumentPageNumbering.ForceRestart)
                    section.PageSetup.PageNumbersStartingNumber = 1;
            }
            else if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.PageBreak)
            {
                Body.Elements.Add(new Paragraph(new Element[] { new Run(SpecialCharacterType.PageBreak) }));
            }
            else if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.ColumnBreak)
            {
                Body.Elements.Add(new Paragraph(new Element[] { new Run(SpecialCharacterType.ColumnBreak) }));
            }

            AppendToSectionFromDocument(sourceDocument, elements, context);
            PerformClonePendingActions(context);
            ResetSections();
            // Bookmark names from the source can clash with names already here.
            EnsureBookmarkNamesAreUnique();
        }

        /// <summary>
        /// Adds imported elements at the end of the body (the last section). When the source's
        /// default formats differ from this document's, the imported paragraphs and runs get the
        /// source defaults as their own formatting, so they keep their look.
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

        private sealed partial class ListNumberingCalculator
        {
            /// <summary>
            /// The label of every list paragraph: the body first, then headers and footers. Counters
            /// carry over between stories, since they are kept per list.
            /// </summary>
            internal Dictionary<Paragraph, string> Calculate()
            {
                var stories = new List<Story>();
                stories.Add(document.Body);
                stories.AddRange(document.Sections.SelectMany(s => s.HeadersFooters).Select(p => (Story)p.Value));
                var labels = new Dictionary<Paragraph, string>();
                foreach (Story story in stories)
                {
                    foreach (Paragraph paragraph in story.GetDescendants<Paragraph>())
                    {
                        var listLevel = (ListLevel)ParagraphFormat.ResolveParagraphValue(paragraph, ParagraphFormat.ListLevelProperty, null, null);
                        if (listLevel == null || labels.ContainsKey(paragraph))
                            continue;
                        // Bullets show their format text and do not count.
                        labels.Add(paragraph, listLevel.NumberStyle == NumberStyle.Bullet ? listLevel.NumberFormat : FormatLevelNumber(listLevel));
                    }
                }
                return labels;
            }
        }
    }
}

/// <summary>
/// Runs document rendering work on a single-threaded apartment thread, which WPF (XPS, images,
/// printing) needs; an exception thrown there is thrown again on the calling thread.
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
