using System;
using System.Linq;
using System.Drawing;
using Cyledex.Documents.ObjectModel;
using Color = Cyledex.Documents.ObjectModel.Color;

/// <summary>
/// Defines a 32 bit ARGB color.
/// The red, green, blue and alpha values are floats ranging in [0, 1]
/// </summary>
struct HslColor
{
	private float m_alpha;
	private float m_red;
	private float m_green;
	private float m_blue;

	#region Constructors

	/// <summary>
	/// Constructs a color by setting the alpha, red, green and blue components
	/// </summary>
	/// <param name="a">The alpha component (in 0.0-1.0 range)</param>
	/// <param name="r">The red component (in 0.0-1.0 range)</param>
	/// <param name="g">The green component (in 0.0-1.0 range)</param>
	/// <param name="b">The blue component (in 0.0-1.0 range)</param>
	internal HslColor(float a, float r, float g, float b)
	{
		m_alpha = a;
		m_red = r;
		m_green = g;
		m_blue = b;
	}

	/// <summary>
	/// Converts a 32 bit ARGB color to this structure
	/// </summary>
	/// <param name="c"></param>
	internal HslColor(Color c)
	{
		// Each byte channel maps onto [0, 1] by dividing by 255, so 128 becomes about 0.502.
		m_alpha = c.A / (float)byte.MaxValue;
		m_red = c.R / (float)byte.MaxValue;
		m_green = c.G / (float)byte.MaxValue;
		m_blue = c.B / (float)byte.MaxValue;
	}

	#endregion

	#region Accessors

	/// <summary>
	/// Gets the alpha component value
	/// </summary>
	public float GetAlpha()
	{
		return m_alpha;
	}

	/// <summary>
	/// Gets the red component
	/// </summary>
	/// <returns></returns>
	public float GetRed()
	{
		return m_red;
	}

	/// <summary>
	/// Gets the green component
	/// </summary>
	/// <returns></returns>
	public float GetGreen()
	{
		return m_green;
	}

	/// <summary>
	/// Gets the blue component
	/// </summary>
	/// <returns></returns>
	public float GetBlue()
	{
		return m_blue;
	}

	/// <summary>
	/// Converts this float color to a 32 bit color
	/// </summary>
	/// <returns></returns>
	public Color ToColor()
	{
		// The cast truncates instead of rounding, so 0.999 * 255 = 254.7 becomes 254 and a round
		// trip can lose one step per channel.
		return Color.FromArgb(
			(byte)(m_alpha * byte.MaxValue),
			(byte)(m_red * byte.MaxValue),
			(byte)(m_green * byte.MaxValue),
			(byte)(m_blue * byte.MaxValue));
	}

	#endregion

	#region HSL
	/// <summary>
	/// Converts a RGB color to a HSL color
	/// </summary>
	/// <param name="hue"></param>
	/// <param name="saturation"></param>
	/// <param name="luminosity"></param>
	internal void ToHsl(out float hue, out float saturation, out float luminosity)
	{
		float r = m_red;
		float g = m_green;
		float b = m_blue;
		float min = Math.Min(Math.Min(r, g), b);
		float max = Math.Max(Math.Max(r, g), b);
		float delta = max - min;
		hue = 0.0f;
		saturation = 0.0f;
		// Luminosity is the midpoint of the extreme channels, e.g. r=1, g=0.5, b=0 gives 0.5.
		luminosity = (float)((max + min) / 2.0f);
		// A zero spread means a gray, so hue and saturation stay 0 and the divisions below, which
		// would divide by zero, are skipped.
		if(delta != 0)
		{
			if(luminosity < 0.5f)
				saturation = (float)(delta / (max + min));
			else
				saturation = (float)(delta / (2.0f - max - min));
			// Hue is in sixths of a turn, not degrees, and is not wrapped: with red largest it
			// lies in [-1, 1], so it can be negative.
			if(r == max)
				hue = (g - b) / delta;
			else if(g == max)
				hue = 2f + (b - r) / delta;
			else if(b == max)
				hue = 4f + (r - g) / delta;
		}
	}

	/// <summary>
	/// Converts a color from HSL to RGB
	/// the source for this algorithm is http://www.easyrgb.com/index.php?X=MATH&H=19#text19
	/// </summary>
	/// <remarks>
	/// I withheld some optimizations in favor of readability
	/// </remarks>
	/// <param name="A"></param>
	/// <param name="H"></param>
	/// <param name="S"></param>
	/// <param name="L"></param>
	/// <returns></returns>
	internal static HslColor FromHsl(float A, float H, float S, float L)
	{
		float t1 = 0, t2 = 0, t3 = 0, fR = 0, fG = 0, fB = 0;

		if(S == 0)
		{
			// achromatic color (gray scale)
			fR = fG = fB = L;
			return new HslColor(A, fR, fG, fB);
		}
		else
		{
			// H is expected in the same sixth-of-a-turn units that ToHsl produces, and dividing by
			// 6 turns it into a fraction of a full turn.
			t3 = H / (float)6.0;
			if(L < 0.5)
				t2 = L * (1.0f + S);
			else
				t2 = (L + S) - (L * S);
			t1 = 2.0f * L - t2;
			// Red is read a third of a turn ahead of the hue and blue a third behind it.
			float tR = t3 + (1.0f / 3.0f);
			float tG = t3;
			float tB = t3 - (1.0f / 3.0f);

			tR = MakeFit(tR, t1, t2);
			tG = MakeFit(tG, t1, t2);
			tB = MakeFit(tB, t1, t2);

			fR = tR;
			fG = tG;
			fB = tB;
			return new HslColor(A, fR, fG, fB);
		}
	}

