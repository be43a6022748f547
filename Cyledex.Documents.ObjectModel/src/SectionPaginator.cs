/// <summary>
/// Vertical span given as two y coordinates. The constructor does not check that begin is at most
/// end.
/// </summary>
internal struct Interval
{
    /// <summary>
    /// Begin coordinate on y axis
    /// </summary>
    private double start;

    /// <summary>
    /// End coordinate on y axis
    /// </summary>
    private double end;

    /// <summary>
    /// Initializes a new instance of the <see cref="Interval"/> struct.
    /// </summary>
    /// <param name="begin">Begin coordinate on y axis</param>
    /// <param name="end">End coordinate on y axis.</param>
    public Interval(double begin, double end)
    {
        this.start = begin;
        this.end = end;
    }

    /// <summary>
    /// Gets the begin.
    /// </summary>
    /// <value>The begin.</value>
    public double GetStart()
    {
        return this.start;
    }

    /// <summary>
    /// Gets the end.
    /// </summary>
    /// <value>The end.</value>
    public double GetEnd()
    {
        return this.end;
    }

    /// <summary>
    /// Determines whether the interval overlaps the specified interval.
    /// </summary>
    /// <param name="limitation">The other interval.</param>
    /// <returns>
    ///   <c>true</c> if the interval overlaps the specified interval; otherwise, <c>false</c>.
    /// </returns>
    public bool Overlaps(Interval limitation)
    {
        // Both bounds are strict, so spans that only touch do not overlap: [0, 10] and [10, 20]
        // give false, while [0, 10] and [9, 20] give true. The second clause tests the same
        // condition with the operands swapped, so the result is symmetric.
        return (this.start < limitation.end && this.end > limitation.start)
               || (limitation.start < this.end && limitation.end > this.start);
    }
}

/// <summary>
/// Layout element whose width is also kept in a local field. ApplyWidth copies that stored width
/// back to the base element.
/// </summary>
internal sealed class FixedWidthElement : LayoutElementBase, ILayoutItem
{
    private double width;

    public FixedWidthElement(Cyledex.Documents.ObjectModel.Element element, LayoutNode parentElement, double width, double baseline,
             bool firstLineInParagraph, Cyledex.Documents.ObjectModel.CharacterFormat cF, double spaceBefore,
             double spaceAfter, double lineSpacing, PdfSharp.Drawing.XFont font, double trailingStrikeThroughWidth,
             double trailingSpace)
        : base(element, parentElement, 0, 0, width, baseline, firstLineInParagraph, cF, spaceBefore, spaceAfter,
               lineSpacing, font, trailingStrikeThroughWidth, trailingSpace)
    {
        // The same width is also passed to the base constructor. The local copy is what ApplyWidth
        // uses later.
        SetWidth(width);
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public double GetWidth()
    {
        return width;
    }

    /// <summary>
    /// Sets the width.
    /// </summary>
    /// <value>The width.</value>
    public void SetWidth(double value)
    {
        width = value;
    }

    /// <summary>
    /// Applies the stored width to the element.
    /// </summary>
    public void ApplyWidth()
    {
        // Sends the stored width, not a recomputed one, so a SetWidth call takes effect here.
        base.SetHorizontalExtent(this.GetWidth());
    }
}

/// <summary>
/// Type sets that the document walks use to decide which nodes count as content, which nodes stop a
/// search, and which are skipped.
/// </summary>
internal static class ElementFilters
{
    internal static readonly System.Collections.Generic.HashSet<System.Type> SectionContentTypes;
    internal static readonly System.Collections.Generic.HashSet<System.Type> NestedBlockTypes;
    internal static readonly System.Collections.Generic.HashSet<System.Type> RowContentTypes;

    internal static readonly System.Collections.Generic.HashSet<System.Type> CellContentTypes;

    internal static readonly System.Collections.Generic.HashSet<System.Type> RunContentTypes;

    internal static readonly System.Collections.Generic.HashSet<System.Type> InlineContentTypes;

    internal static readonly System.Collections.Generic.HashSet<System.Type> BlockTypes;

