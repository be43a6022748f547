using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

/// <summary>
/// Base of the canvas providers. A provider creates the canvases of one kind (pages, section
/// bodies, text columns, table cells) and finds the canvas a flow continues on: the next canvas of
/// the same parent, or, when this was the last one there, the first one under the parent's next
/// canvas.
/// </summary>
internal abstract class CanvasElement2 : ProviderHost
{
    private readonly CanvasContext context;
    private readonly ProviderHost parent;

    protected CanvasElement2(CanvasContext context, ProviderHost parent)
    {
        this.context = context;
        this.parent = parent;
    }

    public abstract BreakScope GetKind();

    public int GetIndex() => parent == null ? 0 : parent.GetIndex() + 1;

    public CanvasContext GetBounds() => context;

    public ProviderHost GetParent() => parent;

    public abstract void AddChildCanvas(Canvas parent, Canvas child);

    /// <summary>
    /// True when the flow leaves this canvas's parent after this canvas.
    /// </summary>
    public abstract bool IsLastColumn(Canvas canvas);

    /// <summary>
    /// The canvas of this provider already under parent, or null.
    /// </summary>
    public abstract Canvas GetFirstChildCanvas(Canvas parent, Canvas current);

    public abstract Canvas CreateNextCanvas(Canvas parent, Canvas current, Canvas previous);

    public virtual Canvas GetNextCanvas(Canvas canvas)
    {
        if (!IsLastColumn(canvas))
        {
            LinkedListNode<Canvas> next = canvas.ParentCanvas.ChildCanvases.Find(canvas)?.Next;
            if (next != null)
                return next.Value;
            return AddNext(canvas.ParentCanvas, canvas);
        }
        return GetChild(parent.GetNextCanvas(canvas.ParentCanvas), canvas);
    }

    /// <summary>
    /// The canvas after a break of the given scope: a page break leaves the page, a column break
    /// the column.
    /// </summary>
    public virtual Canvas GetNextCanvas(Canvas canvas, BreakScope scope)
    {
        if (scope == GetKind())
            return GetNextCanvas(canvas);
        return GetChild(parent.GetNextCanvas(canvas.ParentCanvas, scope), canvas);
    }

    private Canvas GetChild(Canvas parentCanvas, Canvas current)
    {
        return GetFirstChildCanvas(parentCanvas, current) ?? AddNext(parentCanvas, current);
    }

    private Canvas AddNext(Canvas parentCanvas, Canvas current)
    {
        Canvas canvas = CreateNextCanvas(parentCanvas, current, current);
        AddChildCanvas(parentCanvas, canvas);
        return canvas;
    }
}

/// <summary>
/// Creates the pages, each with its header and footer laid out, and the page that follows a full
/// one.
/// </summary>
internal sealed class PageProvider : CanvasElement2
{
    private readonly LinkedList<Canvas> pages = new LinkedList<Canvas>();
    private readonly LayoutingResult result;

    public PageProvider(CanvasContext context, LayoutingResult result)
        : base(context, null)
    {
        this.result = result;
    }

    public override BreakScope GetKind() => BreakScope.Page;

    public IEnumerable<PageCanvas> GetPages() => pages.Cast<PageCanvas>();

    public override void AddChildCanvas(Canvas parent, Canvas child)
    {
    }

    public override bool IsLastColumn(Canvas canvas) => true;

    public override Canvas GetFirstChildCanvas(Canvas parent, Canvas current) => null;

    public override Canvas CreateNextCanvas(Canvas parent, Canvas current, Canvas previous)
    {
        PageCanvas page = (PageCanvas)previous;
        Section section = page.ChildCanvases.Count > 0 ? ((SectionCanvas2)page.ChildCanvases.Last.Value).Section() : page.StartingSection;
        return CreatePage(section, pages.Count);
    }

    public override Canvas GetNextCanvas(Canvas canvas)
    {
        LinkedListNode<Canvas> next = pages.Find(canvas).Next;
        return next != null ? next.Value : CreateNextCanvas(null, canvas, canvas);
    }

    public override Canvas GetNextCanvas(Canvas canvas, BreakScope scope) => GetNextCanvas(canvas);

