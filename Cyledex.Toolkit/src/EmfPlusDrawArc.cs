/// <summary>
/// Holds an EMF+ DrawArc record: a start angle, a sweep angle and a pen, all set once in the
/// constructor. The compact flag is bit 6 of the high byte of the record code. When it is set the
/// record is 28 bytes, otherwise 36, and ComputeSize subtracts the 12-byte record header to give 16
/// or 24. GetFlagsByte returns the low byte of the code.
/// </summary>
internal sealed class EmfPlusDrawArc : BinaryRecord
{
	private float startAngle;
	private float sweepAngle;
	private EmfPlusPen pen;

	public EmfPlusDrawArc(ref RecordBuffer buffer, float startAngle, float sweepAngle, EmfPlusPen pen) : base(ref buffer)
	{
		SetStartAngle(startAngle);
		SetSweepAngle(sweepAngle);
		SetPen(pen);
	}

	public override BinaryRecordKind.RecordType GetRecordType()
	{
		return BinaryRecordKind.RecordType.EmfPlusDrawArc;
	}

	public override uint GetLength()
	{
		if (IsCompact())
		{
			return 28u;
		}
		return 36u;
	}

	public override uint ComputeSize()
	{
		return GetLength() - 12u;
	}

	public bool IsCompact()
	{
		return IsCompactFlagSet(GetRecordCode());
	}

	public byte GetFlagsByte()
	{
		return (byte)GetRecordCode();
	}

	public float GetStartAngle()
	{
		return startAngle;
	}

	private void SetStartAngle(float value)
	{
		startAngle = value;
	}

	public float GetSweepAngle()
	{
		return sweepAngle;
	}

	private void SetSweepAngle(float value)
	{
		sweepAngle = value;
	}

	public EmfPlusPen GetPen()
	{
		return pen;
	}

	private void SetPen(EmfPlusPen value)
	{
		pen = value;
	}

	internal static bool IsCompactFlagSet(ushort flags)
	{
		return BitOps.IsBitSet((uint)(flags >> 8), 6);
	}

	public override string ToString()
	{
		return string.Format(ResourceStrings2.DecodeString(1197389302), GetStartAngle(), GetSweepAngle(), GetPen());
	}
}
