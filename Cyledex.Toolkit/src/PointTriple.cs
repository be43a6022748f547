/// <summary>
/// Holds two result points and a point-info value. Equality compares all three, and a missing value
/// only equals another missing one. HasNoSecond reports whether the second point is absent.
/// </summary>
internal sealed class PointTriple {
 private bool flag;
 private ResultPoint first;
 private ResultPoint second;
 private PointInfo third;
 internal PointTriple(ResultPoint firstPoint, ResultPoint secondPoint, PointInfo info) {
  SetFirst(firstPoint);
  SetSecond(secondPoint);
  SetThird(info);
 }
 internal bool GetFlag() {
  return flag;
 }
 private void SetFlag(bool value) {
  flag = value;
 }
 internal ResultPoint GetFirst() {
  return first;
 }
 private void SetFirst(ResultPoint value) {
  first = value;
 }
 internal ResultPoint GetSecond() {
  return second;
 }
 private void SetSecond(ResultPoint value) {
  second = value;
 }
 internal PointInfo GetThird() {
  return third;
 }
 private void SetThird(PointInfo value) {
  third = value;
 }
 public bool HasNoSecond() {
  return GetSecond() == null;
 }
 public override string ToString() {
  // A null third value is printed as a fixed resource string rather than as empty text.
  return ResourceStrings2.GetString(1197392418) + (GetFirst() != null ? GetFirst().ToString() : null) + ResourceStrings2.GetString(1197392443) + (GetSecond() != null ? GetSecond().ToString() : null) + ResourceStrings2.GetString(1197392433) + ((GetThird() == null) ? ResourceStrings2.GetString(1197392399) : GetThird().acgk().ToString()) + ResourceStrings2.GetString(1197392410);
 }
 public override bool Equals(object obj) {
  if (!(obj is PointTriple)) {
   return false;
  }
  PointTriple other = (PointTriple)obj;
  return AreEqual(GetFirst(), other.GetFirst()) && AreEqual(GetSecond(), other.GetSecond()) && AreEqual(GetThird(), other.GetThird());
 }
 private static bool AreEqual(object left, object right) {
  if (left != null) {
   return left.Equals(right);
  }
  return right == null;
 }
 public override int GetHashCode() {
  // Missing values hash as 0. Because XOR is symmetric, swapping the first and second points gives
  // the same hash even though Equals treats them as different. That only causes a collision.
  return HashOf(GetFirst()) ^ HashOf(GetSecond()) ^ HashOf(GetThird());
 }
 private static int HashOf(object value) {
  if (value != null) {
   return value.GetHashCode();
  }
  return 0;
 }
}
