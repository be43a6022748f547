/*
 * Loads an sfnt font in two stages and can write a glyph subset as a new font. LoadFromReader
 * reads the offset table, the table directory and two tables needed early, so the family name is
 * available right away; EnsureFontData later reads the remaining tables under a lock and builds
 * the FontDirectory and TypefaceMetrics that the getters return. Subset copies shared tables into
 * a new instance through AddTable and rebuilds the glyf and loca data for the requested glyph ids.
 * PostParse then serialises that instance into fresh bytes that replace its FontFile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Cyledex.Drawing;

internal sealed class OpenTypeFont
{
    private FontFile _file;
    private bool _isParsed;
    private string _familyName;
    /// <summary>
    /// Volatile and assigned last in EnsureFontData, so a non-null value signals that parsing and
    /// metrics are done.
    /// </summary>
    private volatile FontDirectory _fontDirectory;
    private TypefaceMetrics _typefaceMetrics;

    internal FontCollectionType Format;
    internal OffsetTableHeader Header;

    //Tables that matter to us
    internal CharMapData CharMapTable;
    internal GlyphSetData GlyphTable;
    internal HeadData HeadTable;
    internal HorizontalMetricsData HorizontalMetricsTable;
    internal MaxProfileData MaxProfileTable;
    internal NameData NameTable;
    internal Os2Data OS2Table;
    internal PostData PostTable;
    internal CvtData CvtTable;
    internal FpgmData FpgmTable;
    internal Os2Table HheaTable;
    internal KernData KernTable;
    internal GlyfData GlyfTable;
    internal KerningData KerningTable;
    internal LocaData LocaTable;
    internal PrepData PrepTable;
    internal VmtxData VmtxTable;
    internal VheaData VheaTable;

    private readonly object _lock = new object();

    //Dictionary of all table entries. Key is the table tag, value contains information about table
    internal Dictionary<string, TableEntry> TableDirectory = new Dictionary<string, TableEntry>();

    public OpenTypeFont(FontFile file)
    {
        _file = file;
    }

    /// <summary>
    /// Floor of log2 for counts 0 to 30, indexed by table count; PostParse derives the header
    /// search fields from it.
    /// </summary>
    private static readonly int[] ilog2 = new[]
    {
        0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4
    };

    internal FontFile GetFontFile()
    {
        return _file;
    }

    public string GetFamilyName()
    {
        return _familyName;
    }

    public string GetPostScriptName()
    {
        return NameTable.PostScriptName;
    }

    internal FontDirectory GetFontData()
    {
        EnsureFontData();
        return _fontDirectory;
    }

    public TypefaceMetrics GetMetrics()
    {
        EnsureFontData();
        return _typefaceMetrics;
    }

    /// <summary>
    /// Checks only the two tables ReadHeader reads eagerly, so it gives an answer right after
    /// LoadFromReader.
    /// </summary>
    public bool HasRequiredTables()
    {
        return HheaTable != null && NameTable != null;
    }

    internal void LoadFromReader(FontReader fr)
    {
        ReadHeader(fr);
        // Relies on ReadHeader having found the name table; NameTable stays null otherwise.
        _familyName = NameTable.FamilyName;
    }

    public void EnsureFontData()
    {
        // Double-checked locking: the outer test skips the lock once loaded, and the inner test
        // stops a thread that waited from parsing again.
        if (_fontDirectory == null)
        {
            lock (_lock)
            {
                if (_fontDirectory == null)
                {
                    // Parse takes the same lock; Monitor locks are re-entrant, so the nested
                    // acquire does not block.
                    Parse();
                    FontDirectory fontDirectory = new FontDirectory(this);
                    _typefaceMetrics = new TypefaceMetrics(fontDirectory);
                    // Metrics are built before the directory is published, so a thread that sees
                    // _fontDirectory non-null also sees the metrics.
                    _fontDirectory = fontDirectory;
                }
            }
        }
    }

    private void Parse()
    {
        if (!_isParsed)
        {
            lock (_lock)
            {
                if (!_isParsed)
                {
                    try
                    {
                        // On failure _isParsed stays false, so a later call tries again.
                        ReadTables();
                    }
                    catch (Exception ex)
                    {
                        // The rethrown exception wraps the original and names the family plus any
                        // source names known for the file.
                        string message = "Miltibyte font " + GetFamilyName() + ResourceStrings.GetString(1626241485);
                        if (!string.IsNullOrEmpty(_file?.GetSourceName()))
                        {
                            message = message + " SourceFileName: " + _file.GetSourceName() + ResourceStrings.GetString(1626241485);
                        }
                        if (!string.IsNullOrEmpty(_file?.SourceFontSource?.Name))
                        {
                            message = message + " SourceFontFileName: " + _file.SourceFontSource.Name + ResourceStrings.GetString(1626241485);
                        }
                        throw new Exception(message, ex);
                    }
                    _isParsed = true;
                }
            }
        }
    }

    private void ReadTables()
    {
        // A new reader over the full font bytes; each table is constructed only when SeekToTable
        // finds its tag, and its field stays null otherwise. The name and HheaTable tables read by
        // ReadHeader are not read again here.
        FontReader fr = new FontReader(new MemoryStream(_file.GetData()));

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340485)) != -1)
        {
            CharMapTable = new CharMapData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340579)) != -1)
        {
            GlyphTable = new GlyphSetData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340719)) != -1)
        {
            HeadTable = new HeadData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340708)) != -1)
        {
            HorizontalMetricsTable = new HorizontalMetricsData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340642)) != -1)
        {
            MaxProfileTable = new MaxProfileData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626246958)) != -1)
        {
            PostTable = new PostData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340675)) != -1)
        {
            CvtTable = new CvtData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340696)) != -1)
        {
            FpgmTable = new FpgmData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340747)) != -1)
        {
            KernTable = new KernData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340729)) != -1)
        {
            GlyfTable = new GlyfData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626299018)) != -1)
        {
            KerningTable = new KerningData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340653)) != -1)
        {
            LocaTable = new LocaData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340686)) != -1)
        {
            PrepTable = new PrepData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340506)) != -1)
        {
            OS2Table = new Os2Data(this, fr);
        }
    }

    private void AddTable(FontTable table)
    {
        if (table == null)
        {
            throw new ArgumentNullException(ResourceStrings.GetString(1626340736));
        }

        // A table already owned by a font is wrapped in FontTableCopy instead of being re-pointed,
        // so the source font keeps its table.
        if (table.Font == null)
        {
            table.Font = this;
        }
        else
        {
            table = new FontTableCopy(this, table);
        }

        // Registering by tag overwrites any earlier entry with the same tag.
        TableDirectory[table.Entry.Tag] = table.Entry;

        string tag = table.Entry.Tag;
        if (tag == ResourceStrings.GetString(1626340485))
        {
            CharMapTable = table as CharMapData;
        }
        else if (tag == ResourceStrings.GetString(1626340579))
        {
            GlyphTable = table as GlyphSetData;
        }
        else if (tag == ResourceStrings.GetString(1626340719))
        {
            HeadTable = table as HeadData;
        }
        else if (tag == ResourceStrings.GetString(1626340708))
        {
            HorizontalMetricsTable = table as HorizontalMetricsData;
        }
        else if (tag == ResourceStrings.GetString(1626340642))
        {
            MaxProfileTable = table as MaxProfileData;
        }
        else if (tag == ResourceStrings.GetString(1626212744))
        {
            NameTable = table as NameData;
        }
        else if (tag == ResourceStrings.GetString(1626246958))
        {
            PostTable = table as PostData;
        }
        else if (tag == ResourceStrings.GetString(1626340675))
        {
            CvtTable = table as CvtData;
        }
        else if (tag == ResourceStrings.GetString(1626340696))
        {
            FpgmTable = table as FpgmData;
        }
        else if (tag == ResourceStrings.GetString(1626340663))
        {
            HheaTable = table as Os2Table;
        }
        else if (tag == ResourceStrings.GetString(1626340747))
        {
            KernTable = table as KernData;
        }
        else if (tag == ResourceStrings.GetString(1626340729))
        {
            GlyfTable = table as GlyfData;
        }
        else if (tag == ResourceStrings.GetString(1626340653))
        {
            LocaTable = table as LocaData;
        }
        else if (tag == ResourceStrings.GetString(1626340686))
        {
            PrepTable = table as PrepData;
        }
        else if (tag == ResourceStrings.GetString(1626340506))
        {
            OS2Table = table as Os2Data;
        }
    }

    private void ReadHeader(FontReader fr)
    {
        // The offset table is 12 bytes: a 32-bit version followed by four 16-bit fields.
        Header.SfntVersion = fr.ReadUInt32();
        Header.NumTables = fr.ReadUInt16();
        Header.SearchRange = fr.ReadUInt16();
        Header.EntrySelector = fr.ReadUInt16();
        Header.RangeShift = fr.ReadUInt16();

        // The CFF-flavoured sfnt signature sets Format to CFF; every other value is treated as
        // TrueType.
        if (Header.SfntVersion == 0x4F54544Fu)
        {
            Format = FontCollectionType.CFF;
        }
        else
        {
            Format = FontCollectionType.TrueType;
        }

        for (int i = 0; i < Header.NumTables; i++)
        {
            TableEntry t = TableEntry.Read(fr);
            // Dictionary.Add throws ArgumentException if a tag appears twice.
            TableDirectory.Add(t.Tag, t);
        }

        // A directory containing this tag makes the load fail with NotSupportedException.
        if (TableDirectory.ContainsKey(ResourceStrings.GetString(1626340757)))
        {
            throw new NotSupportedException("TTC/OTC fonts are not supported.");
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626212744)) != -1)
        {
            NameTable = new NameData(this, fr);
        }

        if (fr.SeekToTable(TableDirectory, ResourceStrings.GetString(1626340663)) != -1)
        {
            HheaTable = new Os2Table(this, fr);
        }
    }

    /// <summary>
    /// Keys of unicodes are compared with glyph ids below. LocaTable, GlyfTable and MaxProfileTable
    /// are dereferenced without null checks, so they must already be loaded, as ReadTables or
    /// AddTable do.
    /// </summary>
    public OpenTypeFont Subset(Dictionary<int, object> unicodes, bool splitTables)
    {
        OpenTypeFont parser = new OpenTypeFont(_file);
        int glyphId;
        LocaData loca = new LocaData();
        loca.OffsetFormat = LocaTable.OffsetFormat;
        GlyfData glyf = new GlyfData();

        // GlyphTable is shared into the subset only when splitTables is false.
        if (!splitTables)
        {
            parser.AddTable(GlyphTable);
        }

        if (NameTable != null)
        {
            parser.AddTable(NameTable);
        }
        if (HheaTable != null)
        {
            parser.AddTable(HheaTable);
        }
        if (HeadTable != null)
        {
            parser.AddTable(HeadTable);
        }
        if (HorizontalMetricsTable != null)
        {
            parser.AddTable(HorizontalMetricsTable);
        }
        parser.AddTable(glyf);
        // These three are added without a null test, so AddTable throws ArgumentNullException when
        // the source font lacks one.
        parser.AddTable(PostTable);
        parser.AddTable(CvtTable);
        parser.AddTable(FpgmTable);
        parser.AddTable(loca);
        if (MaxProfileTable != null)
        {
            parser.AddTable(MaxProfileTable);
        }
        if (OS2Table != null)
        {
            parser.AddTable(OS2Table);
        }

        // Runs before the keys are copied, so the key set reflects any change it makes to the
        // dictionary.
        GlyfTable.AddComposites(unicodes);

        int offset;
        int[] keys;
        int i, j;
        int count = unicodes.Count;
        keys = new int[count];
        unicodes.Keys.CopyTo(keys, 0);

        // Sorting lets the loop below walk glyph ids and keys together in one pass.
        Array.Sort(keys);

        int ix = 0;
        for (i = 0; i < count; i++)
        {
            ix += GlyfTable.GetGlyphLength(keys[i]);
        }

        // The new glyf length is the sum of the selected glyph lengths; the data buffer is sized
        // to the padded length.
        glyf.Entry.Length = ix;

        int glyphCount = MaxProfileTable.NumGlyphs;
        loca.Offsets = new int[glyphCount + 1];

        glyf.Data = new byte[glyf.Entry.GetPaddedLength()];

        offset = 0;
        j = 0;
        // Every glyph id gets a loca offset, and unselected glyphs get zero length because the
        // offset does not advance. E.g. 3 glyphs, keys {0, 2}, lengths 10 and 6: offsets 0, 10,
        // 10, 16. Keys at or above the glyph count are never reached.
        for (glyphId = 0; glyphId < glyphCount; glyphId++)
        {
            loca.Offsets[glyphId] = offset;
            if (j < count && keys[j] == glyphId)
            {
                j++;
                int index;
                byte[] ogl = GlyfTable.GetGlyphData(glyphId);
                index = ogl.Length;
                if (index > 0)
                {
                    Buffer.BlockCopy(ogl, 0, glyf.Data, offset, index);
                    offset += index;
                }
            }
        }
        // loca holds glyphCount + 1 offsets; the last marks the end of the glyf data.
        loca.Offsets[glyphCount] = offset;
        // Must run after every table is added, since it writes out whatever TableDirectory holds
        // at this point.
        parser.PostParse();
        return parser;
    }

    private void PostParse()
    {
        FontWriter writer;
        int len;
        int tableCount;
        int i;
        int entrySelector;
        string[] tags;

        MemoryStream ms = new MemoryStream();
        writer = new FontWriter(ms);
        tableCount = TableDirectory.Count;
        // For 12 tables: entrySelector 3, SearchRange 8 * 16 = 128, RangeShift (12 - 8) * 16 = 64.
        entrySelector = ilog2[tableCount];
        // The output always carries the TrueType version number, whatever the source Format was.
        Header.SfntVersion = 0x00010000;
        Header.NumTables = tableCount;
        Header.SearchRange = (ushort)((1 << entrySelector) * 16);
        Header.EntrySelector = (ushort)entrySelector;
        Header.RangeShift = (ushort)((tableCount - (1 << entrySelector)) * 16);
        Header.Write(writer);
        tags = new string[tableCount];
        TableDirectory.Keys.CopyTo(tags, 0);
        // Tags are written in ordinal order, the order the sfnt directory needs for binary search.
        Array.Sort(tags, StringComparer.Ordinal);
        // Table data starts right after the 12-byte header and one 16-byte record per table.
        len = 12 + 16 * tableCount;
        for (i = 0; i < tableCount; i++)
        {
            TableEntry te = TableDirectory[tags[i]];
            te.Table.InitializeBytes();

            // Each table is written at the current end, then the writer seeks back to its
            // directory slot to write the record with the offset just set.
            te.Offset = len;
            writer.SeekTo(len);
            te.Table.WriteTo(writer);
            len = writer.GetPosition();
            writer.SeekTo(12 + 16 * i);
            te.Write(writer);
        }
        writer.GetBaseStream().Flush();
        // Replaces this instance's font file with the serialised bytes; the table fields already
        // set are not re-read.
        _file = FontFile.FromBytes(ms.ToArray());
    }

    public int GetKerning(int gid1, int gid2)
    {
        if (KerningTable == null)
        {
            return 0;
        }
        // Both ids are mapped through the font directory before the kerning lookup, so
        // _fontDirectory must already be built.
        int glyphId1 = _fontDirectory.GetGlyphId(gid1);
        int glyphId2 = _fontDirectory.GetGlyphId(gid2);
        return KerningTable.GetKerning(glyphId1, glyphId2);
    }

    internal string DescribeFont()
    {
        // Formats only the family name, with invariant culture.
        return string.Format(CultureInfo.InvariantCulture, "{0}", new object[] { _familyName });
    }

    internal struct OffsetTableHeader
    {
        public uint SfntVersion;
        public int NumTables;
        public ushort SearchRange;
        public ushort EntrySelector;
        public ushort RangeShift;

        public void Write(FontWriter writer)
        {
            writer.WriteUInt32(SfntVersion);
            // NumTables is held as an int but written as 16 bits.
            writer.WriteUInt16((ushort)NumTables);
            writer.WriteUInt16(SearchRange);
            writer.WriteUInt16(EntrySelector);
            writer.WriteUInt16(RangeShift);
        }
    }
}
