using System;
using System.Text;

/// <summary>
/// Reads Codabar barcode patterns from a row of pixels.
/// </summary>
internal sealed class CodabarReader : BarcodeBase
{
    #region Fields

    /// <summary>
    /// Both limits are in the same fixed-point scale as BarcodeBase.Scale. The factor represents
    /// 2.0 and the padding represents 1.5.
    /// </summary>
    private static readonly int WideMaxFactor = (int) (BarcodeBase.Scale*2f);
    private static readonly int WideMaxPadding = (int) (BarcodeBase.Scale*1.5f);

    private readonly StringBuilder decodedChars; // decoded characters
    private int[] counters; // Pairs of (black, white) run lengths, in pixels, starting at the leftmost black pixel
    private int counterLength; // index tracking number of values stored in counters

    #endregion

    internal static readonly char[] CodabarCharset = ResourceStrings2.GetString(1197404125).ToCharArray();
    /// <summary>
    /// Each entry is a 7-bit mask over 4 bars and 3 spaces, where a set bit marks a wide element.
    /// The leftmost element is bit 64. For example, 3 means only the last two elements are wide.
    /// The index matches the position in CodabarCharset.
    /// </summary>
    internal static int[] CodabarPatterns = new[] {3, 6, 9, 96, 18, 66, 33, 36, 48, 72, 12, 24, 69, 81, 84, 21, 26, 41, 11, 14};
    private static readonly char[] StartEndChars = new[] {'A', 'B', 'C', 'D'};

    public CodabarReader()
    {
        decodedChars = new StringBuilder(20);
        counters = new int[80];
        counterLength = 0;
    }

    /// <summary>
    /// decodedChars holds indexes into CodabarPatterns. Each character spans 8 counters: its 7
    /// elements plus the following gap.
    /// </summary>
    private bool ValidatePattern(int start)
    {
        //Then compare the widths of those black and white sections to
        //see if they match this pattern within some percentage tolerance
        int[] sizes = new int[4];
        int[] counts = new int[4];
        int end = decodedChars.Length - 1;

        int sumPattern = start;
        for (int j = 0; j <= end; j++)
        {
            int pattern = CodabarPatterns[decodedChars[j]];

            for (int k = 6; k >= 0; k--)
            {
                // The category encodes two flags. Bit 0 is set for a space and bit 1 for a wide
                // element, so 0 = narrow bar, 1 = narrow space, 2 = wide bar, 3 = wide space.
                // Element k = 6 is read first against the lowest pattern bit.
                int category = (k & 1) + (pattern & 1)*2;
                sizes[category] += counters[sumPattern + k];
                counts[category]++;
                pattern >>= 1;
            }
            sumPattern += 8;
        }

        //Calculate average sizes
        int[] max = new int[4];
        int[] min = new int[4];

        for (int ix = 0; ix < 2; ix++)
        {
            min[ix] = 0;
            // The boundary between narrow and wide is the midpoint of the average narrow and
            // average wide widths. It is the narrow maximum and also the wide minimum.
            min[ix + 2] = ((sizes[ix] << BarcodeBase.ShiftBits) / counts[ix] +
                           (sizes[ix + 2] << BarcodeBase.ShiftBits) / counts[ix + 2]) >> 1;
            max[ix] = min[ix + 2];
            max[ix + 2] = (sizes[ix + 2] * WideMaxFactor + WideMaxPadding) / counts[ix + 2];
        }

        int sumEndex = start;
        for (int j = 0; j <= end; j++)
        {
            int pattern = CodabarPatterns[decodedChars[j]];
            for (int k = 6; k >= 0; k--)
            {
                int category = (k & 1) + (pattern & 1)*2;
                int t = counters[sumEndex + k] << BarcodeBase.ShiftBits;
                if (t < min[category] || t > max[category])
                {
                    return false;
                }
                pattern >>= 1;
            }
            sumEndex += 8;
        }
        return true;
    }

