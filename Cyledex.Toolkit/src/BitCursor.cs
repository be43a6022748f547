/// <summary>
/// Reads bits, most significant first, from a region of a byte array that starts at a byte offset
/// and holds a given number of bits. It keeps the current byte and its count of unread bits. Seeks
/// and advances load the new byte at once, so every position they reach must index an existing
/// byte.
/// </summary>
internal sealed class BitCursor
{
    private readonly byte[] data;
    private uint position;
    private readonly uint start;
    private byte currentByte;
    private uint bitsLeft;
    private readonly uint bitCount;
    internal BitCursor(byte[] bytes, uint offset, uint length)
    {
        data = bytes;
        start = offset;
        bitCount = length;
        position = offset;
        currentByte = bytes[(int)position];
        bitsLeft = 8u;
    }
    internal void SeekToBit(uint bit)
    {
        // Bit 11 gives byte start + 1 with 5 bits left. After the shift in ReadCurrentBits, its
        // fourth bit from the top sits at 128.
        position = start + (bit >> 3);
        currentByte = data[(int)position];
        bitsLeft = 8u - (bit & 7u);
    }
    internal bool TestBit(uint bit)
    {
        if (bit >= bitCount)
            return false;
        SeekToBit(bit);
        return (ReadCurrentBits(out _) & 128) > 0;
    }
    internal byte ReadCurrentBits(out uint count)
    {
        if (bitsLeft == 8u)
        {
            count = 8u;
            return currentByte;
        }
        count = bitsLeft;
        return (byte)(currentByte << (8 - (int)bitsLeft));
    }
    internal void AdvanceByte()
    {
        position++;
        currentByte = data[(int)position];
        bitsLeft = 8u;
    }
    internal void ConsumeBits(uint count)
    {
        if (count == bitsLeft)
        {
            AdvanceByte();
            return;
        }
        bitsLeft -= count;
    }
}
