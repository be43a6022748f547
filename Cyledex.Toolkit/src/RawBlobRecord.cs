/// <summary>
/// Wraps a binary record whose type, length, size and payload are all supplied to the constructor.
/// The overridden accessors return those stored values without computing anything, and ToString
/// shows only the type.
/// </summary>
internal sealed class RawBlobRecord : BinaryRecord {
 private BinaryRecordKind.RecordType recordType;
 private uint length;
 private uint size;
 private byte[] payload;
 public RawBlobRecord(ref RecordBuffer buffer, BinaryRecordKind.RecordType type, uint recordLength, uint recordSize, byte[] data) : base(ref buffer) {
  recordType = type;
  length = recordLength;
  size = recordSize;
  SetPayload(data);
 }
 [System.Runtime.CompilerServices.SpecialName]
 public override BinaryRecordKind.RecordType GetRecordType() {
  return recordType;
 }
 [System.Runtime.CompilerServices.SpecialName]
 public override uint GetLength() {
  return length;
 }
 [System.Runtime.CompilerServices.SpecialName]
 public override uint ComputeSize() {
  return size;
 }
 public byte[] GetPayload() {
  return payload;
 }
 private void SetPayload(byte[] value) {
  payload = value;
 }
 public override string ToString() {
  return string.Format(ResourceStrings2.GetString(1197390215), recordType);
 }
}
