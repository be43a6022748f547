/*
 * Finds a square bull's-eye symbol in a binary image, reads its orientation and parameter bits,
 * and samples its module grid. Detect runs the steps in a fixed order. FindMatrixCenter estimates
 * the center, and FindBullsEyeCorners walks outward across rings of alternating color to count
 * them. ExtractParameters then reads the ring's border bits to fix the rotation and decode the
 * layer and block counts, which SampleMatrix and GetMatrixCornerPoints use. The private fields are
 * written by earlier steps and read by later ones, so the steps depend on this order and an
 * instance keeps the state of its last call.
 */
using System;

internal sealed class BarcodeDetector
{
	/// <summary>
	/// Four 12-bit orientation patterns, one per starting side. GetRotation accepts the first
	/// pattern that differs from the sampled corner bits in at most two bits, and that pattern's
	/// index becomes _offset.
	/// </summary>
	private static readonly int[] ExpectedCornerBits = new int[] { 3808, 476, 2107, 1799 };

	private readonly TextStyle _image;

	/// <summary>
	/// Set by FindBullsEyeCorners: true when five rings were counted, false when seven.
	/// </summary>
	private bool _compact;
	/// <summary>
	/// Decoded in ExtractParameters and zero until then. GetDimension is built from _layerCount, so
	/// it is only meaningful after decoding.
	/// </summary>
	private int _layerCount;
	private int _dataBlockCount;
	/// <summary>
	/// Number of color changes walked from the center, which must end at 5 or 7. Each side is
	/// sampled over 2 * _ringCount modules.
	/// </summary>
	private int _ringCount;
	/// <summary>
	/// Rotation index 0..3 from GetRotation. Sides and corners are read starting at this index.
	/// </summary>
	private int _offset;

	public BarcodeDetector(TextStyle image)
	{
		_image = image;
	}

	public RegionResult Detect()
	{
		return Detect(false);
	}

	/// <summary>
	/// Returns null as soon as any step fails. With horizontalFlip, corners 0 and 2 swap before the
	/// rotation is read, which reverses the winding of the four corners.
	/// </summary>
	public RegionResult Detect(bool horizontalFlip)
	{
		var center = FindMatrixCenter();
		if (center == null)
		{
			return null;
		}

		var rawCorners = FindBullsEyeCorners(center);
		if (rawCorners == null)
		{
			return null;
		}

		if (horizontalFlip)
		{
			var tmp = rawCorners[0];
			rawCorners[0] = rawCorners[2];
			rawCorners[2] = tmp;
		}

		var errorCount = 0;
		if (!ExtractParameters(rawCorners, out errorCount))
		{
			return null;
		}

		// The corner at _offset becomes the top-left and the rest follow around the square, so the
		// grid comes out upright. For example, _offset 3 uses corners 3, 0, 1, 2.
		var bits = SampleMatrix(_image, rawCorners[_offset % 4], rawCorners[(_offset + 1) % 4], rawCorners[(_offset + 2) % 4], rawCorners[(_offset + 3) % 4]);
		if (bits == null)
		{
			return null;
		}

		// These corners are the bull's-eye corners scaled out to the full symbol size, in their
		// unrotated order.
		var corners = GetMatrixCornerPoints(rawCorners);
		if (corners == null)
		{
			return null;
		}

		return new RegionResult(bits, corners, _compact, _dataBlockCount, _layerCount);
	}

