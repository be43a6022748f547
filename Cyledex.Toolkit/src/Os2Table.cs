/*
 * Reads the OpenType OS/2 metrics table from a binary reader into public fields as soon as the
 * object is constructed. Fields are read in the table's fixed byte order. The version field
 * decides how much of the tail is present, and any read failure is rethrown as
 * InvalidOperationException with the original exception attached. IsBold and IsItalic test single
 * bits of the selection flags.
 */
using System;

internal sealed class Os2Table : BinaryRecord2
{
    public ushort Version;
    public short AverageCharWidth;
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
    public byte[] Panose;
    public uint UnicodeRange1;
    public uint UnicodeRange2;
    public uint UnicodeRange3;
    public uint UnicodeRange4;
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

    public Os2Table(RecordSource source, BinaryDataReader reader)
        : base(source, ResourceStrings2.GetString(1197440334))
    {
        ReadFields(reader);
    }

    /// <summary>
    /// The order of reads must match the byte layout exactly, because reordering any read shifts
    /// every field after it. Any exception from the reader, including running out of data, is
    /// wrapped with the original as the inner exception.
    /// </summary>
    public void ReadFields(BinaryDataReader reader)
    {
        try
        {
            Version = reader.ReadUInt16();
            AverageCharWidth = reader.ReadInt16();
            WeightClass = reader.ReadUInt16();
            WidthClass = reader.ReadUInt16();
            FsType = reader.ReadUInt16();
            SubscriptXSize = reader.ReadInt16();
            SubscriptYSize = reader.ReadInt16();
            SubscriptXOffset = reader.ReadInt16();
            SubscriptYOffset = reader.ReadInt16();
            SuperscriptXSize = reader.ReadInt16();
            SuperscriptYSize = reader.ReadInt16();
            SuperscriptXOffset = reader.ReadInt16();
            SuperscriptYOffset = reader.ReadInt16();
            StrikeoutSize = reader.ReadInt16();
            StrikeoutPosition = reader.ReadInt16();
            FamilyClass = reader.ReadInt16();
            // Panose is a fixed 10-byte block, and VendorId is read as four characters.
            Panose = reader.ReadBytes(10);
            UnicodeRange1 = reader.ReadUInt32();
            UnicodeRange2 = reader.ReadUInt32();
            UnicodeRange3 = reader.ReadUInt32();
            UnicodeRange4 = reader.ReadUInt32();
            VendorId = reader.ReadString(4);
            Selection = reader.ReadUInt16();
            FirstCharIndex = reader.ReadUInt16();
            LastCharIndex = reader.ReadUInt16();
            TypoAscender = reader.ReadInt16();
            TypoDescender = reader.ReadInt16();
            TypoLineGap = reader.ReadInt16();
            WinAscent = reader.ReadUInt16();
            WinDescent = reader.ReadUInt16();

            // Version 0 ends after WinDescent, and version 1 adds the two code page range words.
            // Version 2 and later also add the five fields below. Any field that is not read keeps
            // its default of zero.
            if (Version >= 1)
            {
                CodePageRange1 = reader.ReadUInt32();
                CodePageRange2 = reader.ReadUInt32();

                if (Version >= 2)
                {
                    XHeight = reader.ReadInt16();
                    CapHeight = reader.ReadInt16();
                    DefaultChar = reader.ReadUInt16();
                    BreakChar = reader.ReadUInt16();
                    MaxContext = reader.ReadUInt16();
                }
            }
        }
        catch (Exception e)
        {
            throw new InvalidOperationException(ErrorMessages.FontTableReadFailed(), e);
        }
    }

    public bool IsBold()
    {
        // Bit 5 (value 32) of the selection flags marks a bold face.
        return (Selection & 32) != 0;
    }

    public bool IsItalic()
    {
        // Bit 0 (value 1) of the selection flags marks an italic face.
        return (Selection & 1) != 0;
    }
}
