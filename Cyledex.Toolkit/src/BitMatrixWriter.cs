/// <summary>
/// Packs pixels into a one-bit-per-pixel buffer with each row padded to whole bytes and rows stored
/// bottom-up. Callers call SeekRow for a row, then WriteBit up to width times.
/// </summary>
internal sealed class BitMatrixWriter 
{
    private readonly byte[] intArray;

    private readonly int width;

    private readonly int height;

    private int bytePos;

    private int bitCount;

    private int byteInt;

    public BitMatrixWriter(int width, int height)
    {
        this.width = width;
        this.height = height;

        // Bytes per row round up, so width 10 needs 2 bytes.
        var bytesNumber = ((width + 7) >> 3) * height;
        intArray = new byte[bytesNumber];

        SeekRow(0);
    }

    /// <summary>
    /// Returns the byte array
    /// </summary>
    public byte[] GetBits()
    {
        return intArray;
    }


    /// <summary>
    /// Resets the bit counter and moves to the start of the given row.
    /// </summary>
    public void SeekRow(int num)
    {
        bitCount = 0;
        byteInt = 0;

        // Row 0 maps to the last row in the buffer, giving bottom-up storage.
        bytePos = ((width + 7) >> 3) * (height - 1 - num);
    }


    public void WriteBit(bool value)
    {
        // Bits past the row width are dropped.
        if (bitCount >= width)
            return;

        byteInt <<= 1;
        if (value)
        {
            byteInt += 1;
        }

        bitCount++;

        if ((bitCount & 7) == 0)
        {
            intArray[bytePos] = (byte)byteInt;
            bytePos++;
            byteInt = 0;
        }
        else
        {
            // Left-aligns a final partial byte: width 10 leaves 2 bits, which are shifted left by
            // 6.
            if (bitCount == width)
            {
                var i = 8 - (bitCount & 7);
                byteInt <<= i;
                intArray[bytePos] = (byte)byteInt;
            }
        }
    }
  
    public void WriteBit(int value)
    {
        // Values below 128 become set bits.
        WriteBit(value < 128);
    }

}
