using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cyledex.Barcodes.Zxing;

/// <summary>Base class for writers that render one-dimensional barcodes.</summary>
internal abstract class ContentBase : IBarcodeMarginsWriter
{
    /// <summary>
    /// Needs one or more digits, optionally followed by one whitespace character, a non-whitespace
    /// character and any rest: "12345 abc" passes, "12345 " and "" fail.
    /// </summary>
    private static readonly Regex NumericAndOptionalCheckText = new Regex("^[0-9]*[0-9](\\s\\S.*)?$");
    /// <summary>
    /// Quiet zone in modules added on each side, unless a MARGIN hint overrides it.
    /// </summary>
    private int _margin = 10;

    /// <summary>
    /// Returns the barcode formats this writer can encode, or null when any format is accepted.
    /// </summary>
    protected abstract IList<BarcodeFormat> SupportedFormats();

    /// <summary>
    /// Encodes the contents as a row of bars.
    /// </summary>
    /// <param name="contents">The contents to encode.</param>
    /// <returns>The bars, true for a dark module.</returns>
    public abstract bool[] Encode(string contents);

    /// <summary>
    /// Encodes the contents as a row of bars using the supplied hints.
    /// </summary>
    /// <param name="contents">The contents to encode.</param>
    /// <param name="hints">Additional parameters to supply to the encoder.</param>
    /// <returns>The bars, true for a dark module.</returns>
    public virtual bool[] Encode(string contents, IDictionary<EncodeHintType, object> hints)
    {
        // The default ignores hints; writers that use them override this overload.
        return Encode(contents);
    }

    #region Writer Members

    /// <summary>
    /// Encode the contents following specified format.
    /// {@code width} and {@code height} are required size. This method may return bigger size
    /// when specified size is too small. The user can set both {@code width} and
    /// {@code height} to zero to get minimum size barcode.
    /// </summary>
    /// <param name="contents">The contents to encode in the barcode.</param>
    /// <param name="format">The barcode format to generate.</param>
    /// <param name="width">The preferred width in pixels.</param>
    /// <param name="height">The preferred height in pixels.</param>
    /// <param name="hints">Additional parameters to supply to the encoder.</param>
    /// <returns></returns>
    public virtual TextStyle Encode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, object> hints)
    {
        // Null and empty contents are rejected before any encoding.
        if (String.IsNullOrEmpty(contents))
        {
            throw new ArgumentException("Found empty contents");
        }

        // Zero is allowed and yields the minimum-size barcode; only negative sizes fail.
        if (width < 0 || height < 0)
        {
            throw new ArgumentException("Negative size is not allowed. Input: "
              + width.ToString() + 'x' + height.ToString());
        }

        var supportedWriteFormats = SupportedFormats();
        // A null list from SupportedFormats means every format is accepted.
        if (supportedWriteFormats != null && !supportedWriteFormats.Contains(format))
        {
            throw new ArgumentException("Can only encode " + String.Join(", ", supportedWriteFormats)
              + ", but got " + format.ToString());
        }

        var sidesMargin = GetQuietZone();
        bool noPadding = false;

        if (hints != null)
        {
            var hintedMargin = hints.ContainsKey(EncodeHintType.MARGIN) ? hints[EncodeHintType.MARGIN] : null;
            if (hintedMargin != null)
            {
                // Convert.ToInt32 accepts a boxed number or a numeric string; other text throws
                // FormatException.
                sidesMargin = Convert.ToInt32(hintedMargin);
            }

            var noPad = hints.ContainsKey(EncodeHintType.NO_PADDING) ? hints[EncodeHintType.NO_PADDING] : null;
            if (noPad != null)
            {
                // The hint is read through its string form; text that bool.TryParse rejects leaves
                // noPadding false.
                bool.TryParse(noPad.ToString(), out noPadding);
            }
        }

        var code = Encode(contents, hints);
        return RenderResult(code, width, height, sidesMargin, noPadding);
    }

    /// <summary>
    /// Encode the contents following specified format.
    /// {@code width} and {@code height} are required size. This method may return bigger size.
    /// </summary>
    /// <param name="contents">The contents to encode in the barcode.</param>
    /// <param name="format">The barcode format to generate.</param>
    /// <param name="width">The preferred width in pixels.</param>
    /// <param name="height">The preferred height in pixels.</param>
    /// <returns></returns>
    public TextStyle Encode(string contents, BarcodeFormat format, int width, int height)
    {
        return Encode(contents, format, width, height, null);
    }

    #endregion

    /// <summary>
    /// Example: 95 modules, margin 10, width 300 gives fullWidth 115, multiple 2 and leftPadding
    /// (300 - 190) / 2 = 55, centring the bars. With noPadding the width becomes 230 and
    /// leftPadding 20. A width below fullWidth grows to fullWidth with multiple 1, and height 0
    /// becomes 1.
    /// </summary>
    private static TextStyle RenderResult(bool[] code, int width, int height, int sidesMargin, bool noPadding)
    {
        int inputWidth = code.Length;
        int fullWidth = inputWidth + sidesMargin * 2;
        int outputWidth = Math.Max(width, fullWidth);
        int outputHeight = Math.Max(1, height);
        int multiple = outputWidth / fullWidth;
        int leftPadding = (outputWidth - inputWidth * multiple) / 2;

        if (noPadding)
        {
            outputWidth = fullWidth * multiple;
            leftPadding = sidesMargin * multiple;
        }

        var output = new TextStyle(outputWidth, outputHeight);
        for (int inputX = 0, outputX = leftPadding; inputX < inputWidth; inputX++, outputX += multiple)
        {
            if (code[inputX])
            {
                // Each dark module becomes a block multiple pixels wide and full height; light
                // modules stay unset.
                output.SetRegion(outputX, 0, multiple, outputHeight);
            }
        }
        return output;
    }

    /// <summary>
    /// Gets the default margin added on each side of the barcode.
    /// </summary>
    /// <returns>The default margin in modules.</returns>
    public int GetQuietZone()
    {
        return _margin;
    }

    internal void SetQuietZone(int value)
    {
        _margin = value;
    }

    /// <summary>
    /// Appends a modulo 10 check digit, computed with weights 3 and 1 from the right, to the contents.
    /// </summary>
    /// <param name="contents">The digits to extend.</param>
    /// <returns>The contents followed by the check digit.</returns>
    public static string AppendCheckDigit(string contents)
    {
        int odd = 0;
        int even = 0;
        for (int i = contents.Length - 1; i >= 0; i -= 2)
        {
            odd += contents[i] - '0';
            if (i >= 1)
                even += contents[i - 1] - '0';
        }
        return contents + ((10 - ((odd * 3 + even) % 10)) % 10).ToString();
    }

    protected static void ValidateInput(string contents)
    {
        Match match = NumericAndOptionalCheckText.Match(contents);
        if (!match.Success)
        {
            throw new ArgumentException("Input should only contain digits 0-9, blank character, and an optional check text");
        }
    }

    /// <summary>
    /// Appends the pattern to the result array.
    /// </summary>
    /// <returns>Number of elements added.</returns>
    protected static int WriteRuns(bool[] target, int pos, int[] pattern, bool startColor)
    {
        bool color = startColor;
        int numAdded = 0;

        foreach (int widthToAdd in pattern)
        {
            for (int j = 0; j < widthToAdd; j++)
            {
                target[pos++] = color;
            }
            numAdded += widthToAdd;
            color = !color;
        }

        return numAdded;
    }
}
