using System.Collections.Generic;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

namespace Cyledex.Toolkit.Documents.Pagination
{
    /// <summary>
    /// An area content is laid out on: a page, a section body, a text column, a table cell or a
    /// header/footer. X and Y are relative to the parent canvas; RunningY is where the next content
    /// goes, and content must stay above MaxHeight. Canvases of one flow (the columns of a section,
    /// the canvases of one cell) share their sibling list and are created by their provider.
    /// </summary>
    internal class Canvas
    {
        public Canvas(ProviderHost ownerCanvasProvider, LinkedList<Canvas> siblings, Canvas parentCanvas, BreakScope type,
            double x, double y, double width, double height, double maxHeight)
        {
            OwnerCanvasProvider = ownerCanvasProvider;
            Siblings = siblings;
            ParentCanvas = parentCanvas;
            Type = type;
            X = x;
            Y = y;
            Width = width;
            RunningY = height;
            MaxHeight = maxHeight;
        }

        public ProviderHost OwnerCanvasProvider { get; }

        public LinkedList<Canvas> Siblings { get; }

        public Canvas ParentCanvas { get; }

        public LinkedList<Canvas> ChildCanvases { get; } = new LinkedList<Canvas>();

        public BreakScope Type { get; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double MaxHeight { get; set; }

        public double RunningY { get; set; }

        public double ContentHeight => RunningY;

        public double AbsoluteX => (ParentCanvas?.AbsoluteX ?? 0) + X;

        public double AbsoluteY => (ParentCanvas?.AbsoluteY ?? 0) + Y;

        public PageCanvas PageCanvas => GetAncestorCanvasOrSelf<PageCanvas>();

        public int Level => ParentCanvas == null ? 0 : ParentCanvas.Level + 1;

        public double GetAbsoluteY(double y)
        {
            return AbsoluteY + y;
        }

        public double GetRelativeY(double absoluteY)
        {
            return absoluteY - AbsoluteY;
        }

        public BoxGeometry GetRelativeRect(BoxGeometry absolute)
        {
            return new BoxGeometry(absolute.Left() - AbsoluteX, absolute.Top() - AbsoluteY, absolute.Right() - AbsoluteX, absolute.Bottom() - AbsoluteY);
        }

        public T GetAncestorCanvasOrSelf<T>() where T : Canvas
        {
            for (Canvas canvas = this; canvas != null; canvas = canvas.ParentCanvas)
            {
                if (canvas is T found)
                    return found;
            }
            return null;
        }

        public T GetAncestorCanvas<T>() where T : Canvas
        {
            return ParentCanvas?.GetAncestorCanvasOrSelf<T>();
        }

        /// <summary>
        /// The canvas the flow continues on, created when it does not exist yet.
        /// </summary>
        public Canvas EnsureNextCanvas()
        {
            return OwnerCanvasProvider.GetNextCanvas(this);
        }
    }

    /// <summary>
    /// One page: its header and footer canvases and, as children, the body canvases of the sections
    /// on it.
    /// </summary>
    internal sealed class PageCanvas : Canvas
    {
        public PageCanvas(ProviderHost provider, LinkedList<Canvas> pages, Section startingSection, int pageIndex, int sectionPageIndex, int pageNumber, double width, double height)
            : base(provider, pages, null, BreakScope.Page, 0, 0, width, 0, height)
        {
            StartingSection = startingSection;
            PageIndex = pageIndex;
            SectionPageIndex = sectionPageIndex;
            PageNumber = pageNumber;
        }

        public Section StartingSection { get; }

        public int PageIndex { get; }

        public int SectionPageIndex { get; }

        public int PageNumber { get; }

        public Canvas HeaderCanvas { get; set; }

        public Canvas FooterCanvas { get; set; }

        public List<LayoutBox> HeaderFooterBoxes { get; } = new List<LayoutBox>();

        public override string ToString()
        {
            return "Page " + (PageIndex + 1);
        }
    }
}

/// <summary>
/// A text column of a section canvas.
/// </summary>
internal sealed class ChildCanvas : Canvas
{
    private readonly int textColumnIndex;

    public ChildCanvas(ProviderHost provider, LinkedList<Canvas> siblings, Canvas container, double x, double y, double width, double height, double maxHeight, int textColumnIndex)
        : base(provider, siblings, container, BreakScope.TextColumn, x, y, width, height, maxHeight)
    {
        this.textColumnIndex = textColumnIndex;
    }

    public SectionCanvas2 GetContainer()
    {
        return (SectionCanvas2)ParentCanvas;
    }

    public int GetTextColumnIndex()
    {
        return textColumnIndex;
    }

    public override string ToString()
    {
        return "Column " + textColumnIndex + ", " + ParentCanvas;
    }
}

/// <summary>
/// The state shared by the layout engines of one layout run.
/// </summary>
internal sealed class CanvasContext
{
    private readonly DocumentLayouter layouter;
    private readonly FlatFormatProvider formatProvider;
    private readonly CanvasTracker canvasTracker;
    private readonly PageState pageState = new PageState();
    private readonly CalcLayoutManager calcLayoutManager = new CalcLayoutManager();
    private readonly Stack<LayoutEngineBase> layoutStack = new Stack<LayoutEngineBase>();
    private readonly Stack<Table> floatingTables = new Stack<Table>();
    private readonly Stack<TableLayout2.CellLayout> cells = new Stack<TableLayout2.CellLayout>();
    private readonly Stack<Brush> backgrounds = new Stack<Brush>();
    private readonly Stack<List<Element>> cellElements = new Stack<List<Element>>();
    private StoryType2 storyType;
    private bool repeatingHeader;

