using System.Collections.Generic;
using Cyledex.Documents.ObjectModel;

/// <summary>
/// A rectangle of a page that content is laid into: the page itself, a section's part of a page, a
/// text column, a header or footer box, a text box or a table cell. Left and top are relative to the
/// parent node; the current y is where the next content goes, from the node's top.
/// </summary>
internal class LayoutNode
{
    private readonly LayoutDocument owner;
    private readonly LinkedList<LayoutNode> container;
    private readonly LayoutNode parent;
    private readonly ElementKind kind;
    private readonly LinkedList<LayoutNode> children = new LinkedList<LayoutNode>();
    private double left;
    private double top;
    private double width;
    private double height;
    private double currentY;

    public LayoutNode(LayoutDocument owner, LinkedList<LayoutNode> container, LayoutNode parent, ElementKind kind,
        double x, double y, double width, double currentY, double height)
    {
        this.owner = owner;
        this.container = container;
        this.parent = parent;
        this.kind = kind;
        left = x;
        top = y;
        this.width = width;
        this.currentY = currentY;
        this.height = height;
    }

    public LayoutDocument GetOwner() { return owner; }
    public LinkedList<LayoutNode> GetContainer() { return container; }
    public LayoutNode GetParent() { return parent; }
    public ElementKind GetKind() { return kind; }
    public LinkedList<LayoutNode> GetChildren() { return children; }

    /// <summary>How deep the node sits: 0 for a page.</summary>
    public int GetLevel()
    {
        int level = 0;
        for (LayoutNode node = parent; node != null; node = node.parent)
            level++;
        return level;
    }

    public double GetLeft() { return left; }
    public void SetLeft(double value) { left = value; }
    public double GetTop() { return top; }
    public void SetTop(double value) { top = value; }
    public double GetWidth() { return width; }
    public void SetWidth(double value) { width = value; }

    /// <summary>The height content may fill.</summary>
    public double GetHeight() { return height; }
    public void SetHeight(double value) { height = value; }

    public double GetCurrentY() { return currentY; }
    public void SetCurrentY(double value) { currentY = value; }

    /// <summary>This node or its nearest ancestor of type T.</summary>
    public T GetAncestor<T>() where T : LayoutNode
    {
        for (LayoutNode node = this; node != null; node = node.parent)
        {
            if (node is T)
                return (T)node;
        }
        return null;
    }

    public T FindAncestor<T>() where T : LayoutNode
    {
        return GetAncestor<T>();
    }

    public SectionPage GetPage()
    {
        return GetAncestor<SectionPage>();
    }

    public LayoutNode GetPageNode()
    {
        return GetPage();
    }

    public double ToPageX(double x)
    {
        for (LayoutNode node = this; node != null; node = node.parent)
            x += node.left;
        return x;
    }

    public double ToPageY(double y)
    {
        for (LayoutNode node = this; node != null; node = node.parent)
            y += node.top;
        return y;
    }

    public Rect ToPageRect(Rect rect)
    {
        double x = ToPageX(0);
        double y = ToPageY(0);
        return new Rect(rect.GetLeft() + x, rect.GetTop() + y, rect.GetRight() + x, rect.GetBottom() + y);
    }

    public override string ToString()
    {
        return kind + " (" + left + ", " + top + ", " + width + " x " + height + ")";
    }
}

/// <summary>
/// A page: the root node, with the page index in the document, its index in its section, the page
/// number shown by page fields, and the header and footer boxes.
/// </summary>
internal sealed class SectionPage : LayoutNode
{
    private readonly int pageIndex;
    private readonly int sectionPageIndex;
    private readonly int pageNumber;
    private readonly Section section;
    private readonly int sectionIndex;
    private BodyBox header;
    private BodyBox footer;

    public SectionPage(LayoutDocument owner, LinkedList<LayoutNode> container, LayoutNode parent, double x, double y, double width,
        double currentY, double height, int pageIndex, int sectionPageIndex, int pageNumber, Section section, int sectionIndex)
        : base(owner, container, parent, ElementKind.Page, x, y, width, currentY, height)
    {
        this.pageIndex = pageIndex;
        this.sectionPageIndex = sectionPageIndex;
        this.pageNumber = pageNumber;
        this.section = section;
        this.sectionIndex = sectionIndex;
    }

    public int GetPageIndex() { return pageIndex; }
    public int GetSectionPageIndex() { return sectionPageIndex; }
    public int GetPageNumber() { return pageNumber; }
    public Section GetSection() { return section; }
    public int GetSectionIndex() { return sectionIndex; }
    public BodyBox GetHeader() { return header; }
    public void SetHeader(BodyBox value) { header = value; }
    public BodyBox GetFooter() { return footer; }
    public void SetFooter(BodyBox value) { footer = value; }
}

/// <summary>
/// The part of a page that one section's body uses; its children are the text columns. Start is
/// the index of this part among the section's parts on the page.
/// </summary>
internal sealed class SectionElement : LayoutNode
{
    private readonly Section section;
    private readonly int sectionIndex;
    private readonly int index;
    private bool forcedBreak;

    public SectionElement(LayoutDocument owner, LinkedList<LayoutNode> container, LayoutNode parent, double x, double y, double width,
        double currentY, double height, Section section, int sectionIndex, int index)
        : base(owner, container, parent, ElementKind.Body, x, y, width, currentY, height)
    {
        this.section = section;
        this.sectionIndex = sectionIndex;
        this.index = index;
    }

    public Section GetSection() { return section; }
    public int GetSectionIndex() { return sectionIndex; }
    public int GetIndex() { return index; }

    /// <summary>The number of the section in the document, counted from 1.</summary>
    public int GetSectionNumber() { return sectionIndex + 1; }

    /// <summary>Whether a page or column break ended this part, so no content flows on into it.</summary>
    public bool IsForcedBreak() { return forcedBreak; }
    public void SetForcedBreak(bool value) { forcedBreak = value; }

    /// <summary>The height of its tallest column's content.</summary>
    public double GetUsedHeight()
    {
        double used = GetCurrentY();
        foreach (LayoutNode column in GetChildren())
        {
            if (column.GetCurrentY() > used)
                used = column.GetCurrentY();
        }
        return used;
    }
}

/// <summary>
/// A node that holds flowing content (text column, text box, table cell).
/// </summary>
internal abstract class ContentArea : LayoutNode
{
    protected ContentArea(LayoutDocument owner, LinkedList<LayoutNode> container, LayoutNode parent, ElementKind kind,
        double x, double y, double width, double currentY, double height)
        : base(owner, container, parent, kind, x, y, width, currentY, height)
    {
    }
}

/// <summary>
/// One text column of a section on a page.
/// </summary>
internal sealed class ColumnBox : ContentArea
{
    private readonly int columnIndex;

    public ColumnBox(LayoutDocument owner, LinkedList<LayoutNode> container, LayoutNode parent, double x, double y, double width,
        double currentY, double height, int columnIndex)
        : base(owner, container, parent, ElementKind.TextColumn, x, y, width, currentY, height)
    {
        this.columnIndex = columnIndex;
    }

    public int GetColumnIndex() { return columnIndex; }

    public SectionElement GetSectionElement() { return (SectionElement)GetParent(); }

    public Section GetSection() { return GetSectionElement().GetSection(); }
}

/// <summary>
/// The area of a text box's content.
/// </summary>
internal sealed class Bounds : ContentArea
{
    public Bounds(LayoutDocument owner, LinkedList<LayoutNode> container, LayoutNode parent, double x, double y, double width, double height)
        : base(owner, container, parent, ElementKind.TextBoxContent, x, y, width, 0, height)
    {
    }
}
