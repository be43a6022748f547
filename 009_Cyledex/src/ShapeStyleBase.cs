using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;

/// <summary>
/// Base for chart shape styles. Outline and fill can only be set here, and both are stored through
/// bound-value keys.
/// </summary>
internal abstract class ShapeStyleBase : DocumentObject, ChartElement2
{
  internal static readonly BoundValue<ShapeOutline> OutlinePropertyKey;
  internal static readonly BoundValue<Brush> FillPropertyKey;

  protected ShapeStyleBase()
  {
  }

  public ShapeOutline Outline
  {
    set
    {
      SetValue(OutlinePropertyKey, value);
    }
  }

  public Brush Fill
  {
    set
    {
      SetValue(FillPropertyKey, value);
    }
  }
}
