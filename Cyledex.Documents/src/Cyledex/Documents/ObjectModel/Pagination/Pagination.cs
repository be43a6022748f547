using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;

namespace Cyledex.Documents.ObjectModel.Pagination
{
    /// <summary>
    /// The resolved formats of a document's paragraphs, runs and tables, each resolved once.
    /// </summary>
    internal sealed class FlatFormatProvider
    {
        private readonly Document document;
        private readonly Dictionary<DocumentObject, Format> formats = new Dictionary<DocumentObject, Format>();

        public FlatFormatProvider(Document document)
        {
            this.document = document;
        }

        public Document GetDocument() { return document; }

        public ParagraphFormat GetParagraphFormat(Paragraph paragraph) { return Get<ParagraphFormat>(paragraph); }

        public CharacterFormat GetCharacterFormat(Run run) { return Get<CharacterFormat>(run); }

        private T Get<T>(DocumentObject owner) where T : Format, new()
        {
            Format format;
            if (!formats.TryGetValue(owner, out format))
            {
                format = Format.CreateResolvedFormat<T>(owner, CharacterFormatResolveMode.Normal);
                formats.Add(owner, format);
            }
            return (T)format;
        }
    }

    /// <summary>
    /// A document's pages with the items laid out on each, and what fields read from them: the
    /// page number and area of each element and the page count of each section.
    /// </summary>
    internal sealed class LayoutingResult
    {
        private readonly FlatFormatProvider formatResolver;
        private readonly Dictionary<Paragraph, string> listLabels;
        private readonly Dictionary<Element, int> pageNumbers = new Dictionary<Element, int>();
        private readonly Dictionary<Element, LayoutNode> layoutElements = new Dictionary<Element, LayoutNode>();
        private readonly Dictionary<Section, int> sectionPageCounts = new Dictionary<Section, int>();

        public LayoutingResult(FlatFormatProvider formatResolver, Dictionary<Paragraph, string> listLabels)
        {
            this.formatResolver = formatResolver;
            this.listLabels = listLabels;
            PageCanvases = new List<SectionPage>();
            PageCanvasToRootLayoutBoxListMappings = new Dictionary<SectionPage, List<ChildItem>>();
        }

        public List<SectionPage> PageCanvases { get; private set; }

        /// <summary>The top-level items of each page.</summary>
        public Dictionary<SectionPage, List<ChildItem>> PageCanvasToRootLayoutBoxListMappings { get; private set; }

        public FlatFormatProvider GetFormatResolver() { return formatResolver; }
        public Dictionary<Paragraph, string> GetListLabels() { return listLabels; }
        public Dictionary<Element, int> GetPageNumbers() { return pageNumbers; }
        public Dictionary<Element, LayoutNode> GetLayoutElements() { return layoutElements; }
        public Dictionary<Section, int> GetSectionPageCounts() { return sectionPageCounts; }

        internal void AddPage(SectionPage page, List<ChildItem> items)
        {
            PageCanvases.Add(page);
            PageCanvasToRootLayoutBoxListMappings.Add(page, items);
            int count;
            sectionPageCounts.TryGetValue(page.GetSection(), out count);
            sectionPageCounts[page.GetSection()] = count + 1;
            foreach (ChildItem item in items)
                Index(item, page);
        }

        /// <summary>Records where each element inside the item landed, the first place wins.</summary>
        private void Index(ChildItem item, SectionPage page)
        {
            if (item.GetElement() != null && !pageNumbers.ContainsKey(item.GetElement()))
            {
                pageNumbers.Add(item.GetElement(), page.GetPageNumber());
                layoutElements.Add(item.GetElement(), item.GetArea());
            }
            IEnumerable<ChildItem> children = null;
            if (item is ParagraphSegment)
                children = ((ParagraphSegment)item).GetLines().Cast<ChildItem>();
            else if (item is LineBox)
                children = ((LineBox)item).GetItems();
            else if (item is TableSegment)
                children = ((TableSegment)item).GetCells().Cast<ChildItem>();
            else if (item is CellFragment)
                children = ((CellFragment)item).GetItems();
            else if (item is ShapeLayout)
                children = ((ShapeLayout)item).GetContent();
            if (children != null)
            {
                foreach (ChildItem child in children)
                    Index(child, page);
            }
        }
    }

    /// <summary>
    /// Lays a document out on pages: the body flows through the sections' pages and columns; each
    /// page gets its header and footer. A pass is redone while an element asks for a restart.
    /// </summary>
    internal sealed class PageLayouter
    {
        private const int MaxPasses = 8;