    public CanvasContext(DocumentLayouter layouter, FlatFormatProvider formatProvider)
    {
        this.layouter = layouter;
        this.formatProvider = formatProvider;
        canvasTracker = new CanvasTracker(this);
    }

    public DocumentLayouter GetLayouter() => layouter;

    public CanvasTracker GetCanvasTracker() => canvasTracker;

    public StoryType2 GetStoryType() => storyType;

    public void SetStoryType(StoryType2 value) => storyType = value;

    public FlatFormatProvider GetFormatProvider() => formatProvider;

    /// <summary>
    /// True while the content of a floating table is laid out.
    /// </summary>
    public bool IsInFloatingTable() => floatingTables.Count > 0;

    /// <summary>
    /// True while the header rows of a table are repeated on a following page.
    /// </summary>
    public bool IsRepeatingHeader() => repeatingHeader;

    public void SetRepeatingHeader(bool value) => repeatingHeader = value;

    public Stack<Table> GetFloatingTables() => floatingTables;

    public bool IsInHeaderFooter() => storyType != StoryType2.Body;

    public Stack<TableLayout2.CellLayout> GetCells() => cells;

    public Stack<Brush> GetBackgrounds() => backgrounds;

    public Stack<List<Element>> GetCellElements() => cellElements;

    public PageState GetPageState() => pageState;

    public Stack<LayoutEngineBase> GetLayoutStack() => layoutStack;

    public CalcLayoutManager GetCalcLayoutManager() => calcLayoutManager;
}

/// <summary>
/// A laid-out piece of content placed at X, Y (relative to its canvas) with its size.
/// </summary>
internal class LayoutBox
{
    private Element element;
    private Canvas canvas;
    private double x;
    private double y;
    private double width;
    private double height;

    public LayoutBox(Element element, Canvas canvas, double x, double y, double width, double height)
    {
        this.element = element;
        this.canvas = canvas;
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public Element GetElement() => element;

    public Canvas GetCanvas() => canvas;

    public void SetCanvas(Canvas value) => canvas = value;

    public double GetX() => x;

    public void SetX(double value) => x = value;

    public double GetY() => y;

    public void SetY(double value) => y = value;

    public double GetWidth() => width;

    public void SetWidth(double value) => width = value;

    public double GetHeight() => height;

    public void SetHeight(double value) => height = value;

    public double GetAbsoluteX() => canvas.AbsoluteX + x;

    public double GetAbsoluteY() => canvas.AbsoluteY + y;

    /// <summary>
    /// A position measured from this box's left edge, on the page.
    /// </summary>
    public double ToAbsoluteX(double position) => GetAbsoluteX() + position;

    /// <summary>
    /// The box relative to its canvas.
    /// </summary>
    public BoxGeometry GetRectangle() => new BoxGeometry(x, y, x + width, y + height);

    public PageCanvas GetPageCanvas() => canvas.PageCanvas;
}

/// <summary>
/// One fragment of a table on one canvas: the cells, the border lines and the row heights of the
/// rows on it.
/// </summary>
internal sealed class CanvasLayout : CanvasElement
{
    private readonly List<TableCellLayout> cells = new List<TableCellLayout>();
    private readonly List<BorderLine> borderLines = new List<BorderLine>();
    private readonly BorderedElement borderBox;
    private readonly RowHeightMap rowHeights = new RowHeightMap();
    private bool repeatHeader;

    public CanvasLayout(Table table, Canvas canvas, double x, double y, BorderedElement borderBox)
        : base(table, canvas, x, y, 0, 0)
    {
        this.borderBox = borderBox;
    }

    public List<TableCellLayout> GetCells() => cells;

    public List<BorderLine> GetBorderLines() => borderLines;

    public BorderedElement GetBorderBox() => borderBox;

    public bool IsRepeatHeader() => repeatHeader;

    public void SetRepeatHeader(bool value) => repeatHeader = value;

    public int GetRowCount() => rowHeights.GetEntries().Count;

    public RowHeightMap GetRowHeights() => rowHeights;

    /// <summary>
    /// Places a floating table at a page position; the cells move with it.
    /// </summary>
    public void SetAbsoluteX(double x) => Move(x - GetAbsoluteX(), 0);

    public void SetAbsoluteY(double y) => Move(0, y - GetAbsoluteY());

    public IList<LayoutBox> GetChildren() => cells.ConvertAll(c => (LayoutBox)c);

    private void Move(double dx, double dy)
    {
        SetX(GetX() + dx);
        SetY(GetY() + dy);
        foreach (TableCellLayout cell in cells)
        {
            cell.SetX(cell.GetX() + dx);
            cell.SetY(cell.GetY() + dy);
            if (cell.GetLayoutCursor() != null)
            {
                cell.GetLayoutCursor().X += dx;
                cell.GetLayoutCursor().Y += dy;
            }
            if (cell.GetBorders() != null)
            {
                cell.GetBorders().SetX(cell.GetBorders().GetX() + dx);
                cell.GetBorders().SetY(cell.GetBorders().GetY() + dy);
            }
        }
        foreach (BorderLine line in borderLines)
        {
            line.SetX(line.GetX() + dx);
            line.SetY(line.GetY() + dy);
        }
        if (borderBox != null)
        {
            borderBox.SetX(borderBox.GetX() + dx);
            borderBox.SetY(borderBox.GetY() + dy);
        }
    }
}
