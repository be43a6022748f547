/// <summary>
/// Binary record reported as EmfPlusDrawPath, with fixed length 16 and computed size 4. It keeps
/// the path id given at construction, and its path flags are the record code cast to a byte.
/// </summary>
internal sealed class GuidRecord : BinaryRecord
{
	private uint pathId;

	public GuidRecord(ref RecordBuffer buffer, uint pathId)
		: base(ref buffer)
	{
		SetPathId(pathId);
	}

	public override BinaryRecordKind.RecordType GetRecordType()
	{
		return BinaryRecordKind.RecordType.EmfPlusDrawPath;
	}

	public override uint GetLength()
	{
		return 16u;
	}

	public override uint ComputeSize()
	{
		return 4u;
	}

	public byte GetPathFlags()
	{
		return (byte)GetRecordCode();
	}

	public uint GetPathId()
	{
		return pathId;
	}

	private void SetPathId(uint value)
	{
		pathId = value;
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings2.GetString(1197389133), GetPathId());
	}
}
