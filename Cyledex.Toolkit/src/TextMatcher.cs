/// <summary>
/// Finds a low-cost way to express a byte array across five character modes, numbered 0 to 4, by
/// carrying candidate MatchState paths forward one byte, or one recognized two-byte pair, at a
/// time. Each step extends every candidate by latching into a mode, shifting into one for a single
/// character, or emitting a raw byte. Prune then drops candidates that another one beats. After the
/// last byte the cheapest candidate builds the RenderContext; costs and mode bookkeeping live in
/// MatchState.
/// </summary>
internal sealed class TextMatcher {
    internal static string[] Labels;

    internal static readonly int[][] Transitions;

    /// <summary>
    /// One 256-entry row per mode, giving a byte value's code in that mode. A 0 means the byte
    /// cannot be written in that mode.
    /// </summary>
    internal static readonly int[][] CharClasses;

    /// <summary>
    /// Six rows of six, all -1 except the few set at the end of the static constructor.
    /// AdvanceState allows a one-character shift from mode a to mode b only when StateCosts[a][b]
    /// is not negative. That holds for shifts from modes 0 to 3 into mode 4, and from modes 1 and 2
    /// into mode 0.
    /// </summary>
    internal static readonly int[][] StateCosts;

    private readonly byte[] bytes;

    private readonly System.Text.Encoding encoding;

    private readonly bool skipCharset;

    static TextMatcher() {
        TextMatcher.Labels = new string[]
        {
            ResourceStrings2.GetString(1197408177),
            ResourceStrings2.GetString(1197408141),
            ResourceStrings2.GetString(1197408153),
            ResourceStrings2.GetString(1197408149),
            ResourceStrings2.GetString(1197408225)
        };
        TextMatcher.Transitions = new int[][]
        {
            new int[]
            {
                0,
                327708,
                327710,
                327709,
                656318
            },
            new int[]
            {
                590318,
                0,
                327710,
                327709,
                656318
            },
            new int[]
            {
                262158,
                590300,
                0,
                590301,
                932798
            },
            new int[]
            {
                327709,
                327708,
                656318,
                0,
                327710
            },
            new int[]
            {
                327711,
                656380,
                656382,
                656381,
                0
            }
        };
        TextMatcher.CharClasses = new int[5][];
        TextMatcher.StateCosts = new int[6][];
        TextMatcher.CharClasses[0] = new int[256];
        TextMatcher.CharClasses[1] = new int[256];
        TextMatcher.CharClasses[2] = new int[256];
        TextMatcher.CharClasses[3] = new int[256];
        TextMatcher.CharClasses[4] = new int[256];
        TextMatcher.StateCosts[0] = new int[6];
        TextMatcher.StateCosts[1] = new int[6];
        TextMatcher.StateCosts[2] = new int[6];
        TextMatcher.StateCosts[3] = new int[6];
        TextMatcher.StateCosts[4] = new int[6];
        TextMatcher.StateCosts[5] = new int[6];
        TextMatcher.CharClasses[0][32] = 1;
        int upper;
        // Space is 1 and letters follow from 2, so 'A' is 2 and 'Z' is 27. Lowercase in row 1 uses
        // the same layout.
        for (upper = 65; upper <= 90; upper++)
        {
            TextMatcher.CharClasses[0][upper] = upper - 65 + 2;
        }
        TextMatcher.CharClasses[1][32] = 1;
        int lower;
        for (lower = 97; lower <= 122; lower++)
        {
            TextMatcher.CharClasses[1][lower] = lower - 97 + 2;
        }
        TextMatcher.CharClasses[2][32] = 1;
        int digit;
        // Digit mode maps space to 1 and '0' to '9' to 2 through 11, then ',' to 12 and '.' to 13.
        for (digit = 48; digit <= 57; digit++)
        {
            TextMatcher.CharClasses[2][digit] = digit - 48 + 2;
        }
        TextMatcher.CharClasses[2][44] = 12;
        TextMatcher.CharClasses[2][46] = 13;
        int i;
        int[] mixedChars = new int[]
        {
            0,
            32,
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8,
            9,
            10,
            11,
            12,
            13,
            27,
            28,
            29,
            30,
            31,
            64,
            92,
            94,
            95,
            96,
            124,
            126,
            127
        };
        // Row 3 codes are positions in mixedChars, so byte 64 gets 20. Byte 0 sits at position 0
        // and gets 0, the same as an unlisted byte.
        for (i = 0; i < mixedChars.Length; i++)
        {
            TextMatcher.CharClasses[3][mixedChars[i]] = i;
        }
        int[] punctuationChars = new int[]
        {
            0,
            13,
            0,
            0,
            0,
            0,
            33,
            39,
            35,
            36,
            37,
            38,
            39,
            40,
            41,
            42,
            43,
            44,
            45,
            46,
            47,
            58,
            59,
            60,
            61,
            62,
            63,
            91,
            93,
            123,
            125
        };
        int index;
        // Row 4 codes are positions in punctuationChars, skipping zero entries. A byte listed
        // twice keeps its later position, so 39 gets 12, and carriage return (13) gets 1.
        for (index = 0; index < punctuationChars.Length; index++)
        {
            if (punctuationChars[index] > 0)
            {
                TextMatcher.CharClasses[4][punctuationChars[index]] = index;
            }
        }
        // Every cost starts at -1, meaning no shift, before the allowed pairs are set.
        foreach (int[] costRow in TextMatcher.StateCosts)
        {
            ArrayUtil.Fill<int>(costRow, -1);
        }
        TextMatcher.StateCosts[0][4] = 0;
        TextMatcher.StateCosts[1][4] = 0;
        TextMatcher.StateCosts[1][0] = 28;
        TextMatcher.StateCosts[3][4] = 0;
        TextMatcher.StateCosts[2][4] = 0;
        TextMatcher.StateCosts[2][0] = 15;
    }