	/// <summary>
	/// Fails when a corner rounds outside the image, no rotation matches, or the parameter message
	/// cannot be corrected. With five rings, each side is read as 10 bits; with seven, as 14.
	/// </summary>
	private bool ExtractParameters(global::GridPoint[] rawCorners, out int errorCount)
	{
		errorCount = 0;
		if (!IsValid(rawCorners[0]) || !IsValid(rawCorners[1]) || !IsValid(rawCorners[2]) || !IsValid(rawCorners[3]))
		{
			return false;
		}

		var length = 2 * _ringCount;
		var sides = new int[4]
		{
			SampleLine(rawCorners[0], rawCorners[1], length),
			SampleLine(rawCorners[1], rawCorners[2], length),
			SampleLine(rawCorners[2], rawCorners[3], length),
			SampleLine(rawCorners[3], rawCorners[0], length)
		};
		_offset = GetRotation(sides, length);

		if (_offset < 0)
		{
			return false;
		}

		long parameterData = 0;

		// Sides are packed starting at _offset. Compact takes bits 1..7 of each side, giving 28
		// bits in all. Full takes bits 7..11 and 1..5, skipping bit 6, giving 40 bits.
		for (var i = 0; i < 4; ++i)
		{
			var side = sides[(_offset + i) % 4];

			if (_compact)
			{
				parameterData <<= 7;
				parameterData += (side >> 1) & 0x7F;
			}
			else
			{
				parameterData <<= 10;
				parameterData += ((side >> 2) & 0x3E0) + ((side >> 1) & 0x1F);
			}
		}

		var modeMessage = DecodeModeMessage(parameterData, _compact);

		if (modeMessage == null)
		{
			return false;
		}

		var value = modeMessage.GetValue();

		// Compact value 69 (0x45) gives layers 69 >> 6 = 1, plus 1, so 2, and blocks 69 & 0x3F =
		// 5, plus 1, so 6. Full values use an 11-bit block field.
		if (_compact)
		{
			//layers
			_layerCount = (value >> 6) + 1;

			//data blocks
			_dataBlockCount = (value & 0x3F) + 1;
		}
		else
		{
			//layers
			_layerCount = (value >> 11) + 1;

			//data blocks
			_dataBlockCount = (value & 0x7FF) + 1;
		}

		errorCount = modeMessage.GetErrorCount();
		return true;
	}

	/// <summary>
	/// Takes three bits per side: the first two samples and the last one. This builds a 12-bit
	/// number that is then compared against each expected pattern. Returns -1 when no pattern is
	/// within two bits.
	/// </summary>
	private static int GetRotation(int[] sides, int length)
	{
		var cornerBits = 0;

		foreach (var side in sides)
		{
			var corner = ((side >> (length - 2)) << 1) + (side & 0x1);
			cornerBits = (cornerBits << 3) + corner;
		}

		// Rotates the 12 bits right by one, so the last side's final bit moves to the top. For
		// example, 1 becomes 2048.
		cornerBits = ((cornerBits & 0x1) << 11) + (cornerBits >> 1);

		for (var shift = 0; shift < 4; shift++)
		{
			if (ArrayUtil.CountBits(cornerBits ^ ExpectedCornerBits[shift]) <= 2)
			{
				return shift;
			}
		}

		return -1;
	}

	/// <summary>
	/// Splits the packed bits into 4-bit codewords, with the low bits going to the last codeword.
	/// Compact uses 7 codewords (2 data, 5 check) and full uses 10 (4 data, 6 check). After a
	/// successful decode, the data codewords are joined high to low; for example, [4, 5] gives
	/// 0x45.
	/// </summary>
	private static FormatInfo2 DecodeModeMessage(long parameterData, bool compact)
	{
		var numberOfCodewords = compact ? 7 : 10;
		var numberOfDataCodewords = compact ? 2 : 4;
		var numberOfCorrectionCodewords = numberOfCodewords - numberOfDataCodewords;

		var codewords = new int[numberOfCodewords];

		for (var j = numberOfCodewords - 1; j >= 0; --j)
		{
			codewords[j] = (int)parameterData & 0xF;
			parameterData >>= 4;
		}

		var errorCount = 0;

		var decoder = new ReedSolomonDecoder(GfFieldType.AztecParam);

		if (!decoder.Decode(codewords, numberOfCorrectionCodewords, out errorCount))
		{
			return null;
		}

		var result = 0;

		for (var j = 0; j < numberOfDataCodewords; ++j)
		{
			result = (result << 4) + codewords[j];
		}

		return new FormatInfo2(result, errorCount);
	}

