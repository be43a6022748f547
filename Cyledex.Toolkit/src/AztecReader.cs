/*
 * Decodes an Aztec symbol from a binarized image. It gets the black matrix, runs the detector with
 * false, and decodes the region it finds. If that finds nothing or does not decode, it detects
 * again with true and decodes that region. On success it passes the detected points to an optional
 * callback hint and builds a result with text, raw bytes, bit count and points, plus metadata. It
 * returns null when there is no matrix, no detection on the second pass, or no decode.
 */
using System.Collections.Generic;
using Cyledex.Barcodes.Zxing;

internal sealed class AztecReader : IBarcodeDecoder
{
	public AztecReader()
	{
	}

	public BarcodeResult2 Decode(BinaryBitmap image)
	{
		// Passes no hints, so no point callback can fire on this path.
		return Decode(image, null);
	}

	public BarcodeResult2 Decode(BinaryBitmap image, IDictionary<DecodeHintType, object> hints)
	{
		TextStyle matrix = image.GetBlackMatrix();
		if (matrix == null)
		{
			return null;
		}

		BarcodeDetector detector = new BarcodeDetector(matrix);
		GridPoint[] points = null;
		BarcodeResult decoderResult = null;
		int errorsCorrected = 0;

		RegionResult detectorResult = detector.Detect(false);
		if (detectorResult != null)
		{
			points = detectorResult.GetPoints();
			errorsCorrected = detectorResult.Offset();
			decoderResult = new AztecDecoder().Decode(detectorResult);
		}
		// A null here covers both cases: the first pass found no region, or it found one that did
		// not decode.
		if (decoderResult == null)
		{
			detectorResult = detector.Detect(true);
			if (detectorResult == null)
			{
				return null;
			}
			// These overwrite the first pass's points and offset, so the callback and the metadata
			// describe only the region that decoded.
			points = detectorResult.GetPoints();
			errorsCorrected = detectorResult.Offset();
			decoderResult = new AztecDecoder().Decode(detectorResult);
			if (decoderResult == null)
			{
				return null;
			}
		}

		// The callback runs only after a successful decode, once for each detected point, in array
		// order.
		if (hints != null && hints.ContainsKey(DecodeHintType.NEED_RESULT_POINT_CALLBACK))
		{
			ItemHandler callback = (ItemHandler)hints[DecodeHintType.NEED_RESULT_POINT_CALLBACK];
			if (callback != null)
			{
				foreach (GridPoint point in points)
				{
					callback.Invoke(point);
				}
			}
		}

		BarcodeResult2 result = new BarcodeResult2(decoderResult.GetText(), decoderResult.GetRawBytes(), decoderResult.GetNumBits(), points, BarcodeFormat.AZTEC);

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
		// The reported count adds the detector's Offset to the decoder's count, e.g. 2 + 3 gives
		// 5.
		errorsCorrected += decoderResult.GetErrorsCorrected();
		result.PutMetadata(ResultMetadataType.ERRORS_CORRECTED, errorsCorrected);
		result.PutMetadata(ResultMetadataType.AZTEC_EXTRA_METADATA, new StateSnapshot(detectorResult.IsMirrored(), detectorResult.Dimension(), detectorResult.Penalty()));
		// The identifier is a fixed resource prefix followed by the decoder's modifier converted
		// to text.
		result.PutMetadata(ResultMetadataType.SYMBOLOGY_IDENTIFIER, ResourceStrings2.GetString(1197405677) + decoderResult.GetSymbologyModifier().ToString());
		return result;
	}

	public void Reset()
	{
	}
}
