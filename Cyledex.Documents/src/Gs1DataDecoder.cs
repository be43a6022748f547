/*
 * Turns an array of codewords into text, with each byte holding one 6-bit codeword. Decode picks a
 * layout from pos. For 2 and 3 it reads a postal code (as a number or as six table characters), a
 * country number and a service number from bits scattered over bytes 0 to 9. It then decodes the
 * message from byte 10 and inserts the three fields, each followed by a separator. For 4 and 5 it
 * decodes the message from byte 1. DecodeMessage walks the codewords through the charSets tables,
 * whose control characters switch or shift the active table.
 */
using System;

/// <summary>
/// Decodes the data of a two-dimensional shipping barcode.
/// </summary>
internal static class Gs1DataDecoder
{
    /// <summary>
    /// Lookup tables indexed by codeword value. DecodeMessage reads from the table numbered by
    /// currentTable, and ReadPostalText reads only from table 0. An entry equal to one of the
    /// U+FFFx values in DecodeMessage's switch acts there as a control code instead of being
    /// appended.
    /// </summary>
    private static string[] charSets = new string[] { ResourceStrings.hwa(1626220657), ResourceStrings.hwa(1626220746), ResourceStrings.hwa(1626220867), ResourceStrings.hwa(1626221022), ResourceStrings.hwa(1626221143), ResourceStrings.hwa(1626221264) };