    internal static readonly System.Collections.Generic.HashSet<System.Type> MarkerTypes;
    
    static ElementFilters()
    {
        // Bookmark starts and ends appear in most content sets so a walk through section, row,
        // cell or run content does not stop at them.
        SectionContentTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.BookmarkStart),
                 typeof(Cyledex.Documents.ObjectModel.BookmarkEnd),
                 typeof(BlockMarker),
                 typeof(Cyledex.Documents.ObjectModel.Paragraph),
                 typeof(Cyledex.Documents.ObjectModel.Tables.Table),
                 typeof(Cyledex.Documents.ObjectModel.SectionBreak)
             };

        NestedBlockTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.BookmarkStart),
                 typeof(Cyledex.Documents.ObjectModel.BookmarkEnd),
                 typeof(BlockMarker),
                 typeof(Cyledex.Documents.ObjectModel.Paragraph),
                 typeof(Cyledex.Documents.ObjectModel.Tables.Table)
             };

        RowContentTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.BookmarkStart),
                 typeof(Cyledex.Documents.ObjectModel.BookmarkEnd),
                 typeof(Cyledex.Documents.ObjectModel.Tables.TableRow)
             };

        CellContentTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.BookmarkStart),
                 typeof(Cyledex.Documents.ObjectModel.BookmarkEnd),
                 typeof(Cyledex.Documents.ObjectModel.Tables.TableCell)
             };

        RunContentTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.BookmarkStart),
                 typeof(Cyledex.Documents.ObjectModel.BookmarkEnd),
                 typeof(Cyledex.Documents.ObjectModel.Run)
             };

        InlineContentTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.Text),
                 typeof(Cyledex.Documents.ObjectModel.SpecialCharacter),
                 typeof(Cyledex.Documents.ObjectModel.Shapes.Picture),
                 typeof(Cyledex.Documents.ObjectModel.Shapes.Shape),
                 typeof(Cyledex.Documents.ObjectModel.Fields.FieldStart),
                 typeof(Cyledex.Documents.ObjectModel.Fields.FieldSeparator),
                 typeof(Cyledex.Documents.ObjectModel.Fields.FieldEnd),
                 typeof(Cyledex.Documents.ObjectModel.Fields.FieldInstructionText),
                 typeof(Cyledex.Documents.ObjectModel.Fields.CheckBox),
                 typeof(Cyledex.Documents.ObjectModel.Fields.TextInput),
                 typeof(Cyledex.Documents.ObjectModel.Fields.DropDown)
             };

        // Paragraph, table and section break are the block-level nodes used as stop and match
        // tests in the sibling searches below.
        BlockTypes = new System.Collections.Generic.HashSet<System.Type>()
             {
                 typeof(Cyledex.Documents.ObjectModel.Paragraph),
                 typeof(Cyledex.Documents.ObjectModel.Tables.Table),
                 typeof(Cyledex.Documents.ObjectModel.SectionBreak)
             };

        // Nodes that carry no visible content. The emptiness and isolation checks ignore them, so
        // a paragraph holding only bookmarks or field start/end nodes still counts as empty.
        MarkerTypes = new System.Collections.Generic.HashSet<System.Type>
             {
                 typeof(Cyledex.Documents.ObjectModel.BookmarkStart),
                 typeof(Cyledex.Documents.ObjectModel.BookmarkEnd),
                 typeof(Cyledex.Documents.ObjectModel.Fields.FieldStart),
                 typeof(Cyledex.Documents.ObjectModel.Fields.FieldEnd)
             };
    }

    /// <summary>Finds the next paragraph relative to the specified paragraph.</summary>
    /// <param name="paragraph">The paragraph.</param>
    /// <returns>Paragraph.</returns>
    public static Cyledex.Documents.ObjectModel.Paragraph FindNextParagraph(
        Cyledex.Documents.ObjectModel.Paragraph paragraph)
    {
        return (Cyledex.Documents.ObjectModel.Paragraph)paragraph.FindNext(
            a => a is Cyledex.Documents.ObjectModel.Paragraph && !ReferenceEquals(objA: a, objB: paragraph),
            null,
            a => a == paragraph || a is Cyledex.Documents.ObjectModel.Shapes.Shape);
    }

    /// <summary>Finds the previous paragraph relative to the specified paragraph.</summary>
    /// <param name="paragraph">The paragraph.</param>
    /// <returns>Paragraph.</returns>
    public static Cyledex.Documents.ObjectModel.Paragraph FindPreviousParagraph(
        Cyledex.Documents.ObjectModel.Paragraph paragraph)
    {
        return (Cyledex.Documents.ObjectModel.Paragraph)paragraph.FindPrevious(
            a => a is Cyledex.Documents.ObjectModel.Paragraph && !ReferenceEquals(objA: a, objB: paragraph),
            null,
            a => a == paragraph || a is Cyledex.Documents.ObjectModel.Shapes.Shape);
    }

    /// <summary>Finds the next block sibling of the specified block.</summary>
    /// <param name="block">The block.</param>
    /// <returns>Element.</returns>
    public static Cyledex.Documents.ObjectModel.Element FindNextBlockSibling(
        Cyledex.Documents.ObjectModel.Element block)
    {
        // A TableRow stops the search, so a block inside a table is not matched to a block outside
        // the row.
        return block.FindNext(a => BlockTypes.Contains(item: a.GetType()) && !ReferenceEquals(objA: a, objB: block), a => a is Cyledex.Documents.ObjectModel.Tables.TableRow, a => BlockTypes.Contains(item: a.GetType()));
    }

    /// <summary>Finds the previous block sibling of the specified block.</summary>
    /// <param name="block">The block.</param>
    /// <returns>Element.</returns>
    public static Cyledex.Documents.ObjectModel.Element FindPreviousBlockSibling(
        Cyledex.Documents.ObjectModel.Element block)
    {
        Cyledex.Documents.ObjectModel.Element element = block;
        return
            block.FindPrevious(
                a =>
                       BlockTypes.Contains(item: a.GetType()) && !ReferenceEquals(objA: a, objB: element),
                a => a is Cyledex.Documents.ObjectModel.Tables.TableRow,
                a => BlockTypes.Contains(item: a.GetType()));
    }

    /// <summary>Gets the first paragraph from the specified cell, or null if cell does not contain paragraph.</summary>
    /// <param name="cell">The cell.</param>
    /// <returns>Paragraph.</returns>
    public static Cyledex.Documents.ObjectModel.Paragraph GetFirstParagraph(
        Cyledex.Documents.ObjectModel.Tables.TableCell cell)
    {
        // An empty cell returns null before Elements[0] would throw.
        if (cell.Elements.Count == 0)
            return null;

        Cyledex.Documents.ObjectModel.Element element = cell.Elements[0];
        return
            (Cyledex.Documents.ObjectModel.Paragraph)element.FindNext(
                a => a is Cyledex.Documents.ObjectModel.Paragraph,
                a => !(a is Cyledex.Documents.ObjectModel.Paragraph) && BlockTypes.Contains(item: a.GetType()),
                a => a is Cyledex.Documents.ObjectModel.Tables.TableCell);
    }

    /// <summary>Gets the last paragraph from the specified cell, or null if cell does not contain paragraph.</summary>
    /// <param name="cell">The cell.</param>
    /// <returns>Paragraph.</returns>
    public static Cyledex.Documents.ObjectModel.Paragraph GetLastParagraph(
        Cyledex.Documents.ObjectModel.Tables.TableCell cell)
    {
        if (cell.Elements.Count == 0)
            return null;

        // Starts at the last child so the backward search meets the cell's final paragraph first.
        // Non-paragraph blocks such as nested tables stop the search.
        Cyledex.Documents.ObjectModel.Element element = cell.Elements[cell.Elements.Count - 1];
        return
            (Cyledex.Documents.ObjectModel.Paragraph)element.FindPrevious(
                a => a is Cyledex.Documents.ObjectModel.Paragraph,
                a => !(a is Cyledex.Documents.ObjectModel.Paragraph) && BlockTypes.Contains(item: a.GetType()),
                a => a is Cyledex.Documents.ObjectModel.Tables.TableCell);
    }

    /// <summary>Determines whether no further content of the paragraph follows the specified character.</summary>
    /// <param name="currElement">The current element.</param>
    /// <param name="paragraph">The paragraph.</param>
    /// <returns><c>true</c> if no further content follows; otherwise, <c>false</c>.</returns>
    public static bool IsIsolatedIn(
        Cyledex.Documents.ObjectModel.SpecialCharacter currElement,
        Cyledex.Documents.ObjectModel.Paragraph paragraph)
    {
        Cyledex.Documents.ObjectModel.SpecialCharacter specialCharacter = currElement;
        Cyledex.Documents.ObjectModel.Paragraph paragraph1 = paragraph;

        // Skips the character itself and its ancestors, plus marker nodes. The search stops once
        // it leaves the paragraph. A null result means nothing visible follows within the
        // paragraph.
        Cyledex.Documents.ObjectModel.Element element =
            specialCharacter.FindNext(
                a =>
                       !a.IsSameOrAncestorOf(specialCharacter) && paragraph1.IsSameOrAncestorOf(a) &&
                       !MarkerTypes.Contains(item: a.GetType()),
                by => !ReferenceEquals(objA: by.FindAncestorOrSelf<Cyledex.Documents.ObjectModel.Paragraph>(), objB: paragraph1),
                null);

        return element == null;
    }

    /// <summary>Finds the block that follows the specified block.</summary>
    /// <param name="block">The block.</param>
    /// <returns>Element.</returns>
    public static Cyledex.Documents.ObjectModel.Element FindFollowingBlock(
        Cyledex.Documents.ObjectModel.Element block)
    {
        return block.FindNext(a => BlockTypes.Contains(item: a.GetType()) && !ReferenceEquals(objA: a, objB: block),
                              null,
                              a => BlockTypes.Contains(item: a.GetType()));
    }

    /// <summary>Determines whether the paragraph is empty.</summary>
    /// <param name="paragraph">The paragraph.</param>
    /// <returns><c>true</c> if the paragraph is empty; otherwise, <c>false</c>.</returns>
    public static bool IsEmptyParagraph(
        Cyledex.Documents.ObjectModel.Paragraph paragraph)
    {
        // Only descendants of the paragraph that are not markers count as content. The search ends
        // on the first node outside the paragraph.
        Cyledex.Documents.ObjectModel.Element element =
            paragraph.FindNext(
                a => paragraph.IsAncestorOf(a) && !MarkerTypes.Contains(item: a.GetType()),
                a => !ReferenceEquals(objA: a.FindAncestorOrSelf<Cyledex.Documents.ObjectModel.Paragraph>(), objB: paragraph),
                null);

        return element == null;
    }
}

