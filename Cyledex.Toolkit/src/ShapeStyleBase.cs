using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;

/// <summary>
/// Base for chart shape styles; outline and fill are stored under property keys.
/// </summary>
internal abstract class ShapeStyleBase : DocumentObject, ChartElement2
{
  internal static readonly PropertyKey<ShapeOutline> OutlinePropertyKey = new PropertyKey<ShapeOutline>();
  internal static readonly PropertyKey<Brush> FillPropertyKey = new PropertyKey<Brush>();

  protected ShapeStyleBase()
  {
  }

  public ShapeOutline Outline
  {
    get => GetValue(OutlinePropertyKey);
    set
    {
      SetValue(OutlinePropertyKey, value);
    }
  }

  public Brush Fill
  {
    get => GetValue(FillPropertyKey);
    set
    {
      SetValue(FillPropertyKey, value);
    }
  }
}