    public PageCanvas CreatePage(Section section, int pageIndex)
    {
        PageCanvas previous = (PageCanvas)pages.Last?.Value;
        bool sameSection = previous != null && previous.ChildCanvases.Count > 0 && ((SectionCanvas2)previous.ChildCanvases.Last.Value).Section() == section;
        PageSetup pageSetup = section.PageSetup;
        PageMargins margins = pageSetup.PageMargins;
        var page = new PageCanvas(this, pages, section, pageIndex, sameSection ? previous.SectionPageIndex + 1 : 0, pageIndex + 1,
            pageSetup.PageSize.Width.Points, pageSetup.PageSize.Height.Points);
        pages.AddLast(page);
        result.PageCanvases.Add(page);
        result.PageCanvasToRootLayoutBoxListMappings[page] = new List<LayoutBox>();

        double width = page.Width - margins.Left.Points - margins.Right.Points;
        bool first = page.SectionPageIndex == 0 && section.TryGetValue3(Section.TitlePageProperty, out bool titlePage) && titlePage;
        page.HeaderCanvas = LayoutHeaderFooter(page, section.HeadersFooters[first ? HeaderFooterType.HeaderFirstPage : HeaderFooterType.HeaderDefault], StoryType2.Header, margins.Left.Points, margins.Header.Points, width);
        page.FooterCanvas = LayoutHeaderFooter(page, section.HeadersFooters[first ? HeaderFooterType.FooterFirstPage : HeaderFooterType.FooterDefault], StoryType2.Footer, margins.Left.Points, 0, width);
        page.FooterCanvas.Y = page.MaxHeight - margins.Footer.Points - page.FooterCanvas.ContentHeight;
        return page;
    }

    private Canvas LayoutHeaderFooter(PageCanvas page, HeaderFooter headerFooter, StoryType2 storyType, double x, double y, double width)
    {
        var canvas = new Canvas(this, null, page, BreakScope.HeaderFooter, x, y, width, 0, double.MaxValue);
        if (headerFooter != null)
        {
            CanvasContext context = GetBounds();
            StoryType2 bodyStory = context.GetStoryType();
            context.SetStoryType(storyType);
            foreach (List<LayoutBox> boxes in context.GetLayouter().LayoutElements(headerFooter.Elements, headerFooter, canvas).Values)
                page.HeaderFooterBoxes.AddRange(boxes);
            context.SetStoryType(bodyStory);
        }
        return canvas;
    }
}

internal enum LayoutResultStatus
{
    Full,
    Pending,
}

/// <summary>
/// What a layout engine produced: its boxes, or nothing while its layout is postponed.
/// </summary>
internal sealed class LayoutResult
{
    private readonly LayoutResultStatus status;
    private readonly IList<LayoutBox> boxes;

    private LayoutResult(LayoutResultStatus status, IList<LayoutBox> boxes)
    {
        this.status = status;
        this.boxes = boxes;
    }

    public static LayoutResult Full(IList<LayoutBox> boxes) => new LayoutResult(LayoutResultStatus.Full, boxes);

    public static LayoutResult Pending() => new LayoutResult(LayoutResultStatus.Pending, new LayoutBox[0]);

    public LayoutResultStatus GetStatus() => status;

    public IList<LayoutBox> GetPages() => boxes;
}

/// <summary>
/// Where a floating table lands after its placement is checked.
/// </summary>
internal enum LayoutStatus
{
    TableResidesAtCurrentPage,
    TableResidesAtAnotherPage,
    OverlapsFloatingObject,
}

internal enum LayoutMode
{
    Pdf,
}

/// <summary>
/// Why the layout of an element was postponed, and the element it was postponed at.
/// </summary>
internal sealed class PendingLayout
{
    private readonly Element element;
    private readonly PendingLayoutReason reason;

    public PendingLayout(Element element, PendingLayoutReason reason)
    {
        this.element = element;
        this.reason = reason;
    }

    public Element GetElement() => element;

    public PendingLayoutReason GetReason() => reason;
}

/// <summary>
/// The postponement in force, if any, and the one cleared last. This layout postpones nothing
/// (keep-with-next chains and floating object placement are not laid out again), so the state stays
/// empty.
/// </summary>
internal sealed class PageState
{
    private PendingLayout pending;
    private PendingLayout lastPending;