/// <summary>
/// Builds SectionPage objects in order and assigns page numbers. It raises a layout event for each
/// header and footer area. Pages can only be appended, never removed or replaced.
/// </summary>
internal sealed class SectionPaginator : PageLayoutBase
{
    private System.Collections.Generic.LinkedList<LayoutNode> pages = new System.Collections.Generic.LinkedList<LayoutNode>();

    private System.EventHandler<PageLayoutEventArgs> pageLayoutHandlers;

    public SectionPaginator(LayoutContext context) : base(context, null)
    {
    }

    /// <summary>
    /// Adds a handler that is called when a page area is laid out.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void AddPageLayoutHandler(System.EventHandler<PageLayoutEventArgs> value)
    {
        // Lock-free add: the combined delegate is swapped in only if the field still holds the
        // value that was read. Otherwise the loop retries with the newer value, so concurrent adds
        // are not lost.
        System.EventHandler<PageLayoutEventArgs> handler = this.pageLayoutHandlers;
        System.EventHandler<PageLayoutEventArgs> handler2;
        do
        {
            handler2 = handler;
            System.EventHandler<PageLayoutEventArgs> value2 =
                (System.EventHandler<PageLayoutEventArgs>)System.Delegate.Combine(a: handler2, b: value);
            handler = System.Threading.Interlocked
                                          .CompareExchange(location1: ref this.pageLayoutHandlers, value: value2, comparand: handler2);
        } while (!ReferenceEquals(handler, handler2));
    }

