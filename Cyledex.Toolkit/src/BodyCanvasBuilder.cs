/*
 * Lays out section body areas on pages by sizing each section canvas to the page's content area
 * between header and footer, minus the height already used by earlier section canvases on the same
 * page. CreateBodyCanvas gets a page from the parent page provider, either a new one or the last
 * existing one, then builds a section canvas and attaches it to that page. CreateNextCanvas builds
 * follow-on canvases whose page count is one more than the previous canvas's.
 */
using Cyledex.Toolkit;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using System.Linq;

internal sealed class BodyCanvasBuilder : CanvasProviderBase
{
    public BodyCanvasBuilder(CanvasContext context, PageProvider pageProvider) : base(context, pageProvider)
    {
    }

    public override BreakScope GetKind()
    {
        return BreakScope.Body;
    }

    /// <summary>
    /// When newPage is false, the parent provider must already hold at least one page, or Last
    /// throws. The first canvas for a section starts with a page count of 0.
    /// </summary>
    public SectionCanvas2 CreateBodyCanvas(Section section, int pageIndex, bool newPage)
    {
        PageCanvas page;
        if (newPage)
        {
            page = ((PageProvider)this.GetParent()).CreatePage(section, pageIndex);
        }
        else
        {
            page = ((PageProvider)this.GetParent()).GetPages().Last<PageCanvas>();
        }
        SectionCanvas2 sectionCanvas = this.CreateSectionCanvas(page, section, 0);
        this.AddChildCanvas(page, sectionCanvas);
        return sectionCanvas;
    }

    public override bool IsLastColumn(Canvas canvas)
    {
        if (((SectionCanvas2)canvas).IsLastPage())
        {
            return false;
        }
        return true;
    }

    public override Canvas GetFirstChildCanvas(Canvas parent, Canvas current)
    {
        if (parent.ChildCanvases.Count > 0)
        {
            return parent.ChildCanvases.First.Value;
        }
        return null;
    }

    public override Canvas CreateNextCanvas(Canvas parent, Canvas current, Canvas previous)
    {
        Section section = ((PageCanvas)parent).StartingSection;
        // The new canvas uses the page's starting section and continues the previous canvas's
        // count, so a previous count of 2 gives 3.
        return this.CreateSectionCanvas((PageCanvas)parent, section, ((SectionCanvas2)previous).PageCount() + 1);
    }

    private SectionCanvas2 CreateSectionCanvas(PageCanvas pageCanvas, Section section, int pageCount)
    {
        Cyledex.Toolkit.Documents.Length length;
        double addedHeight = 0;
        PageCanvas page = pageCanvas;
        // Summing the MaxHeight of canvases already on the page stacks the new canvas below them.
        if (page.ChildCanvases.Count > 0)
        {
            foreach (SectionCanvas2 child in page.ChildCanvases)
            {
                addedHeight += child.MaxHeight;
            }
        }
        PageSetup pageSetup = pageCanvas.StartingSection.PageSetup;
        {
            PageSize pageSize = pageSetup.PageSize;
            PageMargins pageMargins = pageSetup.PageMargins;
            // Only the side named by GutterPosition gets the gutter width, so at most one of these
            // three values is nonzero.
            double gutterWidth = pageMargins.GutterPosition != GutterPosition.Left ? 0 : pageMargins.Gutter.Points;
            double gutterTopHeight = pageMargins.GutterPosition != GutterPosition.Top ? 0 : pageMargins.Gutter.Points;
            double gutterRightWidth = pageMargins.GutterPosition != GutterPosition.Right ? 0 : pageMargins.Gutter.Points;
            length = pageMargins.Left;
            double x = length.Points + gutterWidth;
            length = pageSetup.PageSize.Width;
            double contentAreaWidth = length.Points - (((length = pageSetup.PageMargins.Left).Points + (length = pageSetup.PageMargins.Right).Points) + gutterWidth + gutterRightWidth);
            length = pageMargins.Header;
            double headerHeight = length.Points + page.HeaderCanvas.ContentHeight;
            // The body starts below whichever is lower: the header area or the top margin. With
            // header 36, header content 30 and top 72, 66 is not above 72, so y is 72 plus any top
            // gutter.
            double y = ((headerHeight > (length = pageMargins.Top).Points) ? headerHeight : ((length = pageMargins.Top).Points + gutterTopHeight));
            length = pageMargins.Footer;
            double footerHeight = length.Points + page.FooterCanvas.ContentHeight;
            double footerAreaHeight = (footerHeight > (length = pageMargins.Bottom).Points) ? footerHeight : (length = pageMargins.Bottom).Points;
            double contentY = y + addedHeight;
            length = pageSetup.PageSize.Height;
            // With height 792, y 72, footer area 72 and 100 already used, 548 points remain.
            double contentAreaHeight = length.Points - (y + footerAreaHeight) - addedHeight;
            return new SectionCanvas2(this, pageCanvas.ChildCanvases, pageCanvas, x, contentY, contentAreaWidth, 0, contentAreaHeight, section, section.OwnerDocument.Sections.IndexOf(section), pageCount);
        }
    }
}
