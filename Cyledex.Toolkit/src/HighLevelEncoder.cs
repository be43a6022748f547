/*
 * Turns a string into Data Matrix codewords by finding the cheapest mix of encodation modes.
 * EncodeMinimally builds a table indexed by input position and mode and, moving left to right,
 * lets AddEdges extend each cheapest edge with candidate edges in ASCII, C40, Text, X12, Base256
 * and EDIFACT. Each EncodingEdge computes its running codeword cost from its predecessor when it
 * is constructed. EncodedCodewords walks the winning chain backwards, prepending bytes and
 * latches, adding Base256 lengths, macro and FNC1 prefixes, and padding to a symbol capacity.
 * EncodeString returns the result as a Latin-1 string with one char per codeword.
 */
using System;
using System.Linq;
using System.Text;
using Cyledex.Barcodes.Zxing.Datamatrix.Encoder;

internal static partial class HighLevelEncoder
{
    /// <summary>
    /// The 27 punctuation characters reached through shift 2 in C40 and Text; IsInC40Shift2Set also
    /// counts the FNC1 character as part of this set.
    /// </summary>
    private static char[] C40Shift2Chars = new char[] { '!', '"', '#', '$', '%', '&', '\'', '(', ')', '*', '+', ',', '-', '.', '/', ':', ';', '<', '=', '>', '?', '@', '[', '\\', ']', '^', '_' };
    /// <summary>
    /// Characters 128 to 255 need an upper shift, except one equal to the FNC1 character b0, which
    /// is encoded separately.
    /// </summary>
    private static bool IsExtendedAscii(char c, int b0)
    {
        return c != b0 && c >= 128 && c <= 255;
    }
    /// <summary>
    /// Control characters 0 to 31 form the shift 1 set.
    /// </summary>
    private static bool IsInC40Shift1Set(char c)
    {
        return c <= 31;
    }
    private static bool IsInC40Shift2Set(char c, int b0)
    {
        foreach (var t in C40Shift2Chars)
        {
            if (t == c)
            {
                return true;
            }
        }

        return c == b0;
    }
    /// <summary>
    /// Text mode shares both shift sets with C40.
    /// </summary>
    private static bool IsInTextShift1Set(char c)
    {
        return IsInC40Shift1Set(c);
    }
    private static bool IsInTextShift2Set(char c, int b0)
    {
        return IsInC40Shift2Set(c, b0);
    }
    public static string EncodeString(string str)
    {
        return EncodeString(str, null, -1, SymbolShapeHint.FORCE_NONE);
    }
    public static string EncodeString(string str, Encoding encoding, int bg, SymbolShapeHint t)
    {
        int encodingModeHint = 0;
        // A recognised prefix and suffix pair selects macro hint 5 or 6. The code takes the prefix
        // to be 7 characters long and removes it, together with the suffix, before encoding.
        if (str.StartsWith(ResourceStrings2.GetString(1197401394)) && str.EndsWith(ResourceStrings2.GetString(1197401356)))
        {
            encodingModeHint = 5;
            str = str.Substring(7, str.Length - 7 - ResourceStrings2.GetString(1197401356).Length);
        }
        else if (str.StartsWith(ResourceStrings2.GetString(1197401349)) && str.EndsWith(ResourceStrings2.GetString(1197401356)))
        {
            encodingModeHint = 6;
            str = str.Substring(7, str.Length - 7 - ResourceStrings2.GetString(1197401356).Length);
        }
        var enc = Encode(str, encoding, bg, t, encodingModeHint);
        // Latin-1 maps each byte 0 to 255 to the char of the same value, so the string carries the
        // codewords unchanged.
        return Encodings.Latin1.GetString(enc, 0, enc.Length);
    }
    private static byte[] Encode(string str, Encoding encoding, int bg, SymbolShapeHint t, int encodingModeHint)
    {
        return EncodeMinimally(new EncoderInput(str, encoding, bg, t, encodingModeHint)).GetCodewords();
    }
    /// <summary>
    /// Keeps only the cheapest edge seen for each end position and effective mode; on equal cost
    /// the earlier edge stays. Indexing by effective rather than declared mode lets a short EDIFACT
    /// edge compete in the ASCII slot.
    /// </summary>
    private static void AddEdge(EncodingEdge[][] b, EncodingEdge s)
    {
        int modeIndex = (int)s.GetEffectiveMode();
        int y = s.Position + s.Length;
        if (b[y][modeIndex] == null || b[y][modeIndex].Cost > s.Cost)
        {
            b[y][modeIndex] = s;
        }
    }
    /// <summary>
    /// Counts the C40 or Text values (c0 picks which) needed from position onward: 1 for a native
    /// character, 2 for a shifted one, and 3 or 4 for an extended one. It stops at the first point
    /// where the values fill whole triples, or leave two over at the very end of input. It stores
    /// the characters consumed in status[0] and returns the number of two-codeword triples. An ECI,
    /// or input that ends unaligned, gives 0.
    /// </summary>
    private static int GetNumberOfC40Words(EncoderInput ctx, int position, bool c0,
        int[] status)
    {
        int count = 0;
        for (int i = position; i < ctx.GetLength();
             i++)
        {
            if (ctx.IsEci(i)) {
                status[0] = 0;
                return 0;
            }
            char c = ctx.CharAt(i);
            bool n0 = c0 && BitHelper.IsNativeC40(c)
                      || !c0 && BitHelper.IsNativeText(c);
            if (n0) {
                count++;
            } else if (!IsExtendedAscii(c, ctx.GetFnc1Character()))
            {
                count += 2;
            } else {
                int h = c & 255;
                if (h >= 128
                    && (c0 && BitHelper.IsNativeC40((char) (h - 128))
                        || !c0 && BitHelper.IsNativeText((char) (h - 128))))
                {
                    count += 3;
                }
                else
                {
                    count += 4;
                }
            }
            // && binds tighter than ||, so a count of 2 mod 3 ends the run only at the last
            // character. Example: 'AB' at the end gives count 2, status 2 and one triple; 'ABC'
            // stops at count 3.
            if (count % 3 == 0 || (count - 2) % 3 == 0
                && i + 1 == ctx.GetLength()) {
                status[0] = i - position + 1;
                return (int) Math.Ceiling(count / 3.0);
            }
        }
        status[0] = 0;
        return 0;
    }
    private static void AddEdges(EncoderInput ctx, EncodingEdge[][] b, int position,
        EncodingEdge s)
    {
        // An ECI position can only be encoded in ASCII.
        if (ctx.IsEci(position))
        {
            AddEdge(b, new EncodingEdge(ctx, EncodingMode.Ascii, position, 1, s));
            return;
        }
        char c = ctx.CharAt(position);
        // After an edge that is still effectively EDIFACT, only EDIFACT edges may follow;
        // otherwise every mode is offered.
        if (s == null || s.GetEffectiveMode() != EncodingMode.Edf)
        {
            // Two adjacent digits form one ASCII edge, because they share one codeword.
            if (BitHelper.IsDigit(c)
                && ctx.HaveNCharacters(position, 2)
                && BitHelper.IsDigit(ctx.CharAt(position + 1)))
            {
                AddEdge(b, new EncodingEdge(ctx, EncodingMode.Ascii, position, 2, s));
            }
            else
            {
                AddEdge(b, new EncodingEdge(ctx, EncodingMode.Ascii, position, 1, s));
            }

            foreach (EncodingMode mode in new[] { EncodingMode.C40, EncodingMode.Text })
            {
                int[] status = new int[1];
                if (GetNumberOfC40Words(ctx, position, mode == EncodingMode.C40, status) > 0) {
                    AddEdge(b, new EncodingEdge(ctx, mode, position, status[0],
                        s));
                }
            }
            // X12 edges always take exactly three characters, and all three must be X12-native.
            if (ctx.HaveNCharacters(position, 3)
                && BitHelper.IsNativeX12(ctx.CharAt(position))
                && BitHelper.IsNativeX12(ctx.CharAt(position + 1))
                && BitHelper.IsNativeX12(ctx.CharAt(position + 2))) {
                AddEdge(b, new EncodingEdge(ctx, EncodingMode.X12, position, 3, s));
            }
            AddEdge(b, new EncodingEdge(ctx, EncodingMode.Base256, position, 1, s));
        }
        int j;
        // EDIFACT edges of 1, 2 and 3 characters are added while the characters stay
        // EDIFACT-native. Three native characters leave j == 3, which allows a four-character edge
        // when a fourth native one follows.
        for (j = 0; j < 3; j++)
        {
            int newMode = position + j;
            if (ctx.HaveNCharacters(newMode, 1)
                && BitHelper.IsNativeEdifact(ctx.CharAt(newMode)))
            {
                AddEdge(b, new EncodingEdge(ctx, EncodingMode.Edf, position, j + 1, s));
            }
            else
            {
                break;
            }
        }
        if (j == 3 && ctx.HaveNCharacters(position, 4)
            && BitHelper.IsNativeEdifact(ctx.CharAt(position + 3)))
        {
            AddEdge(b, new EncodingEdge(ctx, EncodingMode.Edf, position, 4, s));
        }
    }
    private static EncodedCodewords EncodeMinimally(EncoderInput ctx)
    {
        int len = ctx.GetLength();
        // Row i holds the cheapest edge ending at input index i for each of 6 modes; rows run from
        // 0 to len.
        EncodingEdge[][] bb = new EncodingEdge[len + 1][];
        for (int g = 0; g < bb.Length; g++)
        {
            bb[g] = new EncodingEdge[6];
        }
        AddEdges(ctx, bb, 0, null);
        int h;
        // Rows are processed in order, so every edge ending at c is final before it is extended.
        // Row c - 1 is cleared afterwards, because an edge starting at c or later cannot end
        // there.
        for (int c = 1; c <= len; c++)
        {
            int f;
            for (f = 0; f < 6; f++)
            {
                // Edges that reach len are not extended; they are the candidates for the final
                // choice.
                if (bb[c][f] != null && c < len)
                {
                    AddEdges(ctx, bb, c, bb[c][f]);
                }
            }
            for (h = 0; h < 6; h++)
            {
                bb[c - 1][h] = null;
            }
        }
        int mineh = -1;
        int min = int.MaxValue;
        int a = 0;
        for (; a < 6; a++)
        {
            if (bb[len][a] != null)
            {
                EncodingEdge k = bb[len][a];
                // Mode slots 1 to 3 are charged one more codeword before comparison.
                int l = a >= 1 && a <= 3 ? k.Cost + 1 : k.Cost;
                if (l < min)
                {
                    min = l;
                    mineh = a;
                }
            }
        }
        // If no edge reaches the end, the input could not be encoded; the message includes the
        // input.
        if (mineh < 0) {
            throw new InvalidOperationException(string.Concat(ResourceStrings2.GetString(1197401705), ctx,
                ResourceStrings2.GetString(1197406284)));
        }
        return new EncodedCodewords(bb[len][mineh]);
    }
    internal sealed class EncodingEdge
    {
        internal EncoderInput Input;
        private EncodingMode mode;
        internal int Position;
        internal int Length;
        internal EncodingEdge Previous;
        internal int Cost;
        internal EncodingEdge(EncoderInput ctx0, EncodingMode m, int pos, int bytes0,
            EncodingEdge p0)
        {
            Input = ctx0;
            mode = m;
            Position = pos;
            Length = bytes0;
            Previous = p0;
            // Cost is cumulative. It starts from the predecessor's cost and adds this edge's
            // codewords, plus any latch or unlatch needed from the predecessor's effective mode;
            // having no predecessor counts as ASCII.
            int size = p0 != null ? p0.Cost : 0;
            EncodingMode c0 = GetPreviousEffectiveMode();
            switch (m)
            {
                case EncodingMode.Ascii:
                    // ASCII costs 1 codeword, plus 1 for an ECI or upper shift, plus 1 to unlatch
                    // from C40, Text or X12. Example: a previous cost of 4 in C40 and the
                    // character 'A' give 4 + 1 + 1 = 6.
                    size++;
                    if (ctx0.IsEci(pos) || HighLevelEncoder.IsExtendedAscii(ctx0.CharAt(pos), ctx0.GetFnc1Character()))
                    {
                        size++;
                    }
                    if (c0 == EncodingMode.C40 || c0 == EncodingMode.Text
                                     || c0 == EncodingMode.X12)
                    {
                        size++;
                    }
                    break;
                case EncodingMode.Base256:
                    // Base256 costs 1 per byte. Entering the mode adds 1 for the length byte, and
                    // a run reaching 250 bytes adds 1 for a second length byte. Latching adds 1
                    // from ASCII, or 2 (unlatch and latch) from C40, Text or X12.
                    size++;
                    if (c0 != EncodingMode.Base256)
                    {
                        size++;
                    }
                    else if (GetBase256Count() == 250)
                    {
                        size++;
                    }
                    switch (c0)
                    {
                        case EncodingMode.Ascii:
                            size++;
                            break;
                        case EncodingMode.C40:
                        case EncodingMode.Text:
                        case EncodingMode.X12:
                            size += 2;
                            break;
                    }
                    break;
                case EncodingMode.C40:
                case EncodingMode.Text:
                case EncodingMode.X12:
                    // X12 edges always cover 3 characters, so 2 codewords; C40 and Text cost 2 per
                    // triple counted by GetNumberOfC40Words. A latch from ASCII or Base256 adds 1,
                    // switching among C40, Text and X12 adds 2, and continuing the same mode adds
                    // nothing.
                    if (m == EncodingMode.X12)
                    {
                        size += 2;
                    }
                    else
                    {
                        int[] status = new int[1];
                        size += HighLevelEncoder.GetNumberOfC40Words(ctx0, pos,
                            m == EncodingMode.C40,
                            status) * 2;
                    }
                    switch (c0)
                    {
                        case EncodingMode.Ascii:
                            size++;
                            break;
                        case EncodingMode.Base256:
                            size++;
                            break;
                        default: {
                            if (c0 != m)
                            {
                                switch (c0)
                                {
                                    case EncodingMode.C40:
                                    case EncodingMode.Text:
                                    case EncodingMode.X12:
                                        size += 2;
                                        break;
                                }
                            }

                            break;
                        }
                    }
                    break;
                case EncodingMode.Edf:
                    // EDIFACT costs 3 codewords per edge of up to 4 characters, with the same
                    // latch costs as C40.
                    size += 3;
                    switch (c0)
                    {
                        case EncodingMode.Ascii:
                            size++;
                            break;
                        case EncodingMode.Base256:
                            size++;
                            break;
                        case EncodingMode.C40:
                        case EncodingMode.Text:
                        case EncodingMode.X12:
                            size += 2;
                            break;
                    }
                    break;
            }
            Cost = size;
        }
        /// <summary>
        /// Data capacities in codewords, searched in order by GetSymbolSize.
        /// </summary>
        private static int[] AllSymbolSizes = { 3, 5, 8, 10, 12, 16, 18, 22, 30,
            32, 36, 44, 49, 62, 86, 114, 144, 174, 204, 280, 368, 456,
            576, 696, 816, 1050, 1304, 1558, };
        private static int[] SquareSymbolSizes = { 3, 5, 8, 12, 18, 22, 30, 36, 44, 62,
            86, 114, 144, 174, 204, 280, 368, 456, 576, 696, 816, 1050,
            1304, 1558, };
        private static int[] RectangularSymbolSizes = { 5, 10, 16, 33, 32, 49, };

