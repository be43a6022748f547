using System;
using System.Collections.Generic;

/// <summary>
///   Encodes text as Code 128 symbol values, choosing the cheapest
///   sequence of code sets and shifts.
/// </summary>
internal sealed class Code128Encoder
{
    #region ENUMERATIONS

    private enum CodeSet
    {
        SetA,
        SetB,
        SetC,
        NONE
    }

    private enum Latch
    {
        SetA,
        SetB,
        SetC,
        SHIFT,
        NONE
    }

    #endregion

    #region Fields

    /// <summary>
    /// Each cost is at least 1, so a 0 entry means that set and position have not been computed
    /// yet.
    /// </summary>
    private int[][] minCosts;
    //maps mode and position to the cost of encoding the rest of the barcode from there
    private Latch[][] minLatches;
    //maps mode and position to the mode that the next character should latch to if that is the optimal move

    #endregion

    private static string setACharacters = ResourceStrings2.GetString(1197397045);
    private static string setBCharacters = ResourceStrings2.GetString(1197397421);
    private static int shiftCode = 98;

    /// <summary>
    ///   Encodes the string as Code 128 bits.
    /// </summary>
    /// <param name = "flags">the string to encode
    /// </param>
    /// <returns>the encoded bits
    /// </returns>
    public bool[] Encode(string flags)
    {
        // Both tables are indexed by CodeSet, including NONE, and by character position. They are
        // rebuilt for every call so no costs carry over between strings.
        minCosts = new int[4][];
        for (int h = 0; h < minCosts.Length; h++)
        {
            minCosts[h] = new int[flags.Length];
        }
        minLatches = new Latch[4][];
        for (int h = 0; h < minLatches.Length; h++)
        {
            minLatches[h] = new Latch[flags.Length];
        }
        // Starting from NONE forces a latch before the first character. That latch is later
        // emitted as the start code.
        GetMinCost(flags, CodeSet.NONE, 0);

        var bits = new List<int[]>();
        // These are one-element arrays so AddCode can update the running checksum and weight in
        // place.
        var bits_total_bitcount = new int[1];
        var weight = new[]
                      {
                          1
                      };
        int length = flags.Length;
        CodeSet codeSet = CodeSet.NONE;
        for (int pos = 0; pos < length; pos++)
        {
            Latch latch = minLatches[(int) codeSet][pos];
            switch (latch)
            {
                case Latch.SetA:
                    codeSet = CodeSet.SetA;
                    // At position 0 the latch is written as a start code (103, 104, 105). Later it
                    // is written as a code change (101, 100, 99).
                    AddCode(bits, pos == 0 ? 103 : 101, bits_total_bitcount, weight, pos);
                    break;
                case Latch.SetB:
                    codeSet = CodeSet.SetB;
                    AddCode(bits, pos == 0 ? 104 : 100, bits_total_bitcount, weight, pos);
                    break;
                case Latch.SetC:
                    codeSet = CodeSet.SetC;
                    AddCode(bits, pos == 0 ? 105 : 99, bits_total_bitcount, weight, pos);
                    break;
                // A shift leaves codeSet unchanged. It only affects how the single character at
                // this position is valued.
                case Latch.SHIFT:
                    AddCode(bits, shiftCode, bits_total_bitcount, weight, pos);
                    break;
            }
            // In code set C, digits are encoded in pairs
            if (codeSet == CodeSet.SetC)
            {
                if (flags[pos] == 241)
                {
                    AddCode(bits, 102, bits_total_bitcount, weight, pos);
                }
                else
                {
                    // A digit pair becomes one symbol, for example "42" becomes value 42.
                    // CanEncode only picks set C when two digits are present.
                    AddCode(bits, int.Parse(flags.Substring(pos, 2)), bits_total_bitcount, weight, pos);
                    if (pos + 1 < length)
                    {
                        pos++;
                    }
                }
                continue;
            }
            int c;
            // Characters 241 to 244 stand for FNC1 to FNC4. FNC4's value depends on whether the
            // effective set is A (101) or B (100).
            switch (flags[pos])
            {
                case 'ñ':
                    c = 102;
                    break;
                case 'ò':
                    c = 97;
                    break;
                case 'ó':
                    c = 96;
                    break;
                case 'ô':
                    if ((codeSet == CodeSet.SetA && latch != Latch.SHIFT) || (codeSet == CodeSet.SetB && latch == Latch.SHIFT))
                    {
                        c = 101;
                    }
                    else
                    {
                        c = 100;
                    }
                    break;
                default:
                    // Printable characters map to value minus 32, so 'A' (65) gives 33.
                    c = flags[pos] - 32;
                    break;
            }
            // The effective set is A either when latched to A or when shifted from B. In set A,
            // control characters 0 to 31 wrap to 64 to 95, so NUL gives -32 + 96 = 64.
            if ((codeSet == CodeSet.SetA && latch != Latch.SHIFT) || (codeSet == CodeSet.SetB && latch == Latch.SHIFT))
            {
                if (c < 0)
                {
                    c += 96;
                }
            }
            AddCode(bits, c, bits_total_bitcount, weight, pos);
        }
        minCosts = null;
        minLatches = null;

        return Code128Bits.ehj(bits, bits_total_bitcount[0]);
    }

