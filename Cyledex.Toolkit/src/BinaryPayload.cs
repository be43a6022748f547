/// <summary>
/// Context-carrying holder for a byte array and a separate length; the array is stored by reference
/// and the length is kept exactly as given.
/// </summary>
internal sealed class BinaryPayload :
    ContextHolder
{
    private readonly byte[] data;

    private readonly int dataLength;

    public BinaryPayload(
        byte[] data,
        int dataLength)
    {
        this.data = data;
        this.dataLength = dataLength;
    }

    public byte[] GetData()
    {
        return data;
    }

    public int GetDataLength()
    {
        return dataLength;
    }
}
