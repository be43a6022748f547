using System.Collections.Generic;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using PdfSharp.Drawing;

/// <summary>
/// A laid-out piece of an element in an area. Offsets are relative to the area.
/// </summary>
internal abstract class ChildItem
{
    private readonly Element element;
    private LayoutNode area;
    private double offsetX;
    private double offsetY;
    private double horizontalExtent;
    private double verticalExtent;

    protected ChildItem(Element element, LayoutNode area, double x, double y, double width, double height)
    {
        this.element = element;
        this.area = area;
        offsetX = x;
        offsetY = y;
        horizontalExtent = width;
        verticalExtent = height;
    }

    public Element GetElement() { return element; }
    public LayoutNode GetArea() { return area; }
    public void SetArea(LayoutNode value) { area = value; }
    public double GetOffsetX() { return offsetX; }
    public void SetOffsetX(double value) { offsetX = value; }
    public double GetOffsetY() { return offsetY; }
    public void SetOffsetY(double value) { offsetY = value; }
    public double GetHorizontalExtent() { return horizontalExtent; }
    public void SetHorizontalExtent(double value) { horizontalExtent = value; }
    public double GetVerticalExtent() { return verticalExtent; }
    public void SetVerticalExtent(double value) { verticalExtent = value; }
    public double GetWidth() { return horizontalExtent; }
    public double GetHeight() { return verticalExtent; }

    public Rect GetRect()
    {
        return new Rect(offsetX, offsetY, offsetX + horizontalExtent, offsetY + verticalExtent);
    }

    /// <summary>Left edge on the page.</summary>
    public double GetAbsoluteX()
    {
        return area.ToPageX(offsetX);
    }

    /// <summary>Top edge on the page.</summary>
    public double GetAbsoluteY()
    {
        return area.ToPageY(offsetY);
    }

    /// <summary>The item's rectangle on the page.</summary>
    public LayoutRect GetLayoutRect()
    {
        return new LayoutRect(GetAbsoluteX(), GetAbsoluteY(), horizontalExtent, verticalExtent);
    }

    /// <summary>Called once the item's line is final.</summary>
    public virtual void Commit()
    {
    }
}

/// <summary>
/// A zero-size marker for an element without visible content (bookmark, field character).
/// </summary>
internal abstract class ElementBase : ChildItem
{
    protected ElementBase(Element element)
        : base(element, null, 0, 0, 0, 0)
    {
    }
}

internal sealed class FieldStartElement : ElementBase
{
    public FieldStartElement(FieldStart fieldStart)
        : base(fieldStart)
    {
    }
}

/// <summary>
/// A floating shape's place in the text; the shape itself is positioned on the page.
/// </summary>
internal sealed class FloatingShapeAnchor : ElementBase
{
    private readonly PositionedItem layout;

    public FloatingShapeAnchor(ShapeBase shape, PositionedItem layout)
        : base(shape)
    {
        this.layout = layout;
    }

    public PositionedItem GetLayout() { return layout; }
}

/// <summary>
/// An inline item measured with a font: text, space, tab, break, list number, paragraph mark.
/// Position raises (negative) or lowers the item; the sub/superscript displacement moves it further.
/// </summary>
internal abstract class LayoutElementBase : ChildItem
{
    private readonly CharacterFormat format;
    private readonly double ascent;
    private readonly double descent;
    private readonly double lineGap;
    private readonly XFont font;
    private readonly double position;
    private readonly double subSuperDisplacement;
    private double tabWidth;

    protected LayoutElementBase(Element element, LayoutNode area, double x, double y, double width, double height, bool endsWithSpace,
        CharacterFormat format, double ascent, double descent, double lineGap, XFont font, double position, double subSuperDisplacement)
        : base(element, area, x, y, width, height)
    {
        this.format = format;
        this.ascent = ascent;
        this.descent = descent;
        this.lineGap = lineGap;
        this.font = font;
        this.position = position;
        this.subSuperDisplacement = subSuperDisplacement;
    }

    public CharacterFormat GetFormat() { return format; }
    public double GetAscent() { return ascent; }
    public double GetDescent() { return descent; }
    public double GetLineGap() { return lineGap; }
    public XFont GetFont() { return font; }
    public double GetPosition() { return position; }
    public double GetSubSuperDisplacement() { return subSuperDisplacement; }

    /// <summary>Whether the item is a tab: a text item for a tab character carries no text.</summary>
    public virtual bool IsTab() { return false; }

    public double GetTabWidth() { return tabWidth; }
    public void SetTabWidth(double value) { tabWidth = value; }
}

/// <summary>
/// A piece of text (or a tab: an empty text whose width comes from the tab stop).
/// </summary>
internal sealed class TextElement : LayoutElementBase
{
    private string text;
    private readonly Brush foreground;
    private bool canBreakAfter = true;
    private TabStopLeader leader;

