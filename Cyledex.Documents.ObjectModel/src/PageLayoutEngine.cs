using System;
using System.Linq;
using Cyledex.Documents.ObjectModel;

internal sealed class PageLayoutEngine : ColumnBuilderBase
{
    public PageLayoutEngine(LayoutContext context, SectionPaginator paginator) : base(context, paginator)
    {
    }

    public override ElementKind GetKind()
    {
        return ElementKind.Body;
    }


    /// <summary>
    /// Gets the page for the section <paramref name="section"/>, creates the body element on it, links it and returns it.
    /// </summary>
    /// <param name="section">The <see cref="Cyledex.Documents.ObjectModel.Section"/> to which the page belongs.</param>
    /// <param name="start">The numerical position of the page in the document, starting from 0.</param>
    /// <param name="addPage">If set to true, a new page is added at <paramref name="start"/>; otherwise the last existing page is used.</param>
    /// <returns>
    /// A new and initialized element on the page, belonging to the section <paramref name="section"/>.
    /// </returns>
    public SectionElement ResolveLayout(Cyledex.Documents.ObjectModel.Section section, int start, bool addPage)
    {
        SectionPage page;
        if (addPage)
            page = ((SectionPaginator)GetParent()).AddPage(section, start);
        else
            page = ((SectionPaginator)GetParent()).GetPages().Last();

        SectionElement block = CreateElement(page, section, 0);
        AppendElement(page, block);

        return block;
    }

    public override bool CanContinue(LayoutNode blockToDivide)
    {
        // A forced break ends the element, so content never flows on into it.
        if (((SectionElement)blockToDivide).IsForcedBreak())
            return false;

        return true;
    }

    public override LayoutNode GetFirstChild(LayoutNode element, LayoutNode area)
    {
        var items = element.GetChildren();
        if (items.Count <= 0)
            return null;

        return items.First.Value;
    }

    public override LayoutNode Create(LayoutNode element, LayoutNode area, LayoutNode block)
    {
        Section section = ((SectionPage)element).GetSection();
        // The continuation gets the next index after the element being divided.
        return CreateElement((SectionPage)element, section, ((SectionElement)block).GetIndex() + 1);
    }

    private SectionElement CreateElement(SectionPage page, Cyledex.Documents.ObjectModel.Section section, int start)
    {
        double occupiedHeight = 0;
        SectionPage tempPage = page;

        // Sums the used height of every element already on the page, giving the new element's
        // vertical offset.
        if (tempPage.GetChildren().Count > 0)
            foreach (SectionElement block in tempPage.GetChildren())
                occupiedHeight += block.GetUsedHeight();

        var pageSetup = page.GetSection().PageSetup;
        PageSize size = pageSetup.PageSize;
        PageMargins margins = pageSetup.PageMargins;
        // The gutter is added only on the side it is configured for.
        double gutterLeft = (margins.GutterPosition == GutterPosition.Left) ? margins.Gutter.Points : 0;
        double gutterTop = (margins.GutterPosition == GutterPosition.Top) ? margins.Gutter.Points : 0;
        double gutterRight = (margins.GutterPosition == GutterPosition.Right) ? margins.Gutter.Points : 0;

        double x = margins.Left.Points + gutterLeft;
        double width = size.Width.Points - (pageSetup.PageMargins.Left.Points + pageSetup.PageMargins.Right.Points + gutterLeft + gutterRight);

        // The header only pushes the body down by the part that overflows the space between the
        // top margin and the header distance. For example, top 72 and header 36 leave 36 pt, so a
        // 50 pt header adds 14 pt.
        double topMargin = (margins.Top.Points > margins.Header.Points) ? margins.Top.Points - margins.Header.Points : 0;
        double headerHeight = (tempPage.GetHeader().GetCurrentY() - topMargin) > 0 ? tempPage.GetHeader().GetCurrentY() - topMargin : 0;
        double offsetHeight = (margins.Top.Points + gutterTop + headerHeight);

        // Same rule as the header: only the footer height beyond bottom minus footer distance
        // takes extra body space.
        double bottomMargin = (margins.Bottom.Points > margins.Footer.Points) ? margins.Bottom.Points - margins.Footer.Points : 0;
        double footerHeight = (tempPage.GetFooter().GetCurrentY() - bottomMargin) > 0 ? tempPage.GetFooter().GetCurrentY() - bottomMargin : 0;
        double footerBottomMargin = (margins.Bottom.Points + footerHeight);

        double y = offsetHeight + occupiedHeight;
        // The remaining height shrinks by what earlier elements on this page already used, so a
        // continued region starts lower and is shorter.
        double height = (size.Height.Points - (offsetHeight + footerBottomMargin) - occupiedHeight);

        return new SectionElement(this, page.GetChildren(), page, x, y, width, 0, height, section, section.OwnerDocument != null ? section.OwnerDocument.Sections.IndexOf(section) : 0, start);
    }
}