    public bool IsLayoutPending() => pending != null;

    public PendingLayout GetPendingLayout() => pending;

    public PendingLayout GetLastPendingLayout() => lastPending;

    public void ClearPendingLayout()
    {
        lastPending = pending;
        pending = null;
    }
}

/// <summary>
/// The first canvas of each element whose layout completed.
/// </summary>
internal sealed class CalcLayoutManager
{
    private readonly Dictionary<Element, Canvas> starts = new Dictionary<Element, Canvas>();

    public void StartLayout(Element element, Canvas from, Canvas to)
    {
        starts[element] = from;
    }

    public void EndLayout(Element element)
    {
        starts.Remove(element);
    }

    public Dictionary<Element, Canvas> GetStartCanvases() => starts;
}

/// <summary>
/// The pages of a laid-out document, the boxes on each and where elements start.
/// </summary>
internal sealed class LayoutingResult
{
    public List<PageCanvas> PageCanvases { get; } = new List<PageCanvas>();

    public Dictionary<PageCanvas, List<LayoutBox>> PageCanvasToRootLayoutBoxListMappings { get; } = new Dictionary<PageCanvas, List<LayoutBox>>();

    public Dictionary<Element, int> ElementToStartingPageIndexMappings { get; } = new Dictionary<Element, int>();

    public Dictionary<Element, int> ElementToStartingPageNumberMappings { get; } = new Dictionary<Element, int>();

    public Dictionary<Element, LayoutBox> ElementToStartingLayoutBoxMappings { get; } = new Dictionary<Element, LayoutBox>();

    public Dictionary<Section, int> SectionToNumberOfPagesMappings { get; } = new Dictionary<Section, int>();
}

/// <summary>
/// Lays out any other block element by laying out its children in its place.
/// </summary>
internal sealed class GenericElementLayout : LayoutEngineBase
{
    public GenericElementLayout(LayoutEngineBase parent, Canvas canvas, Element element, CanvasContext context)
        : base(parent, canvas, element, context)
    {
    }

    protected override LayoutResult LayoutContent()
    {
        if (!(GetElement() is CompositeElement composite))
            return LayoutResult.Full(new LayoutBox[0]);
        DocumentLayouter layouter = GetContext().GetLayouter();
        List<LayoutBox> boxes = layouter.LayoutElements(composite.Elements, composite, GetCanvas()).Values.SelectMany(b => b).ToList();
        SetCanvas(layouter.GetLastCanvas());
        return LayoutResult.Full(boxes);
    }

    public override Canvas ResolveCanvas() => GetCanvas();
}

/// <summary>
/// Lays out a whole document: each section's body flows through pages and text columns; the
/// boxes are collected per page.
/// </summary>
internal sealed class DocumentLayouter
{
    private readonly Document document;
    private readonly Dictionary<Paragraph, string> listLabels;
    private readonly CanvasContext context;
    private readonly Dictionary<PageCanvas, List<CanvasElement>> floatingElements = new Dictionary<PageCanvas, List<CanvasElement>>();
    private Canvas lastCanvas;

    public DocumentLayouter(Document document, ExportContext exportContext, LayoutMode mode, LayoutingResult previous, FlatFormatProvider formatProvider, Dictionary<Paragraph, string> listLabels)
    {
        this.document = document;
        this.listLabels = listLabels ?? new Dictionary<Paragraph, string>();
        context = new CanvasContext(this, formatProvider);
    }

    public Document GetDocument() => document;

    public Dictionary<Paragraph, string> GetListLabels() => listLabels;

    /// <summary>
    /// The canvas the last LayoutElements call ended on.
    /// </summary>
    public Canvas GetLastCanvas() => lastCanvas;