        /// <summary>
        /// Counts consecutive Base256 edges back from this one, this one included. The loop stops
        /// once the count passes 250, so at most 251 is returned.
        /// </summary>
        private int GetBase256Count()
        {
            int start = 0;
            for (EncodingEdge s = this;
                 s != null && (s.mode == EncodingMode.Base256 && start <= 250);
                 s = s.Previous)
            {
                start++;
            }
            return start;
        }
        /// <summary>
        /// GetPreviousMode reads the declared mode and GetPreviousEffectiveMode the effective one;
        /// an edge with no predecessor sees ASCII.
        /// </summary>
        internal EncodingMode GetPreviousMode()
        {
            if (Previous != null)
            {
                return Previous.mode;
            }
            else
            {
                return EncodingMode.Ascii;
            }
        }
        internal EncodingMode GetPreviousEffectiveMode()
        {
            if (Previous != null)
            {
                return Previous.GetEffectiveMode();
            }
            else
            {
                return EncodingMode.Ascii;
            }
        }
        /// <summary>
        /// Gives the mode that governs latching after this edge. An EDIFACT edge under 4 characters
        /// counts as ASCII. So does a full EDIFACT edge when the four or fewer characters left fit
        /// in ASCII within the space left in the symbol. A C40, Text or X12 edge counts as ASCII
        /// when it ends the input and exactly fills a symbol, or when one ASCII codeword is left
        /// and exactly fills it.
        /// </summary>
        internal EncodingMode GetEffectiveMode()
        {
            if (mode == EncodingMode.Edf)
            {
                if (Length < 4)
                {
                    return EncodingMode.Ascii;
                }
                int e0 = GetLastAsciiCount();
                // Example: cost 7, two digits left (e0 = 1) and a capacity of 8:
                // GetRemainingCodewords(8) is 0, and 0 <= 1, so ASCII.
                if (e0 > 0 && GetRemainingCodewords(Cost + e0) <= 2 - e0)
                {
                    return EncodingMode.Ascii;
                }
            }
            if (mode == EncodingMode.C40 || mode == EncodingMode.Text || mode == EncodingMode.X12)
            {
                if (Position + Length >= Input.GetLength()
                    && GetRemainingCodewords(Cost) == 0)
                {
                    return EncodingMode.Ascii;
                }
                if (GetLastAsciiCount() == 1 && GetRemainingCodewords(Cost + 1) == 0)
                {
                    return EncodingMode.Ascii;
                }
            }
            return mode;
        }
        internal EncodingMode GetMode()
        {
            return mode;
        }
        /// <summary>
        /// Gives the ASCII codewords needed for the characters after this edge when 1 to 4 remain.
        /// One plain character needs 1. Two plain characters need 2, or 1 if both are digits. Three
        /// characters containing a digit pair need 2, and four digits need 2. Any other case gives
        /// 0, including none or more than four left, or an extended character.
        /// </summary>
        private int GetLastAsciiCount()
        {
            int dataLen = Input.GetLength();
            int idx = Position + Length;
            if (dataLen - idx > 4 || idx >= dataLen)
            {
                return 0;
            }
            if (dataLen - idx == 1)
            {
                if (HighLevelEncoder.IsExtendedAscii(Input.CharAt(idx), Input.GetFnc1Character()))
                {
                    return 0;
                }
                return 1;
            }
            if (dataLen - idx == 2)
            {
                if (HighLevelEncoder.IsExtendedAscii(Input.CharAt(idx), Input.GetFnc1Character())
                    || HighLevelEncoder.IsExtendedAscii(Input.CharAt(idx + 1), Input.GetFnc1Character()))
                {
                    return 0;
                }
                if (BitHelper.IsDigit(Input.CharAt(idx))
                    && BitHelper.IsDigit(Input.CharAt(idx + 1)))
                {
                    return 1;
                }
                return 2;
            }
            if (dataLen - idx == 3)
            {
                if (BitHelper.IsDigit(Input.CharAt(idx))
                    && BitHelper.IsDigit(Input.CharAt(idx + 1))
                    && !HighLevelEncoder.IsExtendedAscii(Input.CharAt(idx + 2), Input.GetFnc1Character()))
                {
                    return 2;
                }
                if (BitHelper.IsDigit(Input.CharAt(idx + 1))
                    && BitHelper.IsDigit(Input.CharAt(idx + 2))
                    && !HighLevelEncoder.IsExtendedAscii(Input.CharAt(idx), Input.GetFnc1Character()))
                {
                    return 2;
                }
                return 0;
            }
            if (BitHelper.IsDigit(Input.CharAt(idx))
                && BitHelper.IsDigit(Input.CharAt(idx + 1))
                && BitHelper.IsDigit(Input.CharAt(idx + 2))
                && BitHelper.IsDigit(Input.CharAt(idx + 3)))
            {
                return 2;
            }
            return 0;
        }
        /// <summary>
        /// Returns the smallest capacity of at least pos, searching the forced shape's table first.
        /// If that table has nothing large enough, the general table is used, and above 1558 the
        /// largest capacity is returned. Example: pos 9 gives 10 with no hint and 12 with
        /// FORCE_SQUARE.
        /// </summary>
        internal int GetSymbolSize(int pos)
        {
            SymbolShapeHint t0 = Input.GetShapeHint();
            switch (t0)
            {
                case SymbolShapeHint.FORCE_SQUARE:
                    foreach (int size in SquareSymbolSizes)
                    {
                        if (size >= pos)
                        {
                            return size;
                        }
                    }
                    break;
                case SymbolShapeHint.FORCE_RECTANGLE:
                    foreach (var size in RectangularSymbolSizes)
                    {
                        if (size >= pos)
                        {
                            return size;
                        }
                    }
                    break;
            }
            foreach (var size in AllSymbolSizes)
            {
                if (size >= pos)
                {
                    return size;
                }
            }
            return AllSymbolSizes[AllSymbolSizes.Length - 1];
        }
        /// <summary>
        /// Free codewords in the smallest symbol holding pos; 0 means pos fills it exactly.
        /// </summary>
        private int GetRemainingCodewords(int pos)
        {
            return GetSymbolSize(pos) - pos;
        }
        internal static byte[] GetCodewords(int mn)
        {
            return new[] { (byte)mn };
        }
        private static byte[] GetCodewords(int p100, int ppb)
        {
            return new[] { (byte)p100, (byte)ppb };
        }
        /// <summary>
        /// Packs three values into two bytes as 1600*c1 + 40*c2 + c3 + 1. Example: 14, 15 and 16
        /// give 23017, stored as 89 and 233.
        /// </summary>
        private static void SetC40Word(byte[] buf, int off, int c1, int c2, int c3)
        {
            int val = 1600 * (c1 & 255) + 40 * (c2 & 255) + (c3 & 255) + 1;
            buf[off] = (byte)(val / 256);
            buf[off + 1] = (byte)(val % 256);
        }
        /// <summary>
        /// X12 values are CR 0, '*' 1, '&gt;' 2, space 3, digits 4-13 and capitals 14-39; any other
        /// character returns its own code.
        /// </summary>
        private static int GetX12Value(char c)
        {
            switch (c)
            {
                case '>':
                    return 2;
                case '*':
                    return 1;
                case '\r':
                    return 0;
            }
            if (c != ' ')
            {
                if (c >= '0' && c <= '9')
                {
                    return c - 44;
                }
                if (c >= 'A' && c <= 'Z')
                {
                    return c - 51;
                }
                return c;
            }
            return 3;
        }
        private byte[] GetX12Words()
        {
            // Each group of three characters becomes one two-byte word.
            byte[] buf = new byte[Length / 3 * 2];
            for (int i = 0; i < buf.Length; i += 2) {
                SetC40Word(buf, i,
                    GetX12Value(Input.CharAt(Position + (i / 2 * 3))), GetX12Value(Input.CharAt(Position
                                                                     + (i / 2 * 3) + 1)),
                    GetX12Value(Input.CharAt(Position + (i / 2 * 3) + 2)));
            }

            return buf;
        }

