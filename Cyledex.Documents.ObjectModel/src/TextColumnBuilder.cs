/*
 * Builds the column boxes of a section element. Each new box takes the column index after the
 * previous box and wraps to 0 after the last column. Its horizontal offset and width come from the
 * section's page setup. CreateColumn asks the parent engine to resolve a section element and adds
 * its first column, at index 0. FillColumns then appends boxes, each following the current last
 * one, until the element holds one box per configured column.
 */
using Cyledex.Documents.ObjectModel;

internal sealed class TextColumnBuilder : ColumnBuilderBase
{
  public TextColumnBuilder(LayoutContext context, PageLayoutEngine engine)
    : base(context, engine)
  {
  }

  public override ElementKind GetKind()
  {
    return ElementKind.TextColumn;
  }

  public ColumnBox CreateColumn(Section section, int currentColumn, bool isFirstPage)
  {
    SectionElement child = ((PageLayoutEngine) this.GetParent()).ResolveLayout(section, currentColumn, isFirstPage);
    ColumnBox columnStream = this.MakeStreamForComponent(child, (ColumnBox) null);
    this.AppendElement((LayoutNode) child, (LayoutNode) columnStream);
    return columnStream;
  }

  public void FillColumns(SectionElement location)
  {
    // With a null, empty or single-entry column list this is 1, so a section that already has one
    // box gets no more; with three columns and one box, two are added.
    int columnCount = location.GetSection().PageSetup.TextColumns != null && location.GetSection().PageSetup.TextColumns.Count > 1 ? location.GetSection().PageSetup.TextColumns.Count : 1;
    int count = location.GetChildren().Count;
    for (int index = count; index < columnCount; ++index)
    {
      ColumnBox componentForComponent = this.MakeStreamForComponent(location, (ColumnBox) location.GetChildren().Last.Value);
      this.AppendElement((LayoutNode) location, (LayoutNode) componentForComponent);
    }
  }

  public override bool IsLastColumn(LayoutNode parentPipeline)
  {
    Section owner = ((ColumnBox) parentPipeline).GetSectionElement().GetSection();
    ColumnBox columnStream = (ColumnBox) parentPipeline;
    // Any box counts as last when no columns are configured; otherwise only the box whose index
    // equals the column count minus one does, so with 3 columns only index 2 returns true.
    if (owner.PageSetup.TextColumns != null && owner.PageSetup.TextColumns.Count != 0 && columnStream.GetColumnIndex() != owner.PageSetup.TextColumns.Count - 1)
      return false;
    return true;
  }

  public override LayoutNode GetFirstChild(LayoutNode parentPipeline, LayoutNode lastCharacterSectime)
  {
    if (parentPipeline.GetChildren().Count <= 0)
      return (LayoutNode) null;
    return parentPipeline.GetChildren().First.Value;
  }

  public override LayoutNode Create(LayoutNode pipeline, LayoutNode lastSectime, LayoutNode next)
  {
    // The new box follows lastSectime, taking the next column index or wrapping to 0 after the
    // last one.
    return (LayoutNode) this.MakeStreamForComponent((SectionElement) pipeline, (ColumnBox) lastSectime);
  }

  private ColumnBox MakeStreamForComponent(SectionElement location, ColumnBox previousColumn)
  {
    Section section = location.GetSection();
    int columnCount = section.PageSetup.TextColumns != null && section.PageSetup.TextColumns.Count != 0 ? section.PageSetup.TextColumns.Count : 1;
    int columnIndex;
    // A missing previous box, or one in the last column, starts again at column 0; with 3 columns,
    // a previous index of 2 gives 0 and 1 gives 2.
    if (previousColumn == null || previousColumn.GetColumnIndex() == columnCount - 1)
    {
      columnIndex = 0;
    }
    else
    {
      columnIndex = previousColumn.GetColumnIndex() + 1;
    }
    double x = 0.0;
    double width = location.GetWidth();
    double y = 0.0;
    double height = location.GetHeight();
    TextColumnList textColumns = section.PageSetup.TextColumns;
    // With a single column the box keeps the full width of the section element at x = 0.
    if (columnCount > 1)
    {
      Length length = textColumns[columnIndex].Width;
      width = length.Points;
      // x sums the width plus SpaceAfter of every earlier column; with widths 100 and 150 and
      // spacing 20 and 10, column 2 starts at 100 + 20 + 150 + 10 = 280.
      for (int index = 0; index <= columnIndex; ++index)
      {
        if (index > 0)
          x += textColumns[index - 1].Width.Points + textColumns[index - 1].SpaceAfter.Points;
      }
    }
    // Every box starts at y = 0 and spans the section element's full height; only x and width
    // differ between columns.
    return new ColumnBox(this, location.GetChildren(), location, x, y, width, 0.0, height, columnIndex);
  }
}
