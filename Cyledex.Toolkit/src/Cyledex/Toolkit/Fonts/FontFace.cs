using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Cyledex.Toolkit.Fonts;

namespace Cyledex.Toolkit.Fonts
{
    /// <summary>
    /// Font style bits; BoldItalic holds both.
    /// </summary>
    [Flags]
    public enum FontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = Bold | Italic,
        Underline = 4,
        Strikeout = 8,
    }

    /// <summary>
    /// Styles a typeface draws by simulation because its family has no face for them.
    /// </summary>
    [Flags]
    public enum FontStyleSimulation
    {
        None = 0,
        BoldSimulation = 1,
        ItalicSimulation = 2,
    }

    /// <summary>
    /// Metrics of a typeface in font design units (see <see cref="UnitsPerEm"/>).
    /// </summary>
    public sealed class TypefaceMetrics
    {
        internal TypefaceMetrics(int unitsPerEm, int ascent, int descent, int lineGap, int underlinePosition, int underlineThickness, int strikethroughPosition, int strikethroughThickness)
        {
            UnitsPerEm = unitsPerEm;
            Ascent = ascent;
            Descent = descent;
            LineGap = lineGap;
            UnderlinePosition = underlinePosition;
            UnderlineThickness = underlineThickness;
            StrikethroughPosition = strikethroughPosition;
            StrikethroughThickness = strikethroughThickness;
        }

        public int UnitsPerEm { get; }

        public int Ascent { get; }

        /// <summary>
        /// Below the baseline, as a positive number.
        /// </summary>
        public int Descent { get; }

        public int LineGap { get; }

        public int UnderlinePosition { get; }

        public int UnderlineThickness { get; }

        public int StrikethroughPosition { get; }

        public int StrikethroughThickness { get; }
    }

    /// <summary>
    /// Messages of the font manager's exceptions.
    /// </summary>
    internal static class FontsResources
    {
        internal const string ERR__FONT_TOOLKIT_NEEDS_AT_LEAST_ONE_VALID_FONT_SOURCE_THAT_CONTAINS_ONE_OR_MORE_VALID_FONTS_TO_BE_SET = "At least one font source with one or more valid fonts must be set.";
        internal const string ERR__NONE_OF_THE_FOUND_FONTS_WAS_A_VALID_DOCUMENT_FONT = "None of the fonts found is a valid document font.";
        internal const string ERR__FONT_TOOLKIT_HAVENT_FOUND_ANY_PROPER_FONT_FILES = "No usable font files were found.";
    }
}

/// <summary>
/// One face of a TrueType file or collection: its table directory and the tables the toolkit
/// reads (head, hhea, maxp, hmtx, cmap, name, OS/2, post).
/// </summary>
internal sealed class RecordSource
{
    private readonly FontFile fontFile;
    private TypefaceMetrics metrics;

    internal readonly Dictionary<string, RecordHeader> Containers = new Dictionary<string, RecordHeader>();

    internal HeaderTable HeadTable;
    internal ResourceCounter HheaTable;
    internal ResourceHeader MaxpTable;
    internal ResourceBufferLoader HmtxTable;
    internal RecordTableParser CmapTable;
    internal FontNames NameStrings;
    internal Os2Table OS2Table;
    private short underlinePosition;
    private short underlineThickness;
    private readonly Dictionary<uint, short> kerningPairs = new Dictionary<uint, short>();

    internal RecordSource(FontFile fontFile)
    {
        this.fontFile = fontFile;
    }

    internal FontFile GetFontFile()
    {
        return fontFile;
    }

    internal string GetName()
    {
        return NameStrings.FontFamilyName;
    }

    /// <summary>
    /// Reads the offset table at the reader's position, then every table the toolkit uses that
    /// the directory lists; the reader is left where the last table ended.
    /// </summary>
    internal void Read(BinaryDataReader reader)
    {
        reader.ReadUInt32();
        int tableCount = reader.ReadUInt16();
        reader.Skip(6);
        for (int i = 0; i < tableCount; i++)
        {
            RecordHeader entry = RecordHeader.Read(reader);
            Containers[entry.Label] = entry;
        }

        if (Seek(reader, "head"))
            HeadTable = new HeaderTable(this, reader);
        if (Seek(reader, "hhea"))
            HheaTable = new ResourceCounter(this, reader);
        if (Seek(reader, "maxp"))
            MaxpTable = new ResourceHeader(this, reader);
        if (Seek(reader, "hmtx"))
            HmtxTable = new ResourceBufferLoader(this, reader);
        if (Seek(reader, "cmap"))
            CmapTable = new RecordTableParser(this, reader);
        if (Seek(reader, "name"))
            NameStrings = new FontNames(this, reader);
        if (Seek(reader, "OS/2"))
            OS2Table = new Os2Table(this, reader);
        if (Seek(reader, "post"))
        {
            reader.Skip(8);
            underlinePosition = reader.ReadInt16();
            underlineThickness = reader.ReadInt16();
        }
        if (Seek(reader, "kern"))
            ReadKerning(reader);
    }

