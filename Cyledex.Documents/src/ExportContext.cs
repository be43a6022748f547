using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Pagination;

/// <summary>
/// State of one save: the options, and the progress reported to the document's SaveProgressChanged
/// handlers as paragraphs are written or drawn.
/// </summary>
internal sealed class ExportContext
{
    private readonly Document document;
    private readonly bool reportProgress;
    private int paragraphCount;
    private int paragraphsDone;

    public ExportContext(Document document, SaveOptions saveOptions, bool reportProgress)
    {
        this.document = document;
        this.reportProgress = reportProgress;
    }

    /// <summary>Starts counting the paragraphs of a pass over the document.</summary>
    public void Initialize()
    {
        paragraphCount = document.Body.Range.Paragraphs.Count;
        paragraphsDone = 0;
    }

    public void ResetState()
    {
        Initialize();
    }

    public void OnParagraphWritten(Paragraph paragraph)
    {
        Advance();
    }

    public void OnParagraphRendered(Paragraph paragraph)
    {
        Advance();
    }

    public void OnLayoutFinished(int pageCount)
    {
    }

    private void Advance()
    {
        paragraphsDone++;
        if (reportProgress)
            document.RaiseSaveProgress(new ProgressChangedEventArgs(Math.Min(paragraphsDone, paragraphCount), paragraphCount));
    }

    /// <summary>Gives back the memory the save's layout and output took, before the save returns.</summary>
    public void EnsureNoMemoryDeficit()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
}

/// <summary>
/// Output choices of a fixed-page save: which bookmarks become PDF outlines.
/// </summary>
internal sealed class ExportOptions
{
    public ExportOptions(SaveOptions saveOptions)
    {
        SaveOptions = saveOptions;
    }

    public SaveOptions SaveOptions { get; private set; }

    /// <summary>Document bookmarks become outline entries.</summary>
    public bool BookmarksFromDocumentBookmarksEnabled { get; set; }

    /// <summary>Paragraphs with an outline level become outline entries.</summary>
    public bool BookmarksFromParagraphOutlinesEnabled { get; set; }
}

/// <summary>The hyperlink fields open at the point being drawn, innermost on top.</summary>
internal sealed class HyperlinkTracker
{
    private readonly Stack<HyperlinkInfo> hyperlinks = new Stack<HyperlinkInfo>();

    public Stack<HyperlinkInfo> GetHyperlinkStack() { return hyperlinks; }
}

/// <summary>
/// What fields read while they are updated: the document, its layout (pages, where elements landed,
/// formats, list labels) and, for header and footer stories, the section page they are shown on.
/// </summary>
internal sealed class DocumentContext
{
    private readonly Cyledex.Documents.ObjectModel.Pagination.LayoutingResult layout;
    private readonly Range elements;
    private readonly Cyledex.Documents.ObjectModel.SectionPosition? position;

    public DocumentContext(Cyledex.Documents.ObjectModel.Pagination.LayoutingResult layout, Cyledex.Documents.ObjectModel.Pagination.FlatFormatProvider formats, Dictionary<Paragraph, string> listLabels, Range elements, Cyledex.Documents.ObjectModel.SectionPosition? position)
    {
        this.layout = layout ?? new Cyledex.Documents.ObjectModel.Pagination.LayoutingResult(formats, listLabels);
        this.elements = elements;
        this.position = position;
    }

    public Document GetDocument() { return layout.GetFormatResolver().GetDocument(); }

    public Cyledex.Documents.ObjectModel.Pagination.LayoutingResult GetLayout() { return layout; }

    public Range GetElements() { return elements; }

    public Cyledex.Documents.ObjectModel.SectionPosition? GetCurrentPosition() { return position; }
}

/// <summary>
/// A print job: the printer, its print ticket and the pages to print.
/// </summary>
internal sealed class PrintJobContext
{
    private readonly PrinterSession printer;
    private readonly System.Printing.PrintTicket printTicket;
    private readonly PrintPageSelection pageSelection;

    public PrintJobContext(PrinterSession printer, System.Printing.PrintTicket printTicket, PrintPageSelection pageSelection)
    {
        this.printer = printer;
        this.printTicket = printTicket;
        this.pageSelection = pageSelection;
    }

    public PrinterSession GetPrinter() { return printer; }
    public PrintPageSelection GetPageSelection() { return pageSelection; }

    /// <summary>The job's ticket for a page of the orientation, fed from the tray.</summary>
    public System.Printing.PrintTicket CreatePrintTicket(Orientation orientation, DmPaperSourceKind paperSource)
    {
        System.Printing.PrintTicket ticket = printTicket.Clone();
        ticket.PageOrientation = orientation == Orientation.Landscape ? System.Printing.PageOrientation.Landscape : System.Printing.PageOrientation.Portrait;
        switch (paperSource)
        {
            case DmPaperSourceKind.Manual:
            case DmPaperSourceKind.ManualEnvelope:
                ticket.InputBin = System.Printing.InputBin.Manual;
                break;
            case DmPaperSourceKind.Cassette:
                ticket.InputBin = System.Printing.InputBin.Cassette;
                break;
            case DmPaperSourceKind.Tractor:
                ticket.InputBin = System.Printing.InputBin.Tractor;
                break;
            default:
                ticket.InputBin = System.Printing.InputBin.AutoSelect;
                break;
        }
        return ticket;
    }
}
