/// <summary>
/// An EMF record of type EMR_EOF whose reported size is a fixed 0x14 bytes; ToString returns fixed
/// text.
/// </summary>
internal sealed class EofRecord : EmfRecord
{
    public EofRecord()
    {
    }

    public override EmfConstants.EmfRecordType GetRecordType()
    {
        return EmfConstants.EmfRecordType.EMR_EOF;
    }

    public override uint GetRecordSize()
    {
        return 0x14u;
    }

    public override string ToString()
    {
        return "Invalid (object below is not known construction)";
    }
}
