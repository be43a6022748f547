using System;
using System.Collections.Generic;
using System.Text;
using Cyledex.Barcodes.Zxing;

/// <summary>
/// <p>Decodes Code 39 barcodes.</p>
/// </summary>
internal sealed class Code39Reader : BarcodeBase
{
    /// <summary>
    /// Index order matches CharacterEncodings, and an index is also the character's value in the
    /// mod-43 checksum.
    /// </summary>
    internal static string ALPHABET_STRING = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

    /// <summary>
    /// These represent the encodings of characters, as patterns of wide and narrow bars.
    /// The 9 least-significant bits of each int correspond to the pattern of wide and narrow, with 1s representing
    /// "wide" and 0s representing narrow.
    /// </summary>
    internal static int[] CharacterEncodings = new int[] {
        0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064, // 0-9
        0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C, // A-J
        0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016, // K-T
        0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8, // U-$
        0x0A2, 0x08A, 0x02A // /-%
    };

    /// <summary>
    /// The '*' start and stop pattern has no slot in ALPHABET_STRING, so patternToChar checks for
    /// it separately.
    /// </summary>
    internal static readonly int ASTERISK_ENCODING = 0x094;

    private readonly bool _usingCheckDigit;
    private readonly bool _extendedMode;
    /// <summary>
    /// These buffers are reused by every call, so one instance must not decode two rows at the same
    /// time.
    /// </summary>
    private readonly StringBuilder _decodeRowResult;
    private readonly int[] _counters;

    /// <summary>
    /// Creates a reader that assumes all encoded data is data, and does not treat the final
    /// character as a check digit. It will not decoded "extended Code 39" sequences.
    /// </summary>
    public Code39Reader()
        : this(false)
    {
    }

    /// <summary>
    /// Creates a reader that can be configured to check the last character as a check digit.
    /// It will not decoded "extended Code 39" sequences.
    /// </summary>
    /// <param name="usingCheckDigit">if true, treat the last data character as a check digit, not
    /// data, and verify that the checksum passes.</param>
    public Code39Reader(bool usingCheckDigit)
        : this(usingCheckDigit, false)
    {
    }

    /// <summary>
    /// Creates a reader that can be configured to check the last character as a check digit,
    /// or optionally attempt to decode "extended Code 39" sequences that are used to encode
    /// the full ASCII character set.
    /// </summary>
    /// <param name="usingCheckDigit">if true, treat the last data character as a check digit, not
    /// data, and verify that the checksum passes.</param>
    /// <param name="extendedMode">if true, will attempt to decode extended Code 39 sequences in the
    /// text.</param>
    public Code39Reader(bool usingCheckDigit, bool extendedMode)
    {
        _usingCheckDigit = usingCheckDigit;
        _extendedMode = extendedMode;
        _decodeRowResult = new StringBuilder(20);
        _counters = new int[9];
    }

    /// <summary>
    /// Returns the alphabet off all the possible chars
    /// </summary>
    /// <returns>string of chars</returns>
    public static string GetAlphabet()
    {
        return ALPHABET_STRING;
    }