    private bool RecordPattern(RenderContext image)
    {
        counterLength = 0;
        int width = image.myj(0);
        int height = image.myb();
        if (width >= height)
        {
            return false;
        }
        bool value = true;
        int valueFreq = 0;

        for (; width < height; width++)
        {
            if (image[width] != value)
            {
                valueFreq++;
            }
            else
            {
                AddCounter(valueFreq);
                valueFreq = 1;
                value = !value;
            }
        }
        AddCounter(valueFreq);
        return true;
    }

    /// <summary>
    /// The array doubles once it is full, so the next write always has room.
    /// </summary>
    private void AddCounter(int valueFreq)
    {
        counters[counterLength] = valueFreq;
        counterLength++;
        // If we need to extend the array, do so.
        if (counterLength >= counters.Length)
        {
            int[] tsp = new int[counterLength*2];
            Array.Copy(counters, 0, tsp, 0, counterLength);
            counters = tsp;
        }
    }

    /// <summary>
    /// Only odd indexes are scanned, because a character starts on a bar. The first A to D
    /// character whose preceding space is at least half its width is accepted. Index 1 is accepted
    /// without that check.
    /// </summary>
    private int FindStartPattern()
    {
        for (int i = 1; i < counterLength; i += 2)
        {
            int finalWidthResult = ToNarrowWidePattern(i);
            if (finalWidthResult != -1 && Contains(StartEndChars, CodabarCharset[finalWidthResult]))
            {
                //The space before the pattern must be at least half as wide as the pattern itself
                int j = 0;
                for (int k = i; k < i + 7; k++)
                {
                    j += counters[k];
                }
                if (i == 1 || counters[i - 1] >= j/2)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    internal static bool Contains(char[] chars, char c)
    {
        if (chars != null)
        {
            foreach (char cc in chars)
                if (cc == c) return true;
        }
        return false;
    }

    private int ToNarrowWidePattern(int start)
    {
        int end = start + 7;
        // A character needs the 7 counters start to start+6 plus one more after them.
        if (end >= counterLength)
        {
            return -1;
        }

        int[] symbol_character = counters;
        //first, find the min and max size of the bars
        int firstMax = 0;
        int firstMin = Int32.MaxValue;

        // Bars and spaces are thresholded separately, each at the midpoint of its own min and max.
        // For example, bars 2, 2, 5, 2 give a threshold of 3, so only 5 is wide.
        for (int j = start; j < end; j += 2)
        {
            int temp_sizeee = symbol_character[j];
            if (temp_sizeee < firstMin)
            {
                firstMin = temp_sizeee;
            }
            if (temp_sizeee > firstMax)
            {
                firstMax = temp_sizeee;
            }
        }

        //then find the middle size of the bars
        int firstAvg = (firstMin + firstMax)/2;

        //then find the min and max size of the spaces
        int secondMax = 0, secondMin = Int32.MaxValue;

        for (int j = start + 1; j < end; j += 2)
        {
            int temp_sizeeee = symbol_character[j];
            if (temp_sizeeee < secondMin)
            {
                secondMin = temp_sizeeee;
            }
            if (temp_sizeeee > secondMax)
            {
                secondMax = temp_sizeeee;
            }
        }

        //then find the middle size of the spaces
        int secondAvg = (secondMin + secondMax)/2;

        //mark every element wider than its average as wide
        int bit = 128;
        int finalEndBits = 0;
        for (int i = 0; i < 7; i++)
        {
            int avgTestSize = ((i & 1) == 0) ? firstAvg : secondAvg;
            bit >>= 1;
            if (symbol_character[start + i] > avgTestSize)
            {
                finalEndBits |= bit;
            }
        }

        //match up the finalized bits to the known patterns, to see which character it matches.
        for (int i = 0; i < CodabarPatterns.Length; i++)
        {
            if (CodabarPatterns[i] == finalEndBits)
            {
                return i;
            }
        }
        return -1;
    }
}
