/// <summary>
/// Wraps a record built from a shared RecordBuffer and keeps one caller-supplied uint, given to the
/// constructor and returned by GetRawFlags. It reports a fixed record kind, a length of 16 and a
/// size of 4, and its two flag helpers read the record code supplied by the base class.
/// </summary>
internal sealed class EmfPlusFillPathRecord : BinaryRecord
{
    private uint brushId;
    public EmfPlusFillPathRecord(ref RecordBuffer buffer, uint brush) : base(ref buffer)
    {
        SetBrushId(brush);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override BinaryRecordKind.RecordType GetRecordType()
    {
        return BinaryRecordKind.RecordType.EmfPlusFillPath;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetLength()
    {
        return 16u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint ComputeSize()
    {
        return 4u;
    }
    public bool IsFlagSet()
    {
        return TestFlagBit(GetRecordCode());
    }
    public byte LowByte()
    {
        // The cast keeps only the low 8 bits of the code, so a code of 0x4014 yields 0x14.
        return (byte)GetRecordCode();
    }
    public uint GetRawFlags()
    {
        return brushId;
    }
    private void SetBrushId(uint value)
    {
        brushId = value;
    }
    internal static bool TestFlagBit(ushort flags)
    {
        // Only the high byte reaches the bit test: 0x8000 >> 8 is 0x80, and the low byte of flags
        // never affects the result.
        return BitOps.IsBitSet((uint)(flags >> 8), 7);
    }
    public override string ToString()
    {
        return string.Format(ResourceStrings2.DecodeString(1197390568), GetRawFlags());
    }
}
