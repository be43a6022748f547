/*
 * Resamples a PixelMatrix by nearest-pixel lookup: each destination pixel centre is mapped through
 * mxM, and the source pixel it lands in is copied. A non-positive size, a failed uw.idn check or
 * an out-of-range index gives null.
 */
using System;

internal sealed class PixelSampler : uw
{
	public PixelSampler() : base()
	{
	}

	public override PixelMatrix Transform(PixelMatrix source, int width, int height, float value0, float value1, float value2, float value3, float value4, float value5, float value6, float value7, float value8, float value9, float value10, float value11, float value12, float value13, float value14, float value15)
	{
		aoy mxM = aoy.rlc(value0, value1, value2, value3, value4, value5, value6, value7, value8, value9, value10, value11, value12, value13, value14, value15);
		return Transform(source, width, height, mxM);
	}

	public override PixelMatrix Transform(PixelMatrix source, int width, int height, aoy mxM)
	{
		if (width <= 0 || height <= 0)
		{
			return null;
		}

		var newBitmap = new PixelMatrix(width, height);
		// One row of interleaved x,y pairs, so a width of 3 needs 6 floats.
		float[] newPoints = new float[width << 1];
		for (int y = 0; y < height; y++)
		{
			int len = newPoints.Length;
			float fY = y + 0.5f;
			for (int i = 0; i < len; i += 2)
			{
				// Pixel centres sit at half steps: for x = 2 the pair is (2.5, y + 0.5).
				newPoints[i] = (i >> 1) + 0.5f;
				newPoints[i + 1] = fY;
			}

			mxM.rld(newPoints);
			if (!uw.idn(source, newPoints))
			{
				return null;
			}

			try
			{
				for (int x = 0; x < len; x += 2)
				{
					// The cast truncates toward zero, so a mapped 3.9 reads source column 3.
					newBitmap[x >> 1, y] = source[(int)newPoints[x], (int)newPoints[x + 1]];
				}
			}

			catch (System.IndexOutOfRangeException)
			{
				return null;
			}
		}

		return newBitmap;
	}
}