    public TextElement(Element element, LayoutNode area, double width, double height, string text, bool endsWithSpace, CharacterFormat format,
        double ascent, double descent, double lineGap, XFont font, Brush foreground, double position, double subSuperDisplacement)
        : base(element, area, 0, 0, width, height, endsWithSpace, format, ascent, descent, lineGap, font, position, subSuperDisplacement)
    {
        this.text = text;
        this.foreground = foreground;
    }

    public string GetText() { return text; }
    public void SetText(string value) { text = value; }
    public Brush GetForeground() { return foreground; }
    public bool CanBreakAfter() { return canBreakAfter; }
    public void SetCanBreakAfter(bool value) { canBreakAfter = value; }
    public TabStopLeader GetLeader() { return leader; }
    public void SetLeader(TabStopLeader value) { leader = value; }

    public TabKind GetTabKind()
    {
        return GetElement() is AbsolutePositionTab ? TabKind.AbsolutePositionTab : TabKind.NormalTab;
    }

    public override bool IsTab()
    {
        return text.Length == 0 && (GetElement() is SpecialCharacter || GetElement() is Paragraph);
    }
}

/// <summary>A line break inside a paragraph.</summary>
internal sealed class LineBreakElement : LayoutElementBase
{
    public LineBreakElement(Element element, LayoutNode area, double width, double height, bool endsWithSpace, CharacterFormat format,
        double ascent, double descent, double lineGap, XFont font, double position, double subSuperDisplacement)
        : base(element, area, 0, 0, width, height, endsWithSpace, format, ascent, descent, lineGap, font, position, subSuperDisplacement)
    {
    }
}

/// <summary>The mark that gives an empty paragraph (or a break's line) its height.</summary>
internal sealed class ParagraphMarkElement : LayoutElementBase
{
    public ParagraphMarkElement(Paragraph paragraph, LayoutNode area, double height, CharacterFormat format,
        double ascent, double descent, double lineGap, XFont font)
        : base(paragraph, area, 0, 0, 0, height, false, format, ascent, descent, lineGap, font, 0, 0)
    {
    }
}

/// <summary>
/// A list item's number (or bullet) text, drawn at its offset, followed by trailing space.
/// </summary>
internal sealed class ListNumberElement : LayoutElementBase
{
    private readonly string text;
    private readonly Brush foreground;
    private readonly double numberOffset;

    public ListNumberElement(Paragraph paragraph, LayoutNode area, double width, double height, string text, CharacterFormat format,
        double ascent, double descent, double lineGap, XFont font, Brush foreground, double numberOffset, double trailingWidth,
        double position, double subSuperDisplacement)
        : base(paragraph, area, 0, 0, width, height, false, format, ascent, descent, lineGap, font, position, subSuperDisplacement)
    {
        this.text = text;
        this.foreground = foreground;
        this.numberOffset = numberOffset;
    }

    public string GetText() { return text; }
    public Brush GetForeground() { return foreground; }
    public double GetNumberOffset() { return numberOffset; }
}

/// <summary>A check box form field, as a square of the given size.</summary>
internal sealed class CheckBoxElement : LayoutElementBase
{
    public CheckBoxElement(CheckBox checkBox, double size, CharacterFormat format, double ascent, double descent, double lineGap, XFont font)
        : base(checkBox, null, 0, 0, size, ascent + descent, false, format, ascent, descent, lineGap, font, 0, 0)
    {
    }
}

/// <summary>A highlighted or shaded stretch of a line.</summary>
internal sealed class HighlightElement : ChildItem
{
    private readonly Brush brush;

    public HighlightElement(Element element, LayoutNode area, double x, double y, double width, double height, Brush brush)
        : base(element, area, x, y, width, height)
    {
        this.brush = brush;
    }

    public Brush GetBrush() { return brush; }
}

/// <summary>
/// One line of a paragraph. Its items sit on the baseline; exclusions are the stretches taken by
/// floating shapes, obstacles their rectangles.
/// </summary>
internal sealed class LineBox : ChildItem
{
    private readonly List<ChildItem> items = new List<ChildItem>();
    private readonly List<ChildItem> decorations = new List<ChildItem>();
    private readonly double availableWidth;
    private readonly double startX;
    private readonly List<Rect> obstacles;
    private readonly List<Interval> exclusions;
    private double ascent;
    private double descent;
    private double lineGap;
    private double topExtent;
    private double baseline;
    private bool isLast;
    private bool endsWithBreak;
    private bool overflowing;
    private ParagraphSegment segment;

