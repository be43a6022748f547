/// <summary>
/// Stores a grid of bjh rows and fills it either cell by cell through SetValue or row by row
/// through Advance and then Current. Advance must run before the first Current, because currentRow
/// starts at -1. GetRows exports the grid as sbyte rows, scaled in both directions and with the
/// last stored row first.
/// </summary>
internal sealed class BarcodeMatrix
{
  private readonly bjh[] matrix;
  private int currentRow;
  private readonly int height;
  private readonly int width;
  internal BarcodeMatrix(int height, int width, bool compact)
  {
    matrix = new bjh[height];
    for (int i = 0, count = matrix.Length; i < count; i++)
      matrix[i] = new bjh(width * 17 + 34 + ((compact) ? 0 : 2) * 17 + 1);
    this.width = width * 17;
    this.height = height;
    currentRow = -1;
  }

  internal void SetValue(int x, int y, sbyte value)
  {
    matrix[y][x] = value;
  }

  internal void Advance()
  {
    currentRow++;
  }

  internal bjh Current() { return matrix[currentRow]; }

  internal sbyte[][] GetRows()
  {
    return GetRows(1, 1);
  }

  internal sbyte[][] GetRows(int scaleX, int scaleY)
  {
    var rows = new sbyte[height * scaleY][];
    for (int i = 0; i < height * scaleY; i++)
      rows[i] = new sbyte[width * scaleX];
    for (int count = height * scaleY, i = 0; i < count; i++)
      rows[count - i - 1] = matrix[i / scaleY].aamx(scaleX);
    return rows;
  }
}