        /// <summary>
        /// Returns the shift value written before a character outside the basic set: 0 for
        /// controls, 1 for the shift 2 punctuation or FNC1, and 2 for anything else.
        /// </summary>
        private static int GetShiftValue(char c, bool c0, int b0)
        {
            if (!(c0 && HighLevelEncoder.IsInC40Shift1Set(c)) && !(!c0 && HighLevelEncoder.IsInTextShift1Set(c)))
            {
                if (!(c0 && HighLevelEncoder.IsInC40Shift2Set(c, b0)) && !(!c0 && HighLevelEncoder.IsInTextShift2Set(c, b0)))
                {
                    return 2;
                }
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Returns the value of c within the set chosen by the shift, and the FNC1 character c1 is
        /// always 27. In C40, space is 3, digits are 4-13, capitals are 14-39, and other printable
        /// groups map into 0-31. In Text, lower case letters take 14-39 and capitals move to 1-26.
        /// </summary>
        private static int GetC40Value(bool c0, int b0, char c, int c1)
        {
            if (c == c1)
            {
                return 27;
            }
            if (c0)
            {
                if (c <= 31)
                {
                    return c;
                }
                if (c == ' ')
                {
                    return 3;
                }
                if (c <= '/')
                {
                    return c - 33;
                }
                if (c <= '9')
                {
                    return c - 44;
                }
                if (c <= '@')
                {
                    return c - 43;
                }
                if (c <= 'Z')
                {
                    return c - 51;
                }
                if (c <= '_')
                {
                    return c - 69;
                }
                if (c <= 127)
                {
                    return c - 96;
                }
                return c;
            }
            if (c == 0)
            {
                return 0;
            }
            if (b0 == 0 && c <= 3)
            {
                return c - 1;
            }
            if (b0 == 1 && c <= 31) {
                return c;
            }
            if (c == ' ')
            {
                return 3;
            }
            if (c >= '!' && c <= '/') {
                return c - 33;
            }
            if (c >= '0' && c <= '9') {
                return c - 44;
            }
            if (c >= ':' && c <= '@')
            {
                return c - 43;
            }
            if (c >= 'A' && c <= 'Z') {
                return c - 64;
            }
            if (c >= '[' && c <= '_') {
                return c - 69;
            }
            if (c == '`') {
                return 0;
            }
            if (c >= 'a' && c <= 'z') {
                return c - 83;
            }
            if (c >= '{' && c <= 127) {
                return c - 96;
            }
            return c;
        }
        /// <summary>
        /// Builds the value list for this edge. A native character gives one value, and another low
        /// character gives its shift plus value. A character from 128 to 255 is reduced by 128 and
        /// gets 1, 30 (shift 2 and upper shift) followed by its value or its shift plus value.
        /// </summary>
        private byte[] GetC40Words(bool c0, int b0)
        {
            int a = 0;
            System.Collections.Generic.List<byte> buf = new System.Collections.Generic.List<byte>();
            for (; a < Length; a++)
            {
                char c = Input.CharAt(Position + a);
                if (c0 && BitHelper.IsNativeC40(c)
                    || !c0 && BitHelper.IsNativeText(c))
                {
                    buf.Add((byte)GetC40Value(c0, 0, c, b0));
                }
                else if (!HighLevelEncoder.IsExtendedAscii(c, b0))
                {
                    int pr = GetShiftValue(c, c0, b0);
                    buf.Add((byte)pr);
                    buf.Add((byte)GetC40Value(c0, pr, c, b0));
                } else {
                    char c1 = (char)((c & 255) - 128);
                    if (c0 && BitHelper.IsNativeC40(c1)
                            || !c0 && BitHelper.IsNativeText(c1))
                    {
                        buf.Add((byte)1);
                        buf.Add((byte)30);
                        buf.Add((byte)GetC40Value(c0, 0, c1, b0));
                    } else {
                        buf.Add((byte)1);
                        buf.Add((byte)30);
                        int pr = GetShiftValue(c1, c0, b0);
                        buf.Add((byte)pr);
                        buf.Add((byte)GetC40Value(c0, pr, c1, b0));
                    }
                }
            }
            // Edges end where the values fill whole triples or leave two at the end of input, so
            // one 0 completes the last triple.
            if (buf.Count % 3 != 0) {
                buf.Add((byte)0);
            }
            byte[] result = new byte[buf.Count / 3 * 2];
            int value = 0;
            for (int b = 0; b < buf.Count; b += 3)
            {
                SetC40Word(result, value, buf[b] & 255, buf[b + 1] & 255, buf[b + 2] & 255);
                value += 2;
            }

            return result;
        }
        /// <summary>
        /// Packs the low 6 bits of up to four characters into three bytes. After the data, the
        /// first empty slot gets 31 and any later ones get 0. Example: 'ABC' gives 1, 2, 3 and 31,
        /// packed as 270559 and stored as 4, 32, 223.
        /// </summary>
        private byte[] GetEdifactBytes()
        {
            int start = Position;
            int end = Math.Min(Position + Length - 1, Input.GetLength() - 1);
            // AddEdges makes EDIFACT edges of at most 4 characters, so i is 1 and one group is
            // written.
            int i = (int)Math.Ceiling(Length / 4.0);
            int b = 0;
            byte[] buff = new byte[i * 3];
            for (; b < i; b += 3)
            {
                int within = 0;
                int[] ascii = new int[4];
                while (within < 4)
                {
                    if (start <= end)
                    {
                        ascii[within] = Input.CharAt(start) & 63;
                        start++;
                    }
                    else {
                        ascii[within] = start == end + 1 ? 31 : 0;
                    }
                    within++;
                }
                int l = ascii[0] << 18;
                l |= ascii[1] << 12;
                l |= ascii[2] << 6;
                l |= ascii[3];
                buff[b] = (byte)(l >> 16);
                buff[b + 1] = (byte)(l >> 8);
                buff[b + 2] = (byte)l;
            }
            return buff;
        }
        /// <summary>
        /// Returns the codewords needed to switch into this edge's mode. From ASCII or Base256 this
        /// is one latch: 231, 230, 239, 238 or 240 for Base256, C40, Text, X12 or EDIFACT. From
        /// C40, Text or X12 into a different mode it is 254 followed by that latch, or 254 alone
        /// for ASCII. Otherwise it returns nothing.
        /// </summary>
        internal byte[] GetLatchBytes()
        {
            EncodingMode latch = GetPreviousEffectiveMode();
            switch (latch) {
                case EncodingMode.Ascii:
                case EncodingMode.Base256:
                    switch (mode) {
                        case EncodingMode.Base256:
                            return GetCodewords(231);
                        case EncodingMode.C40:
                            return GetCodewords(230);
                        case EncodingMode.Text:
                            return GetCodewords(239);
                        case EncodingMode.X12:
                            return GetCodewords(238);
                        case EncodingMode.Edf:
                            return GetCodewords(240);
                    }
                    break;
                case EncodingMode.C40:
                case EncodingMode.Text:
                case EncodingMode.X12:
                    if (mode != GetPreviousEffectiveMode()) {
                        switch (mode) {
                            case EncodingMode.Ascii:
                                return GetCodewords(254);
                            case EncodingMode.Base256:
                                return GetCodewords(254, 231);
                            case EncodingMode.C40:
                                return GetCodewords(254, 230);
                            case EncodingMode.Text:
                                return GetCodewords(254, 239);
                            case EncodingMode.X12:
                                return GetCodewords(254, 238);
                            case EncodingMode.Edf:
                                return GetCodewords(254, 240);
                        }
                    }
                    break;
            }
            return new byte[0];
        }
        /// <summary>
        /// Returns the data codewords of this edge, without latches.
        /// </summary>
        internal byte[] GetEncodedBytes()
        {
            switch (mode)
            {
                case EncodingMode.Ascii:
                    if (Input.IsEci(Position))
                    {
                        // An ECI is written as 241 followed by its value + 1.
                        return GetCodewords(241, Input.GetEciValue(Position) + 1);
                    }
                    if (HighLevelEncoder.IsExtendedAscii(Input.CharAt(Position), Input.GetFnc1Character()))
                    {
                        // Upper shift 235, then c - 127, which is (c - 128) + 1.
                        return GetCodewords(235, Input.CharAt(Position) - 127);
                    }
                    if (Length == 2)
                    {
                        // A digit pair maps to 130 plus its value; '42' gives 40 + 2 + 130 = 172.
                        return
                            GetCodewords(
                                ((Input.CharAt(Position) - 48) * 10
                                    + Input.CharAt(Position + 1)) - 48 + 130);
                    }
                    if (Input.IsFnc1(Position))
                    {
                        return GetCodewords(232);
                    }
                    // A plain ASCII character is stored as its code + 1.
                    return GetCodewords(Input.CharAt(Position) + 1);
                case EncodingMode.Base256:
                    // Raw byte; EncodedCodewords randomizes it later.
                    return GetCodewords(Input.CharAt(Position));
                case EncodingMode.C40:
                    return GetC40Words(true, Input.GetFnc1Character());
                case EncodingMode.Text:
                    return GetC40Words(false, Input.GetFnc1Character());
                case EncodingMode.X12:
                    return GetX12Words();
                case EncodingMode.Edf:
                    return GetEdifactBytes();
            }
            return new byte[0];
        }
    }
    /// <summary>
    /// Input plus the shape hint read by GetSymbolSize and the macro type read by EncodedCodewords.
    /// </summary>
    internal sealed class EncoderInput : EncoderBase2
    {
        private SymbolShapeHint shape;
        private int macroType;
        public EncoderInput(string s, Encoding encoding, int b0,
            SymbolShapeHint t0, int ext0) : base(s, encoding, b0)
        {
            shape = t0;
            macroType = ext0;
        }

        internal int GetMacroType()
        {
            return macroType;
        }

        internal SymbolShapeHint GetShapeHint() {
            return shape;
        }
    }
    internal sealed class EncodedCodewords
    {
        private EncoderInput input;
        private byte[] bytes;

        public EncodedCodewords(EncodingEdge min) {
            input = min.Input;
            int pad = 0;
            System.Collections.Generic.List<byte> buff = new System.Collections.Generic.List<byte>();
            EncodingEdge b;
            System.Collections.Generic.List<int> metaStart =
                new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<int> metaBytes = new System.Collections.Generic.List<int>();
            // A final C40, Text or X12 edge that is not effectively ASCII needs a trailing 254;
            // prepending it first makes it end up last.
            if (min.GetMode() == EncodingMode.C40
                    || min.GetMode() == EncodingMode.Text
                    || min.GetMode() == EncodingMode.X12) {
                if (min.GetEffectiveMode() != EncodingMode.Ascii) {
                    pad +=
                        Prepend(EncodingEdge.GetCodewords(254),
                            buff);
                }
            }
            // Walking back from the last edge, pad counts the bytes of the current mode run since
            // the last mode boundary.
            for (b = min; b != null; b = b.Previous) {
                pad += Prepend(b.GetEncodedBytes(), buff);
                if (b.Previous == null
                    || b.GetPreviousMode() != b.GetMode()) {
                    // Base256 runs get a length prefix: one byte up to 249, otherwise (pad / 250)
                    // + 249 then pad % 250, so 300 gives 250, 50. metaStart records buff.Count at
                    // this point, so the run's start can later be found as the final count minus
                    // it, after more bytes are prepended.
                    if (b.GetMode() == EncodingMode.Base256) {
                        if (pad <= 249) {
                            buff.Insert(0, (byte)pad);
                            pad++;
                        }
                        else {
                            buff.Insert(0, (byte)(pad % 250));
                            buff.Insert(0, (byte)((pad / 250) + 249));
                            pad += 2;
                        }
                        metaStart.Add(buff.Count);
                        metaBytes.Add(pad);
                    }
                    // Latch bytes go before the run and are not counted in pad, which restarts for
                    // the next run.
                    Prepend(b.GetLatchBytes(), buff);
                    pad = 0;
                }
            }
            // Macro and FNC1 codewords end up at the very front, with FNC1 first because it is
            // prepended last.
            if (input.GetMacroType() == 5) {
                pad += Prepend(EncodingEdge.GetCodewords(236),
                    buff);
            }
            else if (input.GetMacroType() == 6) {
                pad += Prepend(EncodingEdge.GetCodewords(237),
                    buff);
            }
            if (input.GetFnc1Character() > 0) {
                pad +=
                    Prepend(EncodingEdge.GetCodewords(232),
                        buff);
            }
            int m;
            // Randomization waits until all prefixes are in place, because it depends on each
            // byte's final index.
            for (m = 0; m < metaStart.Count; m++) {
                Randomize255(buff, buff.Count - metaStart[m],
                    metaBytes[m]);
            }
            int h = min.GetSymbolSize(buff.Count);
            // The first pad codeword is a plain 129, and later ones are randomized by their
            // 1-based position. For example, position 2 gives ((149*2) % 253) + 1 = 46, and 129 +
            // 46 = 175.
            if (buff.Count < h) {
                buff.Add((byte)129);
            }
            while (buff.Count < h) {
                buff.Add((byte)Randomize253State(buff.Count + 1));
            }
            bytes = buff.ToArray();
        }

        /// <summary>
        /// Inserts the array at the front in its original order and returns its length for the
        /// caller's counters.
        /// </summary>
        private static int Prepend(byte[] buff, System.Collections.Generic.List<byte> coll) {
            for (int i = buff.Length - 1; i >= 0; i--) {
                coll.Insert(0, buff[i]);
            }

            return buff.Length;
        }
        private static int Randomize253State(int context) {
            int rp = ((149 * context) % 253) + 1;
            int pc = 129 + rp;
            // Results above 254 wrap back into the range 1 to 254.
            if (pc > 254) {
                return pc - 254;
            }
            return pc;
        }
        /// <summary>
        /// Adds ((149 * (idx + 1)) % 255) + 1 to each byte, wrapping modulo 256. Example: byte 10
        /// at index 0 becomes 10 + 150 = 160.
        /// </summary>
        private static void Randomize255(System.Collections.Generic.List<byte> cws, int pos, int length) {
            for (int i = 0; i < length; i++) {
                int idx = pos + i;
                int n = cws[idx] & 255;
                int s = ((149 * (idx + 1)) % 255) + 1;
                int e = n + s;
                cws[idx] = (byte)((e <= 255) ? e : (e - 256));
            }
        }
        public byte[] GetCodewords() {
            return bytes;
        }
        private int Size() {
            return bytes.Length;
        }
    }
}
