using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;

internal enum LayoutMode
{
    /// <summary>Floats wrap text and may restart the layout.</summary>
    Normal = 0,
    SecondPass = 1,
    ResultAssembling = 2,
}

internal enum RestartReason
{
    KeepWithNextChain = 0,
    FloatingObjectPlacement = 1,
}

internal enum LineRestart
{
    FromAreaTop = 0,
    FromLinePosition = 1,
}

/// <summary>
/// Base of the paginators: each makes the nodes of one level (pages, section parts, columns, cell
/// areas) and hands content on to the next node of its level.
/// </summary>
internal abstract class PageLayoutBase : LayoutDocument
{
    private readonly LayoutContext context;
    private readonly LayoutDocument parent;

    protected PageLayoutBase(LayoutContext context, LayoutDocument parent)
    {
        this.context = context;
        this.parent = parent;
    }

    public LayoutContext GetContext() { return context; }

    public LayoutDocument GetParent() { return parent; }

    public abstract ElementKind GetKind();

    public virtual void AppendElement(LayoutNode parentElement, LayoutNode value)
    {
        parentElement.GetChildren().AddLast(value);
    }

    public virtual bool RemoveElement(LayoutNode element)
    {
        return element.GetContainer().Remove(element);
    }

    public virtual LayoutNode ReplaceElement(LayoutNode oldElement, LayoutNode newElement)
    {
        LinkedListNode<LayoutNode> node = oldElement.GetContainer().Find(oldElement);
        node.Value = newElement;
        return oldElement;
    }

    public virtual LayoutNode InsertElement(LayoutNode parentElement, LayoutNode previous, LayoutNode value)
    {
        if (previous == null)
            parentElement.GetChildren().AddFirst(value);
        else
            parentElement.GetChildren().AddAfter(parentElement.GetChildren().Find(previous), value);
        return value;
    }

    /// <summary>Whether content may flow on into the node.</summary>
    public virtual bool CanContinue(LayoutNode element) { return true; }

    public virtual LayoutNode GetFirstChild(LayoutNode element, LayoutNode area)
    {
        return element.GetChildren().Count > 0 ? element.GetChildren().First.Value : null;
    }

    /// <summary>Makes the node that follows previous inside parent.</summary>
    public virtual LayoutNode Create(LayoutNode parentElement, LayoutNode previous, LayoutNode next)
    {
        throw new NotSupportedException(GetKind() + " nodes are not created in sequence.");
    }

    /// <summary>Whether the node is the last of its kind in its parent, so content goes on to the parent's next node.</summary>
    public virtual bool IsLastColumn(LayoutNode element) { return true; }
}

/// <summary>
/// Lays a table cell's content out in cell areas: one per page or column the cell reaches. Each
/// new area is reported to the table layout, which positions it and makes the cell fragment.
/// </summary>
internal sealed class CellContentLayouter : PageLayoutBase
{
    private readonly TableCell cell;
    private readonly double width;
    private readonly Action<CellLayoutContext> areaCreated;

    public CellContentLayouter(LayoutContext context, LayoutDocument parent, TableCell cell, double width, Action<CellLayoutContext> areaCreated)
        : base(context, parent)
    {
        this.cell = cell;
        this.width = width;
        this.areaCreated = areaCreated;
    }

    public override ElementKind GetKind() { return ElementKind.TableCell; }

    /// <summary>The cell's first area, inside the area the row starts in.</summary>
    public TextBoxElement CreateFirstArea(LayoutNode area)
    {
        TextBoxElement content = new TextBoxElement(this, area.GetChildren(), area, 0, 0, width, area.GetHeight());
        AppendElement(area, content);
        areaCreated(new CellLayoutContext(cell, content));
        return content;
    }

    /// <summary>The cell goes on in the area after its row's current one.</summary>
    public TextBoxElement CreateNextArea(TextBoxElement current)
    {
        LayoutNode next = GetContext().GetFlow().MoveToNextArea(current.GetParent());
        return CreateFirstArea(next);
    }
}

/// <summary>
/// A new area of a cell's content, handed to the table layout.
/// </summary>
internal sealed class CellLayoutContext
{
    private readonly TableCell cell;
    private readonly TextBoxElement content;

    public CellLayoutContext(TableCell cell, TextBoxElement content)
    {
        this.cell = cell;
        this.content = content;
    }

