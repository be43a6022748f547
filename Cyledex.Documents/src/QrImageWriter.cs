/*
 * Turns text into a QR Code image. The public entry point checks its arguments and reads the
 * error-correction and margin hints. It then has QrEncoder build the symbol and renderResult scale
 * the module grid into a PixelMatrix. Each module becomes a square block of pixels, and the symbol
 * is centred in the output.
 */
using Cyledex.Barcodes;
using System;
using System.Collections.Generic;

///<summary>This implementation can produce a QR Code symbol (ISO/IEC 18004) only.</summary>
internal sealed class QrImageWriter : IBarcodeWriter
{

    ///<summary>Initializes a new instance of the QrImageWriter class.</summary>
    public QrImageWriter() { }


    /// <inheritdoc/>
    public PixelMatrix WriteBarcode(string contents, BarcodeFormat format, int width, int height)
    {
        return WriteBarcode(contents, format, width, height, null);
    }


    /// <inheritdoc/>
    public PixelMatrix WriteBarcode(string contents, BarcodeFormat format, int width, int height, IDictionary<EncodeHintType, object> hints)
    {

        // Validation runs before any encoding, so bad input never reaches QrEncoder.
        if (string.IsNullOrEmpty(contents))
        {
            throw new ArgumentException("Content cannot be null or empty.");
        }
        if (format != BarcodeFormat.QR_CODE)
        {
            throw new ArgumentException("Can only encode QR_CODE, but got " + format);
        }
        if (width < 0 || height < 0)
        {
            throw new ArgumentException("Negative size is not allowed. Input: " + width + 'x' + height);
        }

        // Used when hints is null or has no error-correction entry; the margin defaults to no
        // quiet zone.
        ErrorCorrectionLevel ecLevel = ErrorCorrectionLevel.chi;
        int quietZone = 0;
        if (hints != null)
        {
            // A value stored under this key that is not an ErrorCorrectionLevel makes the cast
            // throw.
            ErrorCorrectionLevel requestedECLevel = hints.ContainsKey(EncodeHintType.ERROR_CORRECTION) ? (ErrorCorrectionLevel)hints[EncodeHintType.ERROR_CORRECTION] : null;
            if (requestedECLevel != null)
            {
                ecLevel = requestedECLevel;
            }

            int? quietZoneInt = hints.ContainsKey(EncodeHintType.MARGIN) ? (int?)hints[EncodeHintType.MARGIN] : null;
            if (quietZoneInt != null)
            {
                quietZone = (int)quietZoneInt;
            }
        }

        // The whole hints dictionary is passed on, so the encoder may read other keys too.
        QrCode code = QrEncoder.luj(contents, ecLevel, hints);
        return renderResult(code, width, height, quietZone);
    }


    private static PixelMatrix renderResult(QrCode code, int width, int height, int quietZone)
    {
        ModuleMatrix input = code.hpw();
        if (input == null)
        {
            throw new InvalidOperationException();
        }
        int inputWidth = input.lhx();
        int inputHeight = input.lhw();
        // The quiet zone is added on both sides. For example, 21 modules with margin 4 gives 29.
        int qrWidth = inputWidth + (quietZone << 1);
        int qrHeight = inputHeight + (quietZone << 1);
        // In compact vector mode the requested size is ignored and the output is exactly one pixel
        // per module.
        int outputWidth = BarcodeBuilder.IsCompactVectorRenderMode? qrWidth: Math.Max(width, qrWidth);
        int outputHeight = BarcodeBuilder.IsCompactVectorRenderMode ? qrHeight : Math.Max(height, qrHeight);

        // The scale is a whole number and at least 1, because the output is never smaller than the
        // symbol. For example, a width and height of 100 with qrWidth 29 gives 3.
        int multiple = Math.Min(outputWidth / qrWidth, outputHeight / qrHeight);
        // Padding includes both the quiet zone and the extra white pixels to accommodate the requested
        // dimensions.
        int leftPadding = (outputWidth - (inputWidth * multiple)) / 2;
        // Continuing the example, the left padding is (100 − 21×3) / 2 = 18, which covers the
        // quiet zone as well.
        int topPadding = (outputHeight - (inputHeight * multiple)) / 2;

        PixelMatrix output = new PixelMatrix(outputWidth, outputHeight);

        for (int inputY = 0, outputY = topPadding; inputY < inputHeight; inputY++, outputY += multiple)
        {
            // Write the contents of this row of the barcode
            for (int inputX = 0, outputX = leftPadding; inputX < inputWidth; inputX++, outputX += multiple)
            {
                // Only modules equal to 1 are drawn, so everything else stays as the background.
                if (input[inputX, inputY] == 1)
                {
                    // The module's block starts at its top-left output pixel and spans multiple
                    // pixels in each direction.
                    output.sft(outputX, outputY, multiple, multiple);
                }
            }
        }
        return output;
    }
}
