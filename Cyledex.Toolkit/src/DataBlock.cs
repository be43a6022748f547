/// <summary>
/// Holds one block of codewords together with how many of them count as data and how many as EC
/// codewords. The three values are set once through private setters in the constructor and only
/// read afterwards, and the array is kept by reference as given.
/// </summary>
internal sealed class DataBlock
{
    private byte[] codewords;
    private int dataCodewordCount;
    private int ecCodewordCount;

    internal DataBlock(int dataCount, int ecCount, byte[] bytes)
    {
        SetEcCodewordCount(ecCount);
        SetDataCodewordCount(dataCount);
        SetCodewords(bytes);
    }

    public byte[] Codewords2()
    {
        return codewords;
    }

    private void SetCodewords(byte[] bytes)
    {
        codewords = bytes;
    }
    public int DataCodewordCount()
    {
        return dataCodewordCount;
    }

    private void SetDataCodewordCount(int dataCount)
    {
        dataCodewordCount = dataCount;
    }

    public int EcCodewordCount()
    {
        return ecCodewordCount;
    }

    private void SetEcCodewordCount(int ecCount)
    {
        ecCodewordCount = ecCount;
    }
}
