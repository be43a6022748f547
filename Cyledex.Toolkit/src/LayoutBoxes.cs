using System.Collections.Generic;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Geometry;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Fonts;

/// <summary>
/// A box that stands for one element of the document.
/// </summary>
internal class ElementBox : LayoutBox
{
    public ElementBox(Element element, Canvas canvas, double x, double y, double width, double height)
        : base(element, canvas, x, y, width, height)
    {
    }
}

/// <summary>
/// A zero-size box marking where an element (a field character, a bookmark, a break) sits in a
/// line; the line layout gives it its canvas and position.
/// </summary>
internal class ElementBase : LayoutBox
{
    public ElementBase(Element element)
        : base(element, null, 0, 0, 0, 0)
    {
    }
}

internal sealed class BookmarkMarker : ElementBase
{
    public BookmarkMarker(BookmarkStart bookmarkStart)
        : base(bookmarkStart)
    {
    }
}

/// <summary>
/// The end of a line forced by a line break character.
/// </summary>
internal sealed class SpacerNode : ElementBase
{
    public SpacerNode(Element element)
        : base(element)
    {
    }
}

/// <summary>
/// The end of a bookmark.
/// </summary>
internal sealed class MarkerNode : ElementBase
{
    public MarkerNode(BookmarkEnd bookmarkEnd)
        : base(bookmarkEnd)
    {
    }
}

/// <summary>
/// How a line ended.
/// </summary>
internal enum BreakCode
{
    None,
    Line,
    Page,
    Column,
}

/// <summary>
/// A filled rectangle behind text: run shading and highlight.
/// </summary>
internal sealed class BrushedShape : LayoutBox
{
    private readonly Brush brush;

    public BrushedShape(Element element, Canvas canvas, double x, double y, double width, double height, Brush brush)
        : base(element, canvas, x, y, width, height)
    {
        this.brush = brush;
    }

    public Brush GetBrush() => brush;
}

/// <summary>
/// Text drawn with its own fill and outline brushes, such as a list label.
/// </summary>
internal sealed class TextFragment : CharacterBox
{
    private readonly string text;
    private readonly Brush fillBrush;
    private readonly Brush strokeBrush;

    public TextFragment(Paragraph paragraph, Canvas canvas, double width, string text, CharacterFormat format, Font font, Brush fillBrush, Brush strokeBrush)
        : base(paragraph, canvas, 0, 0, width, format, font, font)
    {
        this.text = text;
        this.fillBrush = fillBrush;
        this.strokeBrush = strokeBrush;
    }

    public string GetFragmentText() => text;

    public Brush GetFillBrush() => fillBrush;

    public Brush GetStrokeBrush() => strokeBrush;
}

/// <summary>
/// The part of a paragraph on one canvas: its lines as children.
/// </summary>
internal sealed class ParagraphBox : LayoutBox, CellContent
{
    private readonly ParagraphFormat format;
    private readonly List<LayoutBox> children;
    private readonly double[] barTabPositions;
    private readonly BorderedElement borderBox;

    public ParagraphBox(Paragraph paragraph, Canvas canvas, double y, double height, ParagraphFormat format, List<LayoutBox> children, double[] barTabPositions, BorderedElement borderBox)
        : base(paragraph, canvas, 0, y, canvas.Width, height)
    {
        this.format = format;
        this.children = children;
        this.barTabPositions = barTabPositions;
        this.borderBox = borderBox;
    }

    public ParagraphFormat GetFormat() => format;

    public List<LayoutBox> GetChildren() => children;

    public IList<LayoutBox> GetItems() => children;

    /// <summary>
    /// Bar tab positions from the box's left edge, or null when the paragraph has none.
    /// </summary>
    public double[] GetBarTabPositions() => barTabPositions;

    /// <summary>
    /// The box the paragraph's borders are drawn around, or null when it has none.
    /// </summary>
    public BorderedElement GetBorderBox() => borderBox;
}

/// <summary>
/// A floating object on a page (a shape or a floating table) that text may wrap around.
/// </summary>
internal abstract class CanvasElement : LayoutBox
{
    protected CanvasElement(Element element, Canvas canvas, double left, double top, double width, double height)
        : base(element, canvas, left, top, width, height)
    {
    }

    /// <summary>
    /// Page position of the element's left edge.
    /// </summary>
    public double GetCanvasLeft() => GetAbsoluteX();

    public double GetCanvasTop() => GetAbsoluteY();

    public void SetCanvasLeft(double value) => SetX(value - GetCanvas().AbsoluteX);

    public void SetCanvasTop(double value) => SetY(value - GetCanvas().AbsoluteY);

    public virtual Polygon Geometry() => GetBounds().ToPolygon();

    public virtual TextWrappingStyle TextWrapping() => TextWrappingStyle.Square;