    /// <summary>
    /// <p>Attempts to decodeRow a one-dimensional barcode format given a single row of
    /// an image.</p>
    /// </summary>
    /// <param name="rownumber">row number from top of the row</param>
    /// <param name="row">the black/white pixel data of the row</param>
    /// <param name="hints">decode hints</param>
    /// <returns><see cref="BarcodeResult2"/>containing encoded string and start/end of barcode or null, if an error occurs or barcode cannot be found </returns>
    public override BarcodeResult2 DecodeRow(int rownumber, RenderContext row, IDictionary<DecodeHintType, object> hints)
    {
        // Clears state left behind by the previous row.
        for (var i = 0; i < _counters.Length; i++) { _counters[i] = 0; }
        _decodeRowResult.Length = 0;

        var theStart = findAsteriskPattern(row, _counters);
        if (theStart == null)
            return null;

        // Read off white space    
        var nextStart = row.getNextSet(theStart[1]);
        int end = row.getSize();

        char decodedChar;
        int lastStart;
        do
        {
            // Each character is nine runs, five bars and four spaces, starting at nextStart.
            if (!recordPattern(row, nextStart, _counters))
                return null;

            var pattern = toNarrowWidePattern(_counters);
            if (pattern < 0)
                return null;

            if (!patternToChar(pattern, out decodedChar))
                return null;

            _decodeRowResult.Append(decodedChar);
            lastStart = nextStart;
            // Moves past all nine runs of the character just read.
            foreach (var counter in _counters)
                nextStart += counter;

            // Read off white space
            nextStart = row.getNextSet(nextStart);
        } while (decodedChar != '*');
        // The loop ends only after appending the stop '*', so that character is dropped here.
        _decodeRowResult.Length = _decodeRowResult.Length - 1; // remove asterisk

        // Look for whitespace after pattern:
        var lastPatternSize = 0;
        foreach (var counter in _counters)
            lastPatternSize += counter;

        // The white gap after the stop pattern must be at least half that pattern's width; e.g. a
        // 40-pixel pattern needs 20 white pixels, and 19 fails because 38 < 40.
        int whiteSpaceAfterEnd = nextStart - lastStart - lastPatternSize;
        // If 50% of last pattern size, following last pattern, is not whitespace, fail
        // (but if it's whitespace to the very end of the image, that's OK)
        if (nextStart != end && (whiteSpaceAfterEnd << 1) < lastPatternSize)
            return null;

        // A hint given for this call overrides the constructor setting.
        var usingCheckDigit = _usingCheckDigit;
        if (hints != null && hints.ContainsKey(DecodeHintType.ASSUME_CODE_39_CHECK_DIGIT))
        {
            usingCheckDigit = (bool) hints[DecodeHintType.ASSUME_CODE_39_CHECK_DIGIT];
        }

        if (usingCheckDigit)
        {
            // The last character must equal ALPHABET_STRING[sum of the other characters' indices %
            // 43]; e.g. for "AB" the sum is 10 + 11 = 21, so the check character is 'L'.
            var max = _decodeRowResult.Length - 1;
            if (max < 0)
                return null;
            var total = 0;
            for (var i = 0; i < max; i++)
            {
                total += ALPHABET_STRING.IndexOf(_decodeRowResult[i]);
            }
            if (_decodeRowResult[max] != ALPHABET_STRING[total % 43])
                return null;

            _decodeRowResult.Length = max;
        }

        // A start pattern followed directly by the stop pattern holds no data and is not reported.
        if (_decodeRowResult.Length == 0)
        {
            // false positive
            return null;
        }

        var extendedMode = _extendedMode;
        if (hints != null && hints.ContainsKey(DecodeHintType.USE_CODE_39_EXTENDED_MODE))
        {
            extendedMode = (bool)hints[DecodeHintType.USE_CODE_39_EXTENDED_MODE];
        }

        string resultString;
        if (extendedMode)
        {
            // Null means a shift pair was invalid; the relaxed hint then keeps the raw text
            // instead of failing.
            resultString = decodeExtended(_decodeRowResult.ToString());
            if (resultString == null)
            {
                if (hints != null && hints.ContainsKey(DecodeHintType.RELAXED_CODE_39_EXTENDED_MODE) && Convert.ToBoolean(hints[DecodeHintType.RELAXED_CODE_39_EXTENDED_MODE]))
                    resultString = _decodeRowResult.ToString();
                else
                    return null;
            }
        }
        else
        {
            resultString = _decodeRowResult.ToString();
        }

        // Both result points are pattern midpoints; e.g. a start pattern spanning 10 to 40 gives
        // left = 25.
        float left = (theStart[1] + theStart[0]) / 2.0f;
        float right = lastStart + lastPatternSize / 2.0f;

        var callback = hints == null || !hints.ContainsKey(DecodeHintType.NEED_RESULT_POINT_CALLBACK) ? null : (ItemHandler) hints[DecodeHintType.NEED_RESULT_POINT_CALLBACK];
        if (callback != null)
        {
            callback(new GridPoint(left, rownumber));
            callback(new GridPoint(right, rownumber));
        }

        var result = new BarcodeResult2(resultString, null, new GridPoint[] { new GridPoint(left, rownumber), new GridPoint(right, rownumber) }, BarcodeFormat.CODE_39);
        result.putMetadata(ResultMetadataType.SYMBOLOGY_IDENTIFIER, ResourceStrings2.GetString(1197403443));

        return result;
    }

    /// <summary>
    /// Slides a nine-run window along the row and returns the start and the first pixel past the
    /// end of the first '*' pattern that has white space before it.
    /// </summary>
    private static int[] findAsteriskPattern(RenderContext row, int[] counters)
    {
        var width = row.getSize();
        var rowOffset = row.getNextSet(0);

        int counterPosition = 0;
        var patternStart = rowOffset;
        var isWhite = false;
        var patternLength = counters.Length;

        for (var i = rowOffset; i < width; i++)
        {
            if (row[i] != isWhite)
            {
                counters[counterPosition]++;
            }
            else
            {
                if (counterPosition == patternLength - 1)
                {
                    var first = toNarrowWidePattern(counters);

                    // At least half the pattern's width before it must be white, clipped at the
                    // row start; e.g. a pattern from 100 to 140 needs pixels 80 to 100 white.
                    if (first == ASTERISK_ENCODING && row.isRange(Math.Max(0, patternStart - ((i - patternStart) >> 1)), patternStart, false))
                    {
                        return new int[] { patternStart, i };
                    }

                    // Drops one bar and one space from the window so it still starts on a bar.
                    patternStart += counters[0] + counters[1];
                    Array.Copy(counters, 2, counters, 0, counterPosition - 1);
                    counters[counterPosition - 1] = 0;
                    counters[counterPosition] = 0;
                    counterPosition--;
                }
                else
                {
                    counterPosition++;
                }

                // The current pixel is the first pixel of the next run.
                counters[counterPosition] = 1;
                isWhite = !isWhite;
            }
        }

        return null;
    }

