/*
 * Reads a binary table as soon as it is constructed: a 10-byte header whose last field counts the
 * 12-byte entries that follow, each a tag, a length and an offset. A non-zero offset points to a
 * list of sub-entries, which is read by seeking away and then back.
 */
using System;
using System.Collections.Generic;

internal sealed class BinaryTableReader : BinaryRecord2
{
	private ushort version;
	private uint reserved;
	private uint entryCount;
	private HeaderEntry[] headerEntries;
	private SubEntry[] subEntries;

	public BinaryTableReader(RecordSource source, BinaryDataReader reader) : base(source, ResourceStrings2.DecodeString(1197440424))
	{
		ReadTable(reader);
	}

	internal void ReadTable(BinaryDataReader reader)
	{
		try
		{
			// The reader's current position is taken as the table start, and entry offsets are
			// added to it: a start of 100 with an offset of 40 seeks to 140.
			int tableStart = reader.GetPosition();
			version = reader.ReadUInt16();
			reserved = reader.ReadUInt32();
			entryCount = reader.ReadUInt32();
			List<HeaderEntry> entries = new List<HeaderEntry>();
			for (uint i = 0; i < entryCount; i++)
			{
				HeaderEntry entry = default(HeaderEntry);
				entry.Tag = reader.ReadUInt32();
				entry.Length = reader.ReadUInt32();
				entry.Offset = reader.ReadUInt32();
				entries.Add(entry);
				if (entry.Offset > 0u)
				{
					// The offset is relative to where the table starts, not to the stream. The
					// reader is moved back afterward, so the next header entry is read from the
					// header array.
					int resumePosition = reader.GetPosition();
					reader.Seek((int)(tableStart + (long)entry.Offset));
					// A sub-entry list is a 32-bit count followed by that many 6-byte records,
					// each a 32-bit key and 16-bit flags.
					uint subCount = reader.ReadUInt32();
					List<SubEntry> subList = new List<SubEntry>();
					for (uint j = 0; j < subCount; j++)
					{
						SubEntry subEntry = default(SubEntry);
						subEntry.Key = reader.ReadUInt32();
						subEntry.Flags = reader.ReadUInt16();
						subList.Add(subEntry);
					}
					subEntries = subList.ToArray();
					reader.Seek(resumePosition);
				}
			}
			headerEntries = entries.ToArray();
		}
		catch (Exception ex)
		{
			// Any exception thrown while reading or seeking comes out as this one type, with the
			// original kept as the inner exception.
			throw new InvalidOperationException(ErrorMessages.InvalidTableData(), ex);
		}
	}

	private struct HeaderEntry
	{
		public uint Tag;
		public uint Length;
		public uint Offset;
	}

	private struct SubEntry
	{
		public uint Key;
		public ushort Flags;
	}
}