    public virtual TextWrappingSides WrappingSides() => TextWrappingSides.Both;

    public virtual Margin Padding() => Margin.None;

    public virtual uint Priority() => 0;

    /// <summary>
    /// The area the element covers on the page.
    /// </summary>
    public virtual BoxGeometry GetBounds() => new BoxGeometry(GetAbsoluteX(), GetAbsoluteY(), GetAbsoluteX() + GetWidth(), GetAbsoluteY() + GetHeight());

    /// <summary>
    /// Called once the element has its final position, to place what depends on it.
    /// </summary>
    protected internal virtual void ApplyPosition()
    {
    }
}

/// <summary>
/// The heights of the table rows on one table fragment, in row order; repeated header rows are
/// marked.
/// </summary>
internal sealed class RowHeightMap
{
    private readonly SortedList<int, RowHeight> rows = new SortedList<int, RowHeight>();

    public double GetHeight(int row) => rows.TryGetValue(row, out RowHeight height) ? height.Height : 0;

    public bool TryGetHeight(int row, out double height)
    {
        bool found = rows.TryGetValue(row, out RowHeight value);
        height = value.Height;
        return found;
    }

    public void SetHeight(int row, double height, bool isRepeatedHeader)
    {
        rows[row] = new RowHeight { Height = height, IsRepeatedHeader = isRepeatedHeader };
    }

    public void RemoveFrom(int row)
    {
        while (rows.Count > 0 && rows.Keys[rows.Count - 1] >= row)
            rows.RemoveAt(rows.Count - 1);
    }

    /// <summary>
    /// Sum of the heights of the rows first to last that are on this fragment.
    /// </summary>
    public double GetHeight(int first, int last)
    {
        double sum = 0;
        foreach (KeyValuePair<int, RowHeight> row in rows)
        {
            if (row.Key >= first && row.Key <= last)
                sum += row.Value.Height;
        }
        return sum;
    }

    public List<RowHeightEntry<int, double>> GetEntries()
    {
        var entries = new List<RowHeightEntry<int, double>>();
        foreach (KeyValuePair<int, RowHeight> row in rows)
            entries.Add(new RowHeightEntry<int, double>(row.Key, row.Value.Height));
        return entries;
    }

    public int GetHeaderRowCount()
    {
        int count = 0;
        foreach (RowHeight row in rows.Values)
        {
            if (row.IsRepeatedHeader)
                count++;
        }
        return count;
    }

    /// <summary>
    /// The first row that is no repeated header, or -1.
    /// </summary>
    public int GetFirstBodyRow()
    {
        foreach (KeyValuePair<int, RowHeight> row in rows)
        {
            if (!row.Value.IsRepeatedHeader)
                return row.Key;
        }
        return -1;
    }

    public int GetLastRow() => rows.Keys[rows.Count - 1];

    /// <summary>
    /// The row whose top is horizontal border line number line of the fragment; the last line
    /// lies below the last row.
    /// </summary>
    public int GetRowOfLine(int line, out bool isHeaderLine)
    {
        isHeaderLine = line > 0 && line < rows.Count && rows.Values[line - 1].IsRepeatedHeader && !rows.Values[line].IsRepeatedHeader;
        return line < rows.Count ? rows.Keys[line] : GetLastRow() + 1;
    }

    public int GetRowOfLine(int line) => GetRowOfLine(line, out bool _);

    private struct RowHeight
    {
        public double Height;
        public bool IsRepeatedHeader;
    }
}

internal struct RowHeightEntry<TKey, TValue>
{
    private readonly TKey key;
    private readonly TValue value;

    public RowHeightEntry(TKey key, TValue value)
    {
        this.key = key;
        this.value = value;
    }

    public TKey GetKey() => key;

    public TValue GetValue() => value;
}

/// <summary>
/// The canvas a shape's text is laid out on. Its content is laid out once, when the shape is
/// placed; X and Y are then set from the shape's position.
/// </summary>
internal sealed class ShapeOutlineInfo : Canvas
{
    private readonly CanvasContext context;
    private readonly IEnumerable<Element> content;
    private List<LayoutBox> boxes;

    public ShapeOutlineInfo(CanvasContext context, ProviderHost provider, Canvas parent, double width, IEnumerable<Element> content)
        : base(provider, null, parent, BreakScope.TextBoxContent, 0, 0, width, 0, double.MaxValue)
    {
        this.context = context;
        this.content = content;
    }

    public List<LayoutBox> GetBoxes() => boxes;

    /// <summary>
    /// Lays out the content the first time the shape is placed on a canvas.
    /// </summary>
    public void Prepare(Canvas canvas)
    {
        if (boxes == null)
            boxes = System.Linq.Enumerable.ToList(System.Linq.Enumerable.SelectMany(context.GetLayouter().LayoutElements(content, null, this).Values, b => b));
    }
}