    /// <summary>
    /// Tries thresholds upward from the smallest run; runs above the threshold count as wide, and
    /// the first threshold giving exactly three wide runs is used. The first run is the highest of
    /// nine bits, e.g. {1,1,3,1,3,1,1,3,1} gives 0x52; failure returns -1.
    /// </summary>
    private static int toNarrowWidePattern(int[] counters)
    {
        var numCounters = counters.Length;
        int wideCounters;
        int minCounter;
        minCounter = 0;

        do
        {
            var hi = int.MaxValue;
            foreach (var counter in counters)
            {
                if (counter < hi && counter > minCounter)
                {
                    hi = counter;
                }
            }
            minCounter = hi;
            // Sum up the width of all of the wide bars in this pattern
            wideCounters = 0;
            var totalWideCountersWidth = 0;
            var pattern = 0;
            for (var i = 0; i < numCounters; i++)
            {
                var counter = counters[i];
                if (counter > minCounter)
                {
                    pattern |= 1 << (numCounters - 1 - i);
                    wideCounters++;
                    totalWideCountersWidth += counter;
                }
            }
            // Check that the number of wide bars is always exactly 3. If there are less than 3 wide bars, move on to the next pattern combination.
            // If there are more than 3 wide bars, then we have finished our pattern search, and there are no possible combination left
            if (wideCounters == 3)
            {
                // Check that we found wide bars that are 2 times the size of the narrow ones
                for (var i = 0; i < numCounters && wideCounters > 0; i++)
                {
                    var counter = counters[i];
                    if (counter > minCounter)
                    {
                        wideCounters--;
                        // Check that this wide bar is at least the size of the narrow ones * 2
                        if ((counter << 1) >= totalWideCountersWidth)
                        {
                            return -1;
                        }
                    }
                }
                return pattern;
            }
        } while (wideCounters > 3);

        return -1;
    }

    private static bool patternToChar(int pattern, out char c)
    {
        for (var i = 0; i < CharacterEncodings.Length; i++)
        {
            if (CharacterEncodings[i] == pattern)
            {
                c = ALPHABET_STRING[i];
                return true;
            }
        }

        // c is set to '*' even when nothing matches; callers must check the return value.
        c = '*';

        return pattern == ASTERISK_ENCODING;
    }

    /// <summary>
    /// Turns two-character shift sequences into full ASCII, e.g. "+A" gives 'a' (65 + 32) and "/A"
    /// gives '!' (65 - 32). Returns null if a shift character comes last or is followed by a
    /// character it does not support.
    /// </summary>
    private static string decodeExtended(string encoded)
    {
        var length = encoded.Length;
        var decoded = new StringBuilder(length);
        for (var i = 0; i < length; i++)
        {
            var c = encoded[i];
            if (c == '+' || c == '$' || c == '%' || c == '/')
            {
                if (i + 1 >= encoded.Length)
                    return null;

                var next = encoded[i + 1];
                var decodedChar = '\0';
                switch (c)
                {
                    case '+':
                        // +A to +Z map to a to z
                        if (next >= 'A' && next <= 'Z')
                        {
                            decodedChar = (char)(next + 32);
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    case '$':
                        // $A to $Z map to control codes SH to SB
                        if (next >= 'A' && next <= 'Z')
                        {
                            // Gives codes 1 to 26, e.g. "$A" gives 1.
                            decodedChar = (char)(next - 64);
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    case '%':
                        // %A to %E map to control codes ESC to US
                        if (next >= 'A' && next <= 'E')
                        {
                            decodedChar = (char)(next - 38);
                        }
                        else if (next >= 'F' && next <= 'J')
                        {
                            // %F to %J give codes 59 to 63, %K to %O give 91 to 95, and %P to %T
                            // give 123 to 127.
                            decodedChar = (char)(next - 11);
                        }
                        else if (next >= 'K' && next <= 'O')
                        {
                            decodedChar = (char)(next + 16);
                        }
                        else if (next >= 'P' && next <= 'T')
                        {
                            decodedChar = (char)(next + 43);
                        }
                        else if (next == 'U')
                        {
                            decodedChar = '\0';
                        }
                        else if (next == 'V')
                        {
                            decodedChar = '@';
                        }
                        else if (next == 'W')
                        {
                            decodedChar = '`';
                        }
                        // %X to %Z all map to DEL (127)
                        else if (next >= 'X' && next <= 'Z')
                        {
                            decodedChar = (char)127;
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    case '/':
                        // /A to /O map to ! to / and /Z maps to :
                        if (next >= 'A' && next <= 'O')
                        {
                            decodedChar = (char)(next - 32);
                        }
                        else if (next == 'Z')
                        {
                            decodedChar = ':';
                        }
                        else
                        {
                            return null;
                        }
                        break;
                }

                decoded.Append(decodedChar);
                // bump up i again since we read two characters
                i++;
            }
            else
            {
                decoded.Append(c);
            }
        }
        return decoded.ToString();
    }
}
