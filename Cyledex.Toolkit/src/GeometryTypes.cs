/// <summary>
/// Groups small value structs for integer rectangles, unsigned and integer pairs, and float bounds.
/// FloatBounds prints x and y with its width and height worked out as right-left and bottom-top,
/// using the same format as IntQuad.
/// </summary>
internal sealed class GeometryTypes {
 public struct IntQuad {
  public int left;
  public int top;
  public int right;
  public int bottom;
  public override string ToString() {
   return string.Format(ResourceStrings2.GetString(1197389477), left, top, right, bottom);
  }
 }
 public struct UIntPair {
  public uint low;
  public uint high;
  public override string ToString() {
   return string.Format(ResourceStrings2.GetString(1197388116), low, high);
  }
 }
 public struct Point2 {
  public int x;
  public int y;
  public override string ToString() {
   return string.Format(ResourceStrings2.GetString(1197388116), x, y);
  }
 }
 public struct FloatBounds {
  public float x;
  public float y;
  public float right;
  public float left;
  public float bottom;
  public float top;
  public override string ToString() {
   return string.Format(ResourceStrings2.GetString(1197389477), x, y, right - left, bottom - top);
  }
 }
}
