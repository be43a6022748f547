/*
 * Packs input characters into 6-bit values and writes each group of four as three codewords,
 * stopping when a look-ahead test picks another mode. BindRow drives the loop over the shared
 * FieldRowBinding, EncodeChar maps one character, EncodeString does the bit packing, and
 * EncodeFinal flushes the partial group after a terminator value is appended. Each way out of
 * BindRow ends in SignalEncoderChange(0), either inside the loop or in EncodeFinal's finally
 * block.
 */
using System;
using System.Text;

internal sealed class BinaryTextEncoder : IFieldBinder
{
    public BinaryTextEncoder()
    {
    }

    /// <summary>
    /// The value BindRow compares with EncoderHelper.LookAheadTest to decide whether to stay in
    /// this mode; the group size of four used below is a separate literal.
    /// </summary>
    public int GetFieldCount()
    {
        return 4;
    }

    public void BindRow(FieldRowBinding parser)
    {
        StringBuilder sb = new StringBuilder();
        while (parser.HasMoreCharacters())
        {
            EncodeChar(parser.GetCurrentChar(), sb);
            int position = parser.GetPosition();
            parser.SetPosition(position + 1);
            // A full group of four 6-bit values becomes three codewords, and the look-ahead test
            // runs only at these group boundaries, so a mode switch never splits a group.
            if (sb.Length >= 4)
            {
                parser.WriteCodewords(EncodeString(sb, 0));
                sb.Remove(0, 4);
                if (EncoderHelper.LookAheadTest(parser.GetMessage(), parser.GetPosition(), GetFieldCount()) != GetFieldCount())
                {
                    parser.SignalEncoderChange(0);
                    break;
                }
            }
        }

        // Value 31 is appended as a terminator, so EncodeFinal sees at least one value.
        sb.Append('\u001F');
        EncodeFinal(parser, sb);
    }

    private static void EncodeFinal(FieldRowBinding parser, StringBuilder sb)
    {
        try
        {
            int length = sb.Length;
            if (length == 0)
            {
                return;
            }
            if (length == 1)
            {
                parser.UpdateSymbolInfo();
                int remained = parser.GetSymbolInfo().DataCapacity - parser.GetCodewordCount();
                // With only the terminator pending, the input consumed and two or fewer codewords
                // of capacity left, nothing is written.
                if (parser.GetRemainingCharacters() == 0 && remained <= 2)
                {
                    return;
                }
            }
            if (length > 4)
            {
                throw new InvalidOperationException("length>4");
            }
            int eatenLength = length - 1;
            string encodedString = EncodeString(sb, 0);
            // For one or two leftover characters at the end of input, the default is to rewind
            // rather than write; this is overridden below when at least three codewords of
            // capacity would remain.
            bool enBuild = !parser.HasMoreCharacters() && eatenLength <= 2;
            if (eatenLength <= 2)
            {
                parser.UpdateSymbolInfo(parser.GetCodewordCount() + eatenLength);
                if (parser.GetSymbolInfo().DataCapacity - parser.GetCodewordCount() >= 3)
                {
                    enBuild = false;
                    parser.UpdateSymbolInfo(parser.GetCodewordCount() + encodedString.Length);
                }
            }
            if (enBuild)
            {
                parser.ResetSymbolInfo();
                // Rewinding by eatenLength hands those characters back, so the mode signalled in
                // the finally block encodes them instead.
                parser.SetPosition(parser.GetPosition() - eatenLength);
                return;
            }
            parser.WriteCodewords(encodedString);
        }
        finally
        {
            parser.SignalEncoderChange(0);
        }
    }

    private static void EncodeChar(char targer, StringBuilder sb)
    {
        // Characters 32 to 63 keep their code; 64 to 94 drop 64 and become 0 to 30, e.g. 'A' (65)
        // becomes 1. Anything else goes to ReportIllegalCharacter.
        if (targer >= ' ' && targer <= '?')
        {
            sb.Append(targer);
            return;
        }
        if (targer >= '@' && targer <= '^')
        {
            sb.Append((char)(targer - 64));
            return;
        }
        EncoderHelper.ReportIllegalCharacter(targer);
    }

    private static string EncodeString(StringBuilder sb, int index)
    {
        int length = sb.Length - index;

        if (length == 0)
        {
            throw new InvalidOperationException("EncodeString");
        }

        char c1 = sb[index];
        char c2 = (length >= 2) ? sb[index + 1] : '\0';
        char c3 = (length >= 3) ? sb[index + 2] : '\0';
        char c4 = (length >= 4) ? sb[index + 3] : '\0';
        // Missing values count as zero. For values 1, 2, 3, 4: p = 262144 + 8192 + 192 + 4 =
        // 270532, giving bytes 4, 32 and 196.
        int p = (c1 << 18) + (c2 << 12) + (c3 << 6) + c4;

        char b1 = (char)((p >> 16) & 255);
        char b2 = (char)((p >> 8) & 255);
        char b3 = (char)(p & 255);

        StringBuilder encodedString = new StringBuilder(3);
        encodedString.Append(b1);
        // Output length is min(length, 3): one value yields one byte, two yield two, and three or
        // four yield three.
        if (length >= 2)
        {
            encodedString.Append(b2);
        }

        if (length >= 3)
        {
            encodedString.Append(b3);
        }

        return encodedString.ToString();
    }
}