    public TextMatcher(byte[] bytes) {
        this.bytes = bytes;
        this.encoding = null;
        this.skipCharset = false;
    }

    public TextMatcher(byte[] bytes, System.Text.Encoding encoding) {
        this.bytes = bytes;
        this.encoding = encoding;
        this.skipCharset = false;
    }

    public TextMatcher(byte[] bytes, System.Text.Encoding encoding, bool skipCharset) {
        this.bytes = bytes;
        this.encoding = encoding;
        this.skipCharset = skipCharset;
    }

    public RenderContext Match() {
        MatchState initial = MatchState.Initial;
        // The charset is applied only when an encoding is given and skipCharset is false. An
        // encoding that CharacterSetInfo does not know throws ArgumentException carrying its
        // WebName.
        if (this.encoding != null && !this.skipCharset)
        {
            CharacterSetInfo characterSet = CharacterSetInfo.FromEncoding(this.encoding);
            if (characterSet == null)
            {
                throw new System.ArgumentException(ResourceStrings2.GetString(1197408253) + this.encoding.WebName);
            }
            initial = initial.WithCharset(characterSet.GetValue());
        }
        System.Collections.Generic.ICollection<MatchState> states = new System.Collections.ObjectModel.Collection<MatchState>();
        states.Add(initial);
        for (int i = 0; i < this.bytes.Length; i++)
        {
            int next;
            // Past the last byte next is 0, so the final byte never forms a pair.
            if (i + 1 >= this.bytes.Length)
            {
                next = 0;
            }
            else
            {
                next = (int)this.bytes[i + 1];
            }
            byte current = this.bytes[i];
            int pairCode;
            // Pair codes are carriage return then line feed as 2, '. ' as 3, ', ' as 4 and ': ' as
            // 5. Anything else is handled one byte at a time.
            switch (current)
            {
            case 13:
                pairCode = ((next == 10) ? 2 : 0);
                break;
            case 46:
                pairCode = ((next == 32) ? 3 : 0);
                break;
            case 44:
                pairCode = ((next == 32) ? 4 : 0);
                break;
            case 58:
                pairCode = ((next == 32) ? 5 : 0);
                break;
            default:
                pairCode = 0;
                break;
            }
            if (pairCode > 0)
            {
                states = TextMatcher.AdvancePairs(states, i, pairCode);
                i++;
            }
            else
            {
                states = this.Advance(states, i);
            }
        }
        MatchState best = null;
        // Only a strictly lower cost replaces best, so among equal costs the first candidate in
        // the collection wins.
        foreach (MatchState candidate in states)
        {
            if (best == null)
            {
                best = candidate;
            }
            else
            {
                if (candidate.GetCost() < best.GetCost())
                {
                    best = candidate;
                }
            }
        }
        return best.Build(this.bytes);
    }

    private System.Collections.Generic.ICollection<MatchState> Advance(System.Collections.Generic.IEnumerable<MatchState> states, int index) {
        System.Collections.Generic.LinkedList<MatchState> result = new System.Collections.Generic.LinkedList<MatchState>();
        foreach (MatchState state in states)
        {
            this.AdvanceState(state, index, result);
        }
        return TextMatcher.Prune(result);
    }

