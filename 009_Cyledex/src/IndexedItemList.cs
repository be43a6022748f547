internal sealed class IndexedItemList {
 private System.Collections.Generic.List<PointTriple> items;
 private int index;
 internal IndexedItemList(System.Collections.Generic.List<PointTriple> itemList, int itemIndex) {
  // The list is copied, so later changes to the caller's list are not seen here.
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
  return GetItems().Equals(other);
 }
 public override string ToString() {
  return ResourceStrings2.GetString(1197392403) + (GetItems() != null ? GetItems().ToString() : null) + ResourceStrings2.GetString(1197392488);
 }
 /// <summary>
 /// List.Equals compares references, not contents. Index plays no part in Equals or GetHashCode.
 /// </summary>
 public override bool Equals(object obj) {
  if (!(obj is IndexedItemList)) {
   return false;
  }
  IndexedItemList other = (IndexedItemList)obj;
  return GetItems().Equals(other.GetItems());
 }
 public override int GetHashCode() {
  return GetItems().GetHashCode();
 }
}