	/// <summary>
	/// Scales a color component
	/// </summary>
	private static float MakeFit(float tC, float t1, float t2)
	{
		// Only one wrap is applied, so inputs must lie in (-1, 2) to land in [0, 1].
		if(tC < 0.0)
			tC = tC + 1.0f;
		if(tC > 1.0)
			tC = tC - 1.0f;
		// The channel curve rises from t1 to t2 below 1/6, holds t2 until 1/2, falls back to t1
		// until 2/3, and stays at t1 after that.
		if((((float)6.0) * tC) < 1.0)
		{
			return t1 + (t2 - t1) * 6.0f * tC;
		}
		else if((2.0f * tC) < 1.0)
		{
			return t2;
		}
		else if((3.0f * tC) < 2.0)
		{
			return t1 + (t2 - t1) * (2.0f / 3.0f - tC) * 6.0f;
		}
		return t1;
	}

	#endregion

	#region Gamma Correction

	/// <summary>
	/// Converts this object from a gamma-corrected (sRGB) color to a linear RGB color
	/// </summary>
	/// <returns></returns>
	public HslColor ToLinear()
	{
		return new HslColor(m_alpha,
			GammaDecode(m_red),
			GammaDecode(m_green),
			GammaDecode(m_blue));
	}

	private float GammaDecode(float encoded)
	{
		float linear;
		// The sRGB curve is a straight line near black and a 2.4 power above the 0.04045
		// threshold.
		if(encoded <= 0.04045)
		{
			linear = encoded / 12.92f;
		}
		else
		{
			linear = (float)Math.Pow((encoded + 0.055) / 1.055, 2.4);
		}
		return linear;
	}

	/// <summary>
	/// Converts this object from a linear RGB color to a gamma-corrected color
	/// </summary>
	/// <returns></returns>
	public HslColor ToSrgb()
	{
		return new HslColor(m_alpha,
			GammaEncode(m_red),
			GammaEncode(m_green),
			GammaEncode(m_blue));
	}

	private float GammaEncode(float linear)
	{
		float encoded;
		if(linear <= 0.0031308)
		{
			encoded = linear * 12.92f;
		}
		else
		{
			// 0.41666... is 1/2.4, the inverse of the decoding exponent.
			encoded = 1.055f * (float)Math.Pow(linear, 0.4166666666666667) - 0.055f;
		}
		return encoded;
	}
	#endregion

	#region Color Operations
	/// <summary>
	/// Illuminates/darkens a color
	/// (the source for this algorithm is http://www.easyrgb.com/index.php?X=MATH&H=13#text13)
	/// </summary>
	/// <param name="fact">The factor the lightness is multiplied by (below 1 darkens the color)</param>
	/// <returns></returns>
	internal HslColor ScaleLightness(float fact)
	{
		// Lightness is scaled on linear values and the result is re-encoded to sRGB, so a factor
		// of 1 gives back the input up to float rounding.
		HslColor retVal = ToLinear();

		float h, s, l;
		retVal.ToHsl(out h, out s, out l);
		l = l * fact;
		retVal = FromHsl(retVal.GetAlpha(), h, s, l);
		retVal = retVal.ToSrgb();

		return retVal;
	}

	/// <summary>
	/// Blends the color towards white
	/// </summary>
	/// <param name="alpha">The share of the original color that is kept</param>
	/// <returns></returns>
	internal HslColor Whiten(float alpha)
	{
		HslColor retVal = ToLinear();

		//blend the color with white
		float nalpha = 1.0f - alpha;
		// Each channel becomes c + (1 - c) * (1 - alpha) in linear space, so a linear 0.2 with
		// alpha 0.5 gives 0.6. Alpha 1 keeps the color, alpha 0 gives white, and the alpha channel
		// is left unchanged.
		retVal = new HslColor(retVal.GetAlpha(),
			(1 - retVal.GetRed()) * nalpha + retVal.GetRed(),
			(1 - retVal.GetGreen()) * nalpha + retVal.GetGreen(),
			(1 - retVal.GetBlue()) * nalpha + retVal.GetBlue());
		retVal = retVal.ToSrgb();

		return retVal;
	}
	#endregion
}