    public TableCell GetCell() { return cell; }

    public TextBoxElement GetContent() { return content; }
}

/// <summary>
/// Moves content from a full area to the next one: the next column, a new page, or the next area of
/// a table cell. Header, footer and text box areas have no next area; their content overflows.
/// </summary>
internal sealed class LayoutFlow
{
    public LayoutNode MoveToNextArea(LayoutNode area)
    {
        ColumnBox column = area as ColumnBox;
        if (column != null)
        {
            TextColumnBuilder columns = (TextColumnBuilder)column.GetOwner();
            if (!columns.IsLastColumn(column))
                return column.GetContainer().Find(column).Next.Value;
            return NewPage(column);
        }
        TextBoxElement cellArea = area as TextBoxElement;
        if (cellArea != null)
            return ((CellContentLayouter)cellArea.GetOwner()).CreateNextArea(cellArea);
        return area;
    }

    /// <summary>A page or column break: content goes on in the next column, or on a new page.</summary>
    public LayoutNode BreakTo(LayoutNode area, ElementKind kind)
    {
        ColumnBox column = area as ColumnBox;
        if (column == null)
            return area;
        column.GetSectionElement().SetForcedBreak(true);
        if (kind == ElementKind.TextColumn)
            return MoveToNextArea(column);
        return NewPage(column);
    }

    private static LayoutNode NewPage(ColumnBox column)
    {
        TextColumnBuilder columns = (TextColumnBuilder)column.GetOwner();
        ColumnBox first = columns.CreateColumn(column.GetSection(), 0, true);
        columns.FillColumns(first.GetSectionElement());
        return first;
    }
}

/// <summary>
/// The placements made so far in a layout pass, by element.
/// </summary>
internal sealed class PlacementList
{
    private readonly Dictionary<Element, ElementPlacement> placements = new Dictionary<Element, ElementPlacement>();

    public ElementPlacement Add(LayoutContext context, Element element, LayoutNode area)
    {
        ElementPlacement placement = new ElementPlacement(context, element, placements.Count, area, area.GetCurrentY());
        placements[element] = placement;
        return placement;
    }

    public ElementPlacement Get(Element element)
    {
        ElementPlacement placement;
        placements.TryGetValue(element, out placement);
        return placement;
    }

    public void Clear() { placements.Clear(); }
}

/// <summary>
/// Decides whether a layout pass must be redone: an element asks for a restart (keep with next,
/// floating object placed over earlier content), the pass stops, and the next pass sees the request.
/// </summary>
internal sealed class LayoutController
{
    private readonly PlacementList placements = new PlacementList();
    private LayoutItem restartRequest;
    private bool retryRequired;

    public bool IsRetryLayoutingRequired() { return retryRequired; }

    public LayoutItem GetRestartRequest() { return restartRequest; }

    public PlacementList GetPlacements() { return placements; }

    public void RequestRestart(Element element, RestartReason reason, ElementPlacement placement, Element adjacent)
    {
        restartRequest = new LayoutItem(element, reason, placement, element);
        restartRequest.SetEndElement(adjacent);
        retryRequired = true;
    }

    /// <summary>Starts a new pass: placements are made again, the last request stays readable.</summary>
    public void BeginPass()
    {
        retryRequired = false;
        placements.Clear();
    }
}

/// <summary>
/// What an element layout produced: its items, or a request to redo the layout.
/// </summary>
internal sealed class LayoutResult
{
    private readonly ChildItem[] items;
    private readonly bool retryRequired;

    private LayoutResult(ChildItem[] items, bool retryRequired)
    {
        this.items = items;
        this.retryRequired = retryRequired;
    }

    public static LayoutResult CreateSuccessful(ChildItem[] items) { return new LayoutResult(items, false); }

    public static LayoutResult CreateRetryLayoutingRequired() { return new LayoutResult(new ChildItem[0], true); }

    public ChildItem[] GetItems() { return items; }

    public bool IsRetryLayoutingRequired() { return retryRequired; }
}

/// <summary>
/// Lays out one element (paragraph, table, bookmark) starting in an area; the area changes as the
/// content moves on to following areas.
/// </summary>
internal abstract class ElementLayout
{
    private readonly ElementLayout parent;
    private readonly Element element;
    private readonly LayoutContext context;
    private LayoutNode area;

