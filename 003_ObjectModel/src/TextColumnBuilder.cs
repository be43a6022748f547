using Cyledex.Documents.ObjectModel;

internal sealed class TextColumnBuilder : ColumnBuilderBase
{
  public TextColumnBuilder(LayoutContext context, PageLayoutEngine engine)
    : base(context, engine)
  {
  }

  public override ElementKind Kind()
  {
    return ElementKind.TextColumn;
  }

  public ColumnBox CreateColumn(Section section, int currentColumn, bool isFirstPage)
  {
    SectionElement child = ((PageLayoutEngine) this.GetParent()).ResolveLayout(section, currentColumn, isFirstPage);
    ColumnBox columnStream = this.MakeStreamForComponent(child, (ColumnBox) null);
    this.LinkAfter((LayoutNode) child, (LayoutNode) columnStream);
    return columnStream;
  }

  public void FillColumns(SectionElement location)
  {
    // Adds only the missing boxes and chains each one from the current last box. At least one box
    // must already exist, because Last is read from the list.
    int num1 = location.getSection().PageSetup.TextColumns != null && location.getSection().PageSetup.TextColumns.Count > 1 ? location.getSection().PageSetup.TextColumns.Count : 1;
    int count = location.getSiblingChildren().Count;
    for (int index = count; index < num1; ++index)
    {
      ColumnBox componentForComponent = this.MakeStreamForComponent(location, (ColumnBox) location.getSiblingChildren().Last.Value);
      this.LinkAfter((LayoutNode) location, (LayoutNode) componentForComponent);
    }
  }

  public override bool IsLastColumn(LayoutNode parentPipeline)
  {
    Section owner = ((ColumnBox) parentPipeline).getLocation().getSection();
    ColumnBox columnStream = (ColumnBox) parentPipeline;
    // A section with no column list counts as a single column, so its only box is always the last.
    if (owner.PageSetup.TextColumns != null && owner.PageSetup.TextColumns.Count != 0 && columnStream.getColumnNumber() != owner.PageSetup.TextColumns.Count - 1)
      return false;
    return true;
  }

  public override LayoutNode GetFirst(LayoutNode parentPipeline, LayoutNode lastCharacterSectime)
  {
    if (parentPipeline.getSiblingChildren().Count <= 0)
      return (LayoutNode) null;
    return parentPipeline.getSiblingChildren().First.Value;
  }

  public override LayoutNode Create(LayoutNode pipeline, LayoutNode lastSectime, LayoutNode next)
  {
    return (LayoutNode) this.MakeStreamForComponent((SectionElement) pipeline, (ColumnBox) lastSectime);
  }

  private ColumnBox MakeStreamForComponent(SectionElement location, ColumnBox lastSectime)
  {
    SectionElement columnLocation1 = location;
    Section section = columnLocation1.getSection();
    int num2 = section.PageSetup.TextColumns != null && section.PageSetup.TextColumns.Count != 0 ? section.PageSetup.TextColumns.Count : 1;
    int num3;
    // Numbering wraps to column 0 after the last column or when there is no earlier box.
    if (lastSectime == null || lastSectime.getColumnNumber() == num2 - 1)
    {
      num3 = 0;
    }
    else
    {
      num3 = lastSectime.getColumnNumber() + 1;
    }
    double verticalOffset = 0.0;
    double num4 = columnLocation1.getLeftMargin();
    double num5 = 0.0;
    double num6 = columnLocation1.getRightMargin();
    TextColumnList textColumns = section.PageSetup.TextColumns;
    if (num2 > 1)
    {
      Length length = textColumns[num3].Width;
      num4 = length.Points;
      // The offset sums the width plus SpaceAfter of every earlier column. With widths 200 and 150
      // and 20 after each, column 2 starts at 390 and column 0 at 0.
      for (int index = 0; index <= num3; ++index)
      {
        if (index > 0)
          verticalOffset += textColumns[index - 1].Width.Points + textColumns[index - 1].SpaceAfter.Points;
      }
    }
    return new ColumnBox(this, columnLocation1.getSiblingChildren(), location, verticalOffset, num5, num4, 0.0, num6, num3);
  }
}
