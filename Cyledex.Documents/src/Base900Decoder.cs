internal static partial class Base900Decoder
{
    /// <summary>
    /// Characters for the punctuation sub-mode, indexed by sub-values 0 to 28. Sub-value 29 is
    /// handled as a mode change instead, so the table has 29 entries.
    /// </summary>
    private static readonly char[] PunctuationChars;

    /// <summary>
    /// Characters for the mixed sub-mode, indexed by sub-values 0 to 24. Sub-values 25 to 29 in
    /// that mode mean a space or a mode change.
    /// </summary>
    private static readonly char[] MixedChars;

    /// <summary>
    /// Holds 900 to the powers 0 through 15, so DecodeBase900 accepts at most 16 codewords. Numeric
    /// groups use up to 15 codewords and the macro segment index uses 2.
    /// </summary>
    private static readonly BigNumber[] PowersOf900;

    static Base900Decoder()
    {
        char[] array = new char[29];
        array[0] = ';';
        array[1] = '<';
        array[2] = '>';
        array[3] = '@';
        array[4] = '[';
        array[5] = '\\';
        array[6] = ']';
        array[7] = '_';
        array[8] = '`';
        array[9] = '~';
        array[10] = '!';
        array[11] = '\r';
        array[12] = '\t';
        array[13] = ',';
        array[14] = ':';
        array[15] = '\n';
        array[16] = '-';
        array[17] = '.';
        array[18] = '$';
        array[19] = '/';
        array[20] = '"';
        array[21] = '|';
        array[22] = '*';
        array[23] = '(';
        array[24] = ')';
        array[25] = '?';
        array[26] = '{';
        array[27] = '}';
        array[28] = '\'';
        PunctuationChars = array;
        char[] array2 = new char[25];
        array2[0] = '0';
        array2[1] = '1';
        array2[2] = '2';
        array2[3] = '3';
        array2[4] = '4';
        array2[5] = '5';
        array2[6] = '6';
        array2[7] = '7';
        array2[8] = '8';
        array2[9] = '9';
        array2[10] = '&';
        array2[11] = '\r';
        array2[12] = '\t';
        array2[13] = ',';
        array2[14] = ':';
        array2[15] = '#';
        array2[16] = '-';
        array2[17] = '.';
        array2[18] = '$';
        array2[19] = '/';
        array2[20] = '+';
        array2[21] = '%';
        array2[22] = '*';
        array2[23] = '=';
        array2[24] = '^';
        MixedChars = array2;
        PowersOf900 = new BigNumber[16];
        Base900Decoder.PowersOf900[0] = BigNumber.One;
        BigNumber nineHundred = new BigNumber(900L);
        Base900Decoder.PowersOf900[1] = nineHundred;
        // Each power is the previous one times 900; for example, index 2 holds 810000.
        for (int i = 2; i < Base900Decoder.PowersOf900.Length; i++)
            Base900Decoder.PowersOf900[i] = BigNumber.Multiply(Base900Decoder.PowersOf900[i - 1], nineHundred);
    }

    /// <summary>
    /// Reads a macro control block starting just after the 928 codeword and fills metadata. It
    /// returns the index of the next unread codeword, or -1 on failure. The block holds a
    /// two-codeword segment index, then a file id encoded as text, then either optional fields
    /// introduced by 923 or a bare 922 that marks the last segment.
    /// </summary>
    private static int DecodeMacroBlock(int[] array, int num, FontBuilder metadata)
    {
        // Both segment-index codewords must lie before the count held in array[0].
        if (num + 2 > array[0])
            return -1;
        int[] array2 = new int[2];
        for (int i = 0; i < 2; i++)
        {
            array2[i] = array[num];
            num++;
        }

        // Example: codewords 1 and 100 give 1*900+100 = 1000, which is the text 1000. The leading
        // 1 is stripped, so the segment index is 0.
        string text = Base900Decoder.DecodeBase900(array2, 2);
        if (text == null)
            return -1;
        metadata.SetSegmentIndex(int.Parse(text));
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The file id is decoded as text. DecodeText stops at a latch such as 922 or 923 and
        // leaves num pointing at it, which the checks below rely on.
        num = Base900Decoder.DecodeText(array, num, sb);
        metadata.SetFileId(sb.ToString());
        if (num < array[0] && array[num] == 923)
        {
            // 923 introduces the optional fields. Data codewords are collected until 922 or until
            // the end of the counted data.
            num++;
            // Sized for every remaining codeword; only the first num2 slots are filled and copied
            // out below.
            int[] array3 = new int[array[0] - num];
            int num2 = 0;
            bool flag = false;
            while (num < array[0] && !flag)
            {
                int num3 = array[num++];
                if (num3 < 900)
                {
                    array3[num2++] = num3;
                    continue;
                }

                // 922 ends the optional fields and marks the last segment. num is then advanced
                // once more, past the position after 922.
                if (num3 == 922)
                {
                    metadata.SetLastSegment(true);
                    num++;
                    flag = true;
                    continue;
                }

                // Any other codeword of 900 or more inside the optional fields fails the whole
                // decode.
                return -1;
            }

            metadata.SetOptionalFields(new int[num2]);
            System.Array.Copy(array3, metadata.GetOptionalFields(), num2);
        }
        else if (num < array[0] && array[num] == 922)
        {
            // Without optional fields, a 922 that follows directly still marks the last segment
            // and is consumed.
            metadata.SetLastSegment(true);
            num++;
        }

        return num;
    }

    /// <summary>
    /// Expands text-mode codewords from num into sub-values, renders them through DecodeTextValues,
    /// and returns the index of the first codeword not consumed. Each codeword under 900 carries
    /// two sub-values, v / 30 and v % 30. For example, 65 gives 2 and 5, which read as C and F in
    /// the starting alpha sub-mode.
    /// </summary>
    private static int DecodeText(int[] codes, int num, System.Text.StringBuilder result)
    {
        // Two slots per remaining codeword cover the worst case. The shift binds looser than the
        // subtraction, so this is (codes[0] - num) * 2. The second array holds a raw byte only at
        // positions marked 913.
        int[] array = new int[codes[0] - num << 1];
        int[] array2 = new int[codes[0] - num << 1];
        int num2 = 0;
        bool flag = false;
        while (num < codes[0] && !flag)
        {
            int num3 = codes[num++];
            if (num3 < 900)
            {
                array[num2] = num3 / 30;
                array[num2 + 1] = num3 % 30;
                num2 += 2;
                continue;
            }

            switch (num3)
            {
                case 900:
                    {
                        // A 900 inside text is kept as a marker that resets the sub-mode to alpha.
                        array[num2++] = 900;
                        break;
                    }

                case 901:
                case 902:
                case 922:
                case 923:
                case 924:
                case 928:
                    // A latch to another mode ends the text run. Stepping back leaves num on the
                    // latch, so the caller reads it as the next mode.
                    num--;
                    flag = true;
                    break;
                case 913:
                    // 913 takes the following codeword as one raw byte; if no codeword is left,
                    // the run ends instead.
                    if (num >= codes[0])
                    {
                        flag = true;
                        break;
                    }

                    array[num2] = 913;
                    num3 = codes[num++];
                    array2[num2] = num3;
                    num2++;
                    break;
                // Other codewords of 900 or more are dropped.
                default:
                    continue;
            }
        }

        Base900Decoder.DecodeTextValues(array, array2, num2, result);
        return num;
    }

    /// <summary>
    /// Runs the sub-mode state machine. mode holds the current latch, and priorMode holds where a
    /// one-shot shift returns. Example from alpha: 27, 0, 27, 1, 2 latches lower and gives a,
    /// shifts to upper once for B, and returns to lower for c, giving aBc.
    /// </summary>
    private static void DecodeTextValues(int[] values, int[] byteValues, int length, System.Text.StringBuilder result)
    {
        Base900Decoder.DecodeMode mode = Base900Decoder.DecodeMode.Alpha;
        Base900Decoder.DecodeMode priorMode = Base900Decoder.DecodeMode.Alpha;
        for (int i = 0; i < length; i++)
        {
            int num = values[i];
            char? c = null;
            switch (mode)
            {
                case Base900Decoder.DecodeMode.Alpha:
                    {
                        if (num < 26)
                        {
                            c = (char)(65 + num);
                        }
                        else if (num == 26)
                        {
                            c = ' ';
                        }
                        else if (num == 27)
                        {
                            mode = Base900Decoder.DecodeMode.Lower;
                        }
                        else if (num == 28)
                        {
                            mode = Base900Decoder.DecodeMode.Mixed;
                        }
                        else if (num == 29)
                        {
                            // 29 shifts to punctuation for one value only; priorMode records the
                            // mode to resume afterwards.
                            priorMode = mode;
                            mode = Base900Decoder.DecodeMode.PunctuationShift;
                        }
                        else if (num == 913)
                        {
                            // A 913 marker appends its stored byte directly as a character. c
                            // stays null, so nothing else is added for this value.
                            result.Append((char)byteValues[i]);
                        }
                        else if (num == 900)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }

                        break;
                    }

                case Base900Decoder.DecodeMode.Lower:
                    {
                        if (num < 26)
                        {
                            c = (char)(97 + num);
                        }
                        else if (num == 26)
                        {
                            c = ' ';
                        }
                        else if (num == 27)
                        {
                            // In lower, 27 shifts to upper case for a single character, whereas in
                            // alpha 27 latches to lower.
                            priorMode = mode;
                            mode = Base900Decoder.DecodeMode.AlphaShift;
                        }
                        else if (num == 28)
                        {
                            mode = Base900Decoder.DecodeMode.Mixed;
                        }
                        else if (num == 29)
                        {
                            priorMode = mode;
                            mode = Base900Decoder.DecodeMode.PunctuationShift;
                        }
                        else if (num == 913)
                        {
                            result.Append((char)byteValues[i]);
                        }
                        else if (num == 900)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }

                        break;
                    }

                case Base900Decoder.DecodeMode.Mixed:
                    {
                        if (num < 25)
                        {
                            c = Base900Decoder.MixedChars[num];
                        }
                        else if (num == 25)
                        {
                            // In mixed, 25 latches into punctuation, which stays in force until a
                            // 29 returns to alpha.
                            mode = Base900Decoder.DecodeMode.Punctuation;
                        }
                        else if (num == 26)
                        {
                            c = ' ';
                        }
                        else if (num == 27)
                        {
                            mode = Base900Decoder.DecodeMode.Lower;
                        }
                        else if (num == 28)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }
                        else if (num == 29)
                        {
                            priorMode = mode;
                            mode = Base900Decoder.DecodeMode.PunctuationShift;
                        }
                        else if (num == 913)
                        {
                            result.Append((char)byteValues[i]);
                        }
                        else if (num == 900)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }

                        break;
                    }

                case Base900Decoder.DecodeMode.Punctuation:
                    {
                        if (num < 29)
                        {
                            c = Base900Decoder.PunctuationChars[num];
                        }
                        else if (num == 29)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }
                        else if (num == 913)
                        {
                            result.Append((char)byteValues[i]);
                        }
                        else if (num == 900)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }

                        break;
                    }

                case Base900Decoder.DecodeMode.AlphaShift:
                    {
                        // The shift lasts one value: the prior mode is restored before this value
                        // is decoded, and a 900 marker can still override it.
                        mode = priorMode;
                        if (num < 26)
                        {
                            c = (char)(65 + num);
                        }
                        else if (num == 26)
                        {
                            c = ' ';
                        }
                        else if (num == 900)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }

                        break;
                    }

                case Base900Decoder.DecodeMode.PunctuationShift:
                    {
                        mode = priorMode;
                        if (num < 29)
                        {
                            c = Base900Decoder.PunctuationChars[num];
                        }
                        else if (num == 29)
                        {
                            // A 29 during a punctuation shift goes to alpha rather than back to
                            // the prior mode.
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }
                        else if (num == 913)
                        {
                            result.Append((char)byteValues[i]);
                        }
                        else if (num == 900)
                        {
                            mode = Base900Decoder.DecodeMode.Alpha;
                        }

                        break;
                    }
            }

            // Values that only change the mode leave c null and add nothing.
            if (c != null)
            {
                result.Append(c.Value);
            }
        }
    }

    /// <summary>
    /// Decodes a byte-mode run starting at index into characters 0 to 255, one per byte, and
    /// returns the index of the next unread codeword. Only modes 901 and 924 have branches; any
    /// other mode value returns index unchanged. Five codewords form a base-900 number that is
    /// split into six bytes, most significant first.
    /// </summary>
    private static int DecodeBytes(int mode, int[] codes, int index, System.Text.StringBuilder result)
    {
        int num;
        // In mode 901, a group of five is converted only after a further non-latch codeword has
        // been read. The last codewords of the run, up to six, are therefore emitted one byte per
        // codeword.
        if (mode == 901)
        {
            int num7 = 0;
            long num8 = 0L;
            int[] array = new int[6];
            char[] chars = new char[6];
            bool flag = false;
            // With nothing left to read, the run is empty and index is returned as it is.
            if (index >= codes[0])
            {
                return index;
            }

            num = codes[index++];
            while (index < codes[0] && !flag)
            {
                array[num7++] = num;
                // Accumulates the group as a base-900 number; five codewords stay below 900^5,
                // which fits in a long.
                num8 = 900L * num8 + num;
                num = codes[index++];
                // Any latch codeword ends the run, and stepping back leaves it for the caller.
                if (num == 900 || num == 901 || num == 902 || num == 924 || num == 928 || num == 923 || num == 922)
                {
                    index--;
                    flag = true;
                }
                else if (num7 % 5 == 0 && num7 > 0)
                {
                    for (int k = 0; k < 6; k++)
                    {
                        // Takes the low eight bits six times, filling the array from the end, so
                        // the first byte is the most significant.
                        chars[5 - k] = (char)(num8 % 256L);
                        num8 = (long)((ulong)num8 >> 8);
                    }

                    result.Append(chars);
                    num7 = 0;
                }
            }

            // At the end of the data, the loop exits before storing the codeword it just read, so
            // that codeword is added here if it is data.
            if (index == codes[0] && num < 900)
            {
                array[num7++] = num;
            }

            // Each leftover codeword becomes one character.
            for (int l = 0; l < num7; l++)
            {
                result.Append((char)array[l]);
            }
        }
        else if (mode == 924)
        {
            // In mode 924, every five data codewords become six bytes as soon as the fifth
            // arrives. Codewords of 900 or more that are not latches are skipped without being
            // counted, and output comes only from full groups of five.
            int num2 = 0;
            long num4 = 0L;
            bool flag2 = false;
            while (index < codes[0] && !flag2)
            {
                num = codes[index++];
                if (num < 900)
                {
                    num2++;
                    num4 = 900L * num4 + num;
                }
                else if (num == 900 || num == 901 || num == 902 || num == 924 || num == 928 || num == 923 || num == 922)
                {
                    index--;
                    flag2 = true;
                }

                if (num2 % 5 == 0 && num2 > 0)
                {
                    char[] array2 = new char[6];
                    for (int m = 5; m >= 0; m--)
                    {
                        array2[m] = (char)(num4 % 256L);
                        num4 = (long)((ulong)num4 >> 8);
                    }

                    result.Append(array2);
                    num2 = 0;
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Decodes numeric-mode codewords from index, turning each group of up to 15 codewords into
    /// decimal digits and appending them. It returns the next unread index, or -1 if DecodeBase900
    /// rejects a group.
    /// </summary>
    private static int DecodeNumeric(int[] codes, int index, System.Text.StringBuilder result)
    {
        int num = 0;
        bool flag = false;
        int[] array = new int[15];
        while (index < codes[0] && !flag)
        {
            int num2 = codes[index++];
            // Reading the last counted codeword ends the loop, and the same flag forces the
            // current group to be converted below.
            if (index == codes[0])
            {
                flag = true;
            }

            if (num2 < 900)
            {
                array[num] = num2;
                num++;
            }
            else if (num2 == 900 || num2 == 901 || num2 == 924 || num2 == 928 || num2 == 923 || num2 == 922)
            {
                // A latch other than 902 ends the run and is left for the caller. A 902 only
                // closes the current group, and decoding stays in numeric mode.
                index--;
                flag = true;
            }

            // A group is converted when it reaches 15 codewords, at a 902, or when the run ends.
            if (num > 0 && (num % 15 == 0 || num2 == 902 || flag))
            {
                string text = Base900Decoder.DecodeBase900(array, num);
                if (text == null)
                {
                    return -1;
                }

                result.Append(text);
                num = 0;
            }
        }

        return index;
    }

    /// <summary>
    /// Evaluates the first count values as a base-900 number, most significant first. It returns
    /// the decimal digits after a required leading 1, or null if the first digit is not 1. Example:
    /// 1 and 100 give 1000, which is returned as 000, so leading zeros survive.
    /// </summary>
    private static string DecodeBase900(int[] values, int count)
    {
        BigNumber sum = BigNumber.Zero;
        for (int i = 0; i < count; i++)
        {
            sum = BigNumber.Add(sum, BigNumber.Multiply(Base900Decoder.PowersOf900[count - i - 1], new BigNumber((long)values[i])));
        }

        string text = sum.ToString();
        if (text[0] != '1')
        {
            return null;
        }

        return text.Substring(1);
    }

    /// <summary>
    /// codes[0] is the number of codewords in use, itself included, and decoding stops there. The
    /// method reads a mode codeword, sends the run to the matching decoder, and repeats with the
    /// codeword at the returned index. It returns null if the count exceeds the array, if any
    /// segment fails, or if no text was decoded.
    /// </summary>
    internal static DecodedElement DecodeEncoded(int[] codes, string errorCorrectionLevel)
    {
        if (codes.Length < 2 || codes[0] > codes.Length)
        {
            return null;
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(codes.Length * 2);
        int num = 1;
        // The first codeword after the count selects the initial mode.
        int num2 = codes[num++];
        FontBuilder metadata = new FontBuilder();
        while (num < codes[0])
        {
            if (num2 != 928)
            {
                if (num2 != 922 && num2 != 923)
                {
                    switch (num2)
                    {
                        case 900:
                            {
                                num = Base900Decoder.DecodeText(codes, num, stringBuilder);
                                break;
                            }

                        case 901:
                        case 913:
                        case 924:
                            num = Base900Decoder.DecodeBytes(num2, codes, num, stringBuilder);
                            break;
                        case 902:
                            {
                                num = Base900Decoder.DecodeNumeric(codes, num, stringBuilder);
                                break;
                            }

                        // A data codeword, or an unknown code, with no latch before it is decoded
                        // as text. num steps back so DecodeText reads that codeword as data.
                        default:
                            num--;
                            num = Base900Decoder.DecodeText(codes, num, stringBuilder);
                            break;
                    }
                }
                else
                {
                    // A 922 or 923 outside a macro block is a failure.
                    num = -1;
                }
            }
            else
            {
                num = Base900Decoder.DecodeMacroBlock(codes, num, metadata);
            }

            if (num < 0)
            {
                return null;
            }

            // The next mode codeword must lie inside the array, so a segment that ends at
            // codes.Length makes the whole decode return null.
            if (num >= codes.Length)
            {
                return null;
            }

            num2 = codes[num++];
        }

        if (stringBuilder.Length == 0)
        {
            return null;
        }

        // The result carries no raw bytes and no byte segments, only the text, the error
        // correction level and the macro metadata.
        DecodedElement result = new DecodedElement((byte[])null, stringBuilder.ToString(), (System.Collections.Generic.IList<byte[]>)null, errorCorrectionLevel);
        result.SetMetadata(metadata);
        return result;
    }
}
