/*
 * Holds a color as hue, saturation and brightness, each scaled to 0..255 instead of degrees or
 * fractions, and converts to and from the document Color type. RgbToHsv normalizes the channels to
 * 0..1 and picks a hue sector from the largest channel, then stores truncated results. HsvToRgb
 * reverses this through six 60-degree sectors.
 */
using System;
using System.Linq;
using Color = Cyledex.Toolkit.Documents.Color;

struct HsvColor
{
	private int _hue;
	private int _saturation;
	private int _brightness;

	public HsvColor(int hue, int saturation, int brightness)
	{
		_hue = hue;
		_saturation = saturation;
		_brightness = brightness;
	}

	public HsvColor(Color rgb)
	{
		_hue = 0;
		_saturation = 0;
		_brightness = 0;
		RgbToHsv(rgb);
	}


	public int GetHue()
	{
		return _hue;
	}


	public void SetHue(int value)
	{
		_hue = value;
	}


	public int GetSaturation()
	{
		return _saturation;
	}


	public void SetSaturation(int value)
	{
		_saturation = value;
	}


	public int GetBrightness()
	{
		return _brightness;
	}


	public void SetBrightness(int value)
	{
		_brightness = value;
	}


	public Color ToColor()
	{
		return HsvToRgb();
	}


	public void FromColor(Color value)
	{
		RgbToHsv(value);
	}



	private void RgbToHsv(Color rgb)
	{
		double h, s;
		double r = (double)rgb.R / 255.0;
		double g = (double)rgb.G / 255.0;
		double b = (double)rgb.B / 255.0;
		double v;
		double m;

		double min = Math.Min(Math.Min(r, g), b);
		v = m = Math.Max(Math.Max(r, g), b);
		double l = v;
		double chroma = v - min;

		// Black and grays have no defined hue, so both hue and saturation are reported as 0.
		if (v == 0.0 || chroma == 0.0)
		{
			s = 0.0;
			h = 0.0;
		}
		else
		{
			s = chroma / v;

			if (r == m)
			{
				// This branch can give a negative hue. For example, r=1, g=0, b=0.5 gives -30,
				// because % keeps the sign, and the check below turns it into 330.
				h = 60.0 * ((g - b) / chroma) % 360.0;
			}
			else if (g == m)
			{
				h = 60.0 * ((b - r) / chroma) + 120.0;
			}
			else
			{
				h = 60.0 * ((r - g) / chroma) + 240.0;
			}
		}

		if (h < 0.0)
		{
			h += 360;
		}

		// The casts truncate, so 330 degrees is stored as 233, which converts back to about 328.9.
		// A round trip may therefore not reproduce the exact RGB.
		SetHue((int)((h / 360.0) * 255.0));
		SetSaturation((int)(s * 255.0));
		SetBrightness((int)(l * 255.0));
	}

	private Color HsvToRgb()
	{
		double r = 0.0;
		double g = 0.0;
		double b = 0.0;

		// A hue of 255 maps to 360, which the % wraps to 0, so the sector index below stays within
		// 0..5.
		double hue = (double)GetHue() / 255.0 * 360.0 % 360.0;
		double saturation = (double)GetSaturation() / 255.0;
		double brightness = (double)GetBrightness() / 255.0;

		if (saturation == 0)
		{
			r = brightness;
			g = brightness;
			b = brightness;
		}
		else
		{
			double temp1, temp2 = 0.0;
			double tempr;

			// For hue 233, h is 5.48, so i is 5 and f is 0.48. Case 5 then yields r=v, g=v(1-s)
			// and b=v(1-s·f).
			double h = (double)hue / 60.0;
			int i = (int)Math.Floor(h);
			double f = h - i;

			temp2 = brightness * (1 - saturation);
			temp1 = brightness * (1 - saturation * f);
			tempr = brightness * (1 - saturation * (1 - f));

			switch (i)
			{
				case 0:
					r = brightness;
					g = tempr;
					b = temp2;
					break;
				case 1:
					r = temp1;
					g = brightness;
					b = temp2;
					break;
				case 2:
					r = temp2;
					g = brightness;
					b = tempr;
					break;
				case 3:
					r = temp2;
					g = temp1;
					b = brightness;
					break;
				case 4:
					r = tempr;
					g = temp2;
					b = brightness;
					break;
				case 5:
					r = brightness;
					g = temp2;
					b = temp1;
					break;
			}
		}

		return Color.FromRgb((byte)(r * 255.0), (byte)(g * 255.0), (byte)(b * 255.0));
	}

	public static bool operator !=(HsvColor a, HsvColor b)
	{
		return !(a == b);
	}

	public static bool operator ==(HsvColor a, HsvColor b)
	{
		return a.GetHue() == b.GetHue() && a.GetBrightness() == b.GetBrightness() && a.GetSaturation() == b.GetSaturation();
	}

	public override bool Equals(object obj)
	{
		return this == (HsvColor)obj;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
