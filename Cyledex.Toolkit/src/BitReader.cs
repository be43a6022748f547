/// <summary>
/// Reads bit fields of 1 to 32 bits, most significant first, packed across consecutive bytes of an
/// array. byteOffset and bitOffset together mark the next unread bit, and bitOffset stays from 0 to
/// 7.
/// </summary>
internal sealed class BitReader
{
    private readonly byte[] data;
    private int byteOffset;
    private int bitOffset;
    public BitReader(byte[] bytes)
    {
        data = bytes;
    }
    public int GetBitPosition()
    {
        return bitOffset;
    }
    public int GetBytePosition()
    {
        return byteOffset;
    }
    public int ReadBits(int count)
    {
        if (count < 1 || count > 32 || count > GetRemainingBits())
            throw new System.ArgumentException(count.ToString(), ResourceStrings2.GetString(1197400780));
        int result = 0;
        // Finishes the partly read byte first. With bitOffset 5 and count 6, available is 3 and
        // mask 7 takes the low 3 bits. The reader then moves to the next byte with 3 bits still to
        // read.
        if (bitOffset > 0)
        {
            int available = 8 - bitOffset;
            int taken = count < available ? count : available;
            int shift = available - taken;
            int mask = (255 >> (8 - taken)) << shift;
            result = (data[byteOffset] & mask) >> shift;
            count -= taken;
            bitOffset += taken;
            if (bitOffset == 8)
            {
                bitOffset = 0;
                byteOffset++;
            }
        }
        if (count > 0)
        {
            while (count >= 8)
            {
                result = (result << 8) | (data[byteOffset] & 255);
                byteOffset++;
                count -= 8;
            }
            // Leftover bits come from the top of the next byte without moving byteOffset. For 3
            // bits the mask is 224 and the shift is 5.
            if (count > 0)
            {
                int shift = 8 - count;
                int mask = (255 >> shift) << shift;
                result = (result << count) | ((data[byteOffset] & mask) >> shift);
                bitOffset += count;
            }
        }
        // A 32-bit read whose first bit is set comes back as a negative int.
        return result;
    }
    public int GetRemainingBits()
    {
        return 8 * (data.Length - byteOffset) - bitOffset;
    }
}
