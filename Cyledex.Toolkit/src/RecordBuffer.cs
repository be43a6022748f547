/// <summary>
/// Value type describing one binary record: its kind, a 16-bit id, and a 32-bit offset and length,
/// settable only through the constructor because the setters are private. Constructor parameters
/// map by position: version becomes the record id, recLen the offset and resvForFutureUse the
/// length. GetByteSize returns the constant 12 rather than a size computed from the fields.
/// </summary>
internal struct RecordBuffer
{
    private BinaryRecordKind.RecordType recordType;

    private ushort recordId;

    private uint offset;

    private uint length;

    public RecordBuffer(
        BinaryRecordKind.RecordType recordType,
        ushort version,
        uint recLen,
        uint resvForFutureUse)
    {
        this.SetRecordType(recordType);
        this.SetRecordId(version);
        this.SetOffset(recLen);
        this.SetLength(resvForFutureUse);
    }

    /// <summary>
    /// The size of this structure, in bytes.
    /// </summary>
    public static int GetByteSize()
    { 
        return 12;
    }

    public readonly BinaryRecordKind.RecordType GetRecordType()
    {
        return recordType;
    }

    private void SetRecordType(BinaryRecordKind.RecordType value)
    {
        recordType = value;
    }

    public readonly ushort GetRecordId()
    {
        return recordId;
    }

    private void SetRecordId(ushort value)
    {
        recordId = value;
    }

    public readonly uint GetOffset()
    {
        return offset;
    }

    private void SetOffset(uint value)
    {
        offset = value;
    }

    public readonly uint GetLength()
    {
        return length;
    }

    private void SetLength(uint value)
    {
        length = value;
    }
}