    /// <summary>
    /// For each mode that can write the byte, the candidate may latch there. When the byte is not
    /// writable in the current mode and StateCosts allows it, the candidate may also shift there
    /// for this byte only. A raw-byte path is kept when GetShiftCount is positive or the byte is
    /// not writable in the current mode. For example, from mode 0 'a' yields a latch to mode 1 with
    /// code 2 plus a raw-byte path, while from mode 1 'A' also adds a shift to mode 0.
    /// </summary>
    private void AdvanceState(MatchState state, int index, System.Collections.Generic.ICollection<MatchState> result) {
        char ch = (char)(this.bytes[index] & 255);
        int currentClass = TextMatcher.CharClasses[(int)state.GetMode()][(int)ch];
        bool inCurrentMode = currentClass > 0;
        MatchState shifted = null;
        for (int mode = 0; mode <= 4; mode++)
        {
            int charClass = TextMatcher.CharClasses[mode][(int)ch];
            if (charClass > 0)
            {
                if (shifted == null)
                {
                    shifted = state.EndShift(index);
                }
                // When the byte is already writable in the current mode, only staying in that mode
                // or latching into digit mode is offered. So a space in mode 0 yields latches to
                // modes 0 and 2 only.
                if (!inCurrentMode || mode == (int)state.GetMode() || mode == 2)
                {
                    MatchState latched = shifted.Latch(mode, charClass);
                    result.Add(latched);
                }
                if (!inCurrentMode && TextMatcher.StateCosts[(int)state.GetMode()][mode] >= 0)
                {
                    MatchState temporary = shifted.Shift(mode, charClass);
                    result.Add(temporary);
                }
            }
        }
        if (state.GetShiftCount() > 0 || TextMatcher.CharClasses[(int)state.GetMode()][(int)ch] == 0)
        {
            MatchState binary = state.AddByte(index);
            result.Add(binary);
        }
    }

    private static System.Collections.Generic.ICollection<MatchState> AdvancePairs(System.Collections.Generic.IEnumerable<MatchState> states, int index, int pairCode) {
        System.Collections.Generic.LinkedList<MatchState> result = new System.Collections.Generic.LinkedList<MatchState>();
        foreach (MatchState state in states)
        {
            TextMatcher.AdvancePair(state, index, pairCode, result);
        }
        return TextMatcher.Prune(result);
    }

    /// <summary>
    /// A recognized pair is always offered as one punctuation code through a latch to mode 4, plus
    /// a shift to mode 4 unless already there. A raw path for both bytes is added only when
    /// GetShiftCount is positive.
    /// </summary>
    private static void AdvancePair(MatchState state, int index, int pairCode, System.Collections.Generic.ICollection<MatchState> result) {
        MatchState shifted = state.EndShift(index);
        result.Add(shifted.Latch(4, pairCode));
        if (state.GetMode() != 4)
        {
            result.Add(shifted.Shift(4, pairCode));
        }
        if (pairCode == 3 || pairCode == 4)
        {
            // '. ' and ', ' can also be written in digit mode: first the punctuation code, 16
            // minus pairCode (13 for '.', 12 for ','), then space as 1.
            MatchState digits = shifted.Latch(2, 16 - pairCode).Latch(2, 1);
            result.Add(digits);
        }
        if (state.GetShiftCount() > 0)
        {
            MatchState binary = state.AddByte(index).AddByte(index + 1);
            result.Add(binary);
        }
    }

    /// <summary>
    /// Keeps only candidates that no other candidate beats by IsBetterThan. A new candidate is
    /// dropped if any kept one beats it; otherwise it goes to the front and every kept candidate it
    /// beats is removed. Work grows with the square of the candidate count, and front insertion
    /// sets the order that decides ties in Match.
    /// </summary>
    private static System.Collections.Generic.ICollection<MatchState> Prune(System.Collections.Generic.IEnumerable<MatchState> states) {
        System.Collections.Generic.LinkedList<MatchState> result = new System.Collections.Generic.LinkedList<MatchState>();
        System.Collections.Generic.List<MatchState> removals = new System.Collections.Generic.List<MatchState>();
        foreach (MatchState state in states)
        {
            bool add = true;
            removals.Clear();
            foreach (MatchState kept in result)
            {
                if (kept.IsBetterThan(state))
                {
                    add = false;
                    break;
                }
                if (state.IsBetterThan(kept))
                {
                    removals.Add(kept);
                }
            }
            if (add)
            {
                result.AddFirst(state);
            }
            foreach (MatchState removed in removals)
            {
                result.Remove(removed);
            }
        }
        return result;
    }
}
