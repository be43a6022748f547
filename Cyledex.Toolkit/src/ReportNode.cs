/// <summary>
/// Plain mutable record of positions, depth, text and a parent link.
/// </summary>
internal sealed class ReportNode
{
  public int Start;
  public int End;
  public int Row;
  public int Column;
  public int Depth;
  public string Text;
  public ReportNode Parent;
}