    protected ElementLayout(ElementLayout parent, LayoutNode area, Element element, LayoutContext context)
    {
        this.parent = parent;
        this.area = area;
        this.element = element;
        this.context = context;
    }

    public abstract LayoutResult DoLayout();

    /// <summary>Called when the area was replaced by a relaid one.</summary>
    protected virtual void OnReLayoutFinished()
    {
    }

    public ElementLayout GetOwner() { return parent; }
    public Element GetElement() { return element; }
    public LayoutContext GetContext() { return context; }
    public LayoutController GetController() { return context.GetController(); }
    public LayoutFlow GetFlow() { return context.GetFlow(); }
    public LayoutNode GetArea() { return area; }

    public void SetArea(LayoutNode value)
    {
        area = value;
    }
}

/// <summary>
/// State shared by the element layouts of one layout pass.
/// </summary>
internal sealed class LayoutContext
{
    private readonly Document document;
    private readonly Cyledex.Documents.ObjectModel.Pagination.FlatFormatProvider formatResolver;
    private readonly LayoutController controller = new LayoutController();
    private readonly LayoutFlow flow = new LayoutFlow();
    private readonly Stack<Brush> backgroundStack = new Stack<Brush>();
    private readonly Stack<List<Element>> containerStack = new Stack<List<Element>>();
    private readonly Stack<Field> fieldStack = new Stack<Field>();
    private LayoutMode mode;
    private DocumentLayout documentLayout;
    private StoryLocation storyLocation;

    public LayoutContext(Document document, Cyledex.Documents.ObjectModel.Pagination.FlatFormatProvider formatResolver, LayoutMode mode)
    {
        this.document = document;
        this.formatResolver = formatResolver;
        this.mode = mode;
    }

    public int LayoutAttempts { get; set; }

    public Document GetDocument() { return document; }
    public Cyledex.Documents.ObjectModel.Pagination.FlatFormatProvider GetFormatResolver() { return formatResolver; }
    public LayoutController GetController() { return controller; }
    public LayoutFlow GetFlow() { return flow; }
    public LayoutMode GetMode() { return mode; }
    public DocumentLayout GetDocumentLayout() { return documentLayout; }
    public void SetDocumentLayout(DocumentLayout value) { documentLayout = value; }
    public StoryLocation GetStoryLocation() { return storyLocation; }
    public void SetStoryLocation(StoryLocation value) { storyLocation = value; }

    /// <summary>Backgrounds of the enclosing paragraphs and cells, innermost on top.</summary>
    public Stack<Brush> GetBackgroundStack() { return backgroundStack; }

    /// <summary>The element lists of the enclosing containers (table cells), innermost on top.</summary>
    public Stack<List<Element>> GetContainerStack() { return containerStack; }

    public Stack<Field> GetFieldStack() { return fieldStack; }

    /// <summary>Text colour where a run sets none: black, or a contrasting colour on a background.</summary>
    public Brush GetDefaultForeground()
    {
        if (backgroundStack.Count == 0)
            return Brushes.Black;
        return ParagraphLayoutingResult.GetContrastBrush(backgroundStack.Peek());
    }
}

/// <summary>
/// The layout of a whole document: the element layouts, the items on each page, the floating shapes
/// placed, and the list numbers.
/// </summary>
internal sealed class DocumentLayout
{
    private readonly LayoutContext context;
    private readonly Dictionary<Paragraph, string> listNumbers;
    private readonly Dictionary<SectionPage, List<ChildItem>> pageItems = new Dictionary<SectionPage, List<ChildItem>>();
    private readonly Dictionary<ShapeBase, PositionedItem> shapeLayouts = new Dictionary<ShapeBase, PositionedItem>();

    public DocumentLayout(LayoutContext context, Dictionary<Paragraph, string> listNumbers)
    {
        this.context = context;
        this.listNumbers = listNumbers;
    }

    public Dictionary<Paragraph, string> GetListNumbers() { return listNumbers; }

    /// <summary>The top-level items of each page, in layout order.</summary>
    public Dictionary<SectionPage, List<ChildItem>> GetPageItems() { return pageItems; }

    public void AddPage(SectionPage page)
    {
        pageItems.Add(page, new List<ChildItem>());
    }

