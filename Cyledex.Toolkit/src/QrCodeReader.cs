using System;
using System.Collections.Generic;

using Cyledex.Barcodes.Zxing;

/// <summary>
/// Reads one QR code. It returns null, rather than throwing, when the bitmap is missing, nothing is
/// detected or decoding fails.
/// </summary>
internal class QrCodeReader : IBarcodeDecoder
{
	private static readonly GridPoint[] NO_POINTS = new GridPoint[0];

	private readonly QrDecoder decoder = new QrDecoder();

	protected QrDecoder GetDecoder()
	{
		return decoder;
	}

	public BarcodeResult2 Decode(BinaryBitmap image)
	{
		return Decode(image, null);
	}

	public BarcodeResult2 Decode(BinaryBitmap image, IDictionary<DecodeHintType, object> hints)
	{
		if (image == null || image.GetBlackMatrix() == null)
		{
			return null;
		}

		BarcodeResult decoderResult;
		GridPoint[] points;
		// Only the presence of the PURE_BARCODE key matters, not its value. In this path no result
		// points are reported.
		if (hints != null && hints.ContainsKey(DecodeHintType.PURE_BARCODE))
		{
			TextStyle bits = extractPureBits(image.GetBlackMatrix());
			if (bits == null)
			{
				return null;
			}
			decoderResult = decoder.Decode(bits, hints);
			points = NO_POINTS;
		}
		else
		{
			DetectionResult detectorResult = new CodeDetector(image.GetBlackMatrix()).Detect(hints);
			if (detectorResult == null)
			{
				return null;
			}
			decoderResult = decoder.Decode(detectorResult.GetBits(), hints);
			points = detectorResult.GetPoints();
		}
		if (decoderResult == null)
		{
			return null;
		}

		SwapRule other = decoderResult.GetOther() as SwapRule;
		// Points are reordered only when the decoder marks the swap as enabled.
		if (other != null && other.IsSwapEnabled())
		{
			other.SwapFirstAndThird(points);
		}

		var result = new BarcodeResult2(decoderResult.GetText(), decoderResult.GetRawBytes(), points, BarcodeFormat.QR_CODE);
		if (other != null)
		{
			// MIRRORED is set whenever SwapRule data is present, even if no swap took place.
			result.PutMetadata(ResultMetadataType.MIRRORED, other.GetThreshold());
		}
		IList<byte[]> byteSegments = decoderResult.GetByteSegments();
		if (byteSegments != null)
		{
			result.PutMetadata(ResultMetadataType.BYTE_SEGMENTS, byteSegments);
		}
		string ecLevel = decoderResult.GetECLevel();
		if (ecLevel != null)
		{
			result.PutMetadata(ResultMetadataType.ERROR_CORRECTION_LEVEL, ecLevel);
		}
		if (decoderResult.HasStructuredAppend())
		{
			result.PutMetadata(ResultMetadataType.STRUCTURED_APPEND_SEQUENCE, decoderResult.GetStructuredAppendSequenceNumber());
			result.PutMetadata(ResultMetadataType.STRUCTURED_APPEND_PARITY, decoderResult.GetStructuredAppendParity());
		}
		result.PutMetadata(ResultMetadataType.ERRORS_CORRECTED, decoderResult.GetErrorsCorrected());
		result.PutMetadata(ResultMetadataType.SYMBOLOGY_IDENTIFIER, ResourceStrings2.GetString(1197394330) + decoderResult.GetSymbologyModifier().ToString());
		return result;
	}

	/// <summary>
	/// The reader keeps no per-call state, so there is nothing to reset.
	/// </summary>
	public void Reset()
	{
	}

	/// <summary>
	/// Expects the bitmap to hold only the symbol, axis-aligned. The bounding box comes from the
	/// first and last on bits.
	/// </summary>
	private static TextStyle extractPureBits(TextStyle image)
	{
		int[] leftTopBlack = image.getTopLeftOnBit();
		int[] rightBottomBlack = image.getBottomRightOnBit();
		if (leftTopBlack == null || rightBottomBlack == null)
		{
			return null;
		}

		float moduleSize;
		if (!tryGetModuleSize(leftTopBlack, image, out moduleSize))
		{
			return null;
		}

		int top = leftTopBlack[1];
		int bottom = rightBottomBlack[1];
		int left = leftTopBlack[0];
		int right = rightBottomBlack[0];
		if (left >= right || top >= bottom)
		{
			return null;
		}

		// For example, with top 10, bottom 110, left 10 and right 105, right is moved to 110.
		if (bottom - top != right - left)
		{
			// Special case, where the QR code is absent a few trailing pixels. We measure
			// the moduleSize relative to an edge that is complete, then use
			// this size to find the bottom right of the QR code
			right = left + (bottom - top);
			if (right >= image.GetWidth())
			{
				// Abort if that would not fit in the image
				return null;
			}
		}

		// For example, a span of 101 px with a module size of 4.04 gives 25 modules.
		int matrixWidth = (int)Math.Round((right - left + 1) / moduleSize);
		int matrixHeight = (int)Math.Round((bottom - top + 1) / moduleSize);
		if (matrixWidth <= 0 || matrixHeight <= 0)
		{
			return null;
		}
		if (matrixHeight != matrixWidth)
		{
			return null;
		}


		// Push in the "border" by half the module width so that we start
		// sampling in the middle of the module. Just in case the image
		// is a little off, this will help recover.
		int nudge = (int)(moduleSize / 2.0f);
		top += nudge;
		left += nudge;

		// But careful that this does not sample off the edge
		int nudgedTooFarRight = left + (int)((matrixWidth - 1) * moduleSize) - right;
		if (nudgedTooFarRight > 0)
		{
			if (nudgedTooFarRight > nudge)
			{
				// Neither way fits; abort
				return null;
			}
			left -= nudgedTooFarRight;
		}

		// See logic above
		int nudgedTooFarDown = top + (int)((matrixHeight - 1) * moduleSize) - bottom;
		if (nudgedTooFarDown > 0)
		{
			if (nudgedTooFarDown > nudge)
			{
				// Neither way fits; abort
				return null;
			}
			top -= nudgedTooFarDown;
		}

		// Now just read off the bits
		TextStyle bits = new TextStyle(matrixWidth, matrixHeight);
		for (int y = 0; y < matrixHeight; y++)
		{
			int iOffset = top + (int)(y * moduleSize);
			for (int x = 0; x < matrixWidth; x++)
			{
				if (image[left + (int)(x * moduleSize), iOffset])
				{
					bits[x, y] = true;
				}
			}
		}
		return bits;
	}

	/// <summary>
	/// Walks the diagonal from the top-left black pixel until the fifth colour change, which spans
	/// 7 modules. For example, 28 px gives a module size of 4.0.
	/// </summary>
	private static bool tryGetModuleSize(int[] leftTopBlack, TextStyle image, out float moduleSize)
	{
		int height = image.GetHeight();
		int width = image.GetWidth();
		int x = leftTopBlack[0];
		int y = leftTopBlack[1];
		bool inBlack = true;
		int transitions = 0;
		while (x < width && y < height)
		{
			if (inBlack != image[x, y])
			{
				if (++transitions == 5)
				{
					break;
				}
				inBlack = !inBlack;
			}
			x++;
			y++;
		}
		// Reaching the image edge before the fifth change means no module size can be measured.
		if (x == width || y == height)
		{
			moduleSize = 0.0f;
			return false;
		}

		moduleSize = (x - leftTopBlack[0]) / 7.0f;
		return true;
	}
}