	/// <summary>
	/// All four probes start at the center with color true. Each pass moves A toward +x -y, B
	/// toward +x +y, C toward -x +y and D toward -x -y, then flips the color. From the third ring
	/// on, the new D-to-A distance must be about (ringCount + 2) / ringCount times the old one,
	/// within 25%, and the new corners must bound a one-color rectangle. Otherwise the walk stops.
	/// </summary>
	private global::GridPoint[] FindBullsEyeCorners(GridPoint center)
	{
		var pinA = center;
		var pinB = center;
		var pinC = center;
		var pinD = center;
		var color = true;

		_ringCount = 1;
		while (_ringCount < 9)
		{
			var poutA = GetFirstDifferent(pinA, color, 1, -1);
			var poutB = GetFirstDifferent(pinB, color, 1, 1);
			var poutC = GetFirstDifferent(pinC, color, -1, 1);
			var poutD = GetFirstDifferent(pinD, color, -1, -1);

			if (_ringCount > 2)
			{
				var ratio = DistanceBetween(poutD, poutA) * _ringCount / (DistanceBetween(pinD, pinA) * (_ringCount + 2));
				if (ratio < 0.75 || ratio > 1.25 || !IsWhiteOrBlackRectangle(poutA, poutB, poutC, poutD))
				{
					break;
				}
			}

			pinA = poutA;
			pinB = poutB;
			pinC = poutC;
			pinD = poutD;
			color = !color;
			_ringCount++;
		}

		if (_ringCount != 5 && _ringCount != 7)
		{
			return null;
		}

		_compact = _ringCount == 5;

		// The half-pixel offsets move each probe from the center of its last pixel out to its
		// outer edge.
		var cornerA = new global::GridPoint(pinA.GetX() + 0.5f, pinA.GetY() - 0.5f);
		var cornerB = new global::GridPoint(pinB.GetX() + 0.5f, pinB.GetY() + 0.5f);
		var cornerC = new global::GridPoint(pinC.GetX() - 0.5f, pinC.GetY() + 0.5f);
		var cornerD = new global::GridPoint(pinD.GetX() - 0.5f, pinD.GetY() - 0.5f);

		// Scales the square about its center from 2 * ringCount - 3 to 2 * ringCount modules. For
		// five rings this is from 7 to 10.
		return ExpandSquare(new[] { cornerA, cornerB, cornerC, cornerD }, 2 * _ringCount - 3, 2 * _ringCount);
	}

	/// <summary>
	/// Estimates the center in two rounds. The first round uses the locator on the whole image or,
	/// if it finds nothing, walks diagonally over false pixels from 7 pixels off the image center.
	/// The second round repeats this around the averaged first estimate. Returns null only when a
	/// locator cannot be created.
	/// </summary>
	private GridPoint FindMatrixCenter()
	{
		int centerX, centerY;
		global::GridPoint pointA, pointB, pointC, pointD;

		var locator = FinderLocator.Create(_image);
		if (locator == null)
		{
			return null;
		}

		var corners = locator.Detect();
		if (corners != null)
		{
			pointA = corners[0];
			pointB = corners[1];
			pointC = corners[2];
			pointD = corners[3];
		}
		else
		{
			centerX = _image.GetWidth() / 2;
			centerY = _image.GetHeight() / 2;
			pointA = GetFirstDifferent(new GridPoint(centerX + 7, centerY - 7), false, 1, -1).ToPoint();
			pointB = GetFirstDifferent(new GridPoint(centerX + 7, centerY + 7), false, 1, 1).ToPoint();
			pointC = GetFirstDifferent(new GridPoint(centerX - 7, centerY + 7), false, -1, 1).ToPoint();
			pointD = GetFirstDifferent(new GridPoint(centerX - 7, centerY - 7), false, -1, -1).ToPoint();
		}

		centerX = MathUtil.Round((pointA.GetX() + pointD.GetX() + pointB.GetX() + pointC.GetX()) / 4f);
		centerY = MathUtil.Round((pointA.GetY() + pointD.GetY() + pointB.GetY() + pointC.GetY()) / 4f);

		locator = FinderLocator.Create(_image, 15, centerX, centerY);
		if (locator == null)
		{
			return null;
		}

		corners = locator.Detect();
		if (corners != null)
		{
			pointA = corners[0];
			pointB = corners[1];
			pointC = corners[2];
			pointD = corners[3];
		}
		else
		{
			pointA = GetFirstDifferent(new GridPoint(centerX + 7, centerY - 7), false, 1, -1).ToPoint();
			pointB = GetFirstDifferent(new GridPoint(centerX + 7, centerY + 7), false, 1, 1).ToPoint();
			pointC = GetFirstDifferent(new GridPoint(centerX - 7, centerY + 7), false, -1, 1).ToPoint();
			pointD = GetFirstDifferent(new GridPoint(centerX - 7, centerY - 7), false, -1, -1).ToPoint();
		}

		centerX = MathUtil.Round((pointA.GetX() + pointD.GetX() + pointB.GetX() + pointC.GetX()) / 4f);
		centerY = MathUtil.Round((pointA.GetY() + pointD.GetY() + pointB.GetY() + pointC.GetY()) / 4f);

		return new GridPoint(centerX, centerY);
	}

	/// <summary>
	/// Example: compact with 2 layers scales the 10-module bull's-eye square to 4 * 2 + 11 = 19
	/// modules.
	/// </summary>
	private global::GridPoint[] GetMatrixCornerPoints(global::GridPoint[] bullsEyeCorners)
	{
		return ExpandSquare(bullsEyeCorners, 2 * _ringCount, GetDimension());
	}

