/*
 * Loads a whole stream into memory from position 0 and reads bytes and 16- or 32-bit integers at
 * offsets relative to a movable cursor. Reads past the end yield zero instead of throwing.
 */
using System;
using System.IO;

internal sealed class BufferedStreamReader
{
    private readonly Stream data;
    private int bitPos;
    private readonly byte[] bytesReadFast;
    private readonly int filelen;
    internal BufferedStreamReader(Stream dataStream)
    {
        this.data = dataStream;
        this.data.Position = 0;
        // The length must fit in an int, because the buffer and offsets are int-sized.
        if (this.data.Length > int.MaxValue)
        {
            throw new ArgumentException(ResourceStrings2.GetString(1197384813), ResourceStrings2.GetString(1197384776));
        }

        this.filelen = (int)this.data.Length;

        this.bytesReadFast = new byte[this.filelen];
        this.data.Read(bytesReadFast, 0, this.filelen);
    }

    /// <summary>
    /// The offset is relative to the cursor set by SetPosition or Rewind.
    /// </summary>
    internal byte PeekByte(int pos)
    {
        if (this.bitPos + pos >= this.filelen)
        {
            return 0;
        }

        return this.bytesReadFast[this.bitPos + pos];
    }

    internal UInt16 ReadUInt16(int pos, bool getBigEndian)
    {
        // For bytes 0x12 then 0x34, big-endian gives 0x1234 and little-endian gives 0x3412.
        return getBigEndian
            ? (UInt16) (PeekByte(pos) * 256 + PeekByte(pos + 1))
            : (UInt16) (PeekByte(pos) + PeekByte(pos + 1) * 256);
    }

    internal UInt32 ReadUInt32(int pos, bool getBigEndian)
    {
        // Combines two 16-bit halves in the requested byte order.
        return getBigEndian == false
            ? ReadUInt16(pos, false) + ReadUInt16(pos + 2, false) * 65536U
            : ReadUInt16(pos, true) * 65536U + ReadUInt16(pos + 2, true);
    }

    /// Resets the bit-pointer to position 0.
    public void Rewind()
    {
        this.bitPos = 0;
    }

    public Stream GetStream()
    {
        return this.data;
    }

    internal int GetPosition()
    {
        return this.bitPos;
    }

    internal void SetPosition(int value)
    {
        this.bitPos = value;
    }

    /// <summary>
    /// Returns the reader's own buffer, so any changes to it are seen by later reads.
    /// </summary>
    public byte[] GetBuffer()
    {
        return this.bytesReadFast;
    }

    public int GetLength()
    {
        return this.filelen;
    }
}