    /// <summary>
    /// Reads the horizontal pairs of the format 0 subtables of a version 0 kern table.
    /// </summary>
    private void ReadKerning(BinaryDataReader reader)
    {
        if (reader.ReadUInt16() != 0)
            return;
        int subtables = reader.ReadUInt16();
        for (int t = 0; t < subtables; t++)
        {
            int start = reader.GetPosition();
            reader.ReadUInt16();
            int length = reader.ReadUInt16();
            int coverage = reader.ReadUInt16();
            if ((coverage >> 8) == 0 && (coverage & 1) == 1)
            {
                int pairs = reader.ReadUInt16();
                reader.Skip(6);
                for (int i = 0; i < pairs; i++)
                    kerningPairs[reader.ReadUInt32()] = reader.ReadInt16();
            }
            reader.Seek(start + length);
        }
    }

    /// <summary>
    /// The kerning between two glyphs in design units, 0 for an unlisted pair.
    /// </summary>
    internal int GetKerning(int leftGlyph, int rightGlyph)
    {
        return kerningPairs.TryGetValue((uint)leftGlyph << 16 | (uint)rightGlyph, out short value) ? value : 0;
    }

    private bool Seek(BinaryDataReader reader, string tag)
    {
        if (!Containers.TryGetValue(tag, out RecordHeader entry))
            return false;
        reader.Seek(entry.Length);
        return true;
    }

    /// <summary>
    /// A face is usable for documents when it has a family name, metrics, a Unicode map and
    /// OS/2 style data.
    /// </summary>
    internal bool ContainsValidDocumentSmallCapsFont()
    {
        return NameStrings != null && !string.IsNullOrEmpty(NameStrings.FontFamilyName) && HeadTable != null && HheaTable != null
            && HmtxTable?.Items != null && CmapTable != null && OS2Table != null;
    }

    internal RecordTableParser GetCharCodeToGlyphIndexMaps()
    {
        return CmapTable;
    }

    /// <summary>
    /// The advance width of a glyph in design units; glyphs past the last full metric share
    /// its width.
    /// </summary>
    internal int GetAdvanceWidth(int glyphIndex)
    {
        ResourceItem[] items = HmtxTable.Items;
        if (items.Length == 0)
            return 0;
        return items[Math.Min(Math.Max(glyphIndex, 0), items.Length - 1)].AdvanceWidth;
    }

    internal TypefaceMetrics GetMetrics()
    {
        if (metrics == null)
        {
            metrics = new TypefaceMetrics(HeadTable.unitsPerEm, HheaTable.Ascender, Math.Abs((short)HheaTable.Descender), HheaTable.LineGap,
                underlinePosition, underlineThickness, OS2Table.StrikeoutPosition, OS2Table.StrikeoutSize);
        }

        return metrics;
    }
}

/// <summary>
/// Big-endian reader over a font stream.
/// </summary>
internal sealed class BinaryDataReader
{
    private readonly Stream stream;

    public BinaryDataReader(Stream stream)
    {
        this.stream = stream;
    }

    public int GetPosition() => (int)stream.Position;

    public void Seek(int position) => stream.Position = position;

    public void Skip(int count) => stream.Position += count;

    public byte ReadByte()
    {
        int value = stream.ReadByte();
        if (value < 0)
            throw new EndOfStreamException();
        return (byte)value;
    }

    public byte[] ReadBytes(int count)
    {
        byte[] bytes = new byte[count];
        for (int i = 0; i < count; i++)
            bytes[i] = ReadByte();
        return bytes;
    }

    public ushort ReadUInt16() => (ushort)(ReadByte() << 8 | ReadByte());

    public short ReadInt16() => (short)ReadUInt16();

    public uint ReadUInt32() => (uint)ReadUInt16() << 16 | ReadUInt16();

    public int ReadInt32() => (int)ReadUInt32();

    public long ReadInt64() => (long)((ulong)ReadUInt32() << 32 | ReadUInt32());

    public string ReadString(int length) => Encoding.GetEncoding(28591).GetString(ReadBytes(length));
}

/// <summary>
/// A table of a face, found in the face's directory under its tag.
/// </summary>
internal abstract class BinaryRecord2
{
    public RecordSource Source;
    public RecordHeader Descriptor;

    protected BinaryRecord2(RecordSource source, string tag)
    {
        Source = source;
        if (!source.Containers.TryGetValue(tag, out Descriptor))
            Descriptor = new RecordHeader(tag);
        Descriptor.Descriptor = this;
    }
}

/// <summary>
/// The maxp table: the number of glyphs.
/// </summary>
internal sealed class ResourceHeader : BinaryRecord2
{
    public ushort NumGlyphs;

    public ResourceHeader(RecordSource source, BinaryDataReader reader) : base(source, "maxp")
    {
        reader.ReadUInt32();
        NumGlyphs = reader.ReadUInt16();
    }
}

/// <summary>
/// One full horizontal metric of the hmtx table.
/// </summary>
internal sealed class ResourceItem
{
    public ushort AdvanceWidth;
    public short LeftSideBearing;

    public ResourceItem(RecordSource source, BinaryDataReader reader)
    {
        AdvanceWidth = reader.ReadUInt16();
        LeftSideBearing = reader.ReadInt16();
    }
}

