/*
 * Reads the header of a DEFLATE dynamic Huffman block from a BitStreamReader and collects the
 * literal/length and distance code lengths. Decode is a resumable state machine: if the reader has
 * too few bits it returns false and keeps every counter, so a later call with more input carries
 * on from the same step. Once Decode returns true, GetLiterals and GetDistances split the
 * collected lengths into two HuffmanTable instances.
 */
using System;

internal sealed class DynamicHuffmanDecoder
{
    /// <summary>
    /// Indexed by repeatKind (symbol minus 16), with the extra bits from RepeatBits added: 16
    /// repeats 3 to 6 times, 17 gives 3 to 10 zeros, 18 gives 11 to 138 zeros.
    /// </summary>
    private static readonly int[] RepeatBase = new int[] { 3, 3, 11 };

    private static readonly int[] RepeatBits = new int[] { 2, 3, 7 };

    /// <summary>
    /// The i-th 3-bit length read belongs to symbol CodeLengthOrder[i].
    /// </summary>
    private static readonly int[] CodeLengthOrder = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

    private byte[] codeLengthLengths;

    private byte[] codeLengths;

    private HuffmanTable codeLengthTable;

    /// <summary>
    /// Steps 0 to 2 read the three counts, 3 reads the code-length code, 4 decodes a symbol, and 5
    /// reads a repeat's extra bits.
    /// </summary>
    private int state;

    private int literalCount;

    private int distanceCount;

    private int codeLengthCount;

    private int totalCount;

    private int repeatKind;

    private byte lastLength;

    private int index;

    public DynamicHuffmanDecoder()
    {
    }

    public bool Decode(BitStreamReader reader)
    {
        while (true)
        {
            switch (this.state)
            {
            case 0:
                // Bits are peeked before they are skipped, so a negative result consumes nothing
                // and the same step runs again on the next call.
                this.literalCount = reader.PeekBits(5);
                if (this.literalCount < 0)
                {
                    return false;
                }

                // 5 bits give 0..31, so literalCount spans 257..288; below, distanceCount spans
                // 1..32 and codeLengthCount spans 4..19.
                this.literalCount += 257;
                reader.SkipBits(5);
                this.state = 1;
                break;
            case 1:
                this.distanceCount = reader.PeekBits(5);
                if (this.distanceCount < 0)
                {
                    return false;
                }

                this.distanceCount++;
                reader.SkipBits(5);
                this.totalCount = this.literalCount + this.distanceCount;
                this.codeLengths = new byte[this.totalCount];
                this.state = 2;
                break;
            case 2:
                this.codeLengthCount = reader.PeekBits(4);
                if (this.codeLengthCount < 0)
                {
                    return false;
                }

                this.codeLengthCount += 4;
                reader.SkipBits(4);
                // A fresh array, so any symbol this header leaves out keeps length 0.
                this.codeLengthLengths = new byte[19];
                this.index = 0;
                this.state = 3;
                break;
            case 3:
                while (this.index < this.codeLengthCount)
                {
                    int length = reader.PeekBits(3);
                    if (length < 0)
                    {
                        return false;
                    }

                    reader.SkipBits(3);
                    this.codeLengthLengths[DynamicHuffmanDecoder.CodeLengthOrder[this.index]] = (byte)length;
                    this.index++;
                }

                this.codeLengthTable = new HuffmanTable(this.codeLengthLengths);
                this.codeLengthLengths = null;
                this.index = 0;
                this.state = 4;
                break;
            case 4:
            {
                int symbol = this.codeLengthTable.kty(reader);
                // True only for 0..15, a plain length, which is also kept in lastLength for a
                // later symbol 16.
                if ((symbol & -16) == 0)
                {
                    this.codeLengths[this.index++] = (this.lastLength = (byte)symbol);
                    if (this.index == this.totalCount)
                    {
                        return true;
                    }

                    break;
                }

                if (symbol < 0)
                {
                    return false;
                }

                // 17 and 18 repeat zero, while 16 repeats the previous length and so throws when
                // no length has been read yet.
                if (symbol >= 17)
                {
                    this.lastLength = 0;
                }
                else if (this.index == 0)
                {
                    throw new CipherException();
                }

                this.repeatKind = symbol - 16;
                this.state = 5;
                break;
            }
            case 5:
            {
                int bitCount = DynamicHuffmanDecoder.RepeatBits[this.repeatKind];
                int repeat = reader.PeekBits(bitCount);
                if (repeat < 0)
                {
                    return false;
                }

                reader.SkipBits(bitCount);
                repeat += DynamicHuffmanDecoder.RepeatBase[this.repeatKind];
                // Example: with index 282 of 285, a repeat of 6 would run past codeLengths, so it
                // throws.
                if (this.index + repeat > this.totalCount)
                {
                    throw new CipherException();
                }

                while (repeat-- > 0)
                {
                    this.codeLengths[this.index++] = this.lastLength;
                }

                if (this.index == this.totalCount)
                {
                    return true;
                }

                this.state = 4;
                break;
            }
            }
        }
    }

    /// <summary>
    /// Valid only after Decode has returned true; the first literalCount entries are the
    /// literal/length lengths.
    /// </summary>
    public HuffmanTable GetLiterals()
    {
        byte[] array = new byte[this.literalCount];
        Array.Copy(this.codeLengths, 0, array, 0, this.literalCount);
        return new HuffmanTable(array);
    }

    /// <summary>
    /// The distance lengths follow the literal lengths, starting at index literalCount.
    /// </summary>
    public HuffmanTable GetDistances()
    {
        byte[] array = new byte[this.distanceCount];
        Array.Copy(this.codeLengths, this.literalCount, array, 0, this.distanceCount);
        return new HuffmanTable(array);
    }
}