	/// <summary>
	/// The bull's-eye square spans dimension / 2 ± _ringCount in grid units; with dimension 19 and
	/// five rings, that is 4.5..14.5. The transform built from it is applied to the whole
	/// dimension-by-dimension grid.
	/// </summary>
	private TextStyle SampleMatrix(TextStyle image, global::GridPoint topLeft, global::GridPoint topRight, global::GridPoint bottomRight, global::GridPoint bottomLeft)
	{
		var sampler = PerspectiveTransformBuilder.GetInstance();
		var dimension = GetDimension();
		var low = dimension / 2f - _ringCount;
		var high = dimension / 2f + _ringCount;

		return sampler.SampleGrid(image, dimension, dimension,
			low, low, high, low, high, high, low, high,
			topLeft.GetX(), topLeft.GetY(),
			topRight.GetX(), topRight.GetY(),
			bottomRight.GetX(), bottomRight.GetY(),
			bottomLeft.GetX(), bottomLeft.GetY());
	}

	/// <summary>
	/// Takes size samples one module apart, starting at start and never reaching end. The first
	/// sample lands in the highest bit; with size 10, bits 9 down to 0.
	/// </summary>
	private int SampleLine(global::GridPoint start, global::GridPoint end, int size)
	{
		var result = 0;
		var distance = DistanceBetween(start, end);
		var moduleSize = distance / size;
		var x = start.GetX();
		var y = start.GetY();
		var xStep = moduleSize * (end.GetX() - start.GetX()) / distance;
		var yStep = moduleSize * (end.GetY() - start.GetY()) / distance;

		for (var i = 0; i < size; i++)
		{
			if (_image[MathUtil.Round(x + i * xStep), MathUtil.Round(y + i * yStep)])
			{
				result |= 1 << (size - i - 1);
			}
		}

		return result;
	}

	/// <summary>
	/// Each corner moves 3 pixels diagonally toward the center, clamped to the image. All four
	/// edges, starting with D to A, must then share one nonzero color from GetColor.
	/// </summary>
	private bool IsWhiteOrBlackRectangle(GridPoint p1, GridPoint p2, GridPoint p3, GridPoint p4)
	{
		p1 = new GridPoint(Math.Max(0, p1.GetX() - 3), Math.Min(_image.GetHeight() - 1, p1.GetY() + 3));
		p2 = new GridPoint(Math.Max(0, p2.GetX() - 3), Math.Max(0, p2.GetY() - 3));
		p3 = new GridPoint(Math.Min(_image.GetWidth() - 1, p3.GetX() + 3), Math.Max(0, Math.Min(_image.GetHeight() - 1, p3.GetY() - 3)));
		p4 = new GridPoint(Math.Min(_image.GetWidth() - 1, p4.GetX() + 3), Math.Min(_image.GetHeight() - 1, p4.GetY() + 3));

		var initialColor = GetColor(p4, p1);
		if (initialColor == 0)
		{
			return false;
		}

		if (GetColor(p1, p2) != initialColor)
		{
			return false;
		}

		if (GetColor(p2, p3) != initialColor)
		{
			return false;
		}

		return GetColor(p3, p4) == initialColor;
	}

	/// <summary>
	/// Counts, over floor(distance) unit steps, the pixels that differ from the start pixel. A
	/// mismatch ratio strictly between 0.1 and 0.9, or a zero-length line, gives 0. Otherwise the
	/// result is 1 when the line is mostly true pixels and -1 when it is mostly false; for example,
	/// 1 mismatch in 20 keeps the start pixel's color.
	/// </summary>
	private int GetColor(GridPoint start, GridPoint end)
	{
		var distance = DistanceBetween(start, end);
		if (distance == 0f)
		{
			return 0;
		}

		var xStep = (end.GetX() - start.GetX()) / distance;
		var yStep = (end.GetY() - start.GetY()) / distance;
		var errors = 0;
		float x = start.GetX();
		float y = start.GetY();
		var colorModel = _image[start.GetX(), start.GetY()];

		var steps = (int)Math.Floor((double)distance);
		for (var i = 0; i < steps; i++)
		{
			if (_image[MathUtil.Round(x), MathUtil.Round(y)] != colorModel)
			{
				errors++;
			}

			x += xStep;
			y += yStep;
		}

		var errorRatio = errors / distance;
		if (errorRatio > 0.1f && errorRatio < 0.9f)
		{
			return 0;
		}

		return (errorRatio <= 0.1f) == colorModel ? 1 : -1;
	}

