/*
 * Lays out a section's body as text columns. NewColumn asks the factory for a section canvas and
 * attaches its first column, and EnsureColumns then adds columns until the section canvas holds as
 * many as the page setup lists. CreateNextCanvas builds further columns on demand. CreateColumn
 * derives each column's index, left offset and width from the section's column list, and starts
 * again at index 0 after the last column.
 */
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Pagination;

internal sealed class ColumnPaginator : PaginatorBase
{
	public ColumnPaginator(LayoutContext layoutContext, CanvasFactory canvasFactory) : base(layoutContext, canvasFactory)
	{
	}

	public override CanvasKind Kind
	{
		get { return CanvasKind.TextColumn; }
	}

	public CanvasBlock NewColumn(Section sectionObject, int sectionIndex, bool useContinuousSectionBreak)
	{
		AncestorCanvas bodyBlockCanvasManagementStrategy = ((CanvasFactory)GetFactory()).CreateSectionCanvas(sectionObject, sectionIndex, useContinuousSectionBreak);
		CanvasBlock column = CreateColumn(bodyBlockCanvasManagementStrategy, null);

		AddChildCanvas(bodyBlockCanvasManagementStrategy, column);

		return column;

	}

	public void EnsureColumns(AncestorCanvas c)
	{
		// A column list with zero or one entry means one column, and counting from the existing
		// children makes repeat calls add nothing.
		int colCount = c.GetSection().PageSetup.TextColumns != null && c.GetSection().PageSetup.TextColumns.Count > 1 ? c.GetSection().PageSetup.TextColumns.Count : 1;
		for (int i = c.ChildCanvases.Count; i < colCount; i++)
		{
			CanvasBlock canvas = CreateColumn(c, (CanvasBlock)c.ChildCanvases.Last.Value);
			AddChildCanvas(c, canvas);
		}
	}

	public override bool IsLastColumn(Canvas pages)
	{
		Section section = ((CanvasBlock)pages).GetParent().GetSection();
		CanvasBlock col = (CanvasBlock)pages;
		// A missing or empty column list makes every column the last.
		if (section.PageSetup.TextColumns == null || section.PageSetup.TextColumns.Count == 0 || col.GetColumnIndex() == section.PageSetup.TextColumns.Count - 1)
			return true;
		return false;
	}

	public override Canvas GetFirstChildCanvas(Canvas c, Canvas n)
	{
		if (c.ChildCanvases.Count <= 0)
			return null;

		return c.ChildCanvases.First.Value;
	}

	public override Canvas CreateNextCanvas(Canvas p, Canvas pf, Canvas f)
	{
		return CreateColumn((AncestorCanvas)p, (CanvasBlock) pf);
	}

	private CanvasBlock CreateColumn(AncestorCanvas c, CanvasBlock previousColumn)
	{
		Section section = c.GetSection();

		int colCount = section.PageSetup.TextColumns != null && section.PageSetup.TextColumns.Count > 1 ? section.PageSetup.TextColumns.Count : 1;
		// With three columns, a previous index of 1 gives 2, and an index of 2 wraps to 0.
		int nextIndex = previousColumn == null || previousColumn.GetColumnIndex() == colCount - 1 
			? 0 
			: previousColumn.GetColumnIndex() + 1;

		double leftMarginOffset = 0;
		double width = c.Width;
		double height = c.MaxHeight;

		if (colCount > 1)
		{
			width = section.PageSetup.TextColumns[nextIndex].Width.Points;
			// The offset adds the width plus SpaceAfter of each earlier column, so widths 200 and
			// 180 with 20 after each put index 2 at 420 points.
			for (int i = 0; i <= nextIndex; i++)
			{
				if(i > 0)
					leftMarginOffset +=  section.PageSetup.TextColumns[i-1].Width.Points + section.PageSetup.TextColumns[i-1].SpaceAfter.Points;
			}
		}

		return new CanvasBlock(this, c.ChildCanvases, c, leftMarginOffset, 0, width, 0, height,
			nextIndex);
	}
}