    public LineBox(Paragraph paragraph, LayoutNode area, double x, double y, double width, double availableWidth, double startX,
        List<Rect> obstacles, List<Interval> exclusions, bool isFirst)
        : base(paragraph, area, x, y, width, 0)
    {
        this.availableWidth = availableWidth;
        this.startX = startX;
        this.obstacles = obstacles;
        this.exclusions = exclusions;
    }

    public List<ChildItem> GetItems() { return items; }
    public List<ChildItem> GetDecorations() { return decorations; }
    public double GetAvailableWidth() { return availableWidth; }
    public double GetStartX() { return startX; }
    public List<Rect> GetObstacles() { return obstacles; }
    public bool HasObstacles() { return obstacles != null && obstacles.Count > 0; }
    public List<Interval> GetExclusions() { return exclusions ?? new List<Interval>(); }
    public double GetAscent() { return ascent; }
    public void SetAscent(double value) { ascent = value; }
    public double GetDescent() { return descent; }
    public void SetDescent(double value) { descent = value; }
    public double GetLineGap() { return lineGap; }
    public void SetLineGap(double value) { lineGap = value; }
    public double GetTopExtent() { return topExtent; }
    public void SetTopExtent(double value) { topExtent = value; }
    public double GetBaseline() { return baseline; }
    public void SetBaseline(double value) { baseline = value; }
    public bool IsLast() { return isLast; }
    public void SetIsLast(bool value) { isLast = value; }
    public bool EndsWithBreak() { return endsWithBreak; }
    public void SetEndsWithBreak(bool value) { endsWithBreak = value; }
    public bool IsOverflowing() { return overflowing; }
    public void SetOverflowing(bool value) { overflowing = value; }
    public ParagraphSegment GetSegment() { return segment; }
    public void SetSegment(ParagraphSegment value) { segment = value; }
}

/// <summary>
/// The part of a paragraph in one area: its lines, bar tab positions and border frame.
/// </summary>
internal sealed class ParagraphSegment : ChildItem
{
    private readonly List<LineBox> lines;
    private readonly double[] barTabStops;
    private readonly SegmentFrame frame;
    private readonly ParagraphFormat format;

    public ParagraphSegment(Paragraph paragraph, LayoutNode area, double x, double y, double width, double height, List<LineBox> lines,
        double[] barTabStops, SegmentFrame frame, ParagraphFormat format)
        : base(paragraph, area, x, y, width, height)
    {
        this.lines = lines;
        this.barTabStops = barTabStops;
        this.frame = frame;
        this.format = format;
    }

    public List<LineBox> GetLines() { return lines; }
    public double[] GetBarTabStops() { return barTabStops; }
    public SegmentFrame GetFrame() { return frame; }
    public ParagraphFormat GetFormat() { return format; }
}

/// <summary>
/// A bordered rectangle (paragraph borders, table and cell frames); a missing side is not drawn.
/// </summary>
internal sealed class SegmentFrame : ChildItem
{
    private readonly Border? left;
    private readonly Border? top;
    private readonly Border? right;
    private readonly Border? bottom;

    public SegmentFrame(Element element, LayoutNode area, double x, double y, double width, double height,
        Border? left, Border? top, Border? right, Border? bottom)
        : base(element, area, x, y, width, height)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public Border? GetLeftBorder() { return left; }
    public Border? GetTopBorder() { return top; }
    public Border? GetRightBorder() { return right; }
    public Border? GetBottomBorder() { return bottom; }
}

/// <summary>
/// The part of a table in one area: its cell fragments, border lines, frame and the height of each row.
/// </summary>
internal sealed class TableSegment : ChildItem
{
    private readonly List<CellFragment> cells = new List<CellFragment>();
    private readonly List<BorderLine> borderLines = new List<BorderLine>();
    private readonly Dictionary<int, double> rowHeights = new Dictionary<int, double>();
    private readonly SegmentFrame frame;

    public TableSegment(Table table, LayoutNode area, double x, double y, SegmentFrame frame)
        : base(table, area, x, y, 0, 0)
    {
        this.frame = frame;
    }

    public List<CellFragment> GetCells() { return cells; }
    public List<BorderLine> GetBorderLines() { return borderLines; }
    public SegmentFrame GetFrame() { return frame; }
    public Dictionary<int, double> GetRowHeights() { return rowHeights; }

    /// <summary>The height the row has in this segment, 0 when it is not in it.</summary>
    public double GetRowHeight(int row)
    {
        double height;
        return rowHeights.TryGetValue(row, out height) ? height : 0;
    }
}