    /// <summary>
    /// Removes a handler that is called when a page area is laid out.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void RemovePageLayoutHandler(System.EventHandler<PageLayoutEventArgs> value)
    {
        // Lock-free remove with the same compare-and-retry loop as AddPageLayoutHandler.
        System.EventHandler<PageLayoutEventArgs> handler = this.pageLayoutHandlers;
        System.EventHandler<PageLayoutEventArgs> handler2;
        do
        {
            handler2 = handler;
            System.EventHandler<PageLayoutEventArgs> value2 =
                (System.EventHandler<PageLayoutEventArgs>)System.Delegate.Remove(source: handler2, value: value);
            handler = System.Threading.Interlocked
                                          .CompareExchange(location1: ref this.pageLayoutHandlers, value: value2, comparand: handler2);
        } while (!ReferenceEquals(handler, handler2));
    }

    /// <summary>
    /// Gets the kind of the layout object.
    /// </summary>
    /// <value>The kind of the layout object.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public override ElementKind GetKind()
    {
        return ElementKind.Page;
    }

    /// <summary>
    /// Gets the result.
    /// </summary>
    /// <returns>
    /// List of <see cref="SectionPage"/> created so far.
    /// </returns>
    public System.Collections.Generic.IList<SectionPage> GetPages()
    {
        // Returns a new list each call, so later pages do not show up in an earlier result. Cast
        // throws if any stored node is not a SectionPage.
        return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<SectionPage>(source: this.pages));
    }

    public SectionPage AddPage(Cyledex.Documents.ObjectModel.Section section, int additionalPages)
    {
        SectionPage previousPage = null;
        if (this.pages.Count > 0)
        {
            // The new page is numbered from the last page added.
            previousPage = (SectionPage)this.pages.Last.Value;
        }

        SectionPage result = this.CreatePage(leftPage: null, rightPage: previousPage, section: section);
        this.AppendElement(null, result);
        return result;
    }

    public override void AppendElement(LayoutNode parentElement, LayoutNode value)
    {
        // Every node must be a SectionPage. The cast throws otherwise, and GetPages depends on
        // this.
        this.pages.AddLast(value: (SectionPage)value);
    }

    public override bool RemoveElement(LayoutNode previousParent)
    {
        // Pages are never removed. Any call always throws.
        throw new System.Exception(message: StringTable.azt(-527943024));
    }

    public override LayoutNode ReplaceElement(LayoutNode checkedObject, LayoutNode key)
    {
        throw new System.Exception(message: StringTable.azt(-527943024));
    }

    public override LayoutNode InsertElement(LayoutNode parent, LayoutNode previousParent, LayoutNode newParent)
    {
        // The section comes from the last entry of newParent's GetChildren() list. That list must not be
        // empty, because Last is null when it is.
        SectionElement controller
            = (SectionElement)((SectionPage)newParent).GetChildren().Last.Value;

        Cyledex.Documents.ObjectModel.Section section = controller.GetSection();

        return this.CreatePage(leftPage: parent, rightPage: previousParent, section: section);
    }

    private SectionPage CreatePage(LayoutNode leftPage, LayoutNode rightPage, Cyledex.Documents.ObjectModel.Section section)
    {
        // The first page gets 0; each later page gets the previous page's GetPageIndex() plus one.
        int characterNumber = rightPage != null ? ((SectionPage)rightPage).GetPageIndex() + 1 : 0;
        SectionPage rightIPage = (SectionPage)rightPage;

        int pageNumber;
        int numberOfPageInSection;

        // A page starts a new section when there is no previous page or the previous page belongs
        // to another section.
        bool needCreateNewSection = rightIPage == null || !ReferenceEquals(objA: rightIPage.GetSection(), objB: section);
        if (needCreateNewSection)
        {
            // If the page is the first page of section
            bool isDueToDocumentNewSection = false;
            // A continuous section may begin on the previous page. If that page's last section
            // element belongs to this section and is placed on the page, this page counts as the
            // section's second page.
            if (section.Start == Cyledex.Documents.ObjectModel.SectionStart.Continuous &&
                rightIPage != null)
            {
                // Check the right page to see whether it is also the last page of a section
                SectionElement rightPageController =
                    (SectionElement)rightIPage.GetChildren().Last.Value;

                if (ReferenceEquals(rightPageController.GetSection(), section) && this.IsPlacedOnPage(cS: rightPageController))
                {
                    isDueToDocumentNewSection = true;
                }
            }

            // 0 for the section's first page, 1 when the section already started on the previous
            // page.
            numberOfPageInSection = isDueToDocumentNewSection ? 1 : 0;

            // If no default starting number - take it from the previous page
            System.Nullable<int> pageNumbersStaringNumber =
                section.PageSetup.PageNumbersStartingNumber;
            if (pageNumbersStaringNumber.HasValue)
            {
                // An explicit starting number wins. If the section began on the previous page, add
                // one: a start of 5 gives 6 here.
                pageNumber = section.PageSetup.PageNumbersStartingNumber.Value;
                if (isDueToDocumentNewSection)
                {
                    pageNumber++;
                }
            }
            else if (rightIPage != null)
            {
                // With no starting number, numbering continues from the previous page, e.g. 7
                // becomes 8.
                pageNumber = rightIPage.GetPageNumber() + 1;
            }
            else
            {
                // The very first page of the document with no starting number is page 1.
                pageNumber = 1;
            }
        }
        else
        {
            // Same section: the page number and the in-section index each increase by one from the
            // previous page.
            pageNumber = rightIPage.GetPageNumber() + 1;
            numberOfPageInSection = rightIPage.GetSectionPageIndex() + 1;
        }
        
        SectionPage newPage = new SectionPage(this, this.pages, null,
                                             0, 
                                             0, 
                                             section.PageSetup.PageSize.Width.Points,
                                             0,
                                             section.PageSetup.PageSize.Height.Points, 
                                             characterNumber, 
                                             numberOfPageInSection, 
                                             pageNumber,
                                             section,
                                             section.OwnerDocument != null ? section.OwnerDocument.Sections.IndexOf(section) : 0);

        // The header box is built and announced before the footer box, so listeners always see the
        // header area of a page first.
        newPage.SetHeader(this.CreateHeaderBox(newPage));

        newPage.SetFooter(this.CreateFooterBox(newPage));

        return newPage;
    }

    /// <summary>
    /// Horizontal placement follows the gutter position. A left gutter moves x and shrinks width; a
    /// right gutter only shrinks width; a top gutter moves y. Example: page width 612, left and
    /// right margins 72, left gutter 36 gives x 108 and width 432.
    /// </summary>
    private BodyBox CreateHeaderBox(SectionPage page)
    {
        Cyledex.Documents.ObjectModel.PageSetup pS = page.GetSection().PageSetup;
        Cyledex.Documents.ObjectModel.PageMargins pM = pS.PageMargins;

        double leftGutter;
        if (pM.GutterPosition == Cyledex.Documents.ObjectModel.GutterPosition.Left)
            leftGutter = pM.Gutter.Points;
        else
            leftGutter = 0;

        double topGutter = 0;
        if (pM.GutterPosition == Cyledex.Documents.ObjectModel.GutterPosition.Top)
            topGutter = pM.Gutter.Points;

        double rightGutter;
        if (pM.GutterPosition == Cyledex.Documents.ObjectModel.GutterPosition.Right)
            rightGutter = pM.Gutter.Points;
        else
            rightGutter = 0;

        double x = pM.Left.Points + leftGutter;
        double y = pM.Header.Points + topGutter;
        double width = pS.PageSize.Width.Points -
                      (pS.PageMargins.Left.Points + pS.PageMargins.Right.Points + leftGutter + rightGutter);

        // The height limit is double.MaxValue, so the header area is not capped vertically.
        BodyBox box = new BodyBox(this, this.pages, page, x, y, width, 0, double.MaxValue);
        // Listeners receive true for a header area.
        OnPageLayout(new PageLayoutEventArgs(page, box, true));
        return box;
    }

    private BodyBox CreateFooterBox(SectionPage page)
    {
        Cyledex.Documents.ObjectModel.PageSetup pageSetup = page.GetSection().PageSetup;
        Cyledex.Documents.ObjectModel.PageMargins pM = pageSetup.PageMargins;

        // Uses the same horizontal rules as the header: only a left gutter moves x, and left or
        // right gutters shrink the width.
        double x = pM.Left.Points + (pM.GutterPosition == Cyledex.Documents.ObjectModel.GutterPosition.Left ? pM.Gutter.Points : 0);
        // Provisional y at the bottom margin. It is replaced below once handlers have run.
        double y = pageSetup.PageSize.Height.Points - pM.Bottom.Points;
        double minWidth = pageSetup.PageSize.Width.Points -
                          (pageSetup.PageMargins.Left.Points + pageSetup.PageMargins.Right.Points +
                           (pM.GutterPosition == Cyledex.Documents.ObjectModel.GutterPosition.Left
                               ? pM.Gutter.Points
                               : 0) + (pM.GutterPosition == Cyledex.Documents.ObjectModel.GutterPosition.Right
                                           ? pM.Gutter.Points
                                           : 0));

        BodyBox box = new BodyBox(this, this.pages, page, x, y, minWidth, 0, double.MaxValue);
        // Listeners receive false for a footer area. This runs before the value from GetCurrentY is read,
        // so that value reflects the box as the handlers left it.
        this.OnPageLayout(new PageLayoutEventArgs(page, box, false));

        double currentY = box.GetCurrentY();
        // Example: page height 792, footer distance 36 and a GetCurrentY() result of 20 give 736.
        box.SetTop(pageSetup.PageSize.Height.Points - pM.Footer.Points - currentY);
        return box;
    }

    /// <summary>
    /// Called when a page area is laid out.
    /// </summary>
    /// <param name="page">The event data.</param>
    private void OnPageLayout(PageLayoutEventArgs page)
    {
        if (this.pageLayoutHandlers != null)
        {
            this.pageLayoutHandlers(sender: this, e: page);
        }
    }

    /// <summary>
    /// Looks up the child list keyed by cS.GetPage() and reports whether any entry resolves to this same
    /// SectionElement instance.
    /// </summary>
    private bool IsPlacedOnPage(SectionElement cS)
    {
        System.Collections.Generic.List<ChildItem> list =
            this.GetContext().GetDocumentLayout().GetPageItems()[cS.GetPage()];

        for (int i = 0; i < list.Count; i++)
        {
            if (ReferenceEquals(list[i].GetArea().GetAncestor<SectionElement>(), cS))
            {
                return true;
            }
        }

        return false;
    }
}

internal sealed class ElementAdapter : ElementBase
{
    public ElementAdapter(Cyledex.Documents.ObjectModel.Element element) : base(element)
    {
    }
}

internal sealed class PageLayoutEventArgs : System.EventArgs
{
    private SectionPage page;

    private BodyBox area;

    private bool isHeader;

    public PageLayoutEventArgs(SectionPage page, BodyBox container, bool isHeader)
    {
        this.SetPage(page);
        this.SetArea(container);
        this.SetIsHeader(isHeader);
    }

    public SectionPage GetPage()
    {
        return this.page;
    }

    private void SetPage(SectionPage value)
    {
        this.page = value;
    }

    public BodyBox GetArea()
    {
        return this.area;
    }

    private void SetArea(BodyBox value)
    {
        this.area = value;
    }

    public bool GetIsHeader()
    {
        return this.isHeader;
    }

    private void SetIsHeader(bool value)
    {
        this.isHeader = value;
    }
}
