/// <summary>
/// EMF record kept in raw form: it holds the type, the size as passed in and the content bytes,
/// returned unchanged; the size is not compared with the buffer length.
/// </summary>
internal sealed class EmfRawRecord2 : EmfRecord
{
	private fo.EmfRecordType _type;

	private uint _size;

	private byte[] _buffer;

	public EmfRawRecord2(fo.EmfRecordType t, uint recordSize, byte[] content)
	{
		_type = t;
		_size = recordSize;
		Buffer(content);
	}

	public override fo.EmfRecordType GetRecordType()
	{
		return _type;
	}

	public override uint GetRecordSize()
	{
		return _size;
	}

	public byte[] GetPayload()
	{
		return _buffer;
	}

	private void Buffer(byte[] buffer)
	{
		_buffer = buffer;
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings2.DecodeString(1197389446), _type);
	}
}