    public LayoutingResult DoLayoutAndGet()
    {
        var result = new LayoutingResult();
        var pages = new PageProvider(context, result);
        var columns = new ColumnCanvasLayout(context, new BodyCanvasBuilder(context, pages));
        Section section = document.Sections[0];
        var elements = new List<Element>();
        SectionCanvas2 previous = null;
        foreach (Element element in document.Body.Elements.Concat(new Element[] { null }))
        {
            if (element != null && !(element is SectionBreak))
            {
                elements.Add(element);
                continue;
            }
            bool newPage = previous == null || section.Start != SectionStart.Continuous;
            if (previous != null)
            {
                if (!newPage)
                    previous.FitHeightToContent();
                previous.SetIsLastPage(true);
            }
            ChildCanvas column = columns.CreateCanvas(section, result.PageCanvases.Count, newPage);
            columns.EnsureChildCanvases(column.GetContainer());
            foreach (KeyValuePair<PageCanvas, List<LayoutBox>> page in LayoutElements(elements, document.Body, column))
                result.PageCanvasToRootLayoutBoxListMappings[page.Key].AddRange(page.Value);
            previous = lastCanvas.GetAncestorCanvasOrSelf<SectionCanvas2>();
            elements.Clear();
            if (element != null)
                section = ((SectionBreak)element).Section;
        }
        foreach (PageCanvas page in result.PageCanvases)
        {
            Section pageSection = page.ChildCanvases.Count > 0 ? ((SectionCanvas2)page.ChildCanvases.Last.Value).Section() : page.StartingSection;
            result.SectionToNumberOfPagesMappings.TryGetValue(pageSection, out int count);
            result.SectionToNumberOfPagesMappings[pageSection] = count + 1;
            MapBoxes(result, page.HeaderFooterBoxes);
            MapBoxes(result, result.PageCanvasToRootLayoutBoxListMappings[page]);
        }
        foreach (KeyValuePair<Element, Canvas> start in context.GetCalcLayoutManager().GetStartCanvases())
        {
            result.ElementToStartingPageIndexMappings[start.Key] = start.Value.PageCanvas.PageIndex;
            result.ElementToStartingPageNumberMappings[start.Key] = start.Value.PageCanvas.PageNumber;
        }
        return result;
    }

    private static void MapBoxes(LayoutingResult result, IEnumerable<LayoutBox> boxes)
    {
        foreach (LayoutBox box in boxes)
        {
            if (box.GetElement() != null && !result.ElementToStartingLayoutBoxMappings.ContainsKey(box.GetElement()))
            {
                result.ElementToStartingLayoutBoxMappings.Add(box.GetElement(), box);
                result.ElementToStartingPageIndexMappings[box.GetElement()] = box.GetPageCanvas().PageIndex;
                result.ElementToStartingPageNumberMappings[box.GetElement()] = box.GetPageCanvas().PageNumber;
            }
            if (box is CellContent content && content.GetItems() != null)
                MapBoxes(result, content.GetItems());
        }
    }

    /// <summary>
    /// Lays out block elements one after the other from the canvas on; the flow moves on to the
    /// following canvases as they fill. Returns the boxes by page.
    /// </summary>
    public Dictionary<PageCanvas, List<LayoutBox>> LayoutElements(IEnumerable<Element> elements, DocumentObject container, Canvas canvas)
    {
        var result = new Dictionary<PageCanvas, List<LayoutBox>>();
        foreach (Element element in elements)
        {
            LayoutEngineBase engine = LayoutEngineBase.Create(element, canvas, context);
            LayoutResult layoutResult = engine.Layout();
            if (context.GetPageState().IsLayoutPending())
                break;
            foreach (LayoutBox box in layoutResult.GetPages())
            {
                if (!result.TryGetValue(box.GetPageCanvas(), out List<LayoutBox> boxes))
                    result.Add(box.GetPageCanvas(), boxes = new List<LayoutBox>());
                boxes.Add(box);
            }
            canvas = engine.ResolveCanvas() ?? engine.GetCanvas();
        }
        lastCanvas = canvas;
        return result;
    }

    /// <summary>
    /// The floating objects placed on a page, or null when there are none.
    /// </summary>
    public List<CanvasElement> GetFloatingElements(PageCanvas page)
    {
        floatingElements.TryGetValue(page, out List<CanvasElement> elements);
        return elements;
    }

    public CanvasElement FindFloatingElement(Element element)
    {
        return floatingElements.Values.SelectMany(e => e).FirstOrDefault(e => e.GetElement() == element);
    }

    public void AddFloatingElement(CanvasElement element)
    {
        if (!floatingElements.TryGetValue(element.GetPageCanvas(), out List<CanvasElement> elements))
            floatingElements.Add(element.GetPageCanvas(), elements = new List<CanvasElement>());
        elements.Add(element);
        element.ApplyPosition();
    }

