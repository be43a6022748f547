internal sealed class RecordHeader
{
    public string Label;
    public uint Flags;
    public int Length;
    public int Size;
    public BinaryRecord2 Descriptor;

    public RecordHeader()
    {
    }

    public RecordHeader(string a)
    {
        Label = a;
    }

    public int AlignedSize()
    {
        // Rounds Size up to a multiple of four: 5 gives 8, 8 stays 8.
        return Size + 3 & ~3;
    }

    public static RecordHeader Read(BinaryDataReader a)
    {
        return new RecordHeader()
        {
            Label = a.GetString32(),
            Flags = a.GetUInt32(),
            Length = a.GetInt32(),
            Size = (int)a.GetUInt32()
        };
    }

    /// <summary>
    /// Writes in the order Read consumes; Descriptor is not written.
    /// </summary>
    public void Write(WriteStream writer)
    {
        writer.WriteString(Label);
        writer.WriteUInt32(Flags);
        writer.WriteInt32(Length);
        writer.WriteUInt32((uint)Size);
    }
}
