/*
 * Supplies the canvases that a table cell's content is laid out on during pagination. Every new
 * canvas is a CellCanvas of the column width, appended to a linked list in creation order and
 * handed to the row-rendered callback before it is returned. AddCanvas also attaches it to the
 * parent canvas through AddChildCanvas, whereas CreateNextCanvas returns it without that call.
 * RemoveCanvas detaches a canvas from both its parent's children and the list.
 */
using System;
using System.Collections.Generic;
using Cyledex.Toolkit.Compatibility;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Tables;

internal sealed class TableCellCanvasProvider : CanvasProviderBase
{
    private readonly TableCell _parentCell;
    private readonly double _columnWidth;
    private readonly Action<TableCellContext> _rowRenderedCallback;
    private readonly LinkedList<Canvas> _canvases = new LinkedList<Canvas>();

    public TableCellCanvasProvider(CanvasContext canvasContext, ProviderHost providerHost,
       TableCell parentCell, double columnWidth, Action<TableCellContext> rowRenderedCallback)
       : base(canvasContext, providerHost)
    {
        _parentCell = parentCell;
        _columnWidth = columnWidth;

        // The callback is required because every canvas creation invokes it.
        if (rowRenderedCallback == null)
            throw new ArgumentNullException(Resources.ArgumentNull_RowRenderedCallback);

        _rowRenderedCallback = rowRenderedCallback;
    }

    public override BreakScope GetKind() { return BreakScope.TableCell; }

    public CellCanvas[] GetChildCanvases()
    {
        var result = new CellCanvas[_canvases.Count];
        _canvases.CopyTo(result, 0);
        return result;
    }

    public int GetCanvasCount() { return _canvases.Count; }

    public CellCanvas AddCanvas(Canvas parentCanvas)
    {
        var viableCanvas = CreateNewChildCanvas(parentCanvas);

        AddChildCanvas(parentCanvas, viableCanvas);

        return viableCanvas;
    }

    public override bool IsLastColumn(Canvas parentCanvas)
    {
        // Each cell canvas is treated as a last column.
        return true;
    }

    public override Canvas GetFirstChildCanvas(Canvas parentCanvas, Canvas childCandidateProvider)
    {
        foreach (CellCanvas candidateCanvas in parentCanvas.ChildCanvases)
        {
            // Returns the first child of the parent owned by the same provider as the candidate,
            // in the parent's order, or null when none matches.
            if (candidateCanvas.OwnerCanvasProvider == childCandidateProvider.OwnerCanvasProvider)
            {
                return candidateCanvas;
            }
        }

        return null;
    }

    public override Canvas CreateNextCanvas(Canvas parentCanvas, Canvas childCandidateProvider, Canvas childCandidate)
    {
        return CreateNewChildCanvas(parentCanvas);
    }

    private CellCanvas CreateNewChildCanvas(Canvas parentCanvas)
    {
        CellCanvas newRowCanvas = new CellCanvas(this, _canvases, parentCanvas, _parentCell, 0, 0, _columnWidth, 0);
        _canvases.AddLast(newRowCanvas);

        // The callback runs after the canvas is already in the list, so it sees it in
        // GetChildCanvases and GetCanvasCount.
        var args = new TableCellContext(_parentCell, newRowCanvas);
        _rowRenderedCallback(args);

        return newRowCanvas;
    }

    public void RemoveCanvas(CellCanvas canvas)
    {
        canvas.ParentCanvas.ChildCanvases.Remove(canvas);
        _canvases.Remove(canvas);
    }
}
