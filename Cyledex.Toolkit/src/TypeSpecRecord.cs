/// <summary>
/// Describes an EmfPlusDrawRects record from an item count and a list of items. Its length is 16
/// bytes plus 8 per item when the compact flag is set, or 16 per item otherwise, using the stored
/// count rather than the list's size. Three compact items give 40, and ComputeSize subtracts 12 to
/// give 28.
/// </summary>
internal sealed class TypeSpecRecord : BinaryRecord
{
    private uint itemCount;
    private System.Collections.Generic.List<object> rectangles;
    public TypeSpecRecord(ref RecordBuffer buffer, uint count, System.Collections.Generic.List<object> items) : base(ref buffer)
    {
        SetItemCount(count);
        SetRectangles(items);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override BinaryRecordKind.RecordType GetRecordType()
    {
        return BinaryRecordKind.RecordType.EmfPlusDrawRects;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetLength()
    {
        if (UsesCompactHeader())
            return (this.GetItemCount() * 8u) + 16u;
        return (this.GetItemCount() * 16u) + 16u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint ComputeSize()
    {
        return GetLength() - 12u;
    }
    public bool UsesCompactHeader()
    {
        // The compact flag is bit 6, as BitOps.IsBitSet numbers it, of the record code's high
        // byte. GetFlagsByte returns the low byte.
        return TestFlags(GetRecordCode());
    }
    public byte GetFlagsByte()
    {
        return ((byte)GetRecordCode());
    }
    public uint GetItemCount()
    {
        return (this.itemCount);
    }
    private void SetItemCount(uint count)
    {
        itemCount = count;
    }
    public System.Collections.Generic.List<object> GetRectangles()
    {
        return (this.rectangles);
    }
    private void SetRectangles(System.Collections.Generic.List<object> items)
    {
        rectangles = items;
    }
    internal static bool TestFlags(ushort flags)
    {
        return BitOps.IsBitSet((uint)(flags >> 8), 6);
    }
    public override string ToString()
    {
        return string.Format(ResourceStrings2.GetString(1197389143), GetItemCount());
    }
}