	/// <summary>
	/// Moves diagonally while pixels match color, then backs off one step. It then slides along x
	/// alone and then along y alone, stopping each time at the last matching in-bounds pixel.
	/// </summary>
	private GridPoint GetFirstDifferent(GridPoint init, bool color, int xStep, int yStep)
	{
		var x = init.GetX() + xStep;
		var y = init.GetY() + yStep;

		while (IsValid(x, y) && _image[x, y] == color)
		{
			x += xStep;
			y += yStep;
		}

		x -= xStep;
		y -= yStep;

		while (IsValid(x, y) && _image[x, y] == color)
		{
			x += xStep;
		}

		x -= xStep;

		while (IsValid(x, y) && _image[x, y] == color)
		{
			y += yStep;
		}

		y -= yStep;

		return new GridPoint(x, y);
	}

	/// <summary>
	/// Scales the square about its center by newSide / oldSide: each half-diagonal is multiplied by
	/// newSide / (2 * oldSide) times the full diagonal. Results keep the input corner order.
	/// </summary>
	private static global::GridPoint[] ExpandSquare(global::GridPoint[] corners, int oldSide, int newSide)
	{
		var ratio = newSide / (2f * oldSide);
		var x = corners[0].GetX() - corners[2].GetX();
		var y = corners[0].GetY() - corners[2].GetY();
		var centerX = (corners[0].GetX() + corners[2].GetX()) / 2f;
		var centerY = (corners[0].GetY() + corners[2].GetY()) / 2f;

		var result0 = new global::GridPoint(centerX + ratio * x, centerY + ratio * y);
		var result2 = new global::GridPoint(centerX - ratio * x, centerY - ratio * y);

		x = corners[1].GetX() - corners[3].GetX();
		y = corners[1].GetY() - corners[3].GetY();
		centerX = (corners[1].GetX() + corners[3].GetX()) / 2f;
		centerY = (corners[1].GetY() + corners[3].GetY()) / 2f;

		var result1 = new global::GridPoint(centerX + ratio * x, centerY + ratio * y);
		var result3 = new global::GridPoint(centerX - ratio * x, centerY - ratio * y);

		return new[] { result0, result1, result2, result3 };
	}

	private bool IsValid(int x, int y)
	{
		return x >= 0 && x < _image.GetWidth() && y >= 0 && y < _image.GetHeight();
	}

	/// <summary>
	/// Rounds to the nearest pixel before the bounds check.
	/// </summary>
	private bool IsValid(global::GridPoint point)
	{
		var x = MathUtil.Round(point.GetX());
		var y = MathUtil.Round(point.GetY());
		return IsValid(x, y);
	}

	private static float DistanceBetween(GridPoint a, GridPoint b)
	{
		return MathUtil.Distance(a.GetX(), a.GetY(), b.GetX(), b.GetY());
	}

	private static float DistanceBetween(global::GridPoint a, global::GridPoint b)
	{
		return MathUtil.Distance(a.GetX(), a.GetY(), b.GetX(), b.GetY());
	}

	/// <summary>
	/// Compact: 4L + 11. Full adds 2 * ((2L + 6) / 15) with integer division; for example, L = 5
	/// gives 20 + 2 + 15 = 37 and L = 1 gives 19.
	/// </summary>
	private int GetDimension()
	{
		if (_compact)
		{
			return 4 * _layerCount + 11;
		}

		return 4 * _layerCount + 2 * ((2 * _layerCount + 6) / 15) + 15;
	}

	/// <summary>
	/// Integer pixel position used while probing. ToPoint converts it to the point type that
	/// corners and sampling use.
	/// </summary>
	internal sealed class GridPoint
	{
		private int _x;
		private int _y;

		internal GridPoint(int x, int y)
		{
			SetX(x);
			SetY(y);
		}

		public int GetX()
		{
			return _x;
		}

		private void SetX(int x)
		{
			_x = x;
		}

		public int GetY()
		{
			return _y;
		}

		private void SetY(int y)
		{
			_y = y;
		}

		public global::GridPoint ToPoint()
		{
			return new global::GridPoint(GetX(), GetY());
		}

		public override string ToString()
		{
			return ResourceStrings2.GetString(1197405566) + GetX().ToString() + ResourceStrings2.GetString(1197405521) + GetY().ToString() + ResourceStrings2.GetString(1197405519);
		}
	}
}
