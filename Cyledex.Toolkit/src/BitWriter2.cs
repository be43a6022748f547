using System;

internal class BitWriter2
{
	byte[]	data;

	int start, end;

	uint bits;
	int bitCount;

	public BitWriter2() : this(4096)
	{
	}

	/// <summary>
	/// construct instance using buffer size
	/// </summary>
	/// <param name="bufferSize">size to use for internal buffer</param>
	public BitWriter2(int bufferSize)
	{
		data = new byte[bufferSize];
	}

	/// <summary>
	/// clear internal state/buffers
	/// </summary>
	public void Reset()
	{
		start = end = bitCount = 0;
	}

	/// <summary>
	/// write a byte to buffer
	/// </summary>
	/// <param name="value">value to write</param>
	public void WriteByte(int value)
	{
		// No bounds check; writes beyond the buffer size throw IndexOutOfRangeException.
		data[end++] = (byte) value;
	}

	/// <summary>
	/// write a short value to buffer LSB first
	/// </summary>
	/// <param name="value">value to write</param>
	public void WriteShort(int value)
	{
		data[end++] = (byte) value;
		data[end++] = (byte) (value >> 8);
	}

	/// <summary>
	/// write an integer LSB first
	/// </summary>
	/// <param name="value">value to write</param>
	public void WriteInt(int value)
	{
		data[end++] = (byte) value;
		data[end++] = (byte) (value >> 8);
		data[end++] = (byte) (value >> 16);
		data[end++] = (byte) (value >> 24);
	}

	/// <summary>
	/// write a block of data to buffer
	/// </summary>
	/// <param name="block">data to write</param>
	/// <param name="offset">offset of first byte to write</param>
	/// <param name="length">number of bytes to write</param>
	public void WriteBytes(byte[] block, int offset, int length)
	{
		Array.Copy(block, offset, data, end, length);
		end += length;
	}

	/// <summary>
	/// The number of bits written to the buffer
	/// </summary>
	public int GetBitCount()
	{
		return bitCount;
	}

	/// <summary>
	/// Align internal buffer on a byte boundary
	/// </summary>
	public void FlushBits()
	{
		if ( bitCount > 0 ) {
			data[end++] = (byte) bits;
			// At most 15 bits can be pending here, so two bytes are always enough.
			if ( bitCount > 8 ) {
				data[end++] = (byte) (bits >> 8);
			}
		}
		
		bits = 0;
		bitCount = 0;
	}

	/// <summary>
	/// Write bits to internal buffer
	/// </summary>
	/// <param name="b">source of bits</param>
	/// <param name="count">number of bits to write</param>
	public void WriteBits(int b, int count)
	{
		// Pending bits go in above those already held; two bytes leave once 16 or more are held.
		bits |= (uint) (b << bitCount);
		bitCount += count;

		if ( bitCount >= 16 ) {
			data[end++] = (byte) bits;
			data[end++] = (byte) (bits >> 8);
			// Leftover bits above 16 are kept for the next write.
			bits >>= 16;
			bitCount -= 16;
		}
	}

	/// <summary>
	/// write a short value to internal buffer most significant byte first
	/// </summary>
	/// <param name="s">value to write</param>
	public void WriteShortBigEndian(int s)
	{
		data[end++] = (byte) (s >> 8);
		data[end++] = (byte) s;
	}

	/// <summary>
	/// Indicates if buffer has been flushed
	/// </summary>
	public bool IsEmpty()
	{
		return end == 0;
	}

	/// <summary>
	/// Flushes the pending buffer into the given output array.  If the
	/// output array is to small, only a partial flush is done.
	/// </summary>
	/// <param name="output">The output array.</param>
	/// <param name="offset">The offset into output array.</param>
	/// <param name="length">The maximum number of bytes to store.</param>
	/// <returns>The number of bytes flushed.</returns>
	public int ReadInto(byte[] output, int offset, int length)
	{
		// One whole pending byte moves into the buffer first; fewer than 8 bits stay pending.
		if ( bitCount >= 8 ) {
			data[end++] = (byte) bits;
			bits >>= 8;
			bitCount -= 8;
		}

		// When everything fits, both indexes reset so the buffer is reused from its start.
		if ( length > end - start ) {
			length = end - start;
			Array.Copy(data, start, output, offset, length);
			start = 0;
			end = 0;
		}
		else {
			Array.Copy(data, start, output, offset, length);
			start += length;
		}
		return length;
	}

	/// <summary>
	/// Convert internal buffer to byte array.
	/// Buffer is empty on completion
	/// </summary>
	/// <returns>The internal buffer contents converted to a byte array.</returns>
	public byte[] ToArray()
	{
		var result = new byte[end - start];
		Array.Copy(data, start, result, 0, result.Length);
		start = 0;
		end = 0;
		return result;
	}
}
