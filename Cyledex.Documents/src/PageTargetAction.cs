/*
 * Builds a PDF action that jumps to a page. At construction, the action's dictionary gets a fixed
 * name entry. A factory method then records the page through SetPage and chooses the target kind:
 * a page number, WinAnsi-encoded text, or raw text. WriteObject fills two default entries if they
 * are missing, adds the one target entry that matches the kind, and then calls the base write. The
 * page kind is resolved against the document's page list only at write time, so the pages must
 * exist by then. The MetaInfo is created on first request and reused afterwards.
 */
using Cyledex.Pdf.Pdf;

internal sealed partial class PageTargetAction : PdfAction
{
    /// <summary>
    /// One-based page number. CreateForPage rejects values below 1, and WriteObject clamps values
    /// above the page count.
    /// </summary>
    private int pageNumber;

    /// <summary>
    /// Chooses which target entry WriteObject adds. None, the value both constructors set, adds no
    /// target entry.
    /// </summary>
    private PageTargetAction.TargetKind targetKind;

    private string targetText;

    /// <summary>
    /// Both constructors give the kind None and write the same name entry, so every action starts
    /// with that entry.
    /// </summary>
    public PageTargetAction()
    {
        this.targetKind = PageTargetAction.TargetKind.None;
        this.GetDictionary().SetName(ResourceStrings.GetString(1626084603), ResourceStrings.GetString(1626081849));
    }

    public PageTargetAction(PdfDocument document) : base(document)
    {
        this.targetKind = PageTargetAction.TargetKind.None;
        this.GetDictionary().SetName(ResourceStrings.GetString(1626084603), ResourceStrings.GetString(1626081849));
    }

    public static PageTargetAction CreateForPage(PdfPage2 page, int pageNumber)
    {
        // Throws ArgumentException before any action is built, so 0 and negative numbers never
        // reach WriteObject.
        if (pageNumber < 1)
        {
            throw new System.ArgumentException(ResourceStrings.GetString(1626081805), ResourceStrings.GetString(1626081981));
        }

        PageTargetAction action = new PageTargetAction();
        action.targetKind = PageTargetAction.TargetKind.Page;
        action.SetPage(page);
        action.pageNumber = pageNumber;
        return action;
    }

    public static PageTargetAction CreateForText(PdfPage2 page, string text)
    {
        PageTargetAction action = new PageTargetAction();
        action.targetKind = PageTargetAction.TargetKind.Text;
        action.SetPage(page);
        action.targetText = text;
        return action;
    }

    public static PageTargetAction CreateForRawText(PdfPage2 page, string text)
    {
        PageTargetAction action = new PageTargetAction();
        action.targetKind = PageTargetAction.TargetKind.RawText;
        action.SetPage(page);
        action.targetText = text;
        return action;
    }

    internal override void WriteObject(PdfWriter writer)
    {
        PdfPage pdfPage = null;
        // The two defaults are written only when the entries are absent, so values set earlier on
        // the dictionary are kept.
        if (base.GetDictionary()[ResourceStrings.GetString(1626081970)] == null)
        {
            base.GetDictionary()[ResourceStrings.GetString(1626081970)] = new PdfEntry(ResourceStrings.GetString(1626081928));
        }

        if (base.GetDictionary()[ResourceStrings.GetString(1626082157)] == null)
        {
            base.GetDictionary()[ResourceStrings.GetString(1626082157)] = new PdfEntry(ResourceStrings.GetString(1626082175));
        }

        switch (this.targetKind)
        {
            case PageTargetAction.TargetKind.Page:
                {
                    // Example: pageNumber 7 in a five-page document is clamped to 5, and the
                    // decrement then turns it into index 4 of the page list.
                    int num = this.pageNumber;
                    if (num > this.GetDocument().GetPageCount())
                    {
                        num = this.GetDocument().GetPageCount();
                    }

                    num--;
                    pdfPage = this.GetDocument().GetPages()[num];
                    // The entry stores a reference to the page object, not the page number.
                    base.GetDictionary()[ResourceStrings.GetString(1626082161)] = new PdfEntry(ResourceStrings.GetString(1626082117), new object[]
                    {
                        pdfPage.GetReference()
                    });
                    break;
                }

            // Text and raw text put the same string under the same key and differ only in the
            // first argument of the PdfEntry. Both encode the string as WinAnsi through the
            // writer's security handler.
            case PageTargetAction.TargetKind.Text:
                base.GetDictionary()[ResourceStrings.GetString(1626082085)] = new PdfEntry(ResourceStrings.GetString(1626082108), new object[]
                {
                    PdfStringFactory.Create(this.targetText, PdfStringEncoding.WinAnsiEncoding, writer.GetSecurityHandler())
                });
                break;
            case PageTargetAction.TargetKind.RawText:
                base.GetDictionary()[ResourceStrings.GetString(1626082085)] = new PdfEntry(ResourceStrings.GetString(1626082052), new object[]
                {
                    PdfStringFactory.Create(this.targetText, PdfStringEncoding.WinAnsiEncoding, writer.GetSecurityHandler())
                });
                break;
        }

        base.WriteObject(writer);
    }

    internal override MetaInfo Meta
    {
        get
        {
            return PageTargetAction.MetaInfoHolder.GetMetaInfo();
        }
    }

    // Nested Types
    internal sealed class MetaInfoHolder : PdfAction.MetaInfoHolderBase
    {
        private static MetaInfo metaInfo;

        public static MetaInfo GetMetaInfo()
        {
            // The MetaInfo is built from the holder type on the first call and returned from the
            // field afterwards.
            return PageTargetAction.MetaInfoHolder.metaInfo ?? (PageTargetAction.MetaInfoHolder.metaInfo = MetaInfoFactory.Create(typeof(PageTargetAction.MetaInfoHolder)));
        }
    }
}
