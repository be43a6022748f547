using System;
using Cyledex.Toolkit.Compatibility;

internal sealed class SlidingWindow
{
    /// <summary>
    /// The window holds 32768 bytes, a power of two, so masking with WindowMask wraps positions the
    /// same way a modulo would.
    /// </summary>
    const int WindowSize = 0x8000;
    const int WindowMask = WindowSize - 1;

    private int windowPos;
    /// <summary>
    /// nextwindowPos counts the bytes written but not yet read, and it may never go above
    /// WindowSize.
    /// </summary>
    private int nextwindowPos;
    private byte[] window = new byte[WindowSize];

    public SlidingWindow() { }

    /// <summary>
    /// Write a byte into this sliding window.
    /// </summary>
    /// <param name="value">a byte value.</param>
    public void WriteByte(int value)
    {
        // The counter is compared before it is incremented, so the byte is rejected only when the
        // window already held WindowSize unread bytes.
        if (nextwindowPos++ == WindowSize)
            throw new InvalidOperationException(Resources.GetString(Resources.InvalidOperation_SlidingWindowAlreadyFull));
        window[windowPos++] = (byte)value;
        windowPos &= WindowMask;
    }

    /// <summary>
    /// Copies one byte at a time so that overlapping repeats and wrap-around at the end of the
    /// buffer both work; for example, a distance of 1 repeats the last byte length times.
    /// </summary>
    private void SlowRepeat(int repStart, int length, int distance)
    {
        while (length-- > 0)
        {
            window[windowPos++] = window[repStart++];
            windowPos &= WindowMask;
            repStart &= WindowMask;
        }
    }

    /// <summary>
    /// Copy from the current input to this window.
    /// </summary>
    /// <param name="length">Number of bytes to copy.</param>
    /// <param name="distance">The distance of the bytes back from _current_ position.</param>
    public void CopyMatch(int length, int distance)
    {
        int repStart;

        nextwindowPos += length;
        if (nextwindowPos > WindowSize)
            throw new InvalidOperationException(Resources.GetString(Resources.InvalidOperation_SlidingWindowAlreadyFull));

        // The match source is taken modulo the window size, so a distance that reaches back past
        // position zero wraps to the end of the buffer.
        repStart = (windowPos - distance) & WindowMask;
        var safeToEnd = WindowSize - length;
        // The fast path is used only when neither the source nor the destination wraps within
        // length bytes.
        bool fastApplicable = (repStart <= safeToEnd) && (windowPos < safeToEnd);

        if (fastApplicable)
        {
            // When the source range ends before the destination begins, a single block copy is
            // enough.
            if (length <= distance)
            {
                System.Array.Copy(window, repStart, window, windowPos, length);
                windowPos += length;
            }
            else
            {
                /* We have to copy manually, since the repeat pattern of l
                 * bytes has length d may overlap.
                 */
                while (length-- > 0)
                    window[windowPos++] = window[repStart++];
            }
        }
        else
            SlowRepeat(repStart, length, distance);
    }

    /// <summary>
    /// Copy bytes from the input stream into this window.
    /// </summary>
    /// <param name="input">The input source.</param>
    /// <param name="length">Maximum number of bytes to copy.</param>
    /// <returns>The number of bytes copied.</returns>
    public int FillFrom(BitStreamReader input, int length)
    {
        // The count is capped by the requested length, the free space, and the bytes left in the
        // input.
        length = Math.Min(Math.Min(length, WindowSize - nextwindowPos), input.GetBytesRemaining());
        int copied;

        int tailLen = WindowSize - windowPos;
        if (length > tailLen)
        {
            copied = input.ReadBytes(window, windowPos, tailLen);
            // The wrapped part is read only if the tail was filled completely, which keeps the
            // written bytes contiguous.
            if (copied == tailLen)
                copied += input.ReadBytes(window, 0, length - tailLen);
        }
        else
            copied = input.ReadBytes(window, windowPos, length);

        windowPos = (windowPos + copied) & WindowMask;
        nextwindowPos += copied;
        return copied;
    }

    /// <summary>
    /// Copy a byte array.
    /// </summary>
    /// <param name="input">The array to read bytes from.</param>
    /// <param name="offset">The source offset.</param>
    /// <param name="length">The source length.</param>
    /// <exception cref="ArgumentNullException">If the array is null.</exception>
    /// <exception cref="InvalidOperationException">If the buffer has unwritten bytes from last time.</exception>
    public void LoadFrom(byte[] input, int offset, int length)
    {
        if (input == null)
            throw new ArgumentNullException(Resources.GetString(Resources.ArgumentNull_Buffer));

        if (nextwindowPos > 0)
            throw new InvalidOperationException();
        if (length > WindowSize)
        {
            // Only the last WindowSize bytes of an oversized input are kept, since older bytes can
            // no longer be referenced.
            offset += length - WindowSize;
            length = WindowSize;
        }
        System.Array.Copy(input, offset, window, 0, length);
        // The bytes loaded here are history only, and nextwindowPos stays at zero because they are
        // never returned by ReadInto.
        windowPos = (length) & WindowMask;
    }

    public int GetFreeSpace() { return WindowSize - nextwindowPos; }

    public int GetCount() { return nextwindowPos; }

    public int ReadInto(byte[] output, int offset, int length)
    {
        int repStart = windowPos;
        if (length > nextwindowPos)
            length = nextwindowPos;
        else
            repStart = windowPos - nextwindowPos + length & WindowMask;

        int copied = length;

        // A positive value means the range wraps, so its first part comes from the end of the
        // buffer.
        int left = length - repStart;
        if (left > 0)
        {
            System.Array.Copy(window, WindowSize - left, output, offset, left);
            offset += left;

            length = repStart;
        }
        System.Array.Copy(window, repStart - length, output, offset, length);
        nextwindowPos -= copied;
        if (nextwindowPos < 0)
            throw new InvalidOperationException();
        return copied;
    }

    public void Reset()
    {
        windowPos = nextwindowPos = 0;
    }
}