    public void RemoveFloatingElement(CanvasElement element)
    {
        GetFloatingElements(element.GetPageCanvas())?.Remove(element);
    }

    /// <summary>
    /// A floating table stays on the page it was laid out on; only its position is checked, and
    /// it may overlap no other floating object that text wraps around.
    /// </summary>
    public LayoutStatus CheckFloatingPlacement(Element element, CanvasElement[] items)
    {
        foreach (CanvasElement item in items)
        {
            foreach (CanvasElement other in GetFloatingElements(item.GetPageCanvas()) ?? new List<CanvasElement>())
            {
                if (other != item && other.TextWrapping() != Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.InFrontOfText
                    && other.TextWrapping() != Cyledex.Toolkit.Documents.Shapes.TextWrappingStyle.BehindText && other.GetBounds().Intersects(item.GetBounds()))
                    return LayoutStatus.OverlapsFloatingObject;
            }
        }
        return LayoutStatus.TableResidesAtCurrentPage;
    }
}

/// <summary>
/// The formats layout reads; each resolves through styles and document defaults.
/// </summary>
internal sealed class FlatFormatProvider
{
    public ParagraphFormat GetParagraphFormat(Paragraph paragraph) => paragraph.ParagraphFormat;

    public CharacterFormat GetCharacterFormat(Run run) => run.CharacterFormat;

    public TableFormat GetTableFormat(Table table) => table.TableFormat;

    public TableRowFormat GetTableRowFormat(TableRow row) => row.TableRowFormat;

    public TableCellFormat GetTableCellFormat(TableCell cell) => cell.TableCellFormat;
}

/// <summary>
/// What a field needs to compute its result after layout: the pages, the document content and,
/// for header and footer content, the page numbers of the section being printed.
/// </summary>
internal sealed class DocumentLayoutContext
{
    private readonly LayoutingResult pageContent;
    private readonly ElementRange documentContent;
    private readonly SectionPosition? automaticPageNumbers;

    public DocumentLayoutContext(LayoutingResult pageContent, ElementRange documentContent, SectionPosition? automaticPageNumbers)
    {
        this.pageContent = pageContent;
        this.documentContent = documentContent;
        this.automaticPageNumbers = automaticPageNumbers;
    }

    public LayoutingResult GetPageContent() => pageContent;

    public ElementRange GetDocumentContent() => documentContent;

    public SectionPosition? GetAutomaticPageNumbers() => automaticPageNumbers;

    /// <summary>
    /// The number of paragraphs up to and including this one with its outline level.
    /// </summary>
    public int GetOrdinalNumberByOutlineLevel(Paragraph paragraph)
    {
        OutlineLevel level = paragraph.ParagraphFormat.OutlineLevel;
        IList<Paragraph> paragraphs = documentContent.GetParagraphs();
        return paragraphs.Take(paragraphs.IndexOf(paragraph) + 1).Count(p => p.ParagraphFormat.OutlineLevel == level);
    }

    /// <summary>
    /// The number of SEQ fields up to and including this one with its sequence name.
    /// </summary>
    public int GetOrdinalNumberBySeqName(Cyledex.Toolkit.Documents.Fields.Field field)
    {
        IList<Cyledex.Toolkit.Documents.Fields.Field> fields = documentContent.GetFields();
        return fields.Take(fields.IndexOf(field) + 1).Count(f => f.Type == field.Type && f.GetFirstArgument() == field.GetFirstArgument());
    }
}

internal sealed partial class CellCanvas
{
    private TableCellLayout cellBox;

    /// <summary>
    /// The height the cell's row may take on this canvas, borders and padding included.
    /// </summary>
    public double RowEquivalentMaxHeight { get; set; }
}

internal sealed partial class CanvasTracker
{
    /// <summary>
    /// Index caches left by an earlier layout of the same document point at spans of that run.
    /// </summary>
    private void ClearCachedIndexes()
    {
        Document document = context.GetLayouter().GetDocument();
        for (Element element = document.Body.Elements.FirstOrDefault(); element != null; element = element.GetNextInDocumentOrder())
            element.SetCachedIndex(-1);
    }
}