    /// <summary>
    /// This keeps the Code 128 weighted checksum sum. The start code and the symbol at position 0
    /// both use weight 1, and every later symbol, latches and shifts included, uses one more. For
    /// example, start 104, then 'A' (33×1), then 'B' (34×2) gives a sum of 205.
    /// </summary>
    private static void AddCode(List<int[]> bits, int values, int[] bitcount, int[] num_bits, int length)
    {
        bits.Add(Code128Patterns.abkm[values]);
        if (length != 0)
        {
            num_bits[0]++;
        }
        bitcount[0] += values * num_bits[0];
    }

    private static bool IsDigit(char c)
    {
        return c >= '0' && c <= '9';
    }

    private bool CanEncode(string text, CodeSet m, int i)
    {
        char c = text[i];
        switch (m)
        {
            case CodeSet.SetA:
                return c == 241 || c == 242 || c == 243 || c == 244 || setACharacters.IndexOf(c) >= 0;
            case CodeSet.SetB:
                return c == 241 || c == 242 || c == 243 || c == 244 || setBCharacters.IndexOf(c) >= 0;
            case CodeSet.SetC:
                return c == 241 || (i + 1 < text.Length && IsDigit(c) && IsDigit(text[i + 1]));
        }
        return false;
    }

    /// <summary>
    /// Returns the fewest symbols needed to encode text from position i onward while currently in
    /// set m. It records in minLatches which move achieves that minimum. Recursion depth grows with
    /// the text length.
    /// </summary>
    private int GetMinCost(string text, CodeSet m, int i)
    {
        int current = minCosts[(int) m][i];
        if (current > 0)
        {
            return current;
        }

        int min = Int32.MaxValue;
        Latch minLatch = Latch.NONE;
        bool end = i + 1 >= text.Length;

        CodeSet[] modes = new []{ CodeSet.SetA, CodeSet.SetB };

        for (int i2 = 0; i2 <= 1; i2++)
        {
            if (CanEncode(text, modes[i2], i))
            {
                current = 1; //the cost of encoding the current character

                Latch latch = Latch.NONE;
                if (m != modes[i2])
                {
                    current++; //+1 for the latch character
                    // Relies on each CodeSet member having a Latch member with the same name.
                    latch = (Latch) Enum.Parse(typeof (Latch), modes[i2].ToString(), true);
                }

                if (!end)
                {
                    current += GetMinCost(text, modes[i2], i + 1); //the cost of encoding the rest of the string
                }
                if (current < min)
                {
                    min = current;
                    minLatch = latch;
                }

                //remember the cost of changing modes temporarily and coming back. since we only
                //have two modes, we only have to check this special case
                current = 1; //the cost of encoding the current character
                // A shift is only possible from the other one of A and B. It costs 2 and leaves
                // the set at m for the next position.
                if (m == modes[(i2 + 1)%2])
                {
                    current++; //+1 for the shift character
                    latch = Latch.SHIFT;
                    if (!end)
                    {
                        current += GetMinCost(text, m, i + 1);
                    }
                    if (current < min)
                    {
                        min = current;
                        minLatch = latch;
                    }
                }
            }
        }

        //do digits separately because they will never force a change back to A or B
        if (CanEncode(text, CodeSet.SetC, i))
        {
            current = 1; //the cost of encoding the current character
            Latch latch = Latch.NONE;
            if (m != CodeSet.SetC)
            {
                current++; //+1 for a latch character
                latch = Latch.SetC;
            }

            int jumpBy = text[i] == 241 ? 1 : 2; //FNC1 is only one character

            if (i + jumpBy < text.Length)
            {
                current += GetMinCost(text, CodeSet.SetC, i + jumpBy);
            }
            if (current < min)
            {
                min = current;
                minLatch = latch;
            }
        }

        //if the character can't be encoded in any code set, something is wrong
        if (min == Int32.MaxValue)
        {
            int code = text[i];
            // The message ends with the numeric code of the character that no set can encode.
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(1197403320) + code.ToString());
        }

        //add one more entry to the 2D cost cache
        minCosts[(int) m][i] = min;
        minLatches[(int) m][i] = minLatch;

        return min;
    }
}
