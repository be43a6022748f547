/*
 * Parses a fixed-layout binary table into public fields as soon as it is constructed. Read
 * consumes the values in the order the assignments appear, so that order must match the stored
 * layout; moving one line shifts every later value. Any exception from the reader is wrapped in an
 * InvalidOperationException with the reader's exception as inner exception, and fields read before
 * the failure keep their values.
 */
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
		Read(reader);
	}

	public void Read(BinaryDataReader reader)
	{
		try
		{
			version = reader.ReadInt32();
			fontRevision = reader.ReadInt32();
			checksumAdjustment = reader.ReadUInt32();
			magicNumber = reader.ReadUInt32();
			flags = reader.ReadUInt16();
			unitsPerEm = reader.ReadUInt16();
			created = reader.ReadInt64();
			modified = reader.ReadInt64();
			xMin = reader.ReadInt16();
			yMin = reader.ReadInt16();
			xMax = reader.ReadInt16();
			yMax = reader.ReadInt16();
			macStyle = reader.ReadUInt16();
			lowestRecPpem = reader.ReadUInt16();
			fontDirectionHint = reader.ReadInt16();
			indexToLocFormat = reader.ReadInt16();
			glyphDataFormat = reader.ReadInt16();
		}
		catch (Exception innerException)
		{
			throw new InvalidOperationException(ErrorMessages.InvalidTableData(), innerException);
		}
	}
}
