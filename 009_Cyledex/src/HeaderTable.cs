using System;

internal sealed class HeaderTable : BinaryRecord2
{
	public int version;

	public int fontRevision;

	public uint checksumAdjustment;

	public uint magicNumber;

	public ushort flags;

	public ushort unitsPerEm;

	public long created;

	public long modified;

	public short xMin;

	public short yMin;

	public short xMax;

	public short yMax;

	public ushort macStyle;

	public ushort lowestRecPpem;

	public short fontDirectionHint;

	public short indexToLocFormat;

	public short glyphDataFormat;

	public HeaderTable(RecordSource source, BinaryDataReader reader)
		: base(source, ResourceStrings2.DecodeString(1197459883))
	{
		// Fields are read in the fixed order of the table layout; reordering them would shift
		// every value after.
		Read(reader);
	}

	public void Read(BinaryDataReader reader)
	{
		try
		{
			version = reader.fap();
			fontRevision = reader.fap();
			checksumAdjustment = reader.fao();
			magicNumber = reader.fao();
			flags = reader.fal();
			unitsPerEm = reader.fal();
			created = reader.fas();
			modified = reader.fas();
			xMin = reader.fak();
			yMin = reader.fak();
			xMax = reader.fak();
			yMax = reader.fak();
			macStyle = reader.fal();
			lowestRecPpem = reader.fal();
			fontDirectionHint = reader.fak();
			indexToLocFormat = reader.fak();
			glyphDataFormat = reader.fak();
		}
		catch (Exception innerException)
		{
			// Any read failure, such as a short stream, is rethrown as InvalidOperationException
			// with the original as inner exception.
			throw new InvalidOperationException(ErrorMessages.zda(), innerException);
		}
	}
}