        private readonly Document document;
        private readonly ExportContext exportContext;
        private readonly LayoutMode mode;
        private readonly FlatFormatProvider formatProvider;
        private readonly Dictionary<Paragraph, string> listLabels;
        private LayoutContext context;
        private DocumentLayout documentLayout;

        public PageLayouter(Document document, ExportContext exportContext, LayoutMode mode, LayoutingResult previousResult,
            FlatFormatProvider formatProvider, Dictionary<Paragraph, string> listLabels)
        {
            this.document = document;
            this.exportContext = exportContext;
            this.mode = mode;
            this.formatProvider = formatProvider;
            this.listLabels = listLabels;
        }

        public LayoutingResult Layout()
        {
            FontMetrics.UseFonts(document.BuildDocumentFontManager());
            context = new LayoutContext(document, formatProvider, mode);
            documentLayout = new DocumentLayout(context, listLabels);
            context.SetDocumentLayout(documentLayout);
            SectionPaginator pages = null;
            for (int pass = 0; pass < MaxPasses; pass++)
            {
                context.LayoutAttempts = 0;
                context.GetController().BeginPass();
                documentLayout.ClearPages();
                pages = LayoutPass();
                if (!context.GetController().IsRetryLayoutingRequired())
                    break;
            }
            LayoutingResult result = new LayoutingResult(formatProvider, listLabels);
            foreach (SectionPage page in pages.GetPages())
            {
                List<ChildItem> items;
                if (!documentLayout.GetPageItems().TryGetValue(page, out items))
                    items = new List<ChildItem>();
                result.AddPage(page, items);
            }
            exportContext.OnLayoutFinished(result.PageCanvases.Count);
            return result;
        }

        /// <summary>The layout in result-assembling mode, for rendering.</summary>
        public LayoutingResult GetLayout()
        {
            return Layout();
        }

        private SectionPaginator LayoutPass()
        {
            SectionPaginator pages = new SectionPaginator(context);
            pages.AddPageLayoutHandler(OnPageLayout);
            PageLayoutEngine sections = new PageLayoutEngine(context, pages);
            TextColumnBuilder columns = new TextColumnBuilder(context, sections);

            ColumnBox column = columns.CreateColumn(document.Sections[0], 0, true);
            columns.FillColumns(column.GetSectionElement());
            LayoutNode area = column;
            foreach (Element element in document.Body.Elements)
            {
                SectionBreak sectionBreak = element as SectionBreak;
                if (sectionBreak != null)
                {
                    column = columns.CreateColumn(sectionBreak.Section, 0, sectionBreak.Section.Start != SectionStart.Continuous);
                    columns.FillColumns(column.GetSectionElement());
                    area = column;
                    continue;
                }
                area = documentLayout.LayoutElement(element, area, documentLayout.GetPageItems());
                if (context.GetController().IsRetryLayoutingRequired())
                    break;
            }
            return pages;
        }

        /// <summary>Lays the page's header or footer out in its box, as the page is made.</summary>
        private void OnPageLayout(object sender, PageLayoutEventArgs e)
        {
            SectionPage page = e.GetPage();
            if (!documentLayout.GetPageItems().ContainsKey(page))
                documentLayout.AddPage(page);
            HeaderFooter story = GetHeaderFooter(page, e.GetIsHeader());
            if (story == null)
                return;
            context.SetStoryLocation(StoryLocation.HeaderFooter);
            foreach (KeyValuePair<SectionPage, List<ChildItem>> items in documentLayout.LayoutElements(story.Elements, e.GetArea()))
                documentLayout.GetPageItems()[page].AddRange(items.Value);
            context.SetStoryLocation(StoryLocation.Body);
        }

        private HeaderFooter GetHeaderFooter(SectionPage page, bool header)
        {
            HeaderFooterSet set = page.GetSection().HeadersFooters;
            if (page.GetSectionPageIndex() == 0 && page.GetSection().FirstPageHeaderFooterDiffers)
                return header ? set.HeaderFirstPage : set.FooterFirstPage;
            if (document.Settings.EvenAndOddPageHeadersFootersDiffer && page.GetPageNumber() % 2 == 0)
                return header ? set.HeaderEvenPages : set.FooterEvenPages;
            return header ? set.HeaderDefault : set.FooterDefault;
        }
    }
}
