using System;
using System.IO;

/// <summary>
/// Serves as a buffered reader on an input stream.
/// </summary>
internal sealed class BufferedStreamReader2
{
    #region Fields

    private int rawLength; // the number of valid bytes in the buffer 
    private byte[] rawData; // buffered data from the stream
    private int bufferEnd; // index of the end of the buffered data
    private byte[] window;
    private int available; // total bytes remaining unread in the buffer

    private Stream inputStream; // the stream data is read from

    #endregion

    /// <summary>
    /// Construct a new buffer on the stream with default buffer size.
    /// </summary>
    /// <param name="stream">The stream to buffer. The stream will <b>not</b> be closed by this buffer.</param>
    public BufferedStreamReader2(Stream stream) : this(stream, 4096)
    {
    }

    /// <summary>
    /// Construct a new buffer on the specified stream.
    /// </summary>
    /// <param name="stream">The stream being read.</param>
    /// <param name="bufferSize">The size to use for the underlying buffer.</param>
    public BufferedStreamReader2(Stream stream, int bufferSize)
    {
        inputStream = stream;
        // Sizes below 1024 are raised to 1024.
        if (bufferSize < 1024)
        {
            bufferSize = 1024;
        }
        rawData = new byte [bufferSize];
        // window and rawData are the same array, so reads through either one see the same bytes.
        window = rawData;
    }

    /// <summary>
    /// Peek at the internal buffer.
    /// </summary>
    /// <returns>Returns the number of bytes read into the buffer.</returns>
    public int GetBytesRead()
    {
        return rawLength;
    }

    /// <summary>
    /// Peek at the internal buffer.
    /// </summary>
    /// <returns>Returns the internal buffer containing the data read.</returns>
    public byte[] GetBuffer()
    {
        return rawData;
    }

    /// <summary>
    /// Peek at the internal buffer.
    /// </summary>
    /// <returns>Returns the index of the end of the buffered data.</returns>
    public int GetBufferEnd()
    {
        return bufferEnd;
    }

    public byte[] GetWindow()
    {
        return window;
    }

    public int GetAvailable()
    {
        return available;
    }

    /// <summary>
    /// Set the remaining unread bytes in the buffer.
    /// </summary>
    /// <param name="value">The new remaining unread byte count.</param>
    public void SetAvailable(int value)
    {
        available = value;
    }

    /// <summary>
    /// Skip the reader buffer forward.
    /// </summary>
    /// <param name="sink">The sink receiving the remaining bytes.</param>
    /// <remarks>
    /// Any data remaining in the buffer is "put" to the output
    /// before the buffer is advanced. This ensures the data advanced 
    /// over is copied into the output stream.
    /// </remarks>
    public void FlushTo(ByteSink sink)
    {
        // Unread bytes begin at bufferEnd - available. After this call they count as consumed.
        if (available > 0)
        {
            sink.fjw(window, bufferEnd - available, available);
            available = 0;
        }
    }

    /// <summary>
    /// Fill the buffer from the stream.
    /// </summary>
    public void Fill()
    {
        // Refilling starts at offset 0, so any unread bytes are overwritten. The loop keeps
        // reading because Stream.Read may return fewer bytes than asked, and it stops only on 0
        // (end of stream) or a full buffer.
        rawLength = 0;
        int toRead = rawData.Length;
        while (toRead > 0)
        {
            int count = inputStream.Read(rawData, rawLength, toRead);
            if (count <= 0)
            {
                break;
            }
            rawLength += count;
            toRead -= count;
        }
        bufferEnd = rawLength;
        available = bufferEnd;
    }

    /// <summary>
    /// Read a byte array from the buffer.
    /// </summary>
    /// <param name="buffer">The array to fill.</param>
    /// <returns>The number of bytes read.</returns>
    public int Read(byte[] buffer)
    {
        return Read(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Read bytes from the buffer.
    /// </summary>
    /// <param name="buffer">The array to fill.</param>
    /// <param name="offset">The starting position (zero based).</param>
    /// <param name="length">The number of bytes to fill.</param>
    /// <returns>The number of bytes read.</returns>
    public int Read(byte[] buffer, int offset, int length)
    {
        // Returns length once all bytes are copied. If the stream ends first it returns 0, while
        // bytes already copied stay in buffer.
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197355072));
        }

        // maintain position count.
        int index = offset;
        int count = length;
        while (count > 0)
        {
            if (available <= 0)
            {
                Fill();
                // if there's nothing after reading, we're at EOF
                if (available <= 0)
                {
                    return 0;
                }
            }
            // we have at least 1 byte...
            int copy = Math.Min(count, available);
            // After Fill, rawLength equals bufferEnd, so rawLength - available is the next unread
            // offset.
            Array.Copy(rawData, rawLength - available, buffer, index, copy);
            index += copy;
            count -= copy;
            available -= copy;
        }
        return length;
    }

    public int CopyPending(byte[] data, int index, int count)
    {
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197355103));
        }

        // maintain position count.
        int i = index;
        int c = count;
        while (c > 0)
        {
            if (available <= 0)
            {
                Fill();
                // if there's nothing after reading, we're at EOF
                if (available <= 0)
                {
                    return 0;
                }
            }
            // we have at least 1 byte...
            int copy = Math.Min(c, available);
            Array.Copy(window, bufferEnd - available, data, i, copy);
            i += copy;
            c -= copy;
            available -= copy;
        }
        return count;
    }

    /// <summary>
    /// Read a single byte from the buffer. 
    /// </summary>
    /// <returns>The byte (0-255) read.</returns>
    public int ReadByte()
    {
        if (available <= 0)
        {
            Fill();
            if (available <= 0)
            {
                // Unlike Read, a single-byte read throws at end of stream instead of returning 0.
                throw new ReadException(ResourceStrings2.GetString(1197355434));
            }
        }

        byte value = rawData[rawLength - available];
        available--;
        return value;
    }

    /// <summary>
    /// Read a 16 bit value from the buffer low byte first.
    /// </summary>
    public int ReadUInt16()
    {
        // C# evaluates operands left to right, so the first byte read is the low byte. Bytes 0x34,
        // 0x12 give 0x1234.
        return ReadByte() | (ReadByte() << 8);
    }

    /// <summary>
    /// Read a 32 bit value from the buffer low byte first.
    /// </summary>
    public int ReadInt32()
    {
        // The high half is shifted into bit 31, so the result can be negative.
        return ReadUInt16() | (ReadUInt16() << 16);
    }

    /// <summary>
    /// Read a 64 bit value from the buffer low byte first.
    /// </summary>
    public long ReadInt64()
    {
        // The uint cast stops sign extension of the low half. Otherwise a low half of 0xFFFFFFFF
        // would set all 32 upper bits.
        return ((uint) ReadInt32()) | ((long) (ReadInt32()) << 32);
    }
}
