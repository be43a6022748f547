/// <summary>
/// Pairs a copied list of point triples with an index. Because the constructor copies the list,
/// later changes to the caller's list do not show here.
/// </summary>
internal sealed class IndexedItemList {
 private System.Collections.Generic.List<PointTriple> items;
 private int index;
 internal IndexedItemList(System.Collections.Generic.List<PointTriple> itemList, int itemIndex) {
  SetItems(new System.Collections.Generic.List<PointTriple>(itemList));
  SetIndex(itemIndex);
 }
 internal System.Collections.Generic.List<PointTriple> GetItems() {
  return items;
 }
 private void SetItems(System.Collections.Generic.List<PointTriple> value) {
  items = value;
 }
 internal int GetIndex() {
  return index;
 }
 private void SetIndex(int value) {
  index = value;
 }
 internal bool ItemsEqual(System.Collections.Generic.List<PointTriple> other) {
  return other != null && System.Linq.Enumerable.SequenceEqual(GetItems(), other);
 }
 public override string ToString() {
  return ResourceStrings2.GetString(1197392403) + (GetItems() != null ? GetItems().ToString() : null) + ResourceStrings2.GetString(1197392488);
 }
 /// <summary>
 /// Items are compared by contents, in order. Index plays no part in Equals or GetHashCode.
 /// </summary>
 public override bool Equals(object obj) {
  if (!(obj is IndexedItemList)) {
   return false;
  }
  IndexedItemList other = (IndexedItemList)obj;
  return System.Linq.Enumerable.SequenceEqual(GetItems(), other.GetItems());
 }
 public override int GetHashCode() {
  int hash = 1;
  foreach (PointTriple item in GetItems()) {
   // Order-sensitive hash combined through multiplication by 31, so it agrees with Equals, which
   // compares the items in order and ignores the index.
   hash = unchecked(31 * hash + System.Collections.Generic.EqualityComparer<PointTriple>.Default.GetHashCode(item));
  }
  return hash;
 }
}