    /// <summary>Forgets the pages and items of a pass; placed floating shapes are kept for the next pass.</summary>
    public void ClearPages()
    {
        pageItems.Clear();
    }

    public PositionedItem FindShapeLayout(ShapeBase shape)
    {
        PositionedItem layout;
        shapeLayouts.TryGetValue(shape, out layout);
        return layout;
    }

    public void RegisterShapeLayout(PositionedItem layout)
    {
        shapeLayouts[(ShapeBase)layout.GetElement()] = layout;
    }

    /// <summary>The floating shapes placed on the page.</summary>
    public List<PositionedItem> GetFloatingItems(SectionPage page)
    {
        List<PositionedItem> items = shapeLayouts.Values.Where(s => s.GetArea() != null && s.GetArea().GetPage() == page).ToList();
        return items.Count > 0 ? items : null;
    }

    /// <summary>
    /// The earliest placement in this pass whose content lies under the shape, so the layout must be
    /// redone from there with the shape in place.
    /// </summary>
    public ElementPlacement FindPlacementConflict(PositionedItem shapeLayout)
    {
        SectionPage page = shapeLayout.GetArea().GetPage();
        Rect shapeRect = shapeLayout.GetArea().ToPageRect(shapeLayout.GetWrapRect());
        ElementPlacement conflict = null;
        List<ChildItem> items;
        if (!pageItems.TryGetValue(page, out items))
            return null;
        foreach (ChildItem item in items)
        {
            if (item.GetArea() == null)
                continue;
            Rect itemRect = item.GetArea().ToPageRect(item.GetRect());
            if (!itemRect.Overlaps(shapeRect))
                continue;
            ElementPlacement placement = context.GetController().GetPlacements().Get(item.GetElement());
            if (placement != null && (conflict == null || placement.GetIndex() < conflict.GetIndex()))
                conflict = placement;
        }
        return conflict;
    }

    /// <summary>Whether the element has already been laid out in this pass, inside the area if one is given.</summary>
    public bool IsLaidOut(Element element, ContentArea area)
    {
        ElementPlacement placement = context.GetController().GetPlacements().Get(element);
        if (placement == null)
            return false;
        return area == null || placement.GetParent().FindAncestor<ContentArea>() == area;
    }

    /// <summary>
    /// Lays the elements out one after the other, starting in the area and going on in the areas that
    /// follow it. The items come back by page.
    /// </summary>
    public Dictionary<SectionPage, List<ChildItem>> LayoutElements(IList<Element> elements, LayoutNode area)
    {
        Dictionary<SectionPage, List<ChildItem>> result = new Dictionary<SectionPage, List<ChildItem>>();
        StoryLocation location = context.GetStoryLocation();
        if (area is Bounds)
            context.SetStoryLocation(StoryLocation.Floated);
        LayoutNode current = area;
        for (int i = 0; i < elements.Count; i++)
        {
            current = LayoutElement(elements[i], current, result);
            if (context.GetController().IsRetryLayoutingRequired())
                break;
        }
        context.SetStoryLocation(location);
        return result;
    }

    /// <summary>Lays one element out in the area; returns the area where the next element starts.</summary>
    public LayoutNode LayoutElement(Element element, LayoutNode area, Dictionary<SectionPage, List<ChildItem>> result)
    {
        ElementLayout layout = CreateLayout(element, area);
        if (layout == null)
            return area;
        context.GetController().GetPlacements().Add(context, element, area);
        LayoutResult layoutResult = layout.DoLayout();
        if (layoutResult == null || layoutResult.IsRetryLayoutingRequired())
            return layout.GetArea();
        foreach (ChildItem item in layoutResult.GetItems())
        {
            SectionPage page = item.GetArea() != null ? item.GetArea().GetPage() : area.GetPage();
            List<ChildItem> items;
            if (!result.TryGetValue(page, out items))
            {
                items = new List<ChildItem>();
                result.Add(page, items);
            }
            items.Add(item);
        }
        return layout.GetArea();
    }

    private ElementLayout CreateLayout(Element element, LayoutNode area)
    {
        if (element is Paragraph)
            return new ParagraphLayoutingResult(null, area, element, context);
        if (element is Table)
            return new TableLayout(null, area, (Table)element, context);
        if (element is BookmarkStart || element is BookmarkEnd)
            return new BookmarkRangeProvider(null, area, element, context);
        return null;
    }
}
