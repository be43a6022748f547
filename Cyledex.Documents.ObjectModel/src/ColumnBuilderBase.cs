/*
 * Base for column builders that adds a child node to the end of its parent's child list and throws
 * when there is no parent.
 */
using System;

internal abstract class ColumnBuilderBase : PageLayoutBase
{
  public ColumnBuilderBase(LayoutContext context, LayoutDocument document)
    : base(context, document)
  {
  }

  public override void AppendElement(LayoutNode parent, LayoutNode child)
  {
    if (parent == null)
      throw new Exception(StringTable.Get(-527941657));
    parent.GetChildren().AddLast(child);
  }
}
