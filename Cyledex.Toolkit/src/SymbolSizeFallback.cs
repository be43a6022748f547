/// <summary>
/// Fixes one symbol size with 10 interleaved blocks: block indexes above 8 hold 155, and the others
/// hold 156.
/// </summary>
internal sealed class SymbolSizeFallback : SymbolSize {
 public SymbolSizeFallback() : base(false, 1558, 620, 22, 22, 36, -1, 62) {
 }
 public override int GetInterleavedBlockCount() {
  return 10;
 }
 public override int GetBlockCount(int index) {
  if (index > 8) {
   return 155;
  }
  return 156;
 }
}