/// <summary>
/// The part of a table cell in one segment: its place in the grid, its content area and items.
/// </summary>
internal sealed class CellFragment : ChildItem
{
    private readonly int startRow;
    private readonly int startColumn;
    private readonly int rowSpan;
    private readonly TextBoxElement content;
    private readonly TableCellFormat cellFormat;
    private readonly SegmentFrame frame;
    private List<ChildItem> items;
    private double horizontalPadding;
    private double verticalPadding;

    public CellFragment(TableCell cell, LayoutNode area, double x, double y, double width, int startRow, int startColumn, int rowSpan,
        int columnSpan, TextBoxElement content, TableFormat tableFormat, TableCellFormat cellFormat, SegmentFrame frame)
        : base(cell, area, x, y, width, 0)
    {
        this.startRow = startRow;
        this.startColumn = startColumn;
        this.rowSpan = rowSpan;
        this.content = content;
        this.cellFormat = cellFormat;
        this.frame = frame;
    }

    public int GetStartRow() { return startRow; }
    public int GetStartColumn() { return startColumn; }
    public int GetRowSpan() { return rowSpan; }
    public TextBoxElement GetContent() { return content; }
    public TableCellFormat GetCellFormat() { return cellFormat; }
    public SegmentFrame GetFrame() { return frame; }
    public List<ChildItem> GetItems() { return items; }
    public void SetItems(List<ChildItem> value) { items = value; }
    public void SetHorizontalPadding(double value) { horizontalPadding = value; }
    public double GetVerticalPadding() { return verticalPadding; }
    public void SetVerticalPadding(double value) { verticalPadding = value; }

    /// <summary>The height of the cell's content in this fragment.</summary>
    public double GetContentHeight()
    {
        return content != null ? content.GetCurrentY() : 0;
    }
}

/// <summary>A piece of a collapsed table border.</summary>
internal sealed class BorderLine : ChildItem
{
    private readonly Border border;

    public BorderLine(Table table, LayoutNode area, double x, double y, double width, double height, Border border)
        : base(table, area, x, y, width, height)
    {
        this.border = border;
    }

    public Border GetBorder() { return border; }
}

/// <summary>
/// A shape or picture with its own position: inline in a line, or floating on the page with a
/// wrapping rectangle around it.
/// </summary>
internal abstract class PositionedItem : ChildItem
{
    private readonly bool floating;

    protected PositionedItem(Element element, LayoutNode area, double x, double y, double width, double height, bool floating)
        : base(element, area, x, y, width, height)
    {
        this.floating = floating;
    }

    public bool IsFloating() { return floating; }

    public void SetLeft(double value) { SetOffsetX(value - (GetArea() != null ? GetArea().ToPageX(0) : 0)); }
    public void SetTop(double value) { SetOffsetY(value - (GetArea() != null ? GetArea().ToPageY(0) : 0)); }

    /// <summary>The rectangle text keeps away from: the item grown by its distance from text.</summary>
    public Rect GetWrapRect()
    {
        ShapeBase shape = GetElement() as ShapeBase;
        Margin distance = shape != null ? shape.DistanceFromText : Margin.None;
        return new Rect(GetOffsetX() - distance.Left.Points, GetOffsetY() - distance.Top.Points,
            GetOffsetX() + GetHorizontalExtent() + distance.Right.Points, GetOffsetY() + GetVerticalExtent() + distance.Bottom.Points);
    }

    protected internal virtual void UpdateBoundsWithOutline()
    {
    }
}

internal sealed class PictureLayout : PositionedItem
{
    public PictureLayout(Picture picture, LayoutNode area, double x, double y, double width, double height)
        : base(picture, area, x, y, width, height, picture.TextWrappingStyle != TextWrappingStyle.InLineWithText)
    {
    }
}

/// <summary>A shape, with its text box content laid out in its bounds.</summary>
internal sealed class ShapeLayout : PositionedItem
{
    private readonly Bounds contentBounds;
    private List<ChildItem> content;

    public ShapeLayout(Shape shape, LayoutNode area, double x, double y, double width, double height, Bounds contentBounds)
        : base(shape, area, x, y, width, height, shape.TextWrappingStyle != TextWrappingStyle.InLineWithText)
    {
        this.contentBounds = contentBounds;
    }

    public Bounds GetContentBounds() { return contentBounds; }
    public List<ChildItem> GetContent() { return content; }
    public void SetContent(List<ChildItem> value) { content = value; }
}

/// <summary>A rectangle on the page by its top-left corner and size.</summary>
internal struct LayoutRect
{
    private readonly double left;
    private readonly double top;
    private readonly double width;
    private readonly double height;

    public LayoutRect(double left, double top, double width, double height)
    {
        this.left = left;
        this.top = top;
        this.width = width;
        this.height = height;
    }

    public double GetLeft() { return left; }
    public double GetTop() { return top; }
    public double GetWidth() { return width; }
    public double GetHeight() { return height; }
}