    internal static DecodedElement Decode(byte[] data, int pos)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(144);
        // Any other pos leaves the builder empty, so the element carries empty text.
        switch (pos)
        {
            // The two layouts differ only in how the postal code is read. Country, service and
            // message handling are shared.
            case 2:
            case 3:
                string postalCode;
                string country;
                string service;
                if (pos == 2)
                {
                    int postalNumber = ReadPostalNumber(data);
                    // The 6-bit length (0 to 63) trims a format string; a length of 5 keeps its
                    // first five characters as the pattern for the 30-bit number. A length past
                    // the end of that string makes Substring throw ArgumentOutOfRangeException.
                    string format = ResourceStrings.hwa(1626221417).Substring(0, ReadPostalLength(data));
                    postalCode = postalNumber.ToString(format);
                }
                else
                {
                    postalCode = ReadPostalText(data);
                }
                int value = ReadCountry(data);
                country = value.ToString(ResourceStrings.hwa(1626221432));
                value = ReadService(data);
                service = value.ToString(ResourceStrings.hwa(1626221432));
                // The message occupies bytes 10 through 93. The bit indices read above reach 60,
                // which falls in byte 9.
                sb.Append(DecodeMessage(data, 10, 84));
                // When the message begins with the given prefix, the fields go after its first
                // nine characters. Otherwise they go in front of the whole message.
                if (sb.ToString().StartsWith(ResourceStrings.hwa(1626221390)))
                {
                    sb.Insert(9, postalCode + ResourceStrings.hwa(1626221376) + country + ResourceStrings.hwa(1626221376) + service + ResourceStrings.hwa(1626221376));
                }
                else
                {
                    sb.Insert(0, postalCode + ResourceStrings.hwa(1626221376) + country + ResourceStrings.hwa(1626221376) + service + ResourceStrings.hwa(1626221376));
                }
                break;
            // These layouts have no postal fields: 93 message codewords from byte 1 for 4, and 77
            // for 5.
            case 4:
                sb.Append(DecodeMessage(data, 1, 93));
                break;
            case 5:
                sb.Append(DecodeMessage(data, 1, 77));
                break;
        }
        // The layout number is kept as a string beside the raw data and the decoded text.
        return new DecodedElement(data, sb.ToString(), null, pos.ToString());
    }

    /// <summary>
    /// Bit numbers are 1-based, and each byte contributes only its low six bits, most significant
    /// first. Bit 1 is data[0] &amp; 32, bit 6 is data[0] &amp; 1, and bit 7 is data[1] &amp; 32.
    /// The top two bits of a byte are never read.
    /// </summary>
    private static int GetBit(int index, byte[] data)
    {
        index = index - 1;
        return ((data[index / 6] & (1 << (5 - (index % 6)))) != 0) ? 1 : 0;
    }

    /// <summary>
    /// The first index becomes the most significant bit. For indices {39, 40} with bit 39 set and
    /// bit 40 clear, the result is binary 10, which is 2.
    /// </summary>
    private static int ReadBits(byte[] data, byte[] indices)
    {
        int result = 0;
        for (int i = 0; i < indices.Length; ++i)
        {
            result += GetBit(indices[i], data) << (indices.Length - i - 1);
        }
        return result;
    }

    /// <summary>
    /// Ten bits, so the result lies between 0 and 1023, as does the service number.
    /// </summary>
    private static int ReadCountry(byte[] data)
    {
        return ReadBits(data, new byte[] { 53, 54, 43, 44, 45, 46, 47, 48, 37, 38 });
    }

    private static int ReadService(byte[] data)
    {
        return ReadBits(data, new byte[] { 55, 56, 57, 58, 59, 60, 49, 50, 51, 52 });
    }

    private static int ReadPostalLength(byte[] data)
    {
        return ReadBits(data, new byte[] { 39, 40, 41, 42, 31, 32 });
    }

    /// <summary>
    /// Thirty bits give 0 to 1073741823, which still fits in an int.
    /// </summary>
    private static int ReadPostalNumber(byte[] data)
    {
        return ReadBits(data, new byte[] { 33, 34, 35, 36, 25, 26, 27, 28, 29, 30, 19, 20, 21, 22, 23, 24, 13, 14, 15, 16, 17, 18, 7, 8, 9, 10, 11, 12, 1, 2 });
    }

    /// <summary>
    /// Reads the same bit positions as ReadPostalLength and ReadPostalNumber, but as six 6-bit
    /// indices into charSets[0]. The first character comes from the bits that hold the length in
    /// the numeric form.
    /// </summary>
    private static string ReadPostalText(byte[] data)
    {
        return new string(new char[]
        {
            charSets[0][ReadBits(data, new byte[] { 39, 40, 41, 42, 31, 32 })],
            charSets[0][ReadBits(data, new byte[] { 33, 34, 35, 36, 25, 26 })],
            charSets[0][ReadBits(data, new byte[] { 27, 28, 29, 30, 19, 20 })],
            charSets[0][ReadBits(data, new byte[] { 21, 22, 23, 24, 13, 14 })],
            charSets[0][ReadBits(data, new byte[] { 15, 16, 17, 18, 7, 8 })],
            charSets[0][ReadBits(data, new byte[] { 9, 10, 11, 12, 1, 2 })],
        });
    }

    /// <summary>
    /// Reads len codewords starting at index pos. tableShift counts how many more characters use a
    /// temporary table before previousTable returns.
    /// </summary>
    private static string DecodeMessage(byte[] data, int pos, int len)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        int tableShift = -1;
        int currentTable = 0, previousTable = 0;
        for (int i = pos; i < pos + len; ++i)
        {
            char currentChar = charSets[currentTable][data[i]];
            switch (currentChar)
            {
                // These latch a table by setting tableShift to -1. Only a count that reaches
                // exactly 0 restores previousTable, so the latched table stays until another
                // control code.
                case '\uFFF7':
                    currentTable = 0;
                    tableShift = -1;
                    break;
                case '\uFFF8':
                    currentTable = 1;
                    tableShift = -1;
                    break;
                // Shifts one character into table 0 to 4, chosen by the code's offset from U+FFF0;
                // U+FFF2 selects table 2. With tableShift at 1, the check after the switch drops
                // it to 0 on this step and restores previousTable after the next character.
                case '\uFFF0':
                case '\uFFF1':
                case '\uFFF2':
                case '\uFFF3':
                case '\uFFF4':
                    previousTable = currentTable;
                    currentTable = currentChar - '\uFFF0';
                    tableShift = 1;
                    break;
                // These keep table 0 for two or three characters, counted the same way.
                case '\uFFF5':
                    previousTable = currentTable;
                    currentTable = 0;
                    tableShift = 2;
                    break;
                case '\uFFF6':
                    previousTable = currentTable;
                    currentTable = 0;
                    tableShift = 3;
                    break;
                // The next five codewords hold a base-64 number, most significant first, and the
                // loop index skips past them. For example, 0, 0, 0, 1, 2 give 1*64 + 2 = 66.
                case '\uFFFB':
                    int first = data[++i] << 24;
                    int second = first + (data[++i] << 18);
                    int third = second + (data[++i] << 12);
                    int fourth = third + (data[++i] << 6);
                    int number = fourth + data[++i];
                    sb.Append(number.ToString(ResourceStrings.hwa(1626221400)));
                    break;
                // Clears a pending shift, so whichever table is active stays in use.
                case '\uFFF9':
                    tableShift = -1;
                    break;
                default:
                    sb.Append(currentChar);
                    break;
            }

            // Runs after every codeword, control codes included. Latched counts keep falling below
            // -1 and never reach 0 again.
            if (tableShift-- == 0)
                currentTable = previousTable;
        }
        // U+FFFC is not a control code and is appended like text. Only a trailing run of it is
        // dropped; occurrences inside the message remain.
        while (sb.Length > 0 && (sb[sb.Length - 1] == ((char)0xFFFC)))
            sb.Length = sb.Length - 1;
        return sb.ToString();
    }
}

/// <summary>
/// Declares only an empty constructor.
/// </summary>
internal sealed class DefaultContext : BuilderBase
{
    internal DefaultContext()
    {
    }
}
