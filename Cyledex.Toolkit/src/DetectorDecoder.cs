/*
 * Runs MultiPatternFinder over the image held by the base detector and turns each candidate into a
 * result through ProcessPatternInfo, dropping those that come back null.
 */
using System.Collections.Generic;

using Cyledex.Barcodes.Zxing;

internal sealed class DetectorDecoder : CodeDetector
{
	private static readonly DetectionResult[] EMPTY_DETECTOR_RESULTS = new DetectionResult[0];

	public DetectorDecoder(TextStyle image)
		: base(image)
	{
	}

	public DetectionResult[] DecodeAll(IDictionary<DecodeHintType, object> hints)
	{
		TextStyle image = GetImage();
		// The callback is taken only when hints is non-null and has the key; otherwise the finder
		// gets null.
		ItemHandler resultPointCallback = hints == null || !hints.ContainsKey(DecodeHintType.NEED_RESULT_POINT_CALLBACK)
			? null
			: (ItemHandler)hints[DecodeHintType.NEED_RESULT_POINT_CALLBACK];
		MultiPatternFinder finder = new MultiPatternFinder(image, resultPointCallback);
		TripleHolder[] infos = finder.FindMulti(hints);

		if (infos.Length == 0)
		{
			// Both this case and the all-null case below return the same shared empty array rather
			// than a new one.
			return EMPTY_DETECTOR_RESULTS;
		}

		List<DetectionResult> result = new List<DetectionResult>();
		foreach (TripleHolder info in infos)
		{
			DetectionResult detected = ProcessPatternInfo(info);
			if (detected != null)
			{
				result.Add(detected);
			}
		}
		if (result.Count == 0)
		{
			return EMPTY_DETECTOR_RESULTS;
		}
		return result.ToArray();
	}
}
