/*
 * Reads a record table: a version and an entry count, then for each entry a platform id, a kind
 * and an offset. Only entries with platform id 3 are followed to their subtable. The subtable's
 * leading type selects PrimaryTable for 4 or SecondaryTable for 12. Parsing runs in the
 * constructor and fails unless at least one of the two tables was built. TryGetGid then looks
 * codes up in them.
 */
using System;

internal sealed class RecordTableParser : BinaryRecord2
{
	public ushort Version;

	public ushort EntryCount;

	public bool IsAlternate;

	public PrimarySubtable PrimaryTable;

	public CharacterMapTable SecondaryTable;

	public RecordTableParser(RecordSource source, BinaryDataReader reader)
		: base(source, ResourceStrings2.DecodeString(1197440423))
	{
		ParseEntries(reader);
	}

	/// <summary>
	/// The glyph index of a character code; found is false (and the index 0) when neither
	/// subtable maps it.
	/// </summary>
	internal int TryGetGid(int code, out bool found)
	{
		// The primary table is tried first; if it is absent or returns 0 or less, the secondary is
		// asked. Primary 0 and secondary 37 give 37 with found true.
		int glyph = PrimaryTable != null ? PrimaryTable.GetGlyphIndex(code) : -1;
		if (glyph <= 0 && SecondaryTable != null)
			glyph = SecondaryTable.GetGlyphIndex(code);
		found = glyph > 0;
		return found ? glyph : 0;
	}

	internal void ParseEntries(BinaryDataReader stream)
	{
		// Any failure, including finding no usable subtable, is rethrown as
		// InvalidOperationException with the cause as inner exception.
		try
		{
			// Entry offsets count from this table start.
			int startOffset = stream.GetPosition();
			Version = stream.ReadUInt16();
			EntryCount = stream.ReadUInt16();
			bool embeddedMetafileFound = false;
			for (int i = 0; i < EntryCount; i++)
			{
				ushort platformId = stream.ReadUInt16();
				RecordKind opaCode = (RecordKind)stream.ReadUInt16();
				int recordSize = stream.ReadInt32();
				// Position after the entry header, restored once the subtable is read so the next
				// entry is read in order.
				int nextOffset = stream.GetPosition();
				if (platformId == 3)
				{
					// Each platform-3 entry overwrites this, so the last one decides it.
					IsAlternate = opaCode == RecordKind.ContinueObject;
					stream.Seek(startOffset + recordSize);
					ushort objectType = stream.ReadUInt16();
					// Steps back over the type so the subtable constructor starts at its first
					// field.
					stream.Skip(-2);
					// Other types are skipped.
					switch (objectType)
					{
					case 4:
						PrimaryTable = new PrimarySubtable(Source, stream, opaCode);
						break;
					case 12:
						SecondaryTable = new CharacterMapTable(Source, stream);
						break;
					}

					stream.Seek(nextOffset);
				}
			}

			if (PrimaryTable != null || SecondaryTable != null)
				embeddedMetafileFound = true;

			if (!embeddedMetafileFound)
			{
				throw new InvalidOperationException(ResourceStrings2.DecodeString(1197440434));
			}
		}
		catch (Exception ex)
		{
			throw new InvalidOperationException(ErrorMessages.ParseFailed(), ex);
		}
	}
}
