/// <summary>
/// Reads a font's OpenType OS/2 table at construction, storing each value in a public field in
/// stored order. Fields common to all versions are read first. Code page ranges are read only for
/// version 1 or later, and XHeight through MaxContext only for version 2 or later, so for older
/// tables those fields stay 0. Any read failure is rethrown as InvalidOperationException, carrying
/// the invalid-font message with the original exception inside. IsBold and IsItalic test single
/// bits of the Selection flags.
/// </summary>
internal sealed class Os2Table : FontTable
{
    public ushort Version;

    public short AvgCharWidth;

    public ushort WeightClass;

    public ushort WidthClass;

    public ushort FsType;

    public short SubscriptXSize;

    public short SubscriptYSize;

    public short SubscriptXOffset;

    public short SubscriptYOffset;

    public short SuperscriptXSize;

    public short SuperscriptYSize;

    public short SuperscriptXOffset;

    public short SuperscriptYOffset;

    public short StrikeoutSize;

    public short StrikeoutPosition;

    public short FamilyClass;

    /// <summary>
    /// Ten classification bytes, read as one block.
    /// </summary>
    public byte[] Panose;

    public uint UnicodeRange1;

    public uint UnicodeRange2;

    public uint UnicodeRange3;

    public uint UnicodeRange4;

    /// <summary>
    /// Four characters, read as a string.
    /// </summary>
    public string VendorId;

    public ushort Selection;

    public ushort FirstCharIndex;

    public ushort LastCharIndex;

    public short TypoAscender;

    public short TypoDescender;

    public short TypoLineGap;

    public ushort WinAscent;

    public ushort WinDescent;

    public uint CodePageRange1;

    public uint CodePageRange2;

    public short XHeight;

    public short CapHeight;

    public ushort DefaultChar;

    public ushort BreakChar;

    public ushort MaxContext;

    /// <summary>
    /// Reading happens inside the constructor, so the reader must already sit at the first byte of
    /// this table.
    /// </summary>
    public Os2Table(OpenTypeFont font, FontReader reader) : base(font, ResourceStrings.GetString(1626340663))
    {
        ReadFrom(reader);
    }

    /// <summary>
    /// Every read advances the reader, so reordering or removing a line would shift every later
    /// field onto the wrong bytes.
    /// </summary>
    public void ReadFrom(FontReader reader)
    {
        try
        {
            this.Version = reader.ReadUInt16();
            this.AvgCharWidth = reader.ReadInt16();
            this.WeightClass = reader.ReadUInt16();
            this.WidthClass = reader.ReadUInt16();
            this.FsType = reader.ReadUInt16();
            this.SubscriptXSize = reader.ReadInt16();
            this.SubscriptYSize = reader.ReadInt16();
            this.SubscriptXOffset = reader.ReadInt16();
            this.SubscriptYOffset = reader.ReadInt16();
            this.SuperscriptXSize = reader.ReadInt16();
            this.SuperscriptYSize = reader.ReadInt16();
            this.SuperscriptXOffset = reader.ReadInt16();
            this.SuperscriptYOffset = reader.ReadInt16();
            this.StrikeoutSize = reader.ReadInt16();
            this.StrikeoutPosition = reader.ReadInt16();
            this.FamilyClass = reader.ReadInt16();
            this.Panose = reader.ReadBytes(10);
            this.UnicodeRange1 = reader.ReadUInt32();
            this.UnicodeRange2 = reader.ReadUInt32();
            this.UnicodeRange3 = reader.ReadUInt32();
            this.UnicodeRange4 = reader.ReadUInt32();
            this.VendorId = reader.ReadString(4);
            this.Selection = reader.ReadUInt16();
            this.FirstCharIndex = reader.ReadUInt16();
            this.LastCharIndex = reader.ReadUInt16();
            this.TypoAscender = reader.ReadInt16();
            this.TypoDescender = reader.ReadInt16();
            this.TypoLineGap = reader.ReadInt16();
            this.WinAscent = reader.ReadUInt16();
            this.WinDescent = reader.ReadUInt16();
            // A version 0 table ends after WinDescent, so reading further would consume bytes
            // beyond it.
            if (this.Version >= 1)
            {
                this.CodePageRange1 = reader.ReadUInt32();
                this.CodePageRange2 = reader.ReadUInt32();
                if (this.Version >= 2)
                {
                    this.XHeight = reader.ReadInt16();
                    this.CapHeight = reader.ReadInt16();
                    this.DefaultChar = reader.ReadUInt16();
                    this.BreakChar = reader.ReadUInt16();
                    this.MaxContext = reader.ReadUInt16();
                }
            }
        }
        catch (System.Exception ex)
        {
            throw new System.InvalidOperationException(ErrorMessages.InvalidFontData(), ex);
        }
    }

    public bool IsBold()
    {
        // Bit 5 (value 32) of the selection flags is the bold flag.
        return (this.Selection & 32) != 0;
    }

    public bool IsItalic()
    {
        // Bit 0 (value 1) of the selection flags is the italic flag.
        return (this.Selection & 1) != 0;
    }
}