/// <summary>
/// The name table: family and full names (Windows Unicode, else Macintosh Roman records), and
/// every family name by language for aliases.
/// </summary>
internal sealed class FontNames : BinaryRecord2
{
    public string FontFamilyName;
    public string FullFontName;
    public readonly Dictionary<int, string> Table = new Dictionary<int, string>();

    public FontNames(RecordSource source, BinaryDataReader reader) : base(source, "name")
    {
        int start = reader.GetPosition();
        reader.ReadUInt16();
        int count = reader.ReadUInt16();
        int storage = start + reader.ReadUInt16();
        for (int i = 0; i < count; i++)
        {
            ushort platform = reader.ReadUInt16(), encoding = reader.ReadUInt16(), language = reader.ReadUInt16(), nameId = reader.ReadUInt16();
            int length = reader.ReadUInt16(), offset = reader.ReadUInt16();
            if ((nameId != 1 && nameId != 4) || (platform != 3 && platform != 1) || (platform == 1 && encoding != 0))
                continue;
            int next = reader.GetPosition();
            reader.Seek(storage + offset);
            byte[] bytes = reader.ReadBytes(length);
            reader.Seek(next);
            string text = platform == 3 ? Encoding.BigEndianUnicode.GetString(bytes) : Encoding.GetEncoding(28591).GetString(bytes);
            if (nameId == 1)
            {
                Table[platform << 16 | language] = text;
                if (FontFamilyName == null || platform == 3 && language == 0x409)
                    FontFamilyName = text;
            }
            else if (FullFontName == null || platform == 3 && language == 0x409)
                FullFontName = text;
        }
    }
}

/// <summary>
/// cmap format 4 (segments of 16-bit codes) for one Windows encoding.
/// </summary>
internal sealed class PrimarySubtable
{
    private readonly ushort[] endCodes;
    private readonly ushort[] startCodes;
    private readonly short[] idDeltas;
    private readonly ushort[] idRangeOffsets;
    private readonly ushort[] glyphIds;
    private readonly bool isSymbol;

    public PrimarySubtable(RecordSource source, BinaryDataReader reader, RecordKind encoding)
    {
        isSymbol = encoding == RecordKind.ContinueObject;
        reader.ReadUInt16();
        int length = reader.ReadUInt16();
        reader.ReadUInt16();
        int segments = reader.ReadUInt16() / 2;
        reader.Skip(6);
        endCodes = new ushort[segments];
        for (int i = 0; i < segments; i++)
            endCodes[i] = reader.ReadUInt16();
        reader.ReadUInt16();
        startCodes = new ushort[segments];
        for (int i = 0; i < segments; i++)
            startCodes[i] = reader.ReadUInt16();
        idDeltas = new short[segments];
        for (int i = 0; i < segments; i++)
            idDeltas[i] = reader.ReadInt16();
        idRangeOffsets = new ushort[segments];
        for (int i = 0; i < segments; i++)
            idRangeOffsets[i] = reader.ReadUInt16();
        glyphIds = new ushort[Math.Max(0, (length - 16 - segments * 8) / 2)];
        for (int i = 0; i < glyphIds.Length; i++)
            glyphIds[i] = reader.ReadUInt16();
    }

    /// <summary>
    /// The glyph for a code, or -1; a symbol font also answers codes below 0x100 through its
    /// 0xF000 page.
    /// </summary>
    public int GetGlyphIndex(int code)
    {
        int glyph = Lookup(code);
        if (glyph <= 0 && isSymbol && code < 0x100)
            glyph = Lookup(code | 0xF000);
        return glyph;
    }

    private int Lookup(int code)
    {
        for (int i = 0; i < endCodes.Length; i++)
        {
            if (code > endCodes[i])
                continue;
            if (code < startCodes[i])
                return -1;
            if (idRangeOffsets[i] == 0)
                return (code + idDeltas[i]) & 0xFFFF;
            int index = idRangeOffsets[i] / 2 + (code - startCodes[i]) - (endCodes.Length - i);
            if (index < 0 || index >= glyphIds.Length || glyphIds[index] == 0)
                return -1;
            return (glyphIds[index] + idDeltas[i]) & 0xFFFF;
        }

        return -1;
    }
}

/// <summary>
/// The Windows encoding id of a cmap subtable; ContinueObject (0) is the symbol encoding.
/// </summary>
internal enum RecordKind : ushort
{
    ContinueObject = 0,
    Unicode = 1,
    FullUnicode = 10,
}

/// <summary>
/// Messages of the exceptions font table readers wrap their failures in.
/// </summary>
/// <summary>
/// Whether a character belongs to a wide (East Asian ideographic) block.
/// </summary>
internal enum WideCharacterFlag
{
    Normal,
    East,
}

internal static partial class ErrorMessages
{
    internal static string InvalidTableData() => "The font table data is invalid.";

    internal static string FontTableReadFailed() => "The font table could not be read.";

    internal static string ParseFailed() => "The font character map could not be parsed.";

    internal static string InvalidData() => "The font data is invalid.";
}
