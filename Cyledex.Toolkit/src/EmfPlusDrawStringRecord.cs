/// <summary>
/// In-memory form of a draw-string record holding brush and format ids, flags, a float rectangle
/// and the raw text bytes. Sizes follow from the text: a fixed 28 bytes plus the text plus padding
/// to a multiple of four, with the total length adding 12 more. The style byte and the compressed
/// flag are read from the record code.
/// </summary>
internal sealed class EmfPlusDrawStringRecord : BinaryRecord
{
	private uint _brushId;

	private uint _formatId;

	private uint _flags;

	private RecordTypes.FloatRect _font;

	private byte[] _textBytes;

	public EmfPlusDrawStringRecord(ref RecordBuffer reader, uint brushId, uint formatId, uint flags, RecordTypes.FloatRect font, byte[] textBytes)
		: base(ref reader)
	{
		// Values are stored as given; the text byte array is kept by reference, not copied.
		SetBrushId(brushId);
		SetFormatId(formatId);
		SetFlags(flags);
		SetFont(font);
		SetTextBytes(textBytes);
	}

	public override BinaryRecordKind.RecordType GetRecordType()
	{
		return BinaryRecordKind.RecordType.EmfPlusDrawString;
	}

	public override uint GetLength()
	{
		return ComputeSize() + 12u;
	}

	public override uint ComputeSize()
	{
		// E.g. 10 text bytes: 38, padded by 2 to 40, so GetLength gives 52.
		return (uint)(28 + GetTextBytes().Length) + GetPadding();
	}

	public uint GetPadding()
	{
		uint num = (uint)((28 + GetTextBytes().Length) & 3);
		if (num <= 0)
		{
			return 0u;
		}
		return 4 - num;
	}

	public bool HasCompressedFlag()
	{
		return IsHighBitSet(GetRecordCode());
	}

	public byte GetStyleByte()
	{
		return (byte)GetRecordCode();
	}

	public uint GetBrushId()
	{
		return _brushId;
	}

	internal void SetBrushId(uint value)
	{
		_brushId = value;
	}

	public uint GetFormatId()
	{
		return _formatId;
	}

	internal void SetFormatId(uint value)
	{
		_formatId = value;
	}

	public uint GetFlags()
	{
		return _flags;
	}

	internal void SetFlags(uint value)
	{
		_flags = value;
	}

	public RecordTypes.FloatRect GetFont()
	{
		return _font;
	}

	internal void SetFont(RecordTypes.FloatRect value)
	{
		_font = value;
	}

	public byte[] GetTextBytes()
	{
		return _textBytes;
	}

	internal void SetTextBytes(byte[] value)
	{
		_textBytes = value;
	}

	public string GetText()
	{
		return System.Text.Encoding.Unicode.GetString(GetTextBytes());
	}

	internal static bool IsHighBitSet(ushort x)
	{
		return BitOps.aalh((uint)(x >> 8), 7);
	}

	public override string ToString()
	{
		return ResourceStrings2.DecodeString(1197390526) + GetText() + ResourceStrings2.DecodeString(1197406284);
	}
}
