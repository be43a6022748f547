/// <summary>
/// Header of a binary record: a four-character label, then flags, length and size as 32-bit fields,
/// read and written in that order, with Size written as unsigned. AlignedSize rounds Size up to a
/// multiple of four, since + binds before &amp;: 5 gives 8 &amp; ~3 = 8, and 8 gives 11 &amp; ~3 =
/// 8.
/// </summary>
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
        return Size + 3 & ~3;
    }

    public static RecordHeader Read(BinaryDataReader a)
    {
        return new RecordHeader()
        {
            Label = a.ReadString(4),
            Flags = a.ReadUInt32(),
            Length = a.ReadInt32(),
            Size = (int)a.ReadUInt32()
        };
    }

    public void Write(BinaryStreamWriter writer)
    {
        writer.WriteBytes(System.Text.Encoding.ASCII.GetBytes(Label));
        writer.WriteUInt32(Flags);
        writer.WriteInt32(Length);
        writer.WriteUInt32((uint)Size);
    }
}
