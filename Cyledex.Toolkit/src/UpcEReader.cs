/*
 * Decodes the six data digits of a UPC-E row and rebuilds the number-system and check digits from
 * the pattern of which digits used G encodings. DecodeRow reads digits from startRange[1], and
 * DetermineCheckDigit turns the collected bits into the leading and trailing digits. ExpandUpcE
 * rewrites the text as 12-digit UPC-A for the base validation.
 */
using System.Text;

internal sealed class UpcEReader : BarcodeReaderBase
{
    private readonly int[] decodeMiddleCounters;

    public UpcEReader() : base()
    {
        decodeMiddleCounters = new int[4];
    }

    private static readonly int[] StartEndPattern = new int[]{1, 1, 1, 1, 1, 1};
    internal static readonly int[][] CheckDigitEncodings = new int[][]
    {
        new [] { 0x38, 0x34, 0x32, 0x31, 0x2C, 0x26, 0x23, 0x2A, 0x29, 0x25 },
        new [] { 0x07, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A }
    };

    protected internal override int DecodeRow(RenderContext binarizer, int[] startRange, StringBuilder result)
    {
        int[] counters = this.decodeMiddleCounters;
        counters[0] = 0;
        counters[1] = 0;
        counters[2] = 0;
        counters[3] = 0;

        int end = binarizer.Width;
        int rowOffset = startRange[1];

        int lgPatternFound = 0;

        for (int x = 0; x < 6 && rowOffset < end; x++) {
            int bestMatch;
            if (!DecodeDigit(binarizer, counters, rowOffset, L_AND_G_PATTERNS, out bestMatch))
                return -1;

            // Match values of 10 or more are the G forms of digits 0 to 9, so the digit written is
            // bestMatch % 10.
            result.Append((char) ('0' + bestMatch % 10));
            
            for (int index = 0; index < counters.Length; index++) {
                rowOffset += counters[index];
            }
            if (bestMatch >= 10) {
                // Bit 5 - x marks digit x, so G patterns on the first three digits give 0x20 |
                // 0x10 | 0x08 = 0x38.
                lgPatternFound |= 1 << (5 - x);
            }
        }

        if (!DetermineCheckDigit(result, lgPatternFound))
            return -1;

        return rowOffset;
    }

    protected override int[] GetGuardPattern(RenderContext binarizer, int endStart)
    {
        return FindGuardPattern(binarizer, endStart, true, StartEndPattern);
    }

    protected override bool ValidateUpcEText(string s)
    {
        return base.ValidateUpcEText(ExpandUpcE(s));
    }

    private static bool DetermineCheckDigit(StringBuilder result, int lgPatternFound)
    {
        for (int d = 0; d <= 1; d++) {
            for (int i = 0; i < 10; i++) {
                // Row d gives the number-system digit and column i the check digit; 0x38 matches
                // row 0, column 0, so '0' is prepended and '0' appended.
                if (lgPatternFound == CheckDigitEncodings[d][i]) {
                    result.Insert(0, (char) ('0' + d));
                    result.Append((char) ('0' + i));
                    return true;
                }
            }
        }
        return false;
    }

    internal override BarcodeFormat Symbology
    {
        get
        {
            return BarcodeFormat.UPC_E;
        }
    }

    public static string ExpandUpcE(string upce)
    {
        string upceContent = upce.Substring(1, 6);

        StringBuilder result = new StringBuilder(12);
        result.Append(upce[0]);
        char lastChar = upceContent[5];
        switch (lastChar) {
            case '0':
            case '1':
            case '2':
                // For content "123452" this builds "0" + "12" + "2" + "0000" + "345", that is
                // "01220000345", before the check digit.
                result.Append(upceContent, 0, 2);
                result.Append(lastChar);
                result.Append("0000");
                result.Append(upceContent, 2, 3);
                break;
            case '3':
                result.Append(upceContent, 0, 3);
                result.Append("00000");
                result.Append(upceContent, 3, 2);
                break;
            case '4':
                result.Append(upceContent, 0, 4);
                result.Append("00000");
                result.Append(upceContent[4]);
                break;
            // A last digit from 5 to 9 stays last: "0" with content "123456" gives "0" + "12345" +
            // "0000" + "6".
            default:
                result.Append(upceContent, 0, 5);
                result.Append("0000");
                result.Append(lastChar);
                break;
        }
        // The eighth character, the check digit, is copied only when it is present.
        if (upce.Length >= 8) {
            result.Append(upce[7]);
        }
        return result.ToString();
    }
}
