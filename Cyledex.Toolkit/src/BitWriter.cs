using System;
using System.Linq;

/// <summary>
/// Provides a bit writer that populates a byte buffer.
/// </summary>
internal sealed class BitWriter
{
	private int position;
	private readonly byte[] buffer;
	private uint currentByte;
	private uint bitCount;

	/// <summary>
	/// Initializes a new instance of the <see cref="BitWriter"/> class. The passed
	/// buffer will be populated with the bit stream.
	/// </summary>
	/// <param name="buffer">The buffer.</param>
	internal BitWriter(ref byte[] buffer)
	{
		this.buffer = buffer;
	}

	/// <summary>
	/// Contains 1 bits in groups of 1-8 bits from right to left.
	/// </summary>
	private static readonly uint[] masks = { 0x00, 0x01, 0x03, 0x07, 0x0f, 0x1f, 0x3f, 0x7f, 0xff };

	/// <summary>
	/// Writes the pending bits to the buffer and resets for the next byte.
	/// It does not count total length for byte stream.
	/// Pads bits to the boundary of the byte if necessary.
	/// </summary>
	internal void FlushBits()
	{
		if (bitCount > 0)
		{
			// Pads with zero bits up to the byte boundary.
			uint num = 8 - bitCount;
			WriteBits(0, num);
		}
	}

	/// <summary>
	/// Writes bits to the stream.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <param name="numberOfBits">Bits of data.</param>
	internal void WriteBits(uint data, uint numberOfBits)
	{
		// Fills the pending byte first; for example, with 5 bits pending and 10 to write, the top
		// 3 bits complete the byte and the remaining 7 start the next one.
		while (numberOfBits + bitCount > 8)
		{
			uint num = 8 - bitCount;
			uint num2 = numberOfBits - num;
			WriteBits(data >> (int)num2, num);
			numberOfBits = num2;
		}

		// Bits enter most-significant first; the mask drops data bits above numberOfBits, which is
		// at most 8 here.
		currentByte = (currentByte << (int)numberOfBits) + (data & masks[numberOfBits]);
		bitCount += numberOfBits;
		if (bitCount == 8)
		{
			// Relies on array indexing alone, so a buffer that is too short throws
			// IndexOutOfRangeException.
			buffer[position] = (byte)currentByte;
			bitCount = 0;
			position++;
		}
	}

	/// <summary>
	/// Writes a code from a code table.
	/// </summary>
	/// <param name="codes">The code table of value and bit length pairs.</param>
	/// <param name="index">The index of the code in the table.</param>
	internal void WriteCode(uint[] codes, uint index)
	{
		// The table stores pairs of code value at even indices and bit length at odd ones; index
		// 40 reads entries 80 and 81.
		uint num = codes[index * 2];
		uint num2 = codes[index * 2 + 1];
		WriteBits(num, num2);
	}

	/// <summary>
	/// Writes end of run.
	/// </summary>
	internal void WriteEndMarker()
	{
		WriteCode(HuffmanCodes.abmg, 40);
	}

	/// <summary>
	/// Gets the length in bytes.
	/// </summary>
	internal int FlushAndGetLength()
	{
		FlushBits(); // flush remaining bits
		// position counts only whole bytes, which is why the flush comes first.
		return position;
	}
}

/// <summary>
/// Keeps the record type, declared size and payload exactly as passed in; size is not checked
/// against the payload length.
/// </summary>
internal sealed class EmfRawRecord : EmfRecord
{
	private fo.EmfRecordType recordType;

	private uint size;

	private byte[] payload;

	public EmfRawRecord(fo.EmfRecordType emfRecordType, uint size, byte[] content)
	{
		recordType = emfRecordType;
		this.size = size;
		SetPayload(content);
	}

	public override fo.EmfRecordType GetRecordType()
	{
		return recordType;
	}

	public override uint GetDataSize()
	{
		return size;
	}

	public byte[] GetPayload()
	{
		return payload;
	}

	private void SetPayload(byte[] content)
	{
		payload = content;
	}

	/// <summary>
	/// Returns a <see cref="System.String" /> that represents this instance.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String" /> that represents this instance.
	/// </returns>
	public override string ToString()
	{
		return string.Format(ResourceStrings2.DecodeString(1197389566), recordType);
	}
}
